/*
 * Closes the running application through Unity's Application.Quit when QuitGame is called.
 */
using UnityEngine;

public class LeaveGame : MonoBehaviour
{
    public void QuitGame()
    {
        Application.Quit();
    }
}
