/*
 * Looks up a public method by name on an object's runtime type and invokes it, either at once with
 * arguments or later through a parameterless Action.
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
        Object.GetType().GetMethod(MetodName).Invoke(Object, Params);
    }

}
