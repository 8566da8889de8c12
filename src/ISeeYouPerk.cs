/*
 * Reveals survivors who are healing or being healed while they stay within Radius of the local
 * maniac. Init subscribes to the static begin and end heal events of HealableObject and
 * HealSelfObject. The two-argument handlers track both healer and patient, and the one-argument
 * handlers track a self-healer. The passive phase runs while the list is non-empty, and
 * PassiveAction switches each XRayObject by distance every frame.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "ISeeYou", menuName = "Perks/Maniac/I See You")]
public class ISeeYouPerk : PassivePerk
{
    [SerializeField]
    private float Radius = 10;
    bool mode;

    /// <summary>
    /// Can hold the same XRayObject more than once if overlapping heals add it; List.Remove drops
    /// one occurrence per end event.
    /// </summary>
    List<XRayObject> list;

    Transform maniac;

    public override float PassiveTime
    {
        get{ return -1; }
    }

    public override float PassiveCooldownTime
    {
        get{ return 0; }
    }

    public override bool PassiveCondition
    {
        get { return list.Count > 0; }
    }

    protected override void BeginPassiveAction()
    {
    }

    protected override void EndPassiveAction()
    {
    }

    protected override void Init()
    {
        HealableObject.OnBeginHeal += XRayOn;
        HealableObject.OnEndHeal += XRayOff;
        HealSelfObject.OnBeginHeal += XRayOn;
        HealSelfObject.OnEndHeal += XRayOff;
        maniac = User.Mine.transform;
        list = new List<XRayObject>();
    }

    protected override void PassiveAction()
    {

        foreach (XRayObject obj in list)
        {
            if (Vector3.Distance(obj.transform.position, maniac.position) < Radius && !obj.IsActivate)
                obj.Activate();
            else if (Vector3.Distance(obj.transform.position, maniac.position) > Radius && obj.IsActivate)
                obj.Deactivate();
        }
    }

    void XRayOn(Survivor healer, Survivor patient)
    {
        list.Add(healer.GetComponent<XRayObject>());
        list.Add(patient.GetComponent<XRayObject>());
    }
    void XRayOn(Survivor sur)
    {
        list.Add(sur.GetComponent<XRayObject>());
    }
    void XRayOff(Survivor healer, Survivor patient)
    {
        // Objects are switched off before removal because PassiveAction stops visiting them once
        // they leave the list.
        healer.GetComponent<XRayObject>().Deactivate();
        patient.GetComponent<XRayObject>().Deactivate();
        list.Remove(healer.GetComponent<XRayObject>());
        list.Remove(patient.GetComponent<XRayObject>());
    }
    void XRayOff(Survivor sur)
    {
        sur.GetComponent<XRayObject>().Deactivate();
        list.Remove(sur.GetComponent<XRayObject>());
    }

}
