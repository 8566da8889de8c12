/*
 * Asset holding Coin price arrays: one for slots and, for each of the first three perk groups,
 * arrays for the first and second opening, with a single array for the fourth group.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PerkCost", menuName = "Perks/PerkCost")]
public class PerkCost : ScriptableObject {
    public Coin[] Slots;

    [Header("First Perks")]
    public Coin[] FirstOpenA;
    public Coin[] SecondOpenA;
    
    [Header("Second Perks")]
    public Coin[] FirstOpenB;
    public Coin[] SecondOpenB;

    [Header("Third Perks")]
    public Coin[] FirstOpenC;
    public Coin[] SecondOpenC;

    [Header("Fourth Perks")]
    public Coin[] OpenS;
}
