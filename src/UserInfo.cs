using UnityEngine;

[CreateAssetMenu(fileName = "UserInfo", menuName = "Data/UserInfo")]
public class UserInfo : ScriptableObject
{
    public bool ManiacMod;
    public bool PartyMod;
    public PersonInfo Person;
}

[System.Serializable]
public struct PersonInfo
{
    public string Name;
    public string Description;
    public Sprite Image;
    public string ModelPrefabPath;
    public string GamePrefabPath;

    public PerkSystem perks;
    public bool Open;

    private GameObject _gameprefabCash;

    public GameObject GamePrefab
    {
        get
        {
            if (_gameprefabCash == null)
            {
                _gameprefabCash = Resources.Load<GameObject>(GamePrefabPath);
            }
            return _gameprefabCash;
        }
    }

    private GameObject _modelPrefabCash;
    public GameObject ModelPrefab
    {
        get
        {
            if (_modelPrefabCash == null)
            {
                _modelPrefabCash = Resources.Load<GameObject>(ModelPrefabPath);
            }
            return _modelPrefabCash;
        }
    }
}
