/*
 * On the server only, hands the scene's two serialized player objects to the network manager at
 * Start so each gets its owning client's authority.
 */
using UnityEngine;
using Mirror;

public class InGameManager : NetworkBehaviour
{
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

    [SerializeField]
    GameObject Player1;
    [SerializeField]
    GameObject Player2;

    private void Start()
    {
        if (isServer)
        {
            Manager.SetPlayers(Player1, Player2);
        }
    }
}
