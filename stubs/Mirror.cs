// Stand-in for Mirror networking, one process in host mode: this process runs the server and its
// own client (connection 0); a second player is a remote connection that the host's part opens
// and closes. No weaver: a [Command] or [ClientRpc] is a plain call here. Not Mirror's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mirror
{
    [AttributeUsage(AttributeTargets.Method)] public class CommandAttribute : Attribute { public bool requiresAuthority = true; }
    [AttributeUsage(AttributeTargets.Method)] public class ClientRpcAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SyncVarAttribute : Attribute { }

    public class NetworkConnectionToClient
    {
        public readonly int connectionId;
        public NetworkIdentity identity;
        public NetworkConnectionToClient(int connectionId) => this.connectionId = connectionId;

        /// <summary>Closes the connection: the server destroys its player object, as Mirror does by default.</summary>
        public void Disconnect()
        {
            NetworkServer.connections.Remove(connectionId);
            if (identity) NetworkServer.Destroy(identity.gameObject);
        }
    }

    public class NetworkIdentity : MonoBehaviour
    {
        public NetworkConnectionToClient connectionToClient;
        public void AssignClientAuthority(NetworkConnectionToClient conn) => connectionToClient = conn;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkIdentity netIdentity => GetComponentInParent<NetworkIdentity>();
        public NetworkConnectionToClient connectionToClient => netIdentity?.connectionToClient;
        public bool isServer => NetworkServer.active;
        public bool isClient => NetworkClient.active;
        public bool isOwned => connectionToClient != null && connectionToClient == NetworkServer.localConnection;
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }
        public virtual void OnStartLocalPlayer() { }
    }

    public static class NetworkClient
    {
        public static bool active;
        public static void Shutdown() => active = false;
    }

    public static class NetworkServer
    {
        public static bool active;
        public static NetworkConnectionToClient localConnection;
        public static readonly Dictionary<int, NetworkConnectionToClient> connections = new Dictionary<int, NetworkConnectionToClient>();

        public static void Shutdown() { active = false; localConnection = null; connections.Clear(); }

        /// <summary>Shows a live object to the clients: in this one process, its client callbacks run.</summary>
        public static void Spawn(GameObject obj, NetworkConnectionToClient ownerConnection = null)
        {
            var identity = obj.GetComponent<NetworkIdentity>();
            if (identity && ownerConnection != null) identity.connectionToClient = ownerConnection;
            foreach (var b in obj.GetComponents<NetworkBehaviour>()) b.OnStartClient();
            if (identity && ownerConnection != null && ownerConnection == localConnection)
                foreach (var b in obj.GetComponents<NetworkBehaviour>()) b.OnStartLocalPlayer();
        }

        public static void Destroy(GameObject obj)
        {
            foreach (var b in obj.GetComponents<NetworkBehaviour>()) b.OnStopClient();
            UnityEngine.Object.Destroy(obj);
        }

        public static bool AddPlayerForConnection(NetworkConnectionToClient conn, GameObject player)
        {
            conn.identity = player.GetComponent<NetworkIdentity>();
            Spawn(player, conn);
            return true;
        }
    }

    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;
        public string networkAddress = "localhost";
        public string onlineScene;
        int nextConnectionId = 1;

        public virtual void Awake()
        {
            if (singleton && singleton != this) { Destroy(gameObject); return; }
            singleton = this;
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>Starts the server and this process's client; the client connects and adds its player a frame after the online scene loads.</summary>
        public void StartHost()
        {
            NetworkServer.active = NetworkClient.active = true;
            NetworkServer.localConnection = NetworkServer.connections[0] = new NetworkConnectionToClient(0);
            if (!string.IsNullOrEmpty(onlineScene)) ServerChangeScene(onlineScene);
            StartCoroutine(AddLocalPlayer());
        }

        IEnumerator AddLocalPlayer()
        {
            yield return null;
            yield return null;
            OnServerAddPlayer(NetworkServer.localConnection);
        }

        /// <summary>No host answers in this process: the client only keeps its address and counts as started.</summary>
        public void StartClient() => NetworkClient.active = true;

        public virtual void ServerChangeScene(string newSceneName) => SceneManager.LoadScene(newSceneName);

        public virtual void OnServerAddPlayer(NetworkConnectionToClient conn) { }

        /// <summary>The host's part: a remote player's client connects and asks for its player.</summary>
        public NetworkConnectionToClient ConnectRemote()
        {
            var conn = NetworkServer.connections[nextConnectionId] = new NetworkConnectionToClient(nextConnectionId++);
            OnServerAddPlayer(conn);
            return conn;
        }
    }
}
