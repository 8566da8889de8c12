// Stand-in for the Photon PUN classic networking client: an in-process server with one seat.
// Connecting, joining and creating rooms answer on later frames through the PUN callbacks sent to
// every live MonoBehaviour. No other player is ever online, so a random join fails while no room
// exists and a created room holds this player alone. In a room the local player (ID 1) is the
// master and owns what it instantiates and the scene's views; RPCs to All, AllBuffered and MasterClient run at once here, and
// Others/OthersBuffered reach nobody. Not in a room, an RPC only logs a warning.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public bool IsMasterClient { get { return PhotonNetwork.inRoom && ID == PhotonNetwork.player.ID; } }
}

public class RoomInfo
{
    public int PlayerCount { get; internal set; }
    public byte MaxPlayers { get; internal set; }
}

public class Room : RoomInfo { }

public class RoomOptions
{
    public byte MaxPlayers;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public struct PhotonMessageInfo { }

public class PhotonStream
{
    readonly Queue<object> data = new Queue<object>();
    public bool isWriting { get; }
    public void SendNext(object obj) { data.Enqueue(obj); }
    public object ReceiveNext() { return data.Dequeue(); }
}

public static class PhotonNetwork
{
    static readonly PhotonPlayer local = new PhotonPlayer { ID = -1 };
    static readonly List<Action> next = new List<Action>();
    static bool hooked, joined;

    public static ConnectionState connectionState { get; private set; }
    public static bool connected { get { return connectionState == ConnectionState.Connected; } }
    public static bool inRoom { get { return joined && connected; } }
    public static bool isMasterClient { get { return inRoom; } }
    public static Room room { get; private set; }
    public static PhotonPlayer player { get { return local; } }
    public static PhotonPlayer[] playerList { get { return inRoom ? new[] { local } : new PhotonPlayer[0]; } }
    public static PhotonPlayer[] otherPlayers { get { return new PhotonPlayer[0]; } }
    public static string CloudRegion { get { return connected ? "local" : ""; } }

    /// <summary>Runs the callback on the next frame.</summary>
    static void Later(Action action)
    {
        if (!hooked) { Engine.OnFrame += Tick; hooked = true; }
        next.Add(action);
    }

    static void Tick()
    {
        var due = next.ToList();
        next.Clear();
        foreach (var action in due) action();
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connectionState != ConnectionState.Disconnected) return false;
        connectionState = ConnectionState.Connecting;
        Later(() =>
        {
            if (connectionState != ConnectionState.Connecting) return;
            connectionState = ConnectionState.Connected;
            Engine.SendToAll("OnConnectedToMaster");
        });
        return true;
    }

    public static bool JoinRandomRoom()
    {
        if (!connected || inRoom) return false;
        Later(() => { if (connected) Engine.SendToAll("OnPhotonRandomJoinFailed", (object)new object[] { (short)32760, "No match found" }); });
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!connected || inRoom) return false;
        Later(() =>
        {
            if (!connected) return;
            room = new Room { PlayerCount = 1, MaxPlayers = 1 };
            local.ID = 1;
            joined = true;
            Engine.SendToAll("OnJoinedRoom");
        });
        return true;
    }

    /// <summary>Leaves at once (not in a room any more); the room and player ID are cleared and
    /// OnDisconnectedFromPhoton is sent on the next frame.</summary>
    public static void Disconnect()
    {
        if (connectionState == ConnectionState.Disconnected || connectionState == ConnectionState.Disconnecting) return;
        connectionState = ConnectionState.Disconnecting;
        joined = false;
        Later(() =>
        {
            connectionState = ConnectionState.Disconnected;
            room = null;
            local.ID = -1;
            Engine.SendToAll("OnDisconnectedFromPhoton");
        });
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        return Instantiate(prefabName, position, rotation, group, null);
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        var prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder.");
            return null;
        }
        var instance = UnityEngine.Object.Instantiate(prefab, position, rotation);
        if (inRoom)
            foreach (var view in instance.GetComponentsInChildren<PhotonView>()) view.owner = player.ID;
        return instance;
    }

    public static void Destroy(GameObject targetGo) { UnityEngine.Object.Destroy(targetGo); }

    /// <summary>Forgets the connection (for tests).</summary>
    public static void Reset()
    {
        connectionState = ConnectionState.Disconnected;
        room = null;
        joined = false;
        local.ID = -1;
        next.Clear();
    }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    public List<Component> ObservedComponents;

    internal int owner;

    /// <summary>The player who instantiated it in a room (kept after leaving); a scene view's is the master's while in a room.</summary>
    public int ownerId { get { return owner != 0 ? owner : PhotonNetwork.inRoom ? PhotonNetwork.player.ID : 0; } }

    public bool isMine { get { return ownerId == PhotonNetwork.player.ID; } }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!PhotonNetwork.inRoom)
        {
            Debug.LogWarning("RPC method '" + methodName + "' not sent: not in a room.");
            return;
        }
        if (target == PhotonTargets.Others || target == PhotonTargets.OthersBuffered) return;
        parameters = parameters ?? new object[0];
        foreach (var behaviour in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
            foreach (var method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.Name != methodName || !method.IsDefined(typeof(PunRPC), true)) continue;
                var args = Match(method.GetParameters(), parameters);
                if (args == null) continue;
                Engine.Call(behaviour, method, args);
                break;
            }
    }

    static object[] Match(ParameterInfo[] ps, object[] given)
    {
        bool paramArray = ps.Length > 0 && ps[ps.Length - 1].IsDefined(typeof(ParamArrayAttribute), false);
        int fixedCount = paramArray ? ps.Length - 1 : ps.Length;
        if (given.Length < fixedCount || (!paramArray && given.Length != fixedCount)) return null;
        var args = new object[ps.Length];
        for (int i = 0; i < fixedCount; i++)
        {
            var value = given[i];
            var type = ps[i].ParameterType;
            if (value != null && value.GetType().IsEnum && type == typeof(int)) value = (int)value;
            if (value == null ? type.IsValueType : !type.IsInstanceOfType(value)) return null;
            args[i] = value;
        }
        if (paramArray)
        {
            if (given.Length == ps.Length && (given[fixedCount] == null || given[fixedCount] is object[])) args[fixedCount] = given[fixedCount];
            else args[fixedCount] = given.Skip(fixedCount).ToArray();
        }
        return args;
    }
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        /// <summary>The view on this object or its nearest parent, as PUN finds it.</summary>
        public PhotonView photonView
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var view = t.GetComponent<PhotonView>();
                    if (view != null) return view;
                }
                return null;
            }
        }
    }
}
