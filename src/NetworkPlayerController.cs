using Mirror;
using Steamworks;

/// <summary>
/// The lobby player of one connection. It is kept across scenes, because InGameManager later hands
/// the characters to the manager's players in connection order.
/// </summary>
public class NetworkPlayerController : NetworkBehaviour
{
    [SyncVar] public int conectionID;
    [SyncVar] public int playerIdNum;
    [SyncVar] public ulong playerSteamID;
    [SyncVar] public string playerName;

    CustomNetworkManager Manager => NetworkManager.singleton as CustomNetworkManager;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public override void OnStartLocalPlayer()
    {
        LobbyManager.Instance.SetLocalPlayer(this);
        LobbyManager.Instance.UpdateLobby();
    }

    public override void OnStartClient()
    {
        playerName = SteamFriends.GetFriendPersonaName((CSteamID)playerSteamID);
        Manager.players.Add(this);
        LobbyManager.Instance.UpdateLobby();
        LobbyManager.Instance.UpdatePlayerList();
    }

    public override void OnStopClient()
    {
        Manager.players.Remove(this);
        // The lobby list is gone once the game has left the lobby scene.
        if (LobbyManager.Instance)
        {
            LobbyManager.Instance.UpdatePlayerList();
        }
    }
}
