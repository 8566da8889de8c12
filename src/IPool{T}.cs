/*
 * Typed pool contract, implemented by Pool<T>; GetObjectOff may return an inactive copy.
 */
using System;
using UnityEngine;

public interface IPool<T> : IPool
{
    T GetObjectOff();
    T GetObject();
    T GetObject(Vector3 position);
    T GetObject(Action<T> action);
}
