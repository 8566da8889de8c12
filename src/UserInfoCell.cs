/*
 * Exposes a single Text element, set in the inspector, as Name.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserInfoCell : MonoBehaviour
{
    [SerializeField]
    private Text _name;

    public Text Name
    {
        get { return _name; }
        set { _name = value; }
    }
}
