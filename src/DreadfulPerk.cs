/*
 * On initialization, doubles the hearing range of the local user's AudioSource and sets the global
 * CoinSystem bonus ratio to BonusRatio; nothing else runs later.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Dreadful", menuName = "Perks/Maniac/Dreadful")]
public class DreadfulPerk : PassivePerk
{
    [SerializeField]
    private float BonusRatio = 1.5f;

    public override float PassiveTime
    {
        get { return -1f; }
    }

    public override float PassiveCooldownTime
    {
        get { return 0; }
    }

    protected override void BeginPassiveAction()
    {
    }

    protected override void EndPassiveAction()
    {
    }

    protected override void Init()
    {
        // Multiplies in place, so each Initialization call doubles the distance again.
        User.Mine.GetComponent<AudioSource>().maxDistance *= 2;
        CoinSystem.BonusRatio = BonusRatio;
    }

    protected override void PassiveAction()
    {
    }
}
