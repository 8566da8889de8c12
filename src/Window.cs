/*
 * Base for UI windows that keeps a static registry of every constructed window, so a window can be
 * found or shown by type or by object name. Show activates the GameObject and runs a show
 * sequence: begin event, custom or default coroutine, end event. Hide runs the matching hide
 * sequence, which ends by deactivating the GameObject. activeSelf tracks this logical visibility:
 * it is set when showing starts and cleared when hiding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Window : MonoBehaviour
{
    public event System.Action OnBeginShow;
    public event System.Action OnEndShow;
    public event System.Action OnBeginHide;
    public event System.Action OnEndHide;
    /// <summary>
    /// When set, these replace the default show or hide coroutine, and the sequence waits for the
    /// returned coroutine to finish.
    /// </summary>
    public System.Func<IEnumerator> ShowCoroutine { get; set; }
    public System.Func<IEnumerator> HideCoroutine { get; set; }

    public bool activeSelf { get; protected set; }

    protected virtual void OnDestroy()
    {
        Windows.Remove(this);
    }

    public void SetActive(bool value)
    {
        if (value)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// Registering in the constructor lists every instance before its Awake runs; the static
    /// constructor has already created the list.
    /// </summary>
    public Window()
    {
        Windows.Add(this);
    }

    public static T Show<T>() where T : Window
    {
        var window = GetWindow<T>();
        if (window != null)
        {
            window.Show();
        }
        return window;
    }

    public static Window Show(string name)
    {
        for (int i = 0; i < Windows.Count; i++)
        {
            if (Windows[i].name == name)
            {
                Windows[i].Show();
                return Windows[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first registered window of type T; an entry whose gameObject access throws is
    /// removed and the search continues.
    /// </summary>
    public static T GetWindow<T>() where T : Window
    {
        for (int i = 0; i < Windows.Count; i++)
        {
            if (Windows[i] is T)
            {
                try
                {
                    if (Windows[i].gameObject != null) { };
                }
                catch
                {
                    Windows.Remove(Windows[i]);
                    i--;
                    continue;
                }
                return Windows[i] as T;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches on the object name, which a component shares with its GameObject.
    /// </summary>
    public static Window GetWindow(string name)
    {
        for (int i = 0; i < Windows.Count; i++)
        {
            if (Windows[i].name == name)
            {
                if (Windows[i].gameObject != null)
                    return Windows[i];
            }
        }
        return null;
    }

    public static T[] GetAllWindows<T>() where T : Window
    {
        var list = new List<T>();
        for (int i = 0; i < Windows.Count; i++)
        {
            if (Windows[i] is T)
            {
                list.Add(Windows[i] as T);
            }
        }
        return list.ToArray();
    }

    public static Window[] GetAllWindows(string name)
    {
        var list = new List<Window>();
        for (int i = 0; i < Windows.Count; i++)
        {
            if (Windows[i].name == name)
            {
                list.Add(Windows[i]);
            }
        }
        return list.ToArray();
    }

    /// <summary>
    /// Starting the coroutine by name works because showCoroutine is a method of this object; the
    /// GameObject is activated first because coroutines cannot start on an inactive object.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        if (this.gameObject.activeSelf)
        {
            StartCoroutine("showCoroutine");
        }
    }

    /// <summary>
    /// Does nothing when the GameObject is already inactive, so a second Hide raises no events.
    /// </summary>
    public void Hide()
    {
        if (this.gameObject.activeSelf)
        {
            StartCoroutine("hideCoroutine");
        }
    }

    protected virtual IEnumerator ShowDefaultCoroutine()
    {
        yield return new WaitForEndOfFrame();
    }

    protected virtual IEnumerator HideDefaultCoroutine()
    {
        activeSelf = false;
        gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
    }

    private IEnumerator showCoroutine()
    {
        activeSelf = true;
        if (OnBeginShow != null)
            OnBeginShow();
        if (ShowCoroutine != null)
        {
            yield return StartCoroutine(ShowCoroutine());
        }
        else
        {
            yield return StartCoroutine("ShowDefaultCoroutine");
        }
        if (OnEndShow != null)
            OnEndShow();
    }

    private IEnumerator hideCoroutine()
    {
        if (OnBeginHide != null)
            OnBeginHide();
        if (HideCoroutine != null)
        {
            yield return StartCoroutine(HideCoroutine());
        }
        else
        {
            yield return StartCoroutine("HideDefaultCoroutine");
        }
        if (OnEndHide != null)
            OnEndHide();
        activeSelf = false;
        gameObject.SetActive(false);
    }


    static List<Window> Windows;

    static Window()
    {
        Windows = new List<Window>();
    }

}
