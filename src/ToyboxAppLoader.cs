using UnityEngine.SceneManagement;

/// <summary>
/// Restarts the app: loads the first scene of the build again, alone.
/// </summary>
public class ToyboxAppLoader
{
	public void ReloadFirstScene()
	{
		SceneManager.LoadScene(0);
	}
}
