/*
 * Reveals survivors in the Сreepy state through their XRayObject while they are within Radius of
 * the local maniac. UpdateState, subscribed to each survivor's state changes, maintains the list
 * of tracked XRayObjects. PassiveCondition keeps the base Perk passive phase running only while
 * that list is non-empty, and PassiveAction switches each object on or off by distance every
 * frame.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "Hunter", menuName = "Perks/Maniac/Hunter")]
public class HunterPerk : PassivePerk 
{
    [SerializeField]
    private float Radius = 10;
    bool mode;

    List<XRayObject> list;

    Transform maniac;

    public override float PassiveTime
    {
        get{ return -1;}
    }

    public override float PassiveCooldownTime
    {
        get { return 0; }
    }

    public override bool PassiveCondition
    {
        // When the list empties, Perk.Update ends the passive phase; it restarts on the next frame
        // the list has entries.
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
        foreach (User user in User.All)
        {
            if (user is Survivor)
                (user as Survivor).OnUpdateState += UpdateState;
        }
        maniac = User.Mine.transform;
        list = new List<XRayObject>();
    }

    protected override void PassiveAction()
    {
        foreach (XRayObject obj in list)
        {
            // A distance exactly equal to Radius matches neither branch, so the object keeps its
            // current state.
            if (Vector3.Distance(obj.transform.position, maniac.position) < Radius && !obj.IsActivate)
                obj.Activate();
            else if (Vector3.Distance(obj.transform.position, maniac.position) > Radius && obj.IsActivate)
                obj.Deactivate();
        }
    }

    void UpdateState(Survivor sur)
    {
        if (sur.State == SurvivorState.Сreepy && !list.Contains(sur.GetComponent<XRayObject>()))
        {
            list.Add(sur.GetComponent<XRayObject>());
        }
        else if (sur.State != SurvivorState.Сreepy)
        {
            // Deactivating before removal matters: once removed, PassiveAction no longer visits
            // the object and could not switch it off.
            sur.GetComponent<XRayObject>().Deactivate();
            list.Remove(sur.GetComponent<XRayObject>());
        }
    }

    void XRayOn(Survivor sur)
    {
        list.Add(sur.GetComponent<XRayObject>());
    }
    void XRayOff(Survivor sur)
    {
        list.Remove(sur.GetComponent<XRayObject>());
    }
}
