/*
 * Speeds up generator repair and door lever progress once only one tracked survivor remains. Init
 * gathers every survivor, subscribes to its state changes, and collects each survivor's repair
 * activatable plus every DoorLever-tagged lever. UpdateState then shrinks the survivor list and
 * sets the mode flag that PassiveCondition reports.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "LastManStanding", menuName = "Perks/Survivor/Last Man Standing")]
public class LastManStandingPerk : PassivePerk
{
    [SerializeField]
    private float BonusPercent = 50;
    private bool mode;
    private List<Survivor> list;
    private List<GeneratorRepairObject> repairs;
    private List<DoorLeverObject> doorLevers;

    public override float PassiveTime { get { return -1; } }

    public override float PassiveCooldownTime { get { return 0; } }

    protected override void BeginPassiveAction()
    {
        foreach (var item in repairs)
        {
            // A BonusPercent of 50 multiplies each rate by 1.5, so a rate of 2 becomes 3.
            item.ProgressRate *= (1 + BonusPercent / 100);
        }

        foreach (var item in doorLevers)
        {
            item.ProgressRate *= (1 + BonusPercent / 100);
        }
    }

    protected override void EndPassiveAction()
    {

    }

    public override bool PassiveCondition { get { return mode; } }

    protected override void Init()
    {
        mode = false;
        list = new List<Survivor>();
        repairs = new List<GeneratorRepairObject>();
        doorLevers = new List<DoorLeverObject>();
        Survivor survivor;
        GeneratorRepairObject repair;
        DoorLeverObject doorLever;
        foreach (var item in User.All)
        {
            if (item is Survivor)
            {
                survivor = item as Survivor;
                list.Add(survivor);
                // Each subscription routes that survivor's state changes into UpdateState, which
                // keeps the list current.
                survivor.OnUpdateState += UpdateState;
                // A survivor without a GeneratorRepairObject is still counted but adds no rate to
                // boost.
                repair = survivor.GetComponent<ActivatableManager>().GetActivable<GeneratorRepairObject>();
                if (repair != null)
                {
                    repairs.Add(repair);
                }
            }
        }

        var leverObjects = GameObject.FindGameObjectsWithTag("DoorLever");
        foreach (var item in leverObjects)
        {
            doorLever = item.GetComponent<ActivatableManager>().GetActivable<DoorLeverObject>();
            if (doorLever != null)
            {
                doorLevers.Add(doorLever);
            }
        }
    }

    private void UpdateState(Survivor surv)
    {
        // Dead and disconnected survivors leave the list, while other states leave it unchanged,
        // yet mode is recomputed on every call: with three survivors, the second removal makes
        // mode true.
        if (surv.State == SurvivorState.Dead || surv.State == SurvivorState.Disconnect)
        {
            if (list.Contains(surv))
            {
                list.Remove(surv);
            }
        }
        mode = list.Count == 1;
    }

    protected override void PassiveAction()
    {
    }
}
