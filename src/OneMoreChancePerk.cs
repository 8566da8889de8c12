/*
 * Lets a helpless survivor start their current activator once more, using the configured GoodArea
 * and NormalArea values. Init caches the survivor and pushes both values into static fields of
 * OneMoreChanceObject. Activation raises the OneMoreChance flag, subscribes EndChance and starts
 * activating; EndChance then clears the flag and unsubscribes.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "OneMoreChance", menuName = "Perks/Survivor/One More Chance")]
public class OneMoreChancePerk : ActivePerk
{
    private Survivor survivor;

    [SerializeField]
    private float GoodArea = 0.05f;

    [SerializeField]
    private float NormalArea = 0.05f;

    public override float ActiveTime { get { return 0.1f; } }

    public override float ActiveCooldownTime { get { return 0; } }

    public override int ActiveCharge { get { return 1; } }

    protected override void BeginActiveAction()
    {
        // An activation already in progress is left alone, so the flag and handler are not
        // attached a second time.
        if (!survivor.Activator.activeActivator.IsActivating)
        {
            OneMoreChanceObject.OneMoreChance = true;
            survivor.Activator.activeActivator.OnEndActivate += EndChance;
            survivor.Activator.StartActivate();
        }
    }

    private void EndChance(IActivatable activatable)
    {
        OneMoreChanceObject.OneMoreChance = false;
        // Unsubscribing here keeps later activations from running EndChance again.
        survivor.Activator.activeActivator.OnEndActivate -= EndChance;
    }

    protected override void EndActiveAction()
    {
    }

    public override bool ActivateCondition
    {
        get { return survivor.State == SurvivorState.Helpless; }
    }

    protected override void Init()
    {
        survivor = User.Mine as Survivor;
        OneMoreChanceObject.OneMoreChance = true;
        OneMoreChanceObject.GoodArea = GoodArea;
        OneMoreChanceObject.NormalArea = NormalArea;
    }

    protected override void ActiveAction()
    {
    }

    private void NotHas()
    {
    }
}
