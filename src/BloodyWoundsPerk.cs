/*
 * Lengthens a survivor's footprint ShadowTime while it is Wounded and restores it otherwise. Init
 * subscribes UpdateSurvState to every survivor's state changes, and the dictionary remembers each
 * footprint controller's original ShadowTime.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenuAttribute(fileName = "BloodyWoundsPerk", menuName = "Perks/Maniac/Bloody Wounds")]
public class BloodyWoundsPerk : PassivePerk 
{
    [SerializeField]
    private float BloodBonusPercent = 10f;

    /// <summary>
    /// Original ShadowTime per footprint controller, captured on the first state change seen for
    /// that survivor.
    /// </summary>
    private Dictionary<FootprintController, float> times;

    public override float PassiveTime
    {
        get { return -1f; }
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
        times = new Dictionary<FootprintController, float>();
        foreach (User user in User.All)
        {
            if (user is Survivor)
                (user as Survivor).OnUpdateState += UpdateSurvState;
        }
    }

    protected override void PassiveAction()
    {
    }

    void UpdateSurvState(Survivor survivor)
    {
        FootprintController footprintController = survivor.GetComponent<FootprintController>();
        if (!times.ContainsKey(footprintController))
            times.Add(footprintController, footprintController.ShadowTime);
        if (survivor.State == SurvivorState.Wounded)
            footprintController.ShadowTime = (1f + BloodBonusPercent / 100f ) * times[footprintController];
        else
            footprintController.ShadowTime = times[footprintController];
    }
}
