/*
 * Drives a hung survivor's self-rescue. It accepts only the survivor's own
 * SurvivorActivatorObject, and only while the static OneMoreChance flag is set and he is Helpless.
 * It has no progress bar, does not turn the user, and its default progress rate is 0. Good and
 * normal checks are worth the full progress of 1 and a fail is worth 0. Init chains OnActivate to
 * Help and then ResetItem, and OnProgress to Attempt. While active, it swaps in its own
 * skill-check zone sizes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Одна попытка повешенного выжившего спастись самому: проверка навыка с зонами GoodArea и
/// NormalArea. Удача освобождает его, как спасение другим (HangUpHelpObject.HelpRPC), провал
/// заканчивает попытку.
/// </summary>
[CreateAssetMenu(fileName = "OneMoreChanceObject", menuName = "ActivateSystem/OneMoreChanceObject")]
public class OneMoreChanceObject : ActivatableObject
{
    public static bool OneMoreChance;
    public static float GoodArea = 0.05f;
    public static float NormalArea = 0.05f;

    private Survivor survivor;
    private float goodThreshold;
    private float normalThreshold;

    public override string Name
    {
        get
        {
            return "Спастись";
        }
    }

    public override int Priority
    {
        get
        {
            // Target prefers the higher Priority, so 12 beats HealSelfObject's 5 when both accept
            // the same activator.
            return 12;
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
            return 1;
        }
    }

    public override float Progress { get; set; }

    List<Type> checkValidatorTypes = new List<Type>() { typeof(SurvivorActivatorObject) };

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
            return 0;
        }
    }

    public override bool HasProgressBar
    {
        get
        {
            return false;
        }
    }

    public override bool CanRotate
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
            return true;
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
            return FullProgress;
        }
    }

    protected override float NormalCheckValue
    {
        get
        {
            return FullProgress;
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
        // survivor comes from Init, so this needs Init to have run first.
        if (!(user is ActivatorObject) || user.Manager.gameObject != survivor.gameObject)
        {
            return false;
        }

        return OneMoreChance && survivor.State == SurvivorState.Helpless;
    }

    public override void ResetItem()
    {
        Progress = 0;
    }

    public override void Init()
    {
        base.Init();

        survivor = Manager.GetComponent<Survivor>();

        OnActivate += Help;
        // ResetItem runs after Help, so a success leaves Progress at 0 for a later attempt.
        OnActivate += ResetItem;
        OnProgress += Attempt;
    }

    /// <summary>
    /// Попытка — своя у локального игрока, поэтому HelpRPC получает его ID
    /// </summary>
    private void Help()
    {
        Manager.GetActivable<HangUpHelpObject>().HelpRPC(PhotonNetwork.player.ID);
    }

    /// <summary>
    /// Проверка не удалась: попытка закончена
    /// </summary>
    private void Attempt(float progress)
    {
        // Any progress reported below FullProgress (1) ends the attempt for every activator on
        // this object, e.g. 0 after a fail.
        if (progress < FullProgress)
        {
            // Iterates a copy, so the loop stays valid if stopping an activator changes the
            // activators collection.
            foreach (var act in new List<IActivator>(activators))
            {
                act.StopActivate();
            }
        }
    }

    protected override void BeginActivate(IActivator user)
    {
        // Saves the window's static thresholds before overriding them with GoodArea and
        // NormalArea, and EndActivate restores them. Begin and End must therefore pair: a second
        // Begin without an End would save the overridden values.
        goodThreshold = SkillCheckWindow.GoodThreshold;
        normalThreshold = SkillCheckWindow.NormalThreshold;
        // GoodArea and NormalArea are static, so changing them applies to every
        // OneMoreChanceObject.
        SkillCheckWindow.GoodThreshold = GoodArea;
        SkillCheckWindow.NormalThreshold = NormalArea;
    }

    protected override void EndActivate(IActivator user)
    {
        SkillCheckWindow.GoodThreshold = goodThreshold;
        SkillCheckWindow.NormalThreshold = normalThreshold;
    }
}
