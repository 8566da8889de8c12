/*
 * Plays the local user's throw animation for a short active window: the animator's Throw flag is
 * raised on begin and cleared on end, and the cooldown comes from the serialized field.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Bait", menuName = "Perks/Survivor/Bait")]
public sealed class BaitPerk : ActivePerk
{
    [SerializeField]
    private float cooldown = 50;
    private Transform user;

    public override float ActiveTime { get { return 0.4f; } }

    public override float ActiveCooldownTime { get { return cooldown; } }

    protected override void BeginActiveAction()
    {
        User.Mine.animator.SetBool("Throw", true);
    }

    protected override void EndActiveAction()
    {
        User.Mine.animator.SetBool("Throw", false);
    }

    protected override void Init()
    {
        user = User.Mine.transform;
    }

    protected override void ActiveAction()
    {
    }
}
