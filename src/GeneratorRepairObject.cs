/*
 * Survivors repair a generator with this activatable, and its progress lives on the Generator
 * component. Skill checks come due after 10 seconds of survivor work, and each extra repairer
 * lowers the rate per person. A good check adds 5% of the current progress, a failed one removes
 * 10%, and a normal one adds nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "GeneratorRepairObject", menuName = "ActivateSystem/GeneratorRepairObject")]
public class GeneratorRepairObject : ActivatableObject
{
    /// <summary>
    /// Public, but Init overwrites it with the component looked up through the manager.
    /// </summary>
    public Generator generator;

    public override string Name
    {
        get
        {
            return "Чинить";
        }
    }

    public override int Priority
    {
        get
        {
            return 10;
        }
    }

    private Vector3[] positionsByActivate = new Vector3[] { };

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
            return generator.FullProgress;
        }
    }

    public override float Progress
    {
        get
        {
            return generator.Progress;
        }

        set
        {
            generator.Progress = value;
        }
    }

    List<Type> _checkValidatorTypes = new List<Type>() { typeof(SurvivorActivatorObject) };

    protected override List<Type> CheckValidatorTypes
    {
        get
        {
            return _checkValidatorTypes;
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

    protected override bool Checker
    {
        get
        {
            return true;
        }
    }

    protected override float CheckTime
    {
        get
        {
            return 10;
        }
    }

    protected override float GoodCheckValue
    {
        get
        {
            // Scales with current progress. At Progress 60, a good check adds 3 and a fail (below)
            // removes 6.
            return Progress * 0.05f;
        }
    }

    protected override float NormalCheckValue
    {
        get
        {
            return 0;
        }
    }

    protected override float FailCheckValue
    {
        get
        {
            return -Progress * 0.1f;
        }
    }

    public override bool CanActivate(IActivator user)
    {
        // Has no lower bound on progress, unlike the break action, so an untouched generator can
        // be repaired.
        return Progress < FullProgress && user is SurvivorActivatorObject && RoleController.NeedGeneratorCount > 0;
    }

    public override void ResetItem()
    {
        Progress = 0;
    }

    public override void Init()
    {
        base.Init();

        generator = Manager.GetForceComponent<Generator>();
    }

    protected override void BeginActivate(IActivator user)
    {
        user.animator.SetBool("Repair", true);
    }

    protected override void EndActivate(IActivator user)
    {
        user.animator.SetBool("Repair", false);
    }

    /// <summary>
    /// Rate multipliers per activator, indexed by activator count minus one.
    /// </summary>
    public float[] Bonuses = { 1, 0.9f, 0.8f, 0.7f };

    public override float RateBonus
    {
        get
        {
            // Five or more activators reuse the last entry. Two activators get 0.9, so each adds
            // 0.9 per second at rate 1. With none, the base value of 1 is used.
            if (activators.Count > Bonuses.Length)
            {
                return Bonuses[Bonuses.Length - 1];
            }
            else if (activators.Count > 0)
            {
                return Bonuses[activators.Count-1];
            }
            else
            {
                return base.RateBonus;
            }
        }
    }
}
