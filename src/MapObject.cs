/*
 * Scatters Count copies of a prefab across distinct, randomly chosen Positions. Only the master
 * client or an offline game runs the placement, and in a room it first waits until one User exists
 * per player. The master spawns through PhotonNetwork so other clients receive the objects, while
 * offline play uses plain Instantiate. Two editor context-menu actions either fill every position
 * with a prefab copy or clear all of them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MapObject : Photon.MonoBehaviour 
{
    public GameObject Prefab;
    public int Count;
    public Transform[] Positions;

    /// <summary>
    /// Resources folder prefix; the networked spawn loads "PrefabPath/prefab name", so the prefab
    /// must sit at that path.
    /// </summary>
    [SerializeField] private string PrefabPath = "Prefabs";

    private void Awake()
    {
        PhotonUtility.Observe(this);
    }
    void Start()
    {       
        if (PhotonNetwork.isMasterClient || !PhotonNetwork.inRoom)
        {
            StartCoroutine("InitObjects");
        }
    }
    IEnumerator InitObjects() 
    {
        if (PhotonNetwork.inRoom)
        {
            while (User.All.Count < PhotonNetwork.room.PlayerCount)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        // Count is clamped so there are never more picks than distinct positions.
        if (Positions.Length < Count)
            Count = Positions.Length;

        int[] numbers = new int[Count];
        
        for (int i = 0; i < Count; i++)
        {
            // Fills with -1, which no real index has, so Contains does not match index 0 against
            // unfilled slots, whose default is 0.
            numbers[i] = -1;
        }

        int number = -1;
        for (int i = 0; i < Count; i++)
        {
            // The range narrows by the number chosen so far, and a taken index steps up to the
            // next one; e.g. 5 positions with {2} chosen gives Range(0,4), and a result of 2
            // becomes 3.
            number = Random.Range(0, Positions.Length - i);
            while (numbers.Contains(number))
            {
                number++;
            }

            numbers[i] = number;
            if (PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.Instantiate(PrefabPath + "/" + Prefab.name, Positions[numbers[i]].position, Positions[numbers[i]].rotation, 0, new object[0]);
            }
            else
            {
                Instantiate(Prefab, Positions[numbers[i]].position, Positions[numbers[i]].rotation);
            }
        }
    }

    [PunRPC]
    public void SetPosition(GameObject gameObject, int PosNumber)
    {
        gameObject.transform.SetParent(Positions[PosNumber]);
        gameObject.transform.localPosition = Vector3.zero;
        gameObject.transform.localRotation = Quaternion.identity;
    }

    [ContextMenu("Create All")]
    public void CreateAll()
    {
        GameObject obj = null;
        for (int i = 0; i < Positions.Length; i++)
        {
            obj = Instantiate(Prefab);
            obj.transform.SetParent(Positions[i]);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localRotation = Quaternion.identity;
        }
    }

    [ContextMenu("Destroy All")]
    public void DestroyAll()
    {
        for (int i = 0; i < Positions.Length; i++)
        {
            // Walks children backwards because DestroyImmediate removes each one at once, which
            // shifts the indices of later children.
            for (int j = Positions[i].childCount - 1; j >= 0 ; j--)
            {
                DestroyImmediate(Positions[i].GetChild(j).gameObject);
            }      
        }
    }

    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

    }
}
