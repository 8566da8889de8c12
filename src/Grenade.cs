/*
 * Thrown grenade: the owning client, or any client when offline, sets its launch velocity and
 * waits. It then hides the mesh, shows the explosion and destroys the object.
 */
using System.Collections;
using UnityEngine;

public class Grenade : Photon.MonoBehaviour
{
    public Vector3 diraction;

    public GameObject Boom;

    private float deadTime = 2f;

    #region Инициализация

    void Awake()
    {
        Boom.SetActive(false);
    }

    void OnEnable()
    {
        if(photonView.isMine || !PhotonNetwork.inRoom)
            StartCoroutine("Force");
    }

    #endregion

    #region Функционал
    
    IEnumerator Force()
    {
        // The velocity is set only at the end of the frame in which the grenade was enabled.
        yield return new WaitForEndOfFrame();

        GetComponent<Rigidbody>().velocity = diraction;

        for(float t = 0; t < deadTime; t += Time.deltaTime)
            yield return new WaitForEndOfFrame();

        GetComponent<MeshRenderer>().enabled = false;
        Boom.SetActive(true);
        // The object lasts another deadTime after the explosion, so about 4 s from launch in
        // total.
        Destroy(gameObject, deadTime);
    }
    #endregion
}
