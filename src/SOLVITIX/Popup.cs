using UnityEngine;

namespace SOLVITIX
{
	/// <summary>
	/// Base of the popups: made from a prefab under Prefabs/Popup/, shown under a parent, hidden by
	/// destroying it.
	/// </summary>
	public class Popup : MonoBehaviour
	{
		public static T Make<T>(string _name) where T : Popup
		{
			GameObject objPopup = (GameObject)Instantiate(Resources.Load("Prefabs/Popup/" + _name, typeof(GameObject)));
			T popup = objPopup.GetComponent<T>();
			if (popup == null)
				popup = objPopup.AddComponent<T>();
			return popup;
		}

		public void Hide()
		{
			Destroy(gameObject);
		}
	}
}
