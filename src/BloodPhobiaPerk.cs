/*
 * Slows every survivor's generator repair, healing and self-healing in proportion to how many
 * survivors are at or below the Incapacitated state. Init collects each survivor's three
 * activatables from its ActivatableManager and subscribes to that survivor's state changes.
 * UpdateState keeps the set of downed survivors and reapplies one shared rate to all collected
 * objects. The passive phase itself does nothing, since all work happens inside the state
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "BloodPhobia", menuName = "Perks/Maniac/Blood Phobia")]
public class BloodPhobiaPerk : PassivePerk
{
    [SerializeField]
    private float DebuffBonus = 5f;

    /// <summary>
    /// Survivors currently at or below Incapacitated; membership is checked before adding so each
    /// survivor counts once.
    /// </summary>
    List<Survivor> list;
    List<GeneratorRepairObject> repairs;
    List<HealableObject> heals;
    List<HealSelfObject> healSelfs;

    public override float PassiveTime
    {
        get { return -1f; }
    }

    public override float PassiveCooldownTime
    {
        get { return 0f; }
    }

    protected override void BeginPassiveAction()
    {
    }

    protected override void EndPassiveAction()
    {
    }

    protected override void Init()
    {
        list = new List<Survivor>();
        repairs = new List<GeneratorRepairObject>();
        heals = new List<HealableObject>();
        healSelfs = new List<HealSelfObject>();
        Survivor surv;
        GeneratorRepairObject repair;
        HealableObject heal;
        HealSelfObject healSelf;
        foreach (var u in User.All)
        {
            if (u is Survivor)
            {
                surv = u as Survivor;
                surv.OnUpdateState += UpdateState;
                repair = surv.GetComponent<ActivatableManager>().GetActivable<GeneratorRepairObject>();
                if (repair != null)
                    repairs.Add(repair);

                heal = surv.GetComponent<ActivatableManager>().GetActivable<HealableObject>();
                if (heal != null)
                    heals.Add(heal);

                healSelf = surv.GetComponent<ActivatableManager>().GetActivable<HealSelfObject>();
                if (healSelf != null)
                    healSelfs.Add(healSelf);
            }
        }
    }

    void UpdateState(Survivor surv)
    {
        // Relies on SurvivorState ordering: values up to Incapacitated count as downed, and any
        // value above removes the survivor again.
        if (surv.State <= SurvivorState.Incapacitated && !list.Contains(surv))
            list.Add(surv);
        else if (surv.State > SurvivorState.Incapacitated && list.Contains(surv))
            list.Remove(surv);

        // With DebuffBonus 5 and two downed survivors the rate is 1 - 5*2/100 = 0.9; with none it
        // returns to 1.
        float rate = 1 - DebuffBonus * list.Count / 100f;

        foreach (GeneratorRepairObject repair in repairs)
        {
            // Scaling DefaultProgressRate rather than the current rate keeps repeated callbacks
            // from compounding the slowdown.
            repair.SetProgressRate(repair.DefaultProgressRate * rate);
        }

        foreach (HealableObject heal in heals)
        {
            heal.SetProgressRate(heal.DefaultProgressRate * rate);
        }

        foreach (HealSelfObject healSelf in healSelfs)
        {
            healSelf.SetProgressRate(healSelf.DefaultProgressRate * rate);
        }
    }

    protected override void PassiveAction()
    {
       
    }
}
