/*
 * Holds inspector-assigned references: a prefab, generators, spawn points and how many of each to
 * use.
 */
using UnityEngine;

public class MapController : MonoBehaviour 
{
    public GameObject Prefab;
    public Generator[] Generators;
    public int CountGenerator;
    public Transform[] SpawnPositions;
    public int CountSpawn;
	void Start () 
    {

	}

    void Update()
    {

    }
	
    public void Initialization()
    {

    }
}
