using System.Linq;
using Mirror;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's game and drives it with its own commands, as a player does.</summary>
static class Play
{
    /// <summary>Alice hosts from the menu, Carol joins, and both move on to the scene asked for (built, not yet started).</summary>
    public static void Hosted(string scene = "Lobby")
    {
        Scenes.Start("Alice");
        Program.Execute("click HostButton");
        Engine.Run(0.1f);
        Program.Execute("join Carol");
        if (scene == "Lobby") return;
        NetworkManager.singleton.ServerChangeScene(scene);
        Engine.Frame();
    }

    /// <summary>Starts the game, then loads a scene of the older version's objects, built the way the example builds.</summary>
    public static void Old(System.Action build)
    {
        Scenes.Start("Alice");
        Engine.scenes.Add(("OldScene", build));
        Engine.LoadScene(5);
    }

    public static SceneLoader Loader()
    {
        var loader = Scenes.Obj("SceneLoader");
        var transition = Scenes.Obj("Transition", loader);
        return Scenes.Add<SceneLoader>(loader, "animator", Scenes.Add<Animator>(transition), "transition", transition);
    }

    public static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    public static string Hearts => string.Join(" ", new[] { 0, 1, 2 }.Select(i => Get<UnityEngine.UI.Image>("Heart" + i).sprite.name));

    public static bool Playing(string name, string clip) => Get<AudioSource>(name).isPlaying && Get<AudioSource>(name).clip.name.StartsWith(clip);

    public static void Run(params string[] commands)
    {
        foreach (var command in commands) Program.Execute(command);
    }

    public static GameObject Find(string name) => Engine.Find(name);

    public static T Get<T>(string name) => Engine.Find(name).GetComponent<T>();

    public static void Place(string name, float x, float y) => Find(name).transform.position = new Vector3(x, y, 0);
}
