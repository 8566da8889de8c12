/*
 * Lets the maniac make a double-damage attack: Init caches the local user as a Maniac, and
 * activation sets DoubleDamage before calling Attack.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NoEscape", menuName = "Perks/Maniac/No Escape")]
public class NoEscapePerk : ActivePerk
{
    private Maniac maniac;

    public override float ActiveTime { get { return -1; } }

    public override float ActiveCooldownTime { get { return 0; } }

    protected override void BeginActiveAction()
    {
        maniac.DoubleDamage = true;
        maniac.Attack();
    }

    protected override void EndActiveAction()
    {
    }

    public override bool ActivateCondition
    {
        get
        {
            // Usable only once NeedGeneratorCount is zero and no attack is already under way.
            return RoleController.NeedGeneratorCount == 0 && !maniac.OnAttack;
        }
    }

    protected override void Init()
    {
        maniac = User.Mine as Maniac;
    }

    protected override void ActiveAction()
    {
    }
}
