/*
 * Button handlers that quit the application or reload the current scene through the SceneLoader
 * transition.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class winscreenbuttons : MonoBehaviour
{
	public SceneLoader sceneLoader;

	public void ExitButton()
	{
		Debug.Log("QuitGame");
		Application.Quit();
	}
	public void RestartGame()
	{
		Time.timeScale = 1;
		int activeSceneNr = SceneManager.GetActiveScene().buildIndex;
		sceneLoader.LoadScene(activeSceneNr);
	}
}
