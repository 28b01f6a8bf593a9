using UnityEngine;

/// <summary>
/// One live instance of a MonoBehaviour, made on first use on its own GameObject that survives scene
/// loads. If that object is destroyed, the next use makes a new one.
/// </summary>
public static class Singleton<T> where T : MonoBehaviour
{
	static T s_instance;

	public static T Instance
	{
		get
		{
			// Unity's == is also true for a destroyed object.
			if (s_instance == null)
			{
				GameObject obj = new GameObject(typeof(T).Name);
				s_instance = obj.AddComponent<T>();
				Object.DontDestroyOnLoad(obj);
			}

			return s_instance;
		}
	}
}
