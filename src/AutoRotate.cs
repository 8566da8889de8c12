/*
 * Spins the object about its X and Y axes at m_Speed degrees per second.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour
{
    public float m_Speed = 30.0f;


    // Update is called once per frame
    void Update()
    {
        float delta = Time.deltaTime * m_Speed;
        transform.Rotate(delta, delta, 0.0f);
    }
}
