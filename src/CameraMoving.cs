/*
 * Moves the menu camera to one of its points: SetPosition(i) puts it at Positions[i].
 */
using UnityEngine;

public class CameraMoving : MonoBehaviour
{
    public Transform[] Positions;

    public void SetPosition(int number)
    {
        if (number < 0 || number >= Positions.Length)
            return;

        transform.position = Positions[number].position;
        transform.rotation = Positions[number].rotation;
    }
}
