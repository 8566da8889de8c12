/*
 * Shortens the local user's footprint shadow time by DeductTime, once, at setup.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Lightweight", menuName = "Perks/Survivor/Lightweight")]
public class LightweightPerk : PassivePerk
{
    [SerializeField]
    private float DeductTime;

    private FootprintController footprints;

    public override float PassiveTime { get { return -1; } }

    public override float PassiveCooldownTime { get { return 0; } }

    protected override void BeginPassiveAction()
    {
    }

    protected override void EndPassiveAction()
    {
    }

    protected override void Init()
    {
        footprints = User.Mine.GetComponent<FootprintController>();
        // In a room the new value is sent by RPC to the master client; offline it is set directly.
        // For example, a ShadowTime of 5 with a DeductTime of 2 yields 3.
        if (PhotonNetwork.inRoom)
        {
            footprints.photonView.RPC("SetShadowTime", PhotonTargets.MasterClient, footprints.ShadowTime - DeductTime);
        }
        else
        {
            footprints.SetShadowTime(footprints.ShadowTime - DeductTime);
        }
    }

    protected override void PassiveAction()
    {
    }
}
