/*
 * Raises generator repair bonuses once, at setup: Init visits every Generator-tagged object and
 * scales its repair bonus table, and the begin and end hooks do nothing.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Leader", menuName = "Perks/Survivor/Leader")]
public class LeaderPerk : PassivePerk
{
    [SerializeField]
    private float Bonus = 5f;

    public override float PassiveTime { get { return -1; } }

    public override float PassiveCooldownTime { get { return 0; } }

    protected override void BeginPassiveAction()
    {
    }

    protected override void EndPassiveAction()
    {
    }

    protected override void Init()
    {
        GeneratorRepairObject repair;
        var generators = GameObject.FindGameObjectsWithTag("Generator");
        foreach (var item in generators)
        {
            repair = item.GetComponent<ActivatableManager>().GetActivable<GeneratorRepairObject>();

            float[] bonuses = repair.Bonuses;
            // Index 0 is skipped, so only later entries grow; with a Bonus of 5, an entry of 10
            // becomes 10.5.
            for (int i = 1; i < bonuses.Length; ++i)
            {
                bonuses[i] *= (1 + Bonus / 100);
            }
        }
    }

    protected override void PassiveAction()
    {
    }
}
