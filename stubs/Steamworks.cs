// Stand-in for Steamworks.NET (Steamworks): one in-process directory of users and lobbies. Results
// reach the Callback<T> handlers at once. SteamDirectory is the host's part: it adds other users,
// opens lobbies as them and has them join or leave. Not Steam's code.
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
    public struct CSteamID
    {
        public ulong m_SteamID;
        public CSteamID(ulong id) => m_SteamID = id;
        public static explicit operator CSteamID(ulong id) => new CSteamID(id);
        public static explicit operator ulong(CSteamID id) => id.m_SteamID;
        public override string ToString() => m_SteamID.ToString();
    }

    public struct SteamAPICall_t { }
    public enum ELobbyType { k_ELobbyTypePrivate, k_ELobbyTypeFriendsOnly, k_ELobbyTypePublic }
    public enum EResult { k_EResultOK = 1, k_EResultFail = 2 }
    public struct LobbyCreated_t { public EResult m_eResult; public ulong m_ulSteamIDLobby; }
    public struct LobbyEnter_t { public ulong m_ulSteamIDLobby; }
    public struct LobbyMatchList_t { public uint m_nLobbiesMatching; }
    public struct LobbyDataUpdate_t { public ulong m_ulSteamIDLobby; public ulong m_ulSteamIDMember; public byte m_bSuccess; }

    public class Callback<T>
    {
        public delegate void DispatchDelegate(T param);
        internal static readonly List<DispatchDelegate> handlers = new List<DispatchDelegate>();
        /// <summary>
        /// Each handler stays registered until SteamDirectory.Reset clears the list. The returned
        /// Callback has no Unregister or Dispose, unlike Steamworks.NET, where a callback can be
        /// removed.
        /// </summary>
        public static Callback<T> Create(DispatchDelegate func)
        {
            handlers.Add(func);
            return new Callback<T>();
        }
        internal static void Dispatch(T result) { foreach (var h in handlers.ToList()) h(result); }
    }

    public static class SteamUser
    {
        public static CSteamID GetSteamID() => SteamDirectory.local;
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() => GetFriendPersonaName(SteamDirectory.local);
        public static string GetFriendPersonaName(CSteamID id) =>
            SteamDirectory.users.TryGetValue(id.m_SteamID, out var u) ? u.name : "[unknown]";
        /// <summary>An image handle, or -1 when the user has no avatar.</summary>
        public static int GetLargeFriendAvatar(CSteamID id) =>
            SteamDirectory.users.TryGetValue(id.m_SteamID, out var u) ? u.avatar : -1;
    }

    public static class SteamUtils
    {
        public static bool GetImageSize(int image, out uint width, out uint height)
        {
            width = height = 0;
            if (image < 0 || image >= SteamDirectory.images.Count) return false;
            // Every image is taken as square with side sqrt(bytes / 4), so a 64-byte RGBA image
            // gives 4 x 4. Steam reports the image's real width and height.
            width = height = (uint)System.Math.Sqrt(SteamDirectory.images[image].Length / 4);
            return true;
        }

        public static bool GetImageRGBA(int image, byte[] dest, int destSize)
        {
            if (image < 0 || image >= SteamDirectory.images.Count || destSize < SteamDirectory.images[image].Length) return false;
            SteamDirectory.images[image].CopyTo(dest, 0);
            return true;
        }
    }

    public static class SteamMatchmaking
    {
        static int countFilter = -1;
        static List<ulong> lastList = new List<ulong>();

        public static SteamAPICall_t CreateLobby(ELobbyType type, int maxMembers)
        {
            ulong id = SteamDirectory.OpenLobby(SteamDirectory.local, type, maxMembers);
            // Both callbacks run before CreateLobby returns, and the call handle is empty. In
            // Steamworks.NET they arrive later, when SteamAPI.RunCallbacks runs.
            Callback<LobbyCreated_t>.Dispatch(new LobbyCreated_t { m_eResult = EResult.k_EResultOK, m_ulSteamIDLobby = id });
            Callback<LobbyEnter_t>.Dispatch(new LobbyEnter_t { m_ulSteamIDLobby = id });
            return default;
        }

        public static SteamAPICall_t JoinLobby(CSteamID lobby)
        {
            // A full or unknown lobby raises no LobbyEnter_t here. Steam still reports the failed
            // attempt through LobbyEnter_t.
            if (SteamDirectory.Join(SteamDirectory.local, lobby))
                Callback<LobbyEnter_t>.Dispatch(new LobbyEnter_t { m_ulSteamIDLobby = lobby.m_SteamID });
            return default;
        }

        /// <summary>
        /// Any caller may set data on any lobby here, while Steam lets only the lobby's owner do
        /// so.
        /// </summary>
        public static bool SetLobbyData(CSteamID lobby, string key, string value)
        {
            if (!SteamDirectory.lobbies.TryGetValue(lobby.m_SteamID, out var l)) return false;
            l.data[key] = value;
            return true;
        }

        public static string GetLobbyData(CSteamID lobby, string key) =>
            SteamDirectory.lobbies.TryGetValue(lobby.m_SteamID, out var l) && l.data.TryGetValue(key, out var v) ? v : "";

        public static CSteamID GetLobbyMemberByIndex(CSteamID lobby, int index) =>
            SteamDirectory.lobbies.TryGetValue(lobby.m_SteamID, out var l) && index < l.members.Count ? new CSteamID(l.members[index]) : default;

        /// <summary>Applies to the next list request only.</summary>
        public static void AddRequestLobbyListResultCountFilter(int maxResults) => countFilter = maxResults;

        /// <summary>Lists the public lobbies that have room.</summary>
        public static SteamAPICall_t RequestLobbyList()
        {
            lastList = SteamDirectory.lobbies.Where(l => l.Value.type == ELobbyType.k_ELobbyTypePublic && l.Value.members.Count < l.Value.max)
                .Select(l => l.Key).Take(countFilter < 0 ? int.MaxValue : countFilter).ToList();
            countFilter = -1;
            Callback<LobbyMatchList_t>.Dispatch(new LobbyMatchList_t { m_nLobbiesMatching = (uint)lastList.Count });
            return default;
        }

        public static CSteamID GetLobbyByIndex(int lobby) => new CSteamID(lastList[lobby]);

        public static bool RequestLobbyData(CSteamID lobby)
        {
            if (!SteamDirectory.lobbies.ContainsKey(lobby.m_SteamID)) return false;
            Callback<LobbyDataUpdate_t>.Dispatch(new LobbyDataUpdate_t { m_ulSteamIDLobby = lobby.m_SteamID, m_ulSteamIDMember = lobby.m_SteamID, m_bSuccess = 1 });
            return true;
        }
    }

    /// <summary>The host's part: the users and lobbies that Steam's servers would hold.</summary>
    public static class SteamDirectory
    {
        internal class User { public string name; public int avatar = -1; }
        internal class Lobby { public ELobbyType type; public int max; public List<ulong> members = new List<ulong>(); public Dictionary<string, string> data = new Dictionary<string, string>(); }

        internal static readonly Dictionary<ulong, User> users = new Dictionary<ulong, User>();
        internal static readonly Dictionary<ulong, Lobby> lobbies = new Dictionary<ulong, Lobby>();
        internal static readonly List<byte[]> images = new List<byte[]>();
        internal static CSteamID local;
        static ulong nextId;

        /// <summary>Starts afresh with this process's user signed in under that name.</summary>
        public static void Reset(string localName, byte[] avatar = null)
        {
            users.Clear(); lobbies.Clear(); images.Clear(); nextId = 76561198000000000;
            Callback<LobbyCreated_t>.handlers.Clear(); Callback<LobbyEnter_t>.handlers.Clear();
            Callback<LobbyMatchList_t>.handlers.Clear(); Callback<LobbyDataUpdate_t>.handlers.Clear();
            local = AddUser(localName, avatar);
        }

        /// <summary>Another user, with an optional square RGBA avatar.</summary>
        public static CSteamID AddUser(string name, byte[] avatar = null)
        {
            users[++nextId] = new User { name = name };
            if (avatar != null)
            {
                users[nextId].avatar = images.Count;
                images.Add(avatar);
            }
            return new CSteamID(nextId);
        }

        public static CSteamID? Find(string name) =>
            users.Where(u => u.Value.name == name).Select(u => (CSteamID?)new CSteamID(u.Key)).FirstOrDefault();

        public static ulong OpenLobby(CSteamID owner, ELobbyType type, int maxMembers)
        {
            lobbies[++nextId] = new Lobby { type = type, max = maxMembers, members = { owner.m_SteamID } };
            return nextId;
        }

        public static bool Join(CSteamID user, CSteamID lobby)
        {
            if (!lobbies.TryGetValue(lobby.m_SteamID, out var l) || l.members.Count >= l.max) return false;
            l.members.Add(user.m_SteamID);
            return true;
        }

        public static void Leave(CSteamID user, CSteamID lobby)
        {
            if (lobbies.TryGetValue(lobby.m_SteamID, out var l)) l.members.Remove(user.m_SteamID);
        }
    }
}
