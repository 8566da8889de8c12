/*
 * Opens a door by setting the "Open" bool on its Animator.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
    Animator animator;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void Open()
    {
        animator.SetBool("Open", true);
    }
}
