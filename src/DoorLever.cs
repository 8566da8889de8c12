/*
 * Lever that opens a linked Door once its Progress reaches FullProgress, and syncs the opening
 * over Photon when in a room.
 */
using UnityEngine;

public class DoorLever : Photon.MonoBehaviour
{
    [SerializeField]
    Door door;

    Animator animator;

    [SerializeField]
    float _progress;

    public float FullProgress = 10;

    /// <summary>
    /// Set back to false by the Awake of each lever.
    /// </summary>
    public static bool CanOpen;

    #region Скрипт графики с анимацией

    public float Progress
    {
        get { return _progress; }
        set
        {
            _progress = value;

            // Every assignment at or above FullProgress triggers the opening. In a room, a
            // buffered RPC to all clients also runs it here and replays it for players who join
            // later.
            if(_progress >= FullProgress)
            {
                if(PhotonNetwork.inRoom)
                    photonView.RPC("Open", PhotonTargets.AllBuffered);
                else
                    Open();
            }
        }
    }

    #endregion

    #region Инициализация

    void Awake()
    {
        CanOpen = false;
        animator = GetComponent<Animator>();

    }

    #endregion


    #region Функционал

    [PunRPC]
    void Open()
    {
        // Pins progress to full so that clients which only received the RPC agree.
        _progress = FullProgress;
        animator.SetBool("Open", true);
        door.Open();
    }

    #endregion

    #region Фотон

    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }

    #endregion
}
