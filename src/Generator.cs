/*
 * Generator repaired by building up Progress to FullProgress; when complete, it turns on its light
 * and raises the static OnActivate once. Each increase in progress adds a coin prize bonus. In a
 * room, every change is also sent as a buffered delta so that other clients, including ones that
 * join later, rebuild the same total.
 */
using System;
using UnityEngine;

public class Generator : Photon.MonoBehaviour
{
    public new Light light;

    [SerializeField]
    float _progress;

    bool activated;

    public float FullProgress = 45;

    XRayObject xRayObject;

    #region Статика

    public static event Action<Generator> OnActivate;

    #endregion

    #region Скрипт графики с анимацией

    public float Progress
    {
        get { return _progress; }
        set
        {
            var currentValue = value;

            // Clamps into [0, FullProgress], e.g. with FullProgress 45, a value of 50 becomes 45.
            if(value < 0)
                currentValue = 0;
            else
                if(value > FullProgress)
                currentValue = FullProgress;

            // Compares with the old _progress before it is overwritten below, so activation fires
            // only the first time progress reaches full.
            if((currentValue == FullProgress) && (_progress < FullProgress))
            {
                Activate();
                if(PhotonNetwork.inRoom)
                    photonView.RPC("Activate", PhotonTargets.OthersBuffered);
            }

            // Filling the whole bar earns 10 SS before BonusRatio, e.g. a gain of 4.5 out of 45
            // earns 1 SS.
            if(currentValue > _progress)
                CoinSystem.AddPrizeBonus((currentValue - _progress) * 10f / FullProgress, 0);

            if(PhotonNetwork.inRoom)
                photonView.RPC("AddProgressRPC", PhotonTargets.OthersBuffered, currentValue - _progress);

            _progress = currentValue;
        }
    }

    [PunRPC]
    void Activate()
    {
        // The flag keeps activation to a single run, since the local call, the Activate RPC and
        // AddProgressRPC can all reach it.
        if(!activated)
        {
            activated = true;
            if(OnActivate != null)
                OnActivate(this);

            light.enabled = true;
        }
    }

    [PunRPC]
    void AddProgressRPC(float value)
    {
        // Remote deltas are added without clamping; activation needs the new sum to equal
        // FullProgress.
        var newProgress = _progress + value;

        if(newProgress == FullProgress && _progress < FullProgress)
            Activate();

        _progress = newProgress;
    }

    #endregion

    #region Инициализация

    void Awake()
    {
        light.enabled = false;
        xRayObject = GetComponent<XRayObject>();
    }
        
    #endregion

    #region Функционал

    [PunRPC]
    void Fail()
    {
        // Only the master client shows the x-ray, and only for two seconds.
        if(PhotonNetwork.isMasterClient)
        {
            xRayObject.Activate();
            Invoke("XRayOff", 2);
        }
    }

    void XRayOff()
    {
        xRayObject.Deactivate();
    }
    #endregion

    #region Фотон

    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }

    #endregion
}
