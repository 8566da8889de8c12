/*
 * Data asset holding the player's chosen settings: mode flags and the selected character's
 * PersonInfo.
 */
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

    /// <summary>
    /// Loaded with Resources.Load from GamePrefabPath on first access; a null result leaves the
    /// cache empty, so the next access tries again.
    /// </summary>
    private GameObject _gamePrefabCache;

    public GameObject GamePrefab
    {
        get
        {
            if (_gamePrefabCache == null)
            {
                _gamePrefabCache = Resources.Load<GameObject>(GamePrefabPath);
            }
            return _gamePrefabCache;
        }
    }

    /// <summary>
    /// Filled from ModelPrefabPath in the same lazy way as the game prefab cache.
    /// </summary>
    private GameObject _modelPrefabCache;
    public GameObject ModelPrefab
    {
        get
        {
            if (_modelPrefabCache == null)
            {
                _modelPrefabCache = Resources.Load<GameObject>(ModelPrefabPath);
            }
            return _modelPrefabCache;
        }
    }
}
