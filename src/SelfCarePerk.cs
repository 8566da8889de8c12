/*
 * Lets a wounded survivor heal themselves through their activator. Init caches the survivor and
 * its HealSelfObject, then scales that object's progress rate to RatePercent of its default.
 * Activation raises the static CanHealSelf flag, hooks EndHealSelf and starts activating.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SelfCare", menuName = "Perks/Survivor/Self Care")]
public class SelfCarePerk : ActivePerk
{
    private HealSelfObject healSelfObject;
    private Survivor survivor;
    private ActivatableManager Manager;

    [SerializeField]
    private float RatePercent = 30f;

    public override float ActiveTime { get { return 0.1f; } }

    public override float ActiveCooldownTime { get { return 0; } }

    protected override void BeginActiveAction()
    {
        // An activation already in progress is left untouched.
        if (!survivor.Activator.activeActivator.IsActivating)
        {
            HealSelfObject.CanHealSelf = true;
            survivor.Activator.activeActivator.OnEndActivate += EndHealSelf;
            survivor.Activator.StartActivate();
        }
    }

    private void EndHealSelf(IActivatable activatable)
    {
        HealSelfObject.CanHealSelf = false;
        survivor.Activator.activeActivator.OnEndActivate -= EndHealSelf;
        // After the flag is cleared and the handler unsubscribed, the heal object is added to the
        // activator's targets.
        survivor.Activator.activeActivator.targets.Add(healSelfObject);
    }

    protected override void EndActiveAction()
    {
    }

    public override bool ActivateCondition
    {
        get { return survivor.State == SurvivorState.Wounded; }
    }

    protected override void Init()
    {
        survivor = User.Mine as Survivor;
        Manager = survivor.GetComponent<ActivatableManager>();
        healSelfObject = Manager.GetActivable<HealSelfObject>();
        // With the default RatePercent of 30, a default rate of 2 becomes 0.6.
        healSelfObject.ProgressRate = healSelfObject.DefaultProgressRate * RatePercent / 100;
    }

    protected override void ActiveAction()
    {
    }
}
