/*
 * Lets a type expose a Transform; the transform property of Component already matches it.
 */
using UnityEngine;

public interface ITransformable
{
    Transform transform { get; }
}
