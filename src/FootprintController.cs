/*
 * Leaves a trail of pooled footprints behind its object while active. IsActivate raises OnActivate
 * or OnDeactivate only when its value changes. The handlers wired in Awake send the change to the
 * master client by RPC, or run it locally when offline, so the footprint coroutine runs there.
 * While active, the coroutine takes a footprint from the pool each time the object has moved more
 * than Distance since the last one.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(PoolFootprint))]
public class FootprintController : Photon.MonoBehaviour
{
    public GameObject bloodEffect;

    IPoolFootprint Pool;

    [SerializeField]
    float Distance;

    bool _isActivate;

    Vector3 oldPos, newPos;

    public float ShadowTime = 5;

    #region Инициализация

    void Awake()
    {
        bloodEffect.SetActive(false);
        PhotonUtility.Observe(this);
        Pool = GetComponent<IPoolFootprint>();
        OnActivate += BeginActivating;
        OnDeactivate += Deactivating;
    }

    #endregion

    #region Свойства

    public event Action OnActivate;

    public event Action OnDeactivate;

    /// <summary>
    /// Setting the same value again raises no event.
    /// </summary>
    public bool IsActivate
    {
        get { return _isActivate; }
        set
        {
            var oldActivate = _isActivate;
            _isActivate = value;

            if(!oldActivate && _isActivate)
            {
                if(OnActivate != null)
                    OnActivate();
            }
            else
                if(oldActivate && !_isActivate)
            {
                if(OnDeactivate != null)
                    OnDeactivate();
            }
        }
    }

    #endregion

    #region Функционал

    public void SetActivate(bool value)
    {
        IsActivate = value;
    }

    void BeginActivating()
    {
        if(PhotonNetwork.inRoom)
            photonView.RPC("ActivatingRPC", PhotonTargets.MasterClient);
        else
            ActivatingRPC();
    }

    [PunRPC]
    void ActivatingRPC()
    {
        // Set here as well because the master client may not be the client whose setter changed
        // the flag.
        _isActivate = true;
        StartCoroutine("FootprintsCoroutine");
    }

    void Deactivating()
    {
        if(PhotonNetwork.inRoom)
            photonView.RPC("DeactivatingRPC", PhotonTargets.MasterClient);
        else
            DeactivatingRPC();
    }

    [PunRPC]
    void DeactivatingRPC()
    {
        _isActivate = false;
        bloodEffect.SetActive(false);
    }

    IEnumerator FootprintsCoroutine()
    {
        oldPos = transform.position;
        // The loop ends on the first frame after DeactivatingRPC clears the flag.
        while(_isActivate)
        {
            newPos = transform.position;

            // Distance is measured from the last placed print, not from the previous frame, e.g.
            // with Distance 1 a print appears for every metre of travel.
            if(Vector3.Distance(newPos, oldPos) > Distance)
            {
                oldPos = newPos;
                // Placed one unit above the object and kept for ShadowTime seconds.
                Pool.GetObject(newPos + Vector3.up).Show(ShadowTime);
            }

            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Called by RPC; it changes the lifetime of prints placed afterwards, while prints already
    /// shown keep their time.
    /// </summary>
    [PunRPC]
    internal void SetShadowTime(float value)
    {
        ShadowTime = value;
    }
    #endregion

    #region Фотон

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }

    #endregion
}
