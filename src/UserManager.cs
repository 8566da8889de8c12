/*
 * Chooses the player prefab path by role: offline always the first maniac, the master client a
 * maniac and other clients a survivor, each at HeroNumber.
 */
using UnityEngine;

public class UserManager : Singleton<UserManager>
{
    static string userPrefabName;
    public static int HeroNumber { get; private set; }

    public static string[] ManiacPrefabsNames;
    public static string[] SurvivorPrefabsNames;
    /// <summary>
    /// Each role's array holds one path, so only index 0 is valid.
    /// </summary>
    static UserManager()
    {
        ManiacPrefabsNames = new string[]
        {
            "Prefabs/Butcher",
        };
        SurvivorPrefabsNames = new string[]
        {
            "Prefabs/Bouncer",
        };
    }

	// Use this for initialization
	protected override void Awake () {
		base.Awake();
	}
    private void Start()
    {

    }
    // Update is called once per frame
    void Update () {
		
	}

    public static string UserPrefabName
    {
        get 
        {
            if (!PhotonNetwork.inRoom)
                return ManiacPrefabsNames[0];
            if (PhotonNetwork.isMasterClient)
                return ManiacPrefabsNames[HeroNumber];
            return SurvivorPrefabsNames[HeroNumber];
        }
    }

    public static void SetSkin(int number)
    {
        if (PhotonNetwork.isMasterClient || !PhotonNetwork.inRoom)
        {
            // Out-of-range numbers fall back to 0, checked against the array of the current role,
            // so with one maniac prefab SetSkin(2) stores 0.
            HeroNumber = number < ManiacPrefabsNames.Length ? number : 0;
        }
        else
        {
            HeroNumber = number < SurvivorPrefabsNames.Length ? number : 0;
        }
    }
}
