// The start: plays Unity's part. It builds the scenes, runs the frame loop and takes commands,
// one a line, from standard input (see README.md). The argument is the local Steam user's name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cinemachine;
using Mirror;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Start(args.Length > 0 ? args[0] : "Player");
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        string line;
        while (!Application.isQuitting && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            string scene = SceneManager.GetActiveScene().name;
            var before = Engine.live.ToDictionary(g => g, g => g.activeInHierarchy);
            try { Execute(line); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            if (scene != SceneManager.GetActiveScene().name) Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
            else Changes(before);
        }
        if (Application.isQuitting) Console.WriteLine("the game quit");
    }

    /// <summary>Carries out one command line.</summary>
    public static void Execute(string line)
    {
        var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "key":
                Console.WriteLine($"{w[1]}: {InputState.Press(w[1])} action(s) performed");
                break;
            case "hold":
                InputState.Set(w[1], new Vector2(float.Parse(w[2]), w.Length > 3 ? float.Parse(w[3]) : 0));
                break;
            case "run":
                Engine.Run(float.Parse(w[1]));
                break;
            case "click":
                Click(Engine.Find(w[1]) ?? throw new Exception("no object " + w[1]), w.Skip(2).ToArray());
                break;
            case "lobby":
                ulong lobby = SteamDirectory.OpenLobby(User(w[1]), ELobbyType.k_ELobbyTypePublic, 2);
                SteamMatchmaking.SetLobbyData((CSteamID)lobby, "name", w[2]);
                SteamMatchmaking.SetLobbyData((CSteamID)lobby, "gameName", w[3]);
                SteamMatchmaking.SetLobbyData((CSteamID)lobby, "HostAddress", User(w[1]).ToString());
                break;
            case "join":
                var manager = (CustomNetworkManager)NetworkManager.singleton;
                if (!SteamDirectory.Join(User(w[1]), (CSteamID)manager.steamLobbyId)) throw new Exception("the lobby is full or not open");
                manager.ConnectRemote();
                break;
            case "leave":
                SteamDirectory.Leave(User(w[1]), (CSteamID)((CustomNetworkManager)NetworkManager.singleton).steamLobbyId);
                NetworkServer.connections.Values.First(c => c.identity && c.identity.GetComponent<NetworkPlayerController>().playerSteamID == User(w[1]).m_SteamID).Disconnect();
                break;
            case "show":
                Show();
                break;
            default:
                throw new Exception("unknown command " + w[0]);
        }
    }

    static CSteamID User(string name) => SteamDirectory.Find(name) ?? SteamDirectory.AddUser(name);

    /// <summary>Without a method, presses the object's button; with one, calls that public method of its scripts.</summary>
    static void Click(GameObject target, string[] args)
    {
        if (args.Length == 0)
        {
            var button = target.GetComponent<Button>();
            if (!target.activeInHierarchy || !button.interactable) Console.WriteLine(target.name + " is not interactable");
            else button.onClick.Invoke();
            return;
        }
        foreach (var script in target.GetComponents<MonoBehaviour>())
        {
            var method = script.GetType().GetMethods().FirstOrDefault(m => m.Name == args[0]);
            if (method == null) continue;
            var values = new List<object>();
            int next = 1;
            foreach (var p in method.GetParameters())
                if (p.ParameterType == typeof(Vector2)) values.Add(new Vector2(float.Parse(args[next++]), float.Parse(args[next++])));
                else if (p.ParameterType.IsEnum) values.Add(Enum.Parse(p.ParameterType, args[next++]));
                else values.Add(Convert.ChangeType(args[next++], p.ParameterType, CultureInfo.InvariantCulture));
            method.Invoke(script, values.ToArray());
            return;
        }
        throw new Exception(target.name + " has no method " + args[0]);
    }

    static void Changes(Dictionary<GameObject, bool> before)
    {
        foreach (var group in Engine.live.Where(g => !before.ContainsKey(g) && g.transform.parent == null).GroupBy(g => g.name))
            Console.WriteLine($"+ {group.Key}" + (group.Count() > 1 ? " x" + group.Count() : ""));
        foreach (var group in before.Keys.Where(g => !g && g.transform.parent == null).GroupBy(g => g.name))
            Console.WriteLine($"- {group.Key}" + (group.Count() > 1 ? " x" + group.Count() : ""));
        foreach (var (g, was) in before)
            if (g && g.activeInHierarchy != was && (g.transform.parent == null || g.transform.parent.gameObject.activeInHierarchy))
                Console.WriteLine((was ? "hidden: " : "shown: ") + g.name);
    }

    static void Show()
    {
        Console.WriteLine($"scene {SceneManager.GetActiveScene().name}, time scale {Time.timeScale}");
        foreach (var root in Engine.live.Where(g => g.transform.parent == null).ToList()) Show(root, "");
    }

    static void Show(GameObject g, string indent)
    {
        var parts = new List<string> { g.transform.position.ToString() };
        if (!g.activeSelf) parts.Add("inactive");
        foreach (var c in g.GetComponents<Component>())
        {
            string part = c switch
            {
                TextMeshProUGUI t => $"text \"{t.text}\"",
                Button b => b.interactable ? "interactable" : "not interactable",
                Image i => i.sprite != null ? "image " + i.sprite : null,
                RawImage r => r.texture is Texture2D t2 ? $"avatar {t2.width}x{t2.height}" : "no avatar",
                SpriteRenderer s => $"sprite {s.sprite}" + (s.color.a < 1 ? $" alpha {s.color.a}" : ""),
                CinemachineVirtualCamera v => "priority " + v.Priority,
                AudioSource a => a.isPlaying ? "playing " + a.clip : null,
                Animator a => a.runtimeAnimatorController != null ? "animator " + a.runtimeAnimatorController : null,
                NetworkIdentity n => n.connectionToClient == null ? null : "owned by connection " + n.connectionToClient.connectionId,
                NetworkPlayerController p => $"player {p.playerIdNum} \"{p.playerName}\" connection {p.conectionID}",
                _ => null,
            };
            if (part != null) parts.Add(part);
        }
        Console.WriteLine($"{indent}{g.name}: {string.Join(", ", parts)}");
        foreach (Transform child in g.transform) Show(child.gameObject, indent + "  ");
    }
}
