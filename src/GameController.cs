/*
 * Sets up a match scene by resetting the coin system and then spawning the local player's
 * character at a spawn point. Offline, it picks a random survivor point at once. In a room, it
 * first waits until every player has synced the scene. The master client then picks a survivor
 * point for each other player and sends it by buffered RPC, and each non-master client waits for
 * its point before spawning. The master client spawns at a random maniac point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameController : Photon.MonoBehaviour {

    public Transform[] SurvivorSpawnPosition;
    public Transform[] ManiacSpawnPosition;
    /// <summary>
    /// Set true at the end of Awake, which in a room is before the spawn has happened; being
    /// static, it keeps its value across scene loads.
    /// </summary>
    public static bool inited = false;
    [SerializeField] private UserInfo userInfo;

    private GameObject user;
    private List<int> occupiedPositionArray = new List<int>();
    /// <summary>
    /// Survivor indices the master client hands out, in the order they go to non-master players.
    /// </summary>
    private List<int> occupiedPositions = new List<int>();
    /// <summary>
    /// This client's survivor spawn index; -1 means not yet assigned, which WaitPlayers polls for.
    /// </summary>
    private int occupiedPosition = -1;

    private void Awake()
    {
        CoinSystem.Init();
        CoinSystem.ResetPrize();

        if (PhotonNetwork.inRoom)
        {
            StartCoroutine("WaitPlayers");
        }
        else
        {
            occupiedPosition = UnityEngine.Random.Range(0, SurvivorSpawnPosition.Length);
            InitUser();
        }
        inited = true;
    }

    IEnumerator WaitPlayers () 
    {
        // Blocks until PhotonLoader sees every player in the room loaded into this scene.
        yield return PhotonLoader.SyncCoroutine();

        if (PhotonNetwork.isMasterClient)
        {
            MasterInit();
        }
        
        // Non-master clients wait here until TakePosition sets their index; the master skips the
        // wait because it spawns at a maniac point.
        while (!PhotonNetwork.isMasterClient && occupiedPosition < 0)
        {
            yield return new WaitForEndOfFrame();
        }

        InitUser();
	}

    void OnJoinedRoom()
    {
    	Debug.Log("Joined");
    }

    void MasterInit()
    {
        int number;
        // Picks PlayerCount - 1 indices, one per player except the master. The random range
        // shrinks by the number already taken, and a collision steps upward; e.g. with 4 points
        // and {1} taken, Range(0,3) returning 1 becomes 2.
        for (int i = 0; i < PhotonNetwork.room.PlayerCount -1; i++)
        {
            number = UnityEngine.Random.Range(0, SurvivorSpawnPosition.Length - occupiedPositions.Count);
            while (occupiedPositions.Contains(number)) number++;

            occupiedPositions.Add(number);
        }

        int count = 0;
        foreach (var player in PhotonNetwork.otherPlayers)
        {
            if (!player.IsMasterClient)
            {
                // OthersBuffered with the target player's ID: every other client receives it,
                // including later joiners, and only the client whose ID matches keeps the value.
                photonView.RPC("TakePosition", PhotonTargets.OthersBuffered, occupiedPositions[count], player.ID);
                count++;
            }
        }
    }

    void InitUser()
    {
        if (user == null)
        {
            if (PhotonNetwork.inRoom)
            {
                user = PhotonNetwork.Instantiate(userInfo.Person.GamePrefabPath, Vector3.zero, Quaternion.identity, 0);
            }
            else
            {
                user = Instantiate(userInfo.Person.GamePrefab, Vector3.zero, Quaternion.identity);
            }

            // The master client is the maniac; its occupiedPosition stays -1, so it must not take
            // the survivor branch.
            if (PhotonNetwork.isMasterClient)
            {
                user.transform.position = ManiacSpawnPosition[UnityEngine.Random.Range(0, ManiacSpawnPosition.Length)].position;
            }
            else
            {
                user.transform.position = SurvivorSpawnPosition[occupiedPosition].position;
                user.transform.rotation = SurvivorSpawnPosition[occupiedPosition].rotation;
            }
        }
    }

    [PunRPC]
    internal void Log(string message)
    {
        Debug.Log(" Log: " + message);
    }

    [PunRPC]
    internal void TakePosition(int number, int id)
    {
        // The RPC reaches every client, so assignments meant for other players are ignored.
        if (id == PhotonNetwork.player.ID)
        {
            occupiedPosition = number;
        }
    }
    

    IEnumerator BondingCoroutine()
    {
        // Waits until one User exists per room player, then parents each User under the
        // MoveController that has the same owner ID.
        while (User.All.Count != PhotonNetwork.room.PlayerCount)
        {
            yield return new WaitForEndOfFrame();
        }

        Bonding();
    }

    void Bonding()
    {
        var moveControls = FindObjectsOfType<MoveController>();
        var users = FindObjectsOfType<User>();
        
        foreach (var moveControll in moveControls)
        {
            foreach (var u in users)
            {
                if (u.photonView.ownerId == moveControll.photonView.ownerId)
                {
                    u.transform.SetParent(moveControll.transform);
                    break;
                }
            }
        }
    }
	
    void OnDisconnectedFromPhoton()
    {
        // The disconnect window appears only if the round had not finished.
        if (!RoleController.Finish)
        {
            Window.Show("Disconnect Window");
        }
    }

    internal void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        // If the master changes before this client has spawned, all players are sent back to the
        // Main scene.
        if (user == null)
        {
            PhotonLoader.LoadLevelPhotonAll("Main");
        }
    }


    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

    }
}
