/*
 * Raises the local user's RunCooldownController rate by BonusPercent once, on initialization, and
 * the passive phase does nothing afterwards. With the default 5 the rate becomes 1 + 5/100 = 1.05.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Bloodlust", menuName = "Perks/Maniac/Bloodlust")]
public class BloodlustPerk : PassivePerk
{
    [SerializeField]
    private float BonusPercent = 5;

    public override float PassiveTime
    {
        get{ return -1f; }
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
        User.Mine.GetComponent<RunCooldownController>().Rate = 1f + BonusPercent / 100f;
    }

    protected override void PassiveAction()
    {
    }
}
