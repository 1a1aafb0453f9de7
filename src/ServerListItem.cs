/*
 * One row in the lobby browser; Join plays the transition's start animation and joins the stored
 * lobby only once it ends, so SetSteamID must come first.
 */
using UnityEngine;
using TMPro;
using Steamworks;

public class ServerListItem : MonoBehaviour
{
    private CSteamID steamID;
    [SerializeField]
    private TextMeshProUGUI nameText;

    public void SetServerName(string name)
    {
        nameText.text = name;
    }

    public void SetSteamID(CSteamID id)
    {
        steamID = id;
    }

    public void Join()
    {
        TransitionManager.Instance.MakeTransition(JoinServer);
    }

    public void JoinServer() => SteamMatchmaking.JoinLobby(steamID);
}
