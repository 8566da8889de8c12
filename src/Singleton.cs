/*
 * Allows one live component per concrete subclass through a static dictionary keyed by runtime
 * type: the first to wake is registered, later ones of that type destroy themselves, and the
 * registered one unregisters when destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public abstract class Singleton : MonoBehaviour
{
    protected Singleton() { }
    protected virtual void Awake()
    {
        if (!dictionary.ContainsKey((GetType())))
        {
            dictionary.Add(GetType(), this);
        }
        else if (dictionary[GetType()] != this)
        {
            Destroy(this);
        }
    }

    protected virtual void OnDestroy()
    {
        if (dictionary[GetType()] == this)
        {
            dictionary.Remove(GetType());
        }
    }

    static Dictionary<Type, Singleton> dictionary = new Dictionary<Type, Singleton>();
}
