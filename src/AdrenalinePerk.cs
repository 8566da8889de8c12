/*
 * Boosts the local player's run speed for the passive's duration once
 * RoleController.NeedGeneratorCount reaches zero, with the base class driving Begin and End.
 * BeginPassiveAction captures the current speed before multiplying it, so EndPassiveAction can
 * restore exactly that value.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Adrenaline", menuName = "Perks/Survivor/Adrenaline")]
public class AdrenalinePerk : PassivePerk
{
    [SerializeField]
    private float time = 2;
    private float defaultRunSpeed = 0;
    private float upgradeRunSpeed = 0;

    public override float PassiveTime { get { return time; } }

    public override float PassiveCooldownTime { get { return 0; } }

    public override int PassiveCharge { get { return 1; } }

    public override bool PassiveCondition { get { return RoleController.NeedGeneratorCount == 0; } }

    protected override void BeginPassiveAction()
    {
        defaultRunSpeed = MoveController.Mine.runSpeed;
        // For example, a run speed of 4 becomes 10.
        upgradeRunSpeed = defaultRunSpeed * 2.5f;
        MoveController.Mine.runSpeed = upgradeRunSpeed;
    }

    protected override void EndPassiveAction()
    {
        MoveController.Mine.runSpeed = defaultRunSpeed;
    }

    protected override void Init()
    {
    }

    protected override void PassiveAction()
    {
    }
}
