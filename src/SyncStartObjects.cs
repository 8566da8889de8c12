/*
 * Holds back listed behaviours and objects at start: Awake disables every Behaviour on the
 * Behaviours objects and deactivates GameObjects, and LoadUser re-enables them once User.All holds
 * as many users as the room has players.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SyncStartObjects : MonoBehaviour
{
    [SerializeField]
    GameObject[] Behaviours;
    [SerializeField]
    GameObject[] GameObjects;
    List<Behaviour> list = new List<Behaviour>();
    private void Awake()
    {
        foreach (var item in Behaviours)
        {
            list.AddRange(item.GetComponents<Behaviour>());
        }
        foreach (var behaviour in list)
        {
            behaviour.enabled = false;
        }
        foreach (var item in GameObjects)
        {
            item.SetActive(false);
        }
        StartCoroutine("LoadUser");
    }


    // Update is called once per frame
    void Update()
    {

    }
    IEnumerator LoadUser()
    {
        // Outside a room nothing is awaited, so everything is re-enabled during the StartCoroutine
        // call in Awake.
        if (PhotonNetwork.inRoom)
        {
            while (User.All.Count < PhotonNetwork.room.PlayerCount)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        foreach (var item in list)
        {
            item.enabled = true;
        }
        foreach (var item in GameObjects)
        {
            item.SetActive(true);
        }
    }
}
