/*
 * Gives each subclass one shared instance: the getter reuses the registered copy, else finds one
 * in the scene, else creates one from the prefab named after the type, locally outside a Photon
 * room and networked inside one. Awake registers the first copy and strips later duplicates, and
 * disconnect or destruction clears the reference so the next access starts over.
 */
using System;
using UnityEngine;

/// <summary>
/// PhotonSingleton://To Create a Singleton class that follow PhotonNetwork.Instantiate && OnPhotonSerializeView()
/// 1.Put PhotonView in Instantiate Object
/// 2.Add PhotonSingleton into the Instantiate Object Script
/// 
///      public class MapManager : PhotonSingleton<MapManager>
///      {
///          public static MapManager Instance
///          private MapManager() { }
///      }
/// </summary>
/// <typeparam name="T"></typeparam> 
/// PhotonSingleton.Instance://To Search Exsiting Singleton Script, PhotonNetwork.Instantiate(Path of Object + Script name) if does not exsit
/// 
public class PhotonSingleton<T> : Photon.MonoBehaviour where T : PhotonSingleton<T>
{
    protected static T _instance;

    /// <summary>
    /// Override to return false so the copy is not kept across scene loads.
    /// </summary>
    protected virtual bool DontDestroy { get { return true; } } //That means it alive permanently on the nameplate or until this scene end

    public static T Instance
    {
        get
        {
            // Unity's overloaded null check treats a destroyed component as null, so a stale
            // reference also triggers a new search.
            if (_instance == null || _instance.gameObject == null)
            {
                _instance = FindObjectOfType<T>();
                // In a room this getter does not assign the spawned copy itself; the copy's Awake
                // registers it.
                if (_instance == null)
                {
                    // Photon Network not in Game Scene, Only testing profore move into game
                    if (PhotonNetwork.inRoom == false)
                    {
                        // For MapManager this loads "Prefabs/MapManager", and that prefab must
                        // carry the T component.
                        _instance = Instantiate(Resources.Load<GameObject>("Prefabs/" + typeof(T).Name)).GetComponent<T>();
                        Debug.Log("Offline Instantiate");
                    }
                    else PhotonNetwork.Instantiate("Prefabs/" + typeof(T).Name, Vector3.zero, Quaternion.identity, 0);
                }
            }
            return _instance;
        }
    }

    protected virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = GetComponent<T>();
        }

        if (_instance == this)
        {
            if (_instance.DontDestroy)
            {
                DontDestroyOnLoad(_instance.gameObject);
            }

            PhotonUtility.Observe(_instance);
        }
        else
        {
            // Only the duplicate component is removed, not its GameObject.
            Destroy(this);
        }
    }

    internal virtual void OnDisconnectedFromPhoton()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    protected virtual void OnDestroy()
    {
        Debug.Log("Destroy " + gameObject.name);
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
