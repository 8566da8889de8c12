/*
 * Sets the coin system's bonus ratio when the passive begins, which requires NeedGeneratorCount to
 * be zero; EndPassiveAction leaves the ratio in place.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NoOneLeftBehind", menuName = "Perks/Survivor/No One Left Behind")]
public class NoOneLeftBehindPerk : PassivePerk
{
    [SerializeField]
    private float BonusRatio = 1.5f;

    public override float PassiveTime { get { return -1; } }

    public override float PassiveCooldownTime { get { return 0; } }

    public override int PassiveCharge { get { return 1; } }

    public override bool PassiveCondition { get { return RoleController.NeedGeneratorCount == 0; } }

    protected override void BeginPassiveAction()
    {
        // With the default of 1.5, the static CoinSystem.BonusRatio becomes 1.5 for every reader
        // of that field.
        CoinSystem.BonusRatio = BonusRatio;
    }

    protected override void EndPassiveAction()
    {
    }

    protected override void Init()
    {
    }

    protected override void PassiveAction()
    {
    }
}
