/*
 * Turns the locally owned user about the vertical axis with the horizontal mouse movement, or with
 * the look pad on mobile. Remote copies in a room switch themselves off.
 */
using UnityEngine;

public class CameraLook : Photon.MonoBehaviour
{
    public float Sensitivity = 3f;

    void OnEnable()
    {
        if (PhotonNetwork.inRoom && !photonView.isMine)
        {
            enabled = false;
        }
    }

    void Update()
    {
        float x = PlayerInput.UseMobileInput ? PlayerInput.LookInput().x : Input.GetAxis("Mouse X");

        if (x != 0)
        {
            transform.Rotate(0, x * Sensitivity, 0);
        }
    }
}
