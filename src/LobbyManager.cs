/*
 * Keeps the lobby screen's player rows in step with the network manager's player controllers,
 * matching rows to controllers by connection ID, and lets the server start the match.
 * UpdatePlayerList adds rows for new controllers, drops rows whose controller is gone and
 * refreshes names, then enables the start button only for the server with exactly two players.
 * StartGame plays a loading transition on the server that switches everyone to the tutorial scene,
 * while an RPC plays the visual transition on the other clients.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mirror;

public class LobbyManager : NetworkBehaviour
{
    public static LobbyManager Instance;

    public GameObject playerListView;
    public GameObject playerListPrefab;

    public List<PlayerListItem> playerListItems = new List<PlayerListItem>();

    public GameObject localPlayerObject;
    public GameObject startButton;

    public ulong currentLobbyId;

    public NetworkPlayerController localPlayerController;

    CustomNetworkManager manager;

    /// <summary>
    /// Caches the manager after the first successful cast; a null result is tried again on the next
    /// access.
    /// </summary>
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

    private void Awake()
    {
        // The first instance becomes Instance; any later one destroys its own object.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        if (isServer)
        {
            startButton.SetActive(true);

        }
    }

    public void UpdateLobby() => currentLobbyId = Manager.steamLobbyId;

    public void SetLocalPlayer(NetworkPlayerController player) => localPlayerController = player;

    public void UpdatePlayerList()
    {
        // The three checks run in sequence, so one call can both add rows and refresh names: with
        // 2 controllers and 1 row, CreatePlayer adds a row, the counts match, and UpdatePlayer
        // then runs.
        if(playerListItems.Count < Manager.players.Count)
        {
            CreatePlayer();
        }
        if(playerListItems.Count > Manager.players.Count)
        {
            RemovePlayer();
        }
        if(playerListItems.Count == Manager.players.Count)
        {
            UpdatePlayer();
        }

        if (Manager.players.Count == 2 && isServer)
        {
            startButton.GetComponent<Button>().interactable = true;
        }
        else
        {
            startButton.GetComponent<Button>().interactable = false;
        }
    }

    public void CreatePlayer()
    {
        foreach (NetworkPlayerController p in Manager.players)
        {
            // A controller gets a row only if no row already carries its connection ID, so
            // existing rows are not duplicated.
            if(!playerListItems.Any(b => b.connectionId == p.conectionID))
            {
                GameObject newPlayer = Instantiate(playerListPrefab);
                PlayerListItem listItem = newPlayer.GetComponent<PlayerListItem>();

                listItem.playerName = p.playerName;
                listItem.connectionId = p.conectionID;
                listItem.steamId = p.playerSteamID;
                listItem.SetData();

                newPlayer.transform.SetParent(playerListView.transform, false);
                playerListItems.Add(listItem);
            }
        }
    }

    public void UpdatePlayer()
    {
        foreach (NetworkPlayerController p in Manager.players)
        {
            foreach(PlayerListItem list in playerListItems)
            {
                if(list.connectionId == p.conectionID)
                {
                    list.playerName = p.playerName;
                    list.SetData();
                }
            }
        }
    }

    public void RemovePlayer()
    {
        // Rows are gathered first and removed afterwards, because removing from playerListItems
        // while enumerating it would throw.
        List<PlayerListItem> removePlayer = new List<PlayerListItem>();
        foreach(PlayerListItem item in playerListItems)
        {
            if(!Manager.players.Any(b=>b.conectionID == item.connectionId))
            {
                removePlayer.Add(item);
            }
        }

        foreach (PlayerListItem item in removePlayer)
        {
            GameObject destroyPlayer = item.gameObject;
            playerListItems.Remove(item);
            Destroy(destroyPlayer);
        }
    }

    public void StartGame()
    {
        TransitionManager.Instance.MakeTransition(ManagerLoad);
        RpcStartTransition();
    }

    public void ManagerLoad()
    {
        Manager.ServerChangeScene("TutorialScene");
    }

    [ClientRpc]
    public void RpcStartTransition()
    {

        // The host is also a client, and its loading transition already started in StartGame, so
        // it skips this visual-only one.
        if (!isServer)
        {
            TransitionManager.Instance.MakeTransition();
        }
    }
}
