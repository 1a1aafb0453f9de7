/*
 * Drives a pause menu on this object's Canvas: the ESC input action toggles between Pause and
 * Unpause, which show or hide the Canvas and set Time.timeScale to 0 or 1, while the button
 * handlers resume, quit or reload the active scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButtonFunctions : MonoBehaviour
{
    PlayerInput playerInput;
    bool isPaused;
    public SceneLoader sceneLoader;
    void Awake()
    {
        playerInput = new PlayerInput();
        // The input actions are created in Awake because Unity calls OnEnable right after it, and
        // OnEnable enables them.
        playerInput.UI.ESC.performed += ctx => ESC(ctx);

        // Hide the pause menu
        gameObject.GetComponent<Canvas>().enabled = false;
    }

    public void ExitButton()
    {
        Debug.Log("QuitGame");
        Application.Quit();

    }
 
    public void ResumeGame()
    {

        Unpause();
    }

    public void OnEnable()
    {
        playerInput.Enable();
    }

    public void OnDisable()
    {
        playerInput.Disable();
    }

    void Pause()
    {
        Debug.Log("Paused");
        isPaused = true;

        // Show the pause menu
        gameObject.GetComponent<Canvas>().enabled = true;

        // Pause the game
        Time.timeScale = 0f;
    }
    void Unpause()
    {
        Debug.Log("Unpaused");
        // Hide the pause menu
        gameObject.GetComponent<Canvas>().enabled = false;
        
        isPaused = false;

        // Resume the game
        Time.timeScale = 1f;
    }
    public void ESC(UnityEngine.InputSystem.InputAction.CallbackContext context)
    {
        Debug.Log("ESC");
        if (isPaused == false)
        {
            Pause();
        }
        else if (isPaused == true)
        {
            Unpause();

        }
    }
    public void RestartGame()
    {

        // Time scale goes back to 1 before reloading, so a restart from the paused menu doesn't
        // leave the new scene frozen.
        Time.timeScale = 1f;
        sceneLoader.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

}
