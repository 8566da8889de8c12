/*
 * The survivor's activator. A failed skill check at a generator shows that generator to the
 * maniac: Generator's Fail runs on the master client.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SurvivorActivatorObject", menuName = "ActivateSystem/SurvivorActivatorObject")]
public class SurvivorActivatorObject : ActivatorObject
{
    public override void Fail()
    {
        base.Fail();

        var target = Manager.Activating;
        var generator = target != null ? target.Manager.GetComponent<Generator>() : null;

        if (generator != null)
        {
            generator.photonView.RPC("Fail", PhotonTargets.MasterClient);
        }
    }
}
