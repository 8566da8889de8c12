/*
 * Keeps a list of copies of one prefab component and hands them out by reactivating them, growing
 * the list when every copy is in use. Awake builds the list, so no GetObject overload may be
 * called before it runs. A copy is given back by deactivating its GameObject, and DestroyAll
 * destroys every copy's GameObject and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Pool<T> : MonoBehaviour, IPool<T>
    where T : Component
{
    [SerializeField]
    T FootprintsUnit;
    [SerializeField]
    List<T> Instances;
    [SerializeField]
    int DefaoutCount = 10;

    /// <summary>
    /// Trims a serialized list longer than DefaoutCount, refills empty slots, tops the list up to
    /// DefaoutCount and deactivates everything; e.g. 7 serialized entries with DefaoutCount 10 gain
    /// 3 new copies.
    /// </summary>
    void InstantiatePool()
    {
        if (Instances == null)
        {
            Instances = new List<T>();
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
            Instances[i].gameObject.SetActive(false);
        }
    }


    protected virtual void Awake()
    {
        InstantiatePool();
    }

    /// <summary>
    /// An inactive copy is activated and returned; when none is free, a new copy is appended and
    /// returned still inactive, and the GetObject overloads then activate it.
    /// </summary>
    public T GetObjectOff()
    {
        for (int i = 0; i < Instances.Count; i++)
        {
            if (!Instances[i].gameObject.activeSelf)
            {
                Instances[i].gameObject.SetActive(true);
                return Instances[i];
            }
        }
        T newFootprintsUnit = Instantiate(FootprintsUnit);
        Instances.Add(newFootprintsUnit);
        newFootprintsUnit.gameObject.SetActive(false);
        return newFootprintsUnit;
    }

    public T GetObject()
    {
        T unit = GetObjectOff();
        unit.gameObject.SetActive(true);
        return unit;
    }

    public T GetObject(Vector3 position)
    {
        T unit = GetObjectOff();
        unit.transform.position = position;
        unit.gameObject.SetActive(true);
        return unit;
    }

    /// <summary>
    /// The callback runs before the final activation, so a newly created copy is configured while
    /// it is still inactive.
    /// </summary>
    public T GetObject(Action<T> action)
    {
        T unit = GetObjectOff();
        action(unit);
        unit.gameObject.SetActive(true);
        return unit;
    }

    public void DestroyAll()
    {
        for (int i = Instances.Count - 1; i >= 0; i--)
        {
            Destroy(Instances[i].gameObject);
        }
        Instances.Clear();
    }
}
