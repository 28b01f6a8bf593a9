using UnityEngine.SceneManagement;

/// <summary>
/// Scene changes; _from names the scene that asks.
/// </summary>
public static class LoadingCanvas
{
	public static void LoadScene(string _scene, string _from)
	{
		SceneManager.LoadSceneAsync(_scene);
	}
}
