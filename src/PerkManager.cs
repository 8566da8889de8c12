/*
 * Loads the local player's chosen perks, binds them to the UI buttons and drives them. Awake
 * copies ActivePerks into perks without null entries, Start runs Initialization on each perk, and
 * Update ticks every perk each frame. These calls are the only per-frame update the
 * ScriptableObject perks receive.
 */
using UnityEngine;

public class PerkManager : MonoBehaviour
{
    private const string PerkFolderPath = "Perks";

    [SerializeField]
    private
    UserInfo userInfo;
    [SerializeField]
    private
    Perk[] perks;

    [SerializeField]
    private
    PerkButton[] PerkButtons;

    private void Awake()
    {
        int count = 0;
        foreach (var perk in userInfo.Person.perks.ActivePerks)
        {
            if (perk != null)
                count++;
        }
        perks = new Perk[count];
        count = 0;
        foreach (var perk in userInfo.Person.perks.ActivePerks)
        {
            if (perk != null)
            {
                perks[count] = perk;
                count++;
            }
        }
        // Buttons pair with perks by position, and buttons beyond the perk count are hidden.
        for (int i = 0; i < PerkButtons.Length; i++)
        {
            if (i < count)
                PerkButtons[i].Perk = perks[i];
            else
                PerkButtons[i].gameObject.SetActive(false);
                
        }
    }

    private void Start()
    {
        // Start runs after every Awake, so the buttons already hold their perks when
        // initialization happens.
        foreach (var perk in perks)
            perk.Initialization();
    }

    private void Update()
    {
        foreach (var perk in perks)
            perk.Update();
    }

    public void Activate(Perk perk)
    {
        perk.Activate();
    }
}
