/*
 * Each frame, sets the Animator's Run and Walk flags from MoveController.Mine's running and moving
 * checks, but only when this object is locally owned or play is offline.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class AnimController : Photon.MonoBehaviour
{
    private Animator animator;

    void Awake()
    {
        PhotonUtility.Observe(this);

        animator = GetComponent<Animator>();
    }
    void Start()
    {
    }

	void Update ()
    {
        if (photonView.isMine || !PhotonNetwork.inRoom)
        {
            animator.SetBool("Run", MoveController.Mine.IsRunning());
            animator.SetBool("Walk", MoveController.Mine.IsMoving());
        }
	}
}
