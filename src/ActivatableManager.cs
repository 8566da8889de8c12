/*
 * Keeps runtime copies of activatable assets for one networked object, runs their per-frame logic
 * and sends their interactions to other players over Photon. Awake clones each non-null asset,
 * gives it this manager, then calls Init and ResetItem in that order. Each public call applies its
 * change locally and sends an RPC that names the target by its position in the list, and each
 * receiving method checks that position first. The generic RPC path lets an activatable call its
 * own [PunRPC] methods on other peers through reflection.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivatableManager : Photon.MonoBehaviour
{
    [SerializeField]
    ActivatableObject[] _activatables;
    /// <summary>
    /// Runtime clones built in Awake. List positions serve as network IDs, so peers agree on an ID
    /// only when each builds the list from the same serialized array.
    /// </summary>
    List<ActivatableObject> activatables;

    public List<ActivatableObject> Activatables
    {
        get
        {
            return activatables;
        }

        private set
        {
            activatables = value;
        }
    }


    /// <summary>
    /// Returns the first entry, in list order, whose runtime type is T or derives from it, or null
    /// when none matches.
    /// </summary>
    public T GetActivable<T>()
        where T: ActivatableObject
    {
        foreach (var act in Activatables)
        {
            if (act is T)
                return act as T;    
        }

        return null;
    }

    void Awake()
    {
        Activatables = new List<ActivatableObject>();

        for (int i = 0; i < _activatables.Length; i++)
        {
            // Null slots are skipped, so a list position can differ from the slot's index in the
            // array. With slots [A, null, B], B gets ID 1.
            if (_activatables[i] != null)
                Activatables.Add(Instantiate(_activatables[i]));
        }

        foreach (var act in Activatables)
        {
            // Manager is set before Init because subclasses look up components and the transform
            // through it. ResetItem runs last because some Progress setters write to a component
            // that Init finds.
            act.Manager = this;
            act.Init();
            act.ResetItem();
        }

    }

    void Update()
    {
        // Activatables are ScriptableObjects, which Unity does not tick, so their per-frame logic
        // runs only through this loop.
        foreach (var act in Activatables)
        {
            act.Update();
        }
    }

    /// <summary>
    /// Compares by reference and returns -1 for an object this manager did not create. Receivers
    /// then drop the call, because IsValidID rejects negative IDs.
    /// </summary>
    public int GetActivableID(ActivatableObject activable)
    {
        for (int i = 0; i < Activatables.Count; i++)
        {
            if (Activatables[i] == activable) return i;
        }

        return -1;
    }

    public void StartActivate(ActivatableObject activable, IActivator activator)
    {
        activable.StartActivate(activator);

        if (PhotonNetwork.inRoom)
        {
            // The activator travels as its PhotonView owner ID and the receiver maps it back to
            // that player's active activator. The call is buffered, so players who join later
            // replay it.
            photonView.RPC("StartActivateRPC", PhotonTargets.OthersBuffered, GetActivableID(activable), activator.photonView.ownerId);
        }
    }

    [PunRPC]
    internal void StartActivateRPC(int ID, int userID)
    {
        if (!IsValidID(ID)) return;
        // Adds straight to the list without calling StartActivate, so BeginActivate and its
        // animator flag do not run on remote peers.
        Activatables[ID].activators.Add(User.GetUser(userID).GetComponent<ActivatorManager>().activeActivator);
    }

    public void StopActivate(ActivatableObject activable, IActivator activator)
    {
        activable.StopActivate(activator);

        if (PhotonNetwork.inRoom)
        {
            photonView.RPC("StopActivateRPC", PhotonTargets.OthersBuffered, GetActivableID(activable), activator.photonView.ownerId);
        }
    }

    [PunRPC]
    internal void StopActivateRPC(int ID, int userID)
    {
        if (!IsValidID(ID)) return;
        Activatables[ID].activators.Remove(User.GetUser(userID).GetComponent<ActivatorManager>().activeActivator);
    }

    public void SkillCheck(ActivatableObject activable, Validate value)
    {
        if (PhotonNetwork.inRoom)
        {
            // The result is sent before it is applied here. Remote peers get SkillCheckOther,
            // which plays feedback and clears the check state but leaves progress as it is.
            photonView.RPC("SkillCheckOther", PhotonTargets.OthersBuffered, GetActivableID(activable), (int)value);
        }

        activable.SkillCheck(value);
    }

    [PunRPC]
    internal void SkillCheckOther(int ID, int param)
    {
        if (!IsValidID(ID)) return;
        Activatables[ID].SkillCheckOther(param);
    }

    public void LockCheck(ActivatableObject activable)
    {
        if (PhotonNetwork.inRoom)
        {
            // AllBuffered also runs the RPC on this client, so the lock is set the same way on
            // every peer. Offline, the RPC method is called directly.
            photonView.RPC("LockCheckRPC", PhotonTargets.AllBuffered, GetActivableID(activable));
        }
        else
        {
            LockCheckRPC(GetActivableID(activable));
        }
    }

    [PunRPC]
    internal void LockCheckRPC(int ID)
    {
        if (!IsValidID(ID)) return;
        Activatables[ID].LockCheck();
    }

    public void UnlockCheck(ActivatableObject activable)
    {
        if (PhotonNetwork.inRoom)
        {
            photonView.RPC("UnlockCheckRPC", PhotonTargets.AllBuffered, GetActivableID(activable));
        }
        else
        {
            UnlockCheckRPC(GetActivableID(activable));
        }
    }

    [PunRPC]
    internal void UnlockCheckRPC(int ID)
    {
        if (!IsValidID(ID)) return;
        Activatables[ID].UnlockCheck();
    }

    public void RPC(ActivatableObject activatable ,PhotonTargets targetPlayer, string MethodName, params object[] Params)
    {
        photonView.RPC("InvokeRPC", targetPlayer, GetActivableID(activatable), MethodName, Params);
    }

    [PunRPC]
    internal void InvokeRPC(int ID,string MethodName, params object[] Params)
    {
        if (!IsValidID(ID)) return;
        // Only a method marked [PunRPC] on the target's runtime type, or inherited into it, can be
        // invoked by name. Any other name is ignored.
        if (!IsRpcMethod(Activatables[ID], MethodName)) return;
        Reflection.InvokeMethod(Activatables[ID], MethodName, Params);
    }

    private bool IsValidID(int ID)
    {
        return Activatables != null && ID >= 0 && ID < Activatables.Count;
    }

    private bool IsRpcMethod(ActivatableObject target, string name)
    {
        if (target == null || string.IsNullOrEmpty(name)) return false;

        var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
        foreach (var method in target.GetType().GetMethods(flags))
        {
            if (method.Name == name && method.IsDefined(typeof(PunRPC), true)) return true;
        }

        return false;
    }

    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        
    }
}
