/*
 * Finds the list element nearest to a point by a linear scan, with overloads for transform-bearing
 * types, components, GameObjects and bare positions, and adds a get-or-add component extension.
 */
using System.Collections.Generic;
using UnityEngine;


public static class UnityUtility
{
    /// <summary>
    /// Starts from the first element and replaces it only on a strictly smaller Vector3.Distance,
    /// so ties keep the earlier element; e.g. a target at the origin and objects at (3,0,0),
    /// (0,2,0) and (0,-2,0) give distances 3, 2 and 2, and the second object is returned. An empty
    /// list gives null.
    /// </summary>
    public static T GetNearest<T>(Vector3 targetPosition, IList<T> objectList) where T : class, ITransformable
    {
        if (objectList.Count == 0)
            return null;
        T nearestObject = objectList[0];

        float sqrDistance = Vector3.Distance(nearestObject.transform.position, targetPosition);

        for (int i = 1; i < objectList.Count; i++)
        {
            float newSqrDistance = Vector3.Distance(objectList[i].transform.position, targetPosition);
            if (newSqrDistance < sqrDistance)
            {
                sqrDistance = newSqrDistance;
                nearestObject = objectList[i];
            }
        }
        return nearestObject;
    }

    /// <summary>
    /// Uses the same scan as the generic overload on plain Components; an empty list gives null.
    /// </summary>
    public static Component GetNearest(Vector3 targetPosition, IList<Component> objectList)
    {
        if (objectList.Count == 0)
            return null;
        Component nearestObject = objectList[0];

        float sqrDistance = Vector3.Distance(nearestObject.transform.position, targetPosition);

        for (int i = 1; i < objectList.Count; i++)
        {
            float newSqrDistance = Vector3.Distance(objectList[i].transform.position, targetPosition);
            if (newSqrDistance < sqrDistance)
            {
                sqrDistance = newSqrDistance;
                nearestObject = objectList[i];
            }
        }
        return nearestObject;
    }

    /// <summary>
    /// Uses the same scan on GameObjects, reading each one's transform position.
    /// </summary>
    public static GameObject GetNearest(Vector3 targetPosition, IList<GameObject> objectList)
    {
        if (objectList.Count == 0)
            return null;
        GameObject nearestObject = objectList[0];

        float sqrDistance = Vector3.Distance(nearestObject.transform.position, targetPosition);

        for (int i = 1; i < objectList.Count; i++)
        {
            float newSqrDistance = Vector3.Distance(objectList[i].transform.position, targetPosition);
            if (newSqrDistance < sqrDistance)
            {
                sqrDistance = newSqrDistance;
                nearestObject = objectList[i];
            }
        }
        return nearestObject;
    }



    /// <summary>
    /// A struct cannot be null, so an empty list returns Vector3.positiveInfinity, and callers must
    /// check for it.
    /// </summary>
    public static Vector3 GetNearest(Vector3 targetPosition, IList<Vector3> objectList)
    {
        if (objectList.Count == 0)
            return Vector3.positiveInfinity;
        Vector3 nearestObject = objectList[0];

        float sum = Vector3.Distance(nearestObject, targetPosition);

        for (int i = 1; i < objectList.Count; i++)
        {
            float newSum = Vector3.Distance(objectList[i], targetPosition);
            if (newSum < sum)
            {
                sum = newSum;
                nearestObject = objectList[i];
            }
        }
        return nearestObject;
    }

    /// <summary>
    /// Returns the T already on the GameObject, or adds a new one and returns it when none exists.
    /// </summary>
    public static T GetForceComponent<T>(this Component component) where T : Component
    {
        var c = component.GetComponent<T>();
        if (c == null)
        {
            c = component.gameObject.AddComponent<T>();
        }
        return c;
    }

}
