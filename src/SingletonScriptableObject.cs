/*
 * Returns the first loaded asset of type T and caches it; when none is loaded, indexing the empty
 * result throws.
 */
using UnityEngine;

public abstract class SingletonScriptableObject<T> : ScriptableObject where T : ScriptableObject
{
    private static T _instance;
    public static T Instance
    {
        get
        {
            if (!_instance) _instance = Resources.FindObjectsOfTypeAll<T>()[0];
            return _instance;
        }
    }
}
