/*
 * Activatable with which the maniac works against a generator. It keeps its own progress from 0 to
 * 10 rather than the generator's. It is offered only while the generator is partly repaired and
 * generators are still needed, and it clears its own progress each time it completes, so it can be
 * used again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "GeneratorBreakObject", menuName = "ActivateSystem/GeneratorBreakObject")]
public class GeneratorBreakObject : ActivatableObject
{
    protected Generator generator;

    public override string Name
    {
        get
        {
            return "Ломать";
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
    Vector3[] positionsByActivate = new Vector3[]{};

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
            return 10f;
        }
    }

    /// <summary>
    /// Stored here. At the default rate of 1 with RateBonus 1, one activator fills it in 10
    /// seconds.
    /// </summary>
    public override float Progress { get; set; }

    List<Type> checkValidatorTypes = new List<Type>();

    protected override List<Type> CheckValidatorTypes
    {
        get
        {
            return checkValidatorTypes;
        }
    }

    List<Type> _activatorTypes = new List<Type>() { typeof(ManiacActivatorObject) };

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
            return false;
        }
    }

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
        // Requires generator progress strictly between 0 and full, so an untouched or finished
        // generator cannot be targeted.
        return generator.Progress < generator.FullProgress && generator.Progress > 0 && user is ManiacActivatorObject && RoleController.NeedGeneratorCount > 0;
    }

    public override void ResetItem()
    {
        Progress = 0;
    }

    public override void Init()
    {
        base.Init();

        generator = Manager.GetForceComponent<Generator>();

        // Runs from the LocalProgress setter on completion, before the activators are stopped, so
        // progress returns to 0.
        OnActivate += ResetItem;
    }

    protected override void BeginActivate(IActivator user)
    {
        // The Break animator flag is set here and cleared in EndActivate.
        user.animator.SetBool("Break", true);
    }

    protected override void EndActivate(IActivator user)
    {
        user.animator.SetBool("Break", false);
    }
}
