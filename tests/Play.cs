using Mirror;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's game and drives it with its own commands, as a player does.</summary>
static class Play
{
    /// <summary>Alice hosts from the menu, Carol joins, and both move on to the scene asked for.</summary>
    public static void Hosted(string scene = "Lobby")
    {
        Scenes.Start("Alice");
        Program.Execute("click HostButton");
        Engine.Run(0.1f);
        Program.Execute("join Carol");
        if (scene == "Lobby") return;
        NetworkManager.singleton.ServerChangeScene(scene);
        Engine.Run(0.1f);
    }

    public static void Run(params string[] commands)
    {
        foreach (var command in commands) Program.Execute(command);
    }

    public static GameObject Find(string name) => Engine.Find(name);

    public static T Get<T>(string name) => Engine.Find(name).GetComponent<T>();

    public static void Place(string name, float x, float y) => Find(name).transform.position = new Vector3(x, y, 0);
}
