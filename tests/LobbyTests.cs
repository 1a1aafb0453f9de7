/*
 * Checks the Steam lobby flow from the menu: hosting a lobby, listing and joining other lobbies,
 * the lobby's player rows and start button, and the move to the tutorial scene with its fade.
 * Tests start as Alice through Scenes.Start or Play.Hosted and drive buttons and simulated Steam
 * users with Play.Run commands. They then read the CustomNetworkManager singleton, Steam lobby
 * data and the text of UI rows.
 */
using System.Linq;
using Mirror;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyTests
{
    /// <summary>
    /// The cast assumes the active NetworkManager is a CustomNetworkManager; any other type throws
    /// InvalidCastException.
    /// </summary>
    static CustomNetworkManager Manager => (CustomNetworkManager)NetworkManager.singleton;

    /// <summary>
    /// Reads the text of the first TextMeshProUGUI under each row in the order FindObjectsOfType
    /// returns the rows, and the ordered array comparisons below depend on that order.
    /// </summary>
    static string[] Rows<T>() where T : Component =>
        Object.FindObjectsOfType<T>().Select(r => r.GetComponentInChildren<TextMeshProUGUI>().text).ToArray();

    [Fact]
    public void HostingOpensATaggedLobbyAndAddsTheHostsPlayer()
    {
        Scenes.Start("Alice");
        Play.Run("click HostButton", "run 0.1");

        // steamLobbyId holds the raw id, which is wrapped in a CSteamID for the lobby data
        // queries. The gameName tag mytestgame is the same one the server list matches in the next
        // test.
        var lobby = new CSteamID(Manager.steamLobbyId);
        Assert.Equal("mytestgame", SteamMatchmaking.GetLobbyData(lobby, "gameName"));
        Assert.Equal("Alice's lobby", SteamMatchmaking.GetLobbyData(lobby, "name"));
        Assert.Equal("Lobby", Play.Scene);
        var host = Assert.Single(Manager.players);
        // The host entry is connection 0 and player number 1, and it carries the local Steam
        // user's id.
        Assert.Equal((0, 1, SteamUser.GetSteamID().m_SteamID), (host.conectionID, host.playerIdNum, host.playerSteamID));
    }

    [Fact]
    public void TheServerListShowsOnlyThisGamesLobbiesAndReloads()
    {
        Scenes.Start("Alice");
        // Dan's lobby has a different gameName, so it is left out. After Eve's lobby is added, the
        // reload shows exactly the two matching rows, with no duplicates.
        Play.Run("lobby Bob BobsRoom mytestgame", "lobby Dan DansRoom othergame", "click ReloadButton", "run 0.1");
        Assert.Equal(new[] { "BobsRoom" }, Rows<ServerListItem>());

        Play.Run("lobby Eve EvesRoom mytestgame", "click ReloadButton", "run 0.1");
        Assert.Equal(new[] { "BobsRoom", "EvesRoom" }, Rows<ServerListItem>());
    }

    [Fact]
    public void JoiningARowEntersThatLobbyAfterTheFadeAndStartsTheClientTowardItsHost()
    {
        Scenes.Start("Alice");
        // After Join is clicked, the client is still inactive at 0.5 seconds. By 1.1 seconds it is
        // active, Bob is the first lobby member and the network address is his Steam id as a
        // string, so the connection follows the fade.
        Play.Run("lobby Bob BobsRoom mytestgame", "click ReloadButton", "click ServerRow(Clone) Join", "run 0.5");
        Assert.False(NetworkClient.active);

        Play.Run("run 0.6");
        CSteamID bob = SteamDirectory.Find("Bob").Value;
        Assert.Equal(bob, SteamMatchmaking.GetLobbyMemberByIndex(new CSteamID(Manager.steamLobbyId), 0));
        Assert.Equal(bob.ToString(), Manager.networkAddress);
        Assert.True(NetworkClient.active);
    }

    [Fact]
    public void TheLobbyListsEachPlayerWithNameAndAvatarAndTheHostCanStart()
    {
        Scenes.Start("Alice");
        // Carol gets 64 bytes of avatar data, and her row is expected to show a texture 4 pixels
        // wide.
        SteamDirectory.AddUser("Carol", new byte[4 * 4 * 4]);
        Play.Run("click HostButton", "run 0.1", "join Carol");

        Assert.Equal(new[] { "Alice", "Carol" }, Rows<PlayerListItem>());
        // A row with no texture gives a null width, which is not equal to 4, so that row yields
        // false instead of throwing.
        Assert.Equal(new[] { false, true }, Object.FindObjectsOfType<PlayerListItem>().Select(r => r.playerIcon.texture?.width == 4));
        Assert.True(Play.Find("StartButton").activeSelf && Play.Get<Button>("StartButton").interactable);
    }

    [Fact]
    public void ALeavingPlayersRowGoesAndOnePlayerCannotStart()
    {
        Play.Hosted();
        // After Carol leaves, one row remains, the start button is not interactable, and clicking
        // it leaves the scene at Lobby even after 1.5 seconds.
        Play.Run("leave Carol", "run 0.1");

        Assert.Equal(new[] { "Alice" }, Rows<PlayerListItem>());
        Assert.False(Play.Get<Button>("StartButton").interactable);
        Play.Run("click StartButton", "run 1.5");
        Assert.Equal("Lobby", Play.Scene);
    }

    [Fact]
    public void StartingFadesOutMovesBothToTheTutorialWithACharacterEachAndFadesIn()
    {
        Play.Hosted();
        // The scene is still Lobby 0.5 seconds after the click and TutorialScene by 1.1 seconds.
        // Player1 belongs to connection 0 and Player2 to connection 1, and the fade overlay clears
        // within another 2.1 seconds.
        Play.Run("click StartButton", "run 0.5");
        Assert.Equal("Lobby", Play.Scene);

        Play.Run("run 0.6");
        Assert.Equal("TutorialScene", Play.Scene);
        Assert.Equal(0, Play.Get<NetworkIdentity>("Player1").connectionToClient.connectionId);
        Assert.Equal(1, Play.Get<NetworkIdentity>("Player2").connectionToClient.connectionId);
        Assert.True(Play.Find("Transition").activeSelf);
        Play.Run("run 2.1");
        Assert.False(Play.Find("Transition").activeSelf);
    }

    [Fact]
    public void OneTransitionManagerFadesOutRunsItsActionOnceAndFadesIn()
    {
        Scenes.Start("Alice");
        var transitions = TransitionManager.Instance;
        int calls = 0;
        transitions.MakeTransition(() => calls++);
        Play.Run("run 0.5");
        Assert.True(Play.Find("Transition").activeSelf);
        Assert.Equal(0, calls);

        Play.Run("run 0.6");
        // A second transition started after the first action has run does not run that action
        // again, so calls stays at 1.
        transitions.MakeTransition(() => { });
        Play.Run("run 1.1");
        Assert.Equal(1, calls);

        Play.Run("click HostButton", "run 0.1");
        // Assert.Same checks reference identity, so the same instance must survive the move to the
        // Lobby scene rather than being replaced.
        Assert.Same(transitions, TransitionManager.Instance);
        transitions.FinishTransition();
        Play.Run("run 2.1");
        Assert.False(Play.Find("Transition").activeSelf);
        // The parameterless overload turns Transition on at once. Running 1.1 seconds afterwards
        // leaves calls at 1, so earlier actions are not replayed.
        transitions.MakeTransition();
        Assert.True(Play.Find("Transition").activeSelf);
        Play.Run("run 1.1");
        Assert.Equal(1, calls);
    }
}
