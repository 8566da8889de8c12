/*
 * Looks up a method by name on an object's runtime type and invokes it: at once with arguments
 * (public or not, as ActivatableManager.InvokeRPC admits internal [PunRPC] methods), or later
 * through a parameterless Action (public methods only).
 */
using System;
using UnityEngine;

public class Reflection
{
    public static Action GetMetodAction(object Object, string MetodName)
    {
        return (new Action(() =>
        {
            Object.GetType().GetMethod(MetodName).Invoke(Object, null);

        }));
    }

    public static void InvokeMetod(object Object, string MetodName, params object[] Params)
    {
        Object.GetType().GetMethod(MetodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Invoke(Object, Params);
    }

}
