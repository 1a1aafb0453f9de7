using Mirror;
using Steamworks;
using UnityEngine;

/// <summary>
/// The menu's Steam lobby: hosting creates a public lobby for two and starts the Mirror host;
/// entering a lobby as a guest connects to the host named in the lobby's data.
/// </summary>
public class SteamLobby : MonoBehaviour
{
    private const string HostAddressKey = "HostAddress";

    protected Callback<LobbyCreated_t> lobbyCreated;
    protected Callback<LobbyEnter_t> lobbyEntered;

    private CustomNetworkManager manager;

    private void Start()
    {
        manager = GetComponent<CustomNetworkManager>();

        lobbyCreated = Callback<LobbyCreated_t>.Create(OnLobbyCreated);
        lobbyEntered = Callback<LobbyEnter_t>.Create(OnLobbyEntered);
    }

    public void HostLobby()
    {
        SteamMatchmaking.CreateLobby(ELobbyType.k_ELobbyTypePublic, 2);
    }

    private void OnLobbyCreated(LobbyCreated_t callback)
    {
        if (callback.m_eResult != EResult.k_EResultOK) return;

        manager.StartHost();

        CSteamID lobbyId = new CSteamID(callback.m_ulSteamIDLobby);
        // ServerListManager shows only lobbies whose gameName is this game's.
        SteamMatchmaking.SetLobbyData(lobbyId, HostAddressKey, SteamUser.GetSteamID().ToString());
        SteamMatchmaking.SetLobbyData(lobbyId, "gameName", "mytestgame");
        SteamMatchmaking.SetLobbyData(lobbyId, "name", SteamFriends.GetPersonaName() + "'s lobby");
    }

    private void OnLobbyEntered(LobbyEnter_t callback)
    {
        manager.steamLobbyId = callback.m_ulSteamIDLobby;

        // The host is already running; only a guest connects.
        if (NetworkServer.active) return;

        manager.networkAddress = SteamMatchmaking.GetLobbyData(new CSteamID(callback.m_ulSteamIDLobby), HostAddressKey);
        manager.StartClient();
    }
}
