/*
 * Raises the local user's run speed for the active time, then restores it. Init records the base
 * speed once and precomputes the 1.5x boost, and begin and end simply assign these stored values.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "SprintBurst", menuName = "Perks/Survivor/Sprint Burst")]
public class SprintBurstPerk : ActivePerk
{
    [SerializeField]
    private float time;

    [SerializeField]
    private float cooldown;

    private float defaultRunSpeed;
    private float upgradeRunSpeed;

    public override float ActiveTime { get { return time; } }

    public override float ActiveCooldownTime { get { return cooldown; } }

    protected override void BeginActiveAction()
    {
        MoveController.Mine.runSpeed = upgradeRunSpeed;
    }

    protected override void EndActiveAction()
    {
        MoveController.Mine.runSpeed = defaultRunSpeed;
    }

    protected override void Init()
    {
        defaultRunSpeed = MoveController.Mine.runSpeed;
        // A base speed of 4 gives a boosted speed of 6.
        upgradeRunSpeed = defaultRunSpeed * 1.5f;
    }

    protected override void ActiveAction()
    {
    }
}
