/*
 * Handles the win and game-over screens: restart works from the server, which plays its loading
 * transition before switching everyone to the game scene, while an RPC shows the transition on
 * other clients; quitting closes the application.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : NetworkBehaviour
{
    [SerializeField] Button winRestartButton;
    [SerializeField] Button overRestartButton;

    public GameObject gameOverHandler;
    public GameObject winHandler;

    CustomNetworkManager manager;

    CustomNetworkManager Manager
    {
        get
        {
            if (manager != null)
            {
                return manager;
            }

            return manager = NetworkManager.singleton as CustomNetworkManager;
        }
    }

    public void Start()
    {
        // Clients that are not the server get both restart buttons disabled, as only the server
        // can change scenes.
        if (!isServer)
        {
            overRestartButton.interactable = false;
            winRestartButton.interactable = false;
        }
    }

    public void RestarGame()
    {
        TransitionManager.Instance.MakeTransition(ManagerLoad);
        RcpStartTransition();
    }

    [ClientRpc]
    public void RcpStartTransition()
    {

        if (!isServer)
        {
            TransitionManager.Instance.MakeTransition();
        }
    }

    public void ManagerLoad()
    {
        Manager.ServerChangeScene("GameScene");
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
