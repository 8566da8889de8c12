/*
 * Gives each MonoBehaviour subclass one shared instance: Instance finds an existing one in the
 * scene or creates a GameObject for it, and Awake registers the first instance and destroys later
 * duplicate components. The instance survives scene loads unless a subclass overrides DontDestroy
 * to false, and OnDestroy clears the slot so the next Instance access searches again.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    protected virtual bool DontDestroy
    {
        get { return true; }
    }
    protected Singleton() { }

    private static T _instance;
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).ToString()).AddComponent<T>();
                }

                if (_instance.DontDestroy)
                    DontDestroyOnLoad(_instance);
            }
            return _instance;
        }
    }

    protected virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = GetComponent<T>();
            if (_instance.DontDestroy)
                DontDestroyOnLoad(_instance);
        }
        else if (_instance != this)
        {
            Destroy(this);
        }
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
