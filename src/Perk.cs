/*
 * Base for perks kept as ScriptableObject assets, each with an active phase started by Activate
 * and a passive phase that starts itself. Nothing ticks on its own: a caller must run
 * Initialization once, then Update every frame. Each phase has a duration, where a negative value
 * means no limit, plus a cooldown and a charge count, where -1 means unlimited. ActivePerk and
 * PassivePerk switch off the half they do not use.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class Perk : ScriptableObject
{
    public string Title;
    public string Description;
    public Sprite SpriteAvailable;
    public Sprite SpriteNotAvailable;

    /// <summary>
    /// Remaining uses; 0 blocks the phase, and negative values are never decremented.
    /// </summary>
    private int activeCharge;
    private int passiveCharge;

    private float activeCooldown;
    private float passiveCooldown;
    //Временной счетчик
    private float activeElapsed;
    private float passiveElapsed;

    public bool CanActivateCooldown { get; private set; }
    public bool IsActivate { get; private set; }

    public abstract bool IsActivable { get; }
    /// <summary>
    /// Fraction of the cooldown that has passed, used for the UI fill: with a 10 s cooldown, 4 s
    /// after activation it is 0.4; with no cooldown it is 1.
    /// </summary>
    public float ActiveCooldownPercent { get { return 
        ActiveCooldownTime > 0f ? activeCooldown / ActiveCooldownTime : 1f; } }
    public abstract float ActiveTime { get; }
    public abstract float ActiveCooldownTime { get; }
    public virtual bool ActivateCondition { get { return true; } }
    public virtual int ActiveCharge { get { return -1; } }

    public bool CanPassiveCooldown { get; private set; }
    public bool IsPassive { get; private set; }
    public float PassiveCooldownPercent
    {
        get
        {
            return PassiveCooldownTime > 0f ? passiveCooldown / PassiveCooldownTime : 1f;
        }
    }
    public abstract float PassiveTime { get; }
    public abstract float PassiveCooldownTime { get; }
    public virtual bool PassiveCondition { get { return true; } }
    public virtual bool AutoPassiveCondition { get { return true; } }
    public virtual int PassiveCharge { get { return -1; } }

    /// <summary>
    /// Activation needs an activable perk, a finished cooldown, the subclass condition and a charge
    /// left.
    /// </summary>
    public bool CanActivate { get { return IsActivable && CanActivateCooldown && ActivateCondition && 
                activeCharge != 0; } }
    public bool CanPassive { get { return passiveCharge != 0 && PassiveCondition; } }

    protected abstract void Init();
    protected abstract void BeginActiveAction();
    protected abstract void ActiveAction();
    protected abstract void EndActiveAction();
    protected abstract void BeginPassiveAction();
    protected abstract void PassiveAction();
    protected abstract void EndPassiveAction();

    public void Initialization()
    {
        activeCharge = ActiveCharge;
        passiveCharge = PassiveCharge;

        activeCooldown = 0f;
        passiveCooldown = 0f;
        activeElapsed = 0f;
        passiveElapsed = 0f;

        // Starting the counters at the full cooldown time makes the perk ready at once, with
        // percent 1.
        if (ActiveCooldownTime > 0f)
            activeCooldown = ActiveCooldownTime;
        if (PassiveCooldownTime > 0f)
            passiveCooldown = PassiveCooldownTime;

        CanActivateCooldown = true;
        CanPassiveCooldown = true;
        Init();
    }

    public void Update()
    {
        if (IsActivable)
        {
            if (IsActivate)
            {
                ActiveAction();
                // A negative ActiveTime keeps the active phase running, because Update never ends
                // it.
                if (ActiveTime >= 0f)
                {
                    activeElapsed += Time.deltaTime;
                    if (activeElapsed > ActiveTime)
                    {
                        IsActivate = false;
                        EndActiveAction();
                    }
                }
            }
            else if ((!CanActivateCooldown && ActiveCooldownTime > 0f) || ActiveCooldownTime == 0f)
            {
                // Also counts when ActiveCooldownTime is 0: the first frame lifts the counter
                // above 0, and the perk is ready again.
                activeCooldown += Time.deltaTime;
                if (activeCooldown > ActiveCooldownTime)
                    CanActivateCooldown = true;
            }
        }

        if (IsPassive)
        {
            PassiveAction();
            // Timed passive phases end after PassiveTime seconds; untimed ones end as soon as
            // PassiveCondition turns false.
            if (PassiveTime >= 0f)
            {
                passiveElapsed += Time.deltaTime;
                if (passiveElapsed > PassiveTime)
                {
                    IsPassive = false;
                    EndPassiveAction();
                }
            }
            else if (!PassiveCondition)
            {
                IsPassive = false;
                EndPassiveAction();
            }
        }
        else if(!CanPassiveCooldown && PassiveCooldownTime > 0f)
        {
            // The cooldown runs only after a passive phase has ended; with PassiveCooldownTime 0
            // this branch is skipped and the phase may restart at once.
            passiveCooldown += Time.deltaTime;
            if (passiveCooldown > PassiveCooldownTime)
                CanPassiveCooldown = true;
        }
        else if (passiveCharge != 0 && AutoPassiveCondition && PassiveCondition)
        {
            // Auto-start: with PassiveCharge -1 the charge stays at -1, so a passive perk restarts
            // whenever its condition holds again.
            IsPassive = true;
            CanPassiveCooldown = false;
            passiveElapsed = 0f;
            passiveCooldown = 0f;
            // Only limited charges count down: PassiveCharge 2 allows two starts, after which the
            // counter is 0 and the phase never starts again.
            if (PassiveCharge >= 0)
                passiveCharge--;
            BeginPassiveAction();
        }
    }

    /// <summary>
    /// Does nothing unless CanActivate holds, so callers need no check of their own.
    /// </summary>
    public void Activate()
    {
        if (CanActivate)
        {
            IsActivate = true;
            CanActivateCooldown = false;
            activeElapsed = 0f;
            activeCooldown = 0f;
            // With ActiveCharge 3 the perk can be used three times before CanActivate turns false.
            if (ActiveCharge > 0)
                activeCharge--;
            BeginActiveAction();
        }
    }
}

/// <summary>
/// Perk with only an active phase; because PassiveCondition and AutoPassiveCondition are false, the
/// passive branch of Update never starts.
/// </summary>
public abstract class ActivePerk : Perk
{
    public override bool IsActivable { get { return true; } }
    public override float PassiveTime { get { return -1f; } }
    public override float PassiveCooldownTime { get { return 0f; } }
    protected override void BeginPassiveAction()
    {
    }
    protected override void EndPassiveAction()
    {
    }
    protected override void PassiveAction()
    {
    }
    public override bool PassiveCondition { get { return false; } }
    public override bool AutoPassiveCondition { get { return false; } }
}

/// <summary>
/// Perk with only a passive phase; IsActivable false skips the active branch of Update, and
/// subclasses supply PassiveTime, PassiveCooldownTime and the passive actions.
/// </summary>
public abstract class PassivePerk : Perk
{
    public override bool IsActivable { get { return false; } }
    public override float ActiveTime { get { return -1f; } }
    public override float ActiveCooldownTime { get { return 0f; } }
    protected override void BeginActiveAction()
    {
    }
    protected override void EndActiveAction()
    {
    }
    protected override void ActiveAction()
    {
    }
    public override bool ActivateCondition { get { return false; } }
}
