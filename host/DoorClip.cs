// The exit door's "Open" clip: at its end the door has swung out of the way, so its animation
// event Opened turns the door's solid collider off.
using UnityEngine;

namespace GameHost
{
    public class DoorClip : MonoBehaviour
    {
        void Opened()
        {
            GetComponent<BoxCollider>().enabled = false;
        }
    }
}
