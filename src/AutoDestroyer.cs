/*
 * Destroys its own GameObject TimeToLife seconds after Start.
 */
using UnityEngine;

public class AutoDestroyer : MonoBehaviour {

	public float TimeToLife;
	// Use this for initialization
	void Start () {
		Destroy (gameObject, TimeToLife);
	}
	
}
