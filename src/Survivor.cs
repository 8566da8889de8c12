/*
 * Survivor character kept in step over Photon: HP and State both lead into UpdateState, which
 * adjusts local movement, remote x-ray visibility, kill records, the animator and listeners.
 * Setting State applies it here and sends it as a buffered RPC to other clients, while HP travels
 * through OnPhotonSerializeView and sets Dead on reaching zero. Comparisons such as below Сreepy
 * or below Bled depend on the numeric order of SurvivorState.
 */
using System;
using Random = UnityEngine.Random;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Collider))]
public class Survivor : User
{
    FootprintController footprints;
    XRayObject xRayObject;

    [SerializeField]
    SurvivorState _state;

    const float force = 4f;
    [SerializeField]
    Transform Handle;

    public event Action<Survivor> OnUpdateState;
    public event Action<Survivor> OnUpdateHp;

    public float FullHP = 100;
    float _hp = 100f;
    string PrefabName = "Prefabs/Grenade";

    public float HP
    {
        get { return _hp; }
        set
        {
            // Negative values clamp to 0, so setting -15 stores 0 and triggers Dead.
            _hp = value;
            if (_hp < 0)
                _hp = 0;
            if (OnUpdateHp != null)
            {
                OnUpdateHp(this);
            }
            if (_hp == 0)
                UpdateState((int)SurvivorState.Dead);
        }
    }

    public SurvivorState State
    {
        get { return _state; }
        set
        {
            UpdateState((int)value);
            // OthersBuffered makes Photon keep the call for players who join later.
            if (PhotonNetwork.inRoom)
                photonView.RPC("UpdateState", PhotonTargets.OthersBuffered, value);
        }
    }

    [PunRPC]
    internal void UpdateState(int value)
    {
        // The owning or offline copy handles movement effects; other copies on non-master clients
        // only toggle x-ray visibility, which is on in the Bled state alone.
        if (photonView.isMine || !PhotonNetwork.inRoom)
        {
            // Going from above Wounded to Wounded or better removes the slowdown, while entering
            // Сreepy calls Slow(0.4f).
            if (_state > SurvivorState.Wounded && value <= (int)SurvivorState.Wounded)
            {
                MoveController.Mine.Unslow();
            }
            if (value == (int)SurvivorState.Сreepy)
            {
                MoveController.Mine.Slow(0.4f);
            }
        }
        else if (!PhotonNetwork.isMasterClient)
        {
            if (value == (int)SurvivorState.Bled)
            {
                xRayObject.Activate();
            }
            else
            {
                xRayObject.Deactivate();
            }
        }
        _state = (SurvivorState)value;
        if (photonView.isMine || !PhotonNetwork.inRoom)
        {
            if (Activator.IsActivating)
            {
                Activator.StopActivate();
            }
        }
        if (MoveController.Mine != null)
        {
            if (photonView.isMine || !PhotonNetwork.inRoom)
            {
                // Running is allowed only below Сreepy.
                MoveController.Mine.CanRun = _state < SurvivorState.Сreepy && (photonView.isMine || !PhotonNetwork.inRoom);
            }
        }

        if (_state == SurvivorState.Dead)
        {
            // Kills holds each dead ID once; the dead local player then marks the round finished,
            // disconnects and loads the Final scene.
            if (!Maniac.Kills.Contains(ID))
            {
                Maniac.Kills.Add(ID);
            }
            if (photonView.isMine)
            {
                RoleController.Finish = true;
                PhotonNetwork.Disconnect();
                PhotonLoader.LoadLevelPhoton("Final");
            }
        }
        animator.SetInteger("State", value);
        if (OnUpdateState != null)
        {
            OnUpdateState(this);
        }
    }

    public float RepairRate
    {
        get; private set;
    }

    public override bool CanAction
    {
        get { return !Activator.IsActivating; }
    }

    public override bool CanActivate
    {
        get { return State < SurvivorState.Сreepy; }
    }
    /// <summary>
    /// Moves one step from Healthy to Wounded to Сreepy; any other state is left unchanged.
    /// </summary>
    public void Damage()
    {
        switch (State)
        {
            case SurvivorState.Healthy:
                State = SurvivorState.Wounded;
                break;
            case SurvivorState.Wounded:
                State = SurvivorState.Сreepy;
                break;
        }
    }

    [PunRPC]
    internal void HangUp(int id)
    {
        // Acts only when id is the local player's ID: the state becomes Helpless, movement and
        // camera look are disabled and the nearest free gallows takes this survivor.
        if (id == PhotonNetwork.player.ID)
        {
            State = SurvivorState.Helpless;
            GetComponent<MoveController>().enabled = false;
            GetComponent<CameraLook>().enabled = false;
            Gallows.GetNearGallowsFree(transform.position).HangUp(this);
        }
    }

    public void DoubleDamage()
    {
        State = SurvivorState.Сreepy;
    }

    protected override void Awake()
    {
        base.Awake();
        footprints = GetComponent<FootprintController>();
        xRayObject = GetComponent<XRayObject>();
        // Non-master clients give the x-ray object the XRay Survivor layer mask.
        if (!PhotonNetwork.isMasterClient)
        {
            xRayObject.Layer = LayerMask.GetMask("XRay Survivor");
        }
    }

    protected void Start()
    {
        // Going through State also sends the RPC when in a room.
        State = SurvivorState.Healthy;
        if (!photonView.isMine)
        {
            xRayObject.Deactivate();
        }
    }

    protected override void Update()
    {
        base.Update();
        if (footprints != null)
        {
            footprints.SetActivate(animator.GetFloat("Motion") == 1);
        }
    }

    public void Throw()
    {
        if (PhotonNetwork.inRoom)
        {
            // Spawns 0.4 units ahead of Handle and launches along forward plus up, normalized and
            // scaled by 4; for perpendicular unit vectors that is a 45-degree upward throw of
            // magnitude 4.
            PhotonNetwork.Instantiate(PrefabName, Handle.position + 0.4f * transform.forward, Quaternion.identity, 0).
                GetComponent<Grenade>().diraction = (transform.forward + transform.up).normalized * force;
        }
        else
        {
            Instantiate(Resources.Load<Grenade>(PrefabName), Handle.position + 0.4f * transform.forward, Quaternion.identity).
                diraction = (transform.forward + transform.up).normalized * force;
        }
    }

    internal void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        if (ID == PhotonNetwork.player.ID)
        {
            // The local player wins if their state is below Bled when the master client changes.
            RoleController.Win = State < SurvivorState.Bled;
            RoleController.Finish = true;
            PhotonNetwork.Disconnect();
            PhotonLoader.LoadLevelPhotonAll("Final");
        }
    }

    public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isWriting)
        {
            stream.SendNext(HP);
        }
        else
        {
            // Assigning through HP reruns clamping, the update event and the death check for each
            // received value.
            HP = (float)stream.ReceiveNext();
        }
    }
}
