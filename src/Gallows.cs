/*
 * Gallows where a survivor is hung and loses health until rescued, dead or disconnected. Static
 * lists track every enabled gallows and the unoccupied ones, so callers can find the nearest free
 * one. A shared count of hangings per survivor lowers the victim's health on repeat hangings.
 * HangUp runs on the client that hangs the victim and tells the other clients by RPC so they also
 * mark the gallows occupied. Help releases it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gallows : Photon.MonoBehaviour, ITransformable
{
    [SerializeField]
    Transform Hook;

    Survivor hangupman;

    /// <summary>
    /// Seconds it takes to drain a survivor from full health to zero.
    /// </summary>
    const float killTime = 120;

    ActivableWindow activableWindow;

    static List<Gallows> list = new List<Gallows>();

    static List<Gallows> free = new List<Gallows>();

    /// <summary>
    /// Shared by every gallows, so repeat hangings count per survivor no matter which gallows is
    /// used.
    /// </summary>
    static Dictionary<Survivor, int> AttemptedToKill = new Dictionary<Survivor, int>();

    #region Свойства

    public bool IsFree { get { return hangupman == null; } }

    #endregion

    #region Инициалайзер

    void Awake()
    {
        PhotonUtility.Observe(this);
    }

    #endregion

    #region Осноные функции

    public void HangUp(Survivor victim)
    {
        hangupman = victim;
        if(free.Contains(this))
            free.Remove(this);
        hangupman.transform.position = Hook.position;
        hangupman.transform.localRotation = Hook.rotation;

        if(!AttemptedToKill.ContainsKey(victim))
        {
            AttemptedToKill.Add(victim, 1);
        }
        else
        {
            AttemptedToKill[victim]++;
        }

        // The second hanging caps HP at half and the third at a quarter, e.g. with FullHP 100, an
        // HP of 80 becomes 50 and then 25.
        if(AttemptedToKill[victim] == 2 && victim.HP > 0.5f * victim.FullHP)
            victim.HP = 0.5f * victim.FullHP;

        if(AttemptedToKill[victim] == 3 && victim.HP > 0.25f * victim.FullHP)
            victim.HP = 0.25f * victim.FullHP;

        // Resets the progress window and clears its activatable so it shows only the health drain.
        activableWindow = Window.GetWindow<ActivableWindow>();
        activableWindow.Activatable = null;
        activableWindow.Loading(0);
        activableWindow.Show();

        StartCoroutine("Killing");

        if(PhotonNetwork.inRoom)
            photonView.RPC("HangUpRPC", PhotonTargets.Others, victim.ID);
    }

    [PunRPC]
    void HangUpRPC(int id)
    {
        hangupman = User.GetUser(id) as Survivor;
        if(free.Contains(this))
            free.Remove(this);
    }

    IEnumerator Killing()
    {
        Debug.Log("Killing");
        // The drain rate is FullHP / 120 per second, e.g. about 0.83 per second for 100 HP.
        float speed = hangupman.FullHP / killTime;
        // Stops as soon as Help clears the victim or the victim disconnects or dies.
        while(hangupman != null && (hangupman.State != SurvivorState.Disconnect && hangupman.State != SurvivorState.Dead))
        {
            hangupman.HP -= speed * Time.deltaTime;
            activableWindow.Loading(hangupman.HP / hangupman.FullHP);
            yield return new WaitForEndOfFrame();
        }
    }

    public void Help()
    {
        // Hides the window only on the victim's own client.
        if(hangupman.ID == PhotonNetwork.player.ID)
            activableWindow.Hide();
        hangupman = null;
        if(!free.Contains(this))
            free.Add(this);
    }

    #endregion

    #region Статика

    void OnEnable()
    {
        if(!list.Contains(this))
            list.Add(this);
        // Only unoccupied gallows join the free list.
        if(IsFree && !free.Contains(this))
            free.Add(this);
    }

    void OnDisable()
    {
        if(list.Contains(this))
            list.Remove(this);
        if(free.Contains(this))
            free.Remove(this);
    }

    public static bool HaveFreeGallows()
    {
        return free.Count > 0;
    }

    public static Gallows GetNearGallowsFree(Vector3 position)
    {
        return UnityUtility.GetNearest(position, free);
    }

    public static Gallows GetNearGallows(Vector3 position)
    {
        return UnityUtility.GetNearest(position, list);
    }

    #endregion

    /// <summary>
    /// Also clears the static lists when the connection drops, because static fields outlive
    /// scenes.
    /// </summary>
    void OnDisconnectedFromPhoton()
    {
        if(list.Contains(this))
            list.Remove(this);
        if(free.Contains(this))
            free.Remove(this);
    }

    #region Реализация интерфейсов

    Transform ITransformable.transform { get { return transform; } }

    #endregion
}
