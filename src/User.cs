/*
 * Abstract base for networked player characters: each instance adds itself to the static All list
 * in Awake, remote copies in a room are disabled, and Mine finds and caches the locally controlled
 * one. On the controlling copy Update sets a target Motion from MoveController.Mine, and
 * MotionCoroutine eases the animator's Motion float toward it each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[RequireComponent(typeof(Collider))]
public abstract class User : Photon.MonoBehaviour
{
    public Animator animator;
    public Sound sound;

    public static List<User> All = new List<User>();
    private static User mine;

    public static User Mine
    {
        get
        {
            // Cached after the first hit; outside a room the first User found counts as mine.
            if (mine == null)
            {
                User[] users = FindObjectsOfType<User>();
                foreach (var user in users)
                {
                    if (user.photonView.isMine || !PhotonNetwork.inRoom)
                    {
                        mine = user;
                        break;
                    }
                }
            }
            return mine;
        }
    }

    /// <summary>
    /// Scans all of All, so a duplicate ID returns the last match.
    /// </summary>
    public static User GetUser(int id)
    {
        User result = null;
        foreach (var user in All)
        {
            if (user.ID == id && user.gameObject != null)
            {
                result = user;
            }
        }
        return result;
    }

    public int ID
    {
        get { return photonView.ownerId; }
    }

    protected virtual void Awake()
    {
        PhotonUtility.Observe(this);
        animator = GetComponent<Animator>();
        sound = GetComponentInChildren<Sound>();
        Activator = GetComponent<ActivatorManager>();
        GetComponent<Collider>().isTrigger = true;
        All.Add(this);
        // Disabling remote copies stops their Update; their AudioListener is turned off so only
        // the local copy's listens.
        if (!photonView.isMine && PhotonNetwork.inRoom)
        {
            enabled = false;
            GetComponent<AudioListener>().enabled = false;
        }
    }

    public ActivatorManager Activator { get; protected set; }
    public float WoundedThreshold { get; private set; }

    public abstract bool CanAction { get; }
    public abstract bool CanActivate { get; }

    public virtual void Act()
    {
        Activator.StartActivate();
    }

    public void Break()
    {
        if (Activator.IsActivating)
        {
            Activator.StopActivate();
        }
    }

    protected virtual void Update()
    {
        if (photonView.isMine || !PhotonNetwork.inRoom)
        {
            if (MoveController.Mine.IsRunning())
            {
                // Target values: 1 running, 0 moving, -1 still.
                Motion = 1;
            }
            else if (MoveController.Mine.IsMoving())
            {
                Motion = 0;
            }
            else
                Motion = -1;
        }
    }

    float Motion;
    float MotionRate = 5f;
    IEnumerator MotionCoroutine()
    {
        while (enabled)
        {
            var motion = animator.GetFloat("Motion");
            // At MotionRate 5 the value moves 5 times deltaTime toward Motion and snaps to it on
            // overshoot, so going from 0 to 1 takes 0.2 seconds.
            if (Motion != motion)
            {
                bool plus = Motion > motion;
                motion += (plus ? 1 : -1) * MotionRate * Time.deltaTime;
                if ((plus && motion > Motion) || (!plus && motion < Motion))
                {
                    motion = Motion;
                }
                animator.SetFloat("Motion", motion);
            }
            yield return new WaitForEndOfFrame();
        }
    }

    internal void Step()
    {
        if (animator.GetFloat("Footstep") > 0.8f)
        {
            // Random.Range with int bounds excludes 4, so one of Step0 to Step3 plays.
            sound.Play("Step" + Random.Range(0, 4));
        }
    }

    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }

    protected virtual void OnEnable()
    {
        if (photonView.isMine || !PhotonNetwork.inRoom)
        {
            StartCoroutine("MotionCoroutine");
        }
    }

    /// <summary>
    /// Destroying the local user, or any user offline, empties All for every user.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (!PhotonNetwork.inRoom || ID == PhotonNetwork.player.ID)
        {
            All.Clear();
        }
    }

    internal virtual void OnDisconnectedFromPhoton()
    {
        if (!PhotonNetwork.inRoom || ID == PhotonNetwork.player.ID)
        {
            All.Clear();
        }
    }

    internal void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        // With fewer than two players left the Final scene loads; a departing Helpless survivor is
        // also counted as a kill on the master client before the user is removed from All.
        if (PhotonNetwork.playerList.Length < 2)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Final");
        }
        User user = GetUser(otherPlayer.ID);
        if (user is Survivor)
        {
            Survivor person = user as Survivor;
            if (person.State == SurvivorState.Helpless && PhotonNetwork.isMasterClient && !Maniac.Kills.Contains(otherPlayer.ID))
            {
                Maniac.Kills.Add(otherPlayer.ID);
            }
        }
        All.Remove(user);
    }
}
