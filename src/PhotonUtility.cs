/*
 * Provides a per-type singleton base for Photon behaviours and a helper that makes a behaviour
 * observed by its PhotonView. On Awake, the base registers the first instance of each concrete
 * type in a static dictionary and destroys later duplicates. On destroy, it unregisters only if it
 * is the registered instance.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PhotonSingleton : Photon.MonoBehaviour
{
    private static Dictionary<System.Type, PhotonSingleton> dictionary = new Dictionary<System.Type, PhotonSingleton>();
    protected PhotonSingleton()
    {

    }

    protected virtual void Awake()
    {
        Debug.Log("Singleton " + GetType());
        if (!dictionary.ContainsKey(this.GetType()))
        {
            dictionary.Add(this.GetType(), this);
        }
        else if (dictionary[this.GetType()] != this)
        {
            // Destroy(this) removes only this component, not its GameObject.
            Destroy(this);
        }
    }

    protected virtual void OnDestroy()
    {
        if (dictionary[this.GetType()] == this)
        {
            dictionary.Remove(this.GetType());
        }
    }
}

public static class PhotonUtility
{
    /// <summary>
    /// Adds a PhotonView if none exists, creates the observed list if it is null, and adds the
    /// behaviour only once, so repeat calls add no duplicates.
    /// </summary>
    public static void Observe(Photon.MonoBehaviour behaviour)
    {
        PhotonView view = behaviour.photonView;
        if (view == null)
        {
            view = behaviour.gameObject.AddComponent<PhotonView>();
        }
        if (view.ObservedComponents == null)
        {
            view.ObservedComponents = new List<Component>();
        }
        if (!view.ObservedComponents.Contains(behaviour))
        {
            view.ObservedComponents.Add(behaviour);
        }
    }
} 
