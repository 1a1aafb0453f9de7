/*
 * Fills the lobby browser from Steam matchmaking. A lobby list request, sent at Start and again by
 * ReloadServers, returns up to 100 lobbies; each one's ID is stored and its data requested, and
 * every data update then adds a row for that lobby if its gameName matches. ReloadServers destroys
 * the shown rows and clears the stored IDs before requesting again.
 */
using System.Collections.Generic;
using UnityEngine;
using Steamworks;



public class ServerListManager : MonoBehaviour
{
    [SerializeField] private List<GameObject> servers = new List<GameObject>();

    [SerializeField] private GameObject serverList;
    [SerializeField] private GameObject serverDataPref;

    private List<CSteamID> idList = new List<CSteamID>();
    private HashSet<ulong> shownIds = new HashSet<ulong>();

    protected Callback<LobbyDataUpdate_t> lobbyDataUpdated;
    protected Callback<LobbyMatchList_t> lobbyList;


    private void Start()
    {
        lobbyDataUpdated = Callback<LobbyDataUpdate_t>.Create(OnGetLobbyData);
        lobbyList = Callback<LobbyMatchList_t>.Create(OnGetLobbyList);

        SteamMatchmaking.AddRequestLobbyListResultCountFilter(100);

        SteamMatchmaking.RequestLobbyList();
    }

    public void ReloadServers()
    {
        foreach(GameObject server in servers)
        {
            Destroy(server);
        }
        servers.Clear();
        // Clearing shownIds lets previously shown lobbies get rows again after the refresh.
        idList.Clear();
        shownIds.Clear();

        SteamMatchmaking.AddRequestLobbyListResultCountFilter(100);

        SteamMatchmaking.RequestLobbyList();
    }

    private void OnGetLobbyList(LobbyMatchList_t param)
    {
        // Indices run from 0 to m_nLobbiesMatching - 1; with 3 matches, three IDs are stored and
        // three data requests go out.
        for(int i=0; i < param.m_nLobbiesMatching; i++)
        {
            CSteamID lobbyId = SteamMatchmaking.GetLobbyByIndex(i);
            idList.Add(lobbyId);
            SteamMatchmaking.RequestLobbyData(lobbyId);
        }
    }

    private void OnGetLobbyData(LobbyDataUpdate_t param)
    {
        DisplayServers(param);
    }

    public void DisplayServers(LobbyDataUpdate_t res)
    {
        // Each update scans every stored ID but acts only on the one named in res, so a row
        // appears only after that lobby's own data has arrived.
        foreach(CSteamID id in idList)
        {
            string gameName = SteamMatchmaking.GetLobbyData(id, "gameName");
            // A lobby that sends several data updates, or is listed twice, still gets one row.
            if(id.m_SteamID == res.m_ulSteamIDLobby && string.Compare(gameName, "mytestgame") == 0 && shownIds.Add(id.m_SteamID))
            {
                GameObject lobbyDataItem = Instantiate(serverDataPref);

                ServerListItem serverListItem = lobbyDataItem.GetComponent<ServerListItem>();

                serverListItem.SetSteamID(id);
                serverListItem.SetServerName(SteamMatchmaking.GetLobbyData(id, "name"));

                lobbyDataItem.transform.SetParent(serverList.transform, false);
                servers.Add(lobbyDataItem);
             }
            
        }
    }

}
