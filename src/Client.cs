/*
 * Matchmaking: Connect joins a random room, or creates one for MaxPlayers when none is open. When
 * the room is full the master starts the countdown on every client; TickCount counts the seconds
 * up to TickTime, and then the master loads the Game scene for everyone through PhotonLoader.
 */
using System.Collections;
using UnityEngine;

public class Client : PhotonSingleton<Client>
{
    private const string GameVersion = "1.0";
    private const byte MaxPlayers = 5;
    internal const float TickTime = 5;

    public static bool StartTick { get; private set; }
    public static float TickCount { get; private set; }

    public static void Connect()
    {
        StartTick = false;
        TickCount = 0;

        // Instance creates the client, so that it is there to receive the Photon callbacks.
        var client = Instance;

        if (PhotonNetwork.connected)
        {
            client.OnConnectedToMaster();
        }
        else
        {
            PhotonNetwork.ConnectUsingSettings(GameVersion);
        }
    }

    void OnConnectedToMaster()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        PhotonNetwork.CreateRoom(null, new RoomOptions() { MaxPlayers = MaxPlayers }, TypedLobby.Default);
    }

    void OnJoinedRoom()
    {
        CheckFullRoom();
    }

    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        CheckFullRoom();
    }

    void CheckFullRoom()
    {
        if (PhotonNetwork.isMasterClient && !StartTick && PhotonNetwork.room.PlayerCount >= PhotonNetwork.room.MaxPlayers)
        {
            photonView.RPC("StartTickRPC", PhotonTargets.All);
        }
    }

    [PunRPC]
    void StartTickRPC()
    {
        StopCoroutine("Tick");
        StartCoroutine("Tick");
    }

    IEnumerator Tick()
    {
        StartTick = true;
        TickCount = 0;

        while (TickCount < TickTime)
        {
            yield return null;
            TickCount += Time.deltaTime;
        }

        if (PhotonNetwork.isMasterClient)
        {
            PhotonLoader.LoadLevelPhotonAll("Game");
        }
    }

    internal override void OnDisconnectedFromPhoton()
    {
        StartTick = false;
        TickCount = 0;
        base.OnDisconnectedFromPhoton();
    }
}
