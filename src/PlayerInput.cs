/*
 * One place to read the player's controls: the on-screen joystick, look pad and buttons of
 * PlayerIntarfaces when MobileInput is set, otherwise the keyboard and mouse (axes, LeftShift to
 * run, LeftControl to crouch, Mouse0 to act). CanRun shows or hides the run button.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour
{
    public PlayerIntarfaces Interfaces;
    public bool MobileInput;

    static PlayerInput instance;
    static bool canRun = true;

    public static bool UseMobileInput
    {
        get { return instance != null && instance.MobileInput; }
    }

    public static bool CanRun
    {
        get { return canRun; }
        set
        {
            canRun = value;
            if (UseMobileInput && instance.Interfaces.runButton != null)
            {
                instance.Interfaces.runButton.gameObject.SetActive(value);
            }
        }
    }

    void Awake()
    {
        instance = this;
        CanRun = canRun;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public static bool Run()
    {
        return UseMobileInput ? instance.Interfaces.runButton.IsPressed() : Input.GetKey(KeyCode.LeftShift);
    }

    public static Vector3 MoveInput()
    {
        if (UseMobileInput)
        {
            return instance.Interfaces.moveJoystick.MoveInput();
        }
        return new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
    }

    public static Vector2 LookInput()
    {
        if (UseMobileInput)
        {
            return instance.Interfaces.lookPad.LookInput();
        }
        return new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y"));
    }

    public static bool Crouch()
    {
        return UseMobileInput ? instance.Interfaces.crouchButton.IsPressed() : Input.GetKey(KeyCode.LeftControl);
    }

    public static bool Shoot()
    {
        return UseMobileInput ? instance.Interfaces.shotButton.IsPressed() : Input.GetMouseButton(0);
    }
}
