/*
 * Looks up a method by name on an object's runtime type and invokes it: at once with arguments
 * (public or not, as ActivatableManager.InvokeRPC admits internal [PunRPC] methods), or later
 * through a parameterless Action (public methods only).
 */
using System;
using UnityEngine;

public class Reflection
{
    public static Action GetMethodAction(object Object, string MethodName)
    {
        return (new Action(() =>
        {
            Object.GetType().GetMethod(MethodName).Invoke(Object, null);

        }));
    }

    public static void InvokeMethod(object Object, string MethodName, params object[] Params)
    {
        Object.GetType().GetMethod(MethodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Invoke(Object, Params);
    }

}
