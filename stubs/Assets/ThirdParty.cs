// Stand-ins for third-party store assets: the outline effect (OutlineTransparent) keeps its colour
// and enabled state; the on-screen touch controls (FP_Joystick, FP_Lookpad, FP_Button) report the
// input the host gives them.
using UnityEngine;

public class OutlineTransparent : MonoBehaviour
{
    public Color m_OutlineColor = Color.white;
}

public class FP_Joystick : MonoBehaviour
{
    public Vector3 Input;
    public Vector3 MoveInput() { return Input; }
}

public class FP_Lookpad : MonoBehaviour
{
    public Vector2 Input;
    public Vector2 LookInput() { return Input; }
}

public class FP_Button : MonoBehaviour
{
    public bool Pressed;
    public bool IsPressed() { return Pressed; }
}
