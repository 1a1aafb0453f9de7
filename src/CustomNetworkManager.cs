/*
 * Spawns a player controller for each connection while build index 1 is the active scene, stamping
 * it with a join-order number and its lobby member's Steam ID, then later gives the first two
 * listed controllers authority over the two in-game player objects.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Mirror;
using Steamworks;

public class CustomNetworkManager : NetworkManager
{
    [SerializeField]
    private NetworkPlayerController PlayerControllerPref;

    public List<NetworkPlayerController> players = new List<NetworkPlayerController>();

    GameObject Player1;
    GameObject Player2;
    public ulong steamLobbyId;

    public override void OnServerAddPlayer(NetworkConnectionToClient conn)
    {
        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            NetworkPlayerController Player = Instantiate(PlayerControllerPref);
            Player.conectionID = conn.connectionId;
            // players.Count is read before the controller is listed, so the first connection gets
            // number 1 and lobby member index 0.
            Player.playerIdNum = players.Count + 1;
            Player.playerSteamID = (ulong)SteamMatchmaking.GetLobbyMemberByIndex((CSteamID)steamLobbyId, players.Count);

            NetworkServer.AddPlayerForConnection(conn, Player.gameObject);
        }
    }

    public void SetPlayers(GameObject player1, GameObject player2)
    {
        player1.GetComponent<NetworkIdentity>().AssignClientAuthority(players[0].connectionToClient);
        player2.GetComponent<NetworkIdentity>().AssignClientAuthority(players[1].connectionToClient);

        Player1 = player1;
        Player2 = player2;
    }

    public void LeavePlayer()
    {
        ServerChangeScene("LostConectionScene");
    }
}
