/*
 * Activatable for opening a door lever. Its progress and limit live in a DoorLever component found
 * in Init. Only survivors can use it, and only while doors can open and the lever is not full.
 * Skill checks are off and no animator flag is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DoorLeverObject", menuName = "ActivateSystem/DoorLeverObject")]
public class DoorLeverObject : ActivatableObject
{
    /// <summary>
    /// Null until Init. Progress, FullProgress and ResetItem all read or write through it.
    /// </summary>
    protected DoorLever doorLever;

    public override string Name
    {
        get
        {
            return "Открыть";
        }
    }

    public override int Priority
    {
        get
        {
            return 5;
        }
    }

    [SerializeField]
    Vector3[] positionsByActivate = new Vector3[] { };

    public override Vector3[] PositionsByActivate
    {
        get
        {
            return positionsByActivate;
        }
    }

    public override float FullProgress
    {
        get
        {
            return doorLever.FullProgress;
        }
    }

    public override float Progress
    {
        get
        {
            return doorLever.Progress;
        }

        set
        {
            doorLever.Progress = value;
        }
    }

    /// <summary>
    /// Empty, so Update never advances the check timer for this object.
    /// </summary>
    List<Type> checkValidatorTypes = new List<Type>();

    protected override List<Type> CheckValidatorTypes
    {
        get
        {
            return checkValidatorTypes;
        }
    }

    List<Type> _activatorTypes = new List<Type>() { typeof(SurvivorActivatorObject) };

    public override List<Type> ActivatorTypes
    {
        get
        {
            return _activatorTypes;
        }
    }

    public override float DefaultProgressRate
    {
        get
        {
            return 1;
        }
    }

    public override bool HasProgressBar
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// With Checker false, NeedCheck is never raised, so the four check values below are never
    /// used.
    /// </summary>
    protected override bool Checker
    {
        get
        {
            return false;
        }
    }

    protected override float CheckTime
    {
        get
        {
            return 0f;
        }
    }

    protected override float GoodCheckValue
    {
        get
        {
            return 0f;
        }
    }

    protected override float NormalCheckValue
    {
        get
        {
            return 0f;
        }
    }

    protected override float FailCheckValue
    {
        get
        {
            return 0f;
        }
    }

    public override bool CanActivate(IActivator user)
    {
        // DoorLever.CanOpen is a static flag. The is test also accepts subclasses of
        // SurvivorActivatorObject.
        return DoorLever.CanOpen && doorLever.Progress < doorLever.FullProgress && user is SurvivorActivatorObject;
    }

    public override void ResetItem()
    {
        // Writes zero into the lever, so it depends on Init having run first, which the manager's
        // Awake order ensures.
        Progress = 0;
    }

    public override void Init()
    {
        base.Init();

        doorLever = Manager.GetForceComponent<DoorLever>();
    }

    protected override void BeginActivate(IActivator user)
    {
        
    }

    protected override void EndActivate(IActivator user)
    {
        
    }
}
