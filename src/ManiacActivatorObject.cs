/*
 * The maniac's activator: hanging survivors and breaking generators accept only this type.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ManiacActivatorObject", menuName = "ActivateSystem/ManiacActivatorObject")]
public class ManiacActivatorObject : ActivatorObject
{
}
