/*
 * An empty Window subclass, which lets it be found and shown by type.
 */
using UnityEngine;

public class BloodWindow : Window
{

}
