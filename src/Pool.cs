/*
 * Keeps a list of copies of one prefab for reuse: Awake fills it to DefaoutCount and deactivates
 * them, and the GetObject overloads hand out an inactive copy, adding a new one when none is free.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class Pool : MonoBehaviour, IPool, IPool<GameObject>
{
    [SerializeField]
    private GameObject FootprintsUnit;
    [SerializeField]
    List<GameObject> Instances;
    [SerializeField]
    int DefaoutCount = 10;

    /// <summary>
    /// Also runnable from the component's context menu; trims the list to DefaoutCount, replaces
    /// missing entries, then tops it up, so with 12 entries and DefaoutCount 10 the last two are
    /// dropped from the list without being destroyed.
    /// </summary>
    [ContextMenu("Instantiate Pool")]
    void InstantiatePool()
    {
        if (Instances == null)
        {
            Instances = new List<GameObject>();
        }
        while (Instances.Count > DefaoutCount)
        {
            Instances.RemoveAt(Instances.Count - 1);
        }
        for (int i = 0; i < Instances.Count; i++)
        {
            if (Instances[i] == null)
            {
                Instances[i] = Instantiate(FootprintsUnit);
            }
        }
        while (Instances.Count < DefaoutCount)
        {
            Instances.Add(Instantiate(FootprintsUnit));
        }
        for (int i = 0; i < Instances.Count; i++)
        {
            Instances[i].SetActive(false);
        }
    }

    private void Awake()
    {
        InstantiatePool();
    }

    public GameObject GetObjectOff()
    {
        for (int i = 0; i < Instances.Count; i++)
        {
            if (!Instances[i].activeSelf)
            {
                Instances[i].SetActive(true);
                return Instances[i];
            }
        }
        GameObject newObj = Instantiate(FootprintsUnit);
        Instances.Add(newObj);
        newObj.SetActive(false);
        return newObj;
    }

    public GameObject GetObject()
    {
        GameObject newObj = GetObjectOff();
        newObj.SetActive(true);
        return newObj;
    }

    public GameObject GetObject(Vector3 position)
    {
        GameObject newObj = GetObjectOff();
        newObj.transform.position = position;
        newObj.SetActive(true);
        return newObj;
    }

    /// <summary>
    /// The callback runs before activation, so it can set up the object before it becomes active.
    /// </summary>
    public GameObject GetObject(Action<GameObject> action)
    {
        GameObject newObj = GetObjectOff();
        action(newObj);
        newObj.SetActive(true);
        return newObj;
    }

    /// <summary>
    /// Walks backwards destroying each object, then empties the list, so later requests grow it
    /// again one instance at a time.
    /// </summary>
    public void DestroyAll()
    {
        for (int i = Instances.Count - 1; i >= 0; i--)
        {
            Destroy(Instances[i]);
        }
        Instances.Clear();
    }
}
