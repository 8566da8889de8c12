/*
 * Base for anything a player works on over time. It holds the shared progress, activator tracking
 * and skill-check logic, while subclasses supply limits, rates and where Progress is stored. The
 * manager calls Init, then ResetItem, then Update every frame. Update adds progress only for
 * activators that belong to the local user, so each client adds its own share. After enough
 * checked time, Update raises NeedCheck and asks one activator to SkillValidate; the result
 * arrives in SkillCheck here and in SkillCheckOther on other peers, while IsChecking keeps one
 * check open at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class ActivatableObject : ScriptableObject, IActivatable, ITransformable
{
    public Sprite Sprite;

    bool needCheck;

    public abstract string Name { get; }
    public abstract int Priority { get; }
    public abstract float FullProgress { get; }
    public abstract float Progress { get; set; }
    public abstract bool CanActivate(IActivator user);
    public abstract void ResetItem();
    public abstract Vector3[] PositionsByActivate { get; }

    public abstract float DefaultProgressRate { get; }

    public abstract List<Type> ActivatorTypes { get; }

    protected abstract bool Checker { get; }
    protected abstract float CheckTime { get; }
    protected abstract float GoodCheckValue { get; }
    protected abstract float NormalCheckValue { get; }
    protected abstract float FailCheckValue { get; }
    protected abstract List<Type> CheckValidatorTypes { get; }

    public abstract bool HasProgressBar { get; }

    protected abstract void BeginActivate(IActivator user);
    protected abstract void EndActivate(IActivator user);

    protected ActivatableObject()
    {
    }

    public ActivatableManager Manager { get; set; }

    public Transform transform {
        get
        {
            // Requires Manager to be set, because this object has no transform of its own and
            // borrows its manager's.
            return Manager.transform;
        }
    }

    public List<IActivator> activators = new List<IActivator>();

    public event Action OnActivate;
    public event Action<float> OnProgress;
    public event Action<float> Activating;

    public virtual bool CanRotate
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Скорость прогесса
    /// </summary>
    public float ProgressRate { get; set; }

    /// <summary>
    /// Множитель скорости прогресса
    /// </summary>
    public virtual float RateBonus
    {
        get
        {
            return 1f;
        }
    }

    float LocalProgress
    {
        get
        {
            return Progress;
        }
            
        set
        {
            float prevProgress = this.Progress;
            this.Progress = value;

            // Clamps to 0..FullProgress and reports the clamped value. With FullProgress 10,
            // adding 0.5 at 9.8 stores 10.
            if (Progress < 0) Progress = 0;
            else if(Progress >= FullProgress) Progress = FullProgress;

            if(OnProgress != null)
            {
                OnProgress(Progress);
            }

            

            // Fires only on the step that reaches full, so further adds while already at 10 do not
            // raise OnActivate again.
            if (prevProgress < FullProgress && Progress == FullProgress)
            {
                if(OnActivate != null)
                {
                    OnActivate();
                }

                // Walks a copy because StopActivate removes entries from the list.
                var activators = new List<IActivator>(this.activators);

                foreach (var act in activators)
                {
                    act.StopActivate();
                }
            }
            
        }
    }

    public void SetProgressRate(float Rate)
    {
        SetProgressRateRPC(Rate);
        // Applied here first, then replayed on other peers through the manager's reflection RPC,
        // which accepts SetProgressRateRPC because it is marked [PunRPC].
        Manager.RPC(this, PhotonTargets.OthersBuffered, "SetProgressRateRPC", Rate);
    }

    [PunRPC]
    internal void SetProgressRateRPC(float Rate)
    {
        ProgressRate = Rate;
    }

    public bool IsActivated
    {
        get
        {
            return LocalProgress >= FullProgress;
        }
    }

    public float Percent
    {
        get
        {
            return LocalProgress / FullProgress;
        }
    }

    public bool NeedCheck
    {
        get
        {
            return needCheck;
        }

        private set
        {
            needCheck = value;
        }
    }

    /// <summary>
    /// Seconds of work by checked activator types since the last skill check. SkillCheck and
    /// SkillCheckOther reset it.
    /// </summary>
    float activateTime;

    public bool IsChecking { get; private set; }

    public void StartActivate(IActivator activator)
    {
        BeginActivate(activator);
        activators.Add(activator);
    }

    public void StopActivate(IActivator activator)
    {
        EndActivate(activator);
        activators.Remove(activator);
    }

    public virtual void Update()
    {
        var list = new List<IActivator>(activators);

        foreach (var act in list)
        {
            // Matches the exact runtime type. The timer grows once per matching activator, so with
            // two such activators and CheckTime 10 a check comes due after 5 seconds.
            if (CheckValidatorTypes.Contains(act.GetType()))
            {
                activateTime += Time.deltaTime;
            }

            if(Percent < 1 && activateTime >= CheckTime && Checker)
            {
                NeedCheck = true;
            }

            if (!NeedCheck)
            {
                // Only activators owned by the local user add progress. Activating gets the step
                // as a share of FullProgress: rate 1, bonus 1, delta 0.02 and full 10 give 0.002.
                if (User.Mine.Activator.Activators.Contains(act as ActivatorObject))
                {
                    LocalProgress += ProgressRate * RateBonus * Time.deltaTime;

                    if (Activating != null)
                    {
                        Activating(ProgressRate * RateBonus * Time.deltaTime / FullProgress);
                    }
                }     
            }
            else if(!IsChecking)
            {
                // Random.Range with int bounds excludes the upper bound, so any current activator
                // can be picked to run the check.
                activators[UnityEngine.Random.Range(0, activators.Count)].SkillValidate(this);
            }
        }
    }

    public void SkillCheck(Validate value)
    {
        // Clears the timer and the lock before applying the result, so Update counts toward the
        // next check from zero.
        activateTime = 0;
        UnlockCheck();

        var list = new List<IActivator>(activators);
        foreach (var act in list)
        {
            if (User.Mine.Activator.Activators.Contains(act as ActivatorObject))
            {
                // Check values come from the subclass and can be negative. The LocalProgress clamp
                // keeps progress from dropping below zero.
                switch (value)
                {
                    case Validate.Good:
                        LocalProgress += GoodCheckValue;

                        if (Activating != null)
                        {
                            Activating(GoodCheckValue / FullProgress);
                        }

                        act.Good();
                        break;
                    case Validate.Fail:
                        LocalProgress += FailCheckValue;

                        if (Activating != null)
                        {
                            Activating(FailCheckValue / FullProgress);
                        }

                        act.Fail();
                        break;
                    default:
                        LocalProgress += NormalCheckValue;

                        if (Activating != null)
                        {
                            Activating(NormalCheckValue / FullProgress);
                        }

                        act.Norm();
                        break;
                }
            }
        }

        NeedCheck = false;
    }

    /// <summary>
    /// Turns the int back into Validate and plays the same activator feedback, but changes no
    /// progress. Progress moves only in SkillCheck, on the client that ran the check.
    /// </summary>
    public void SkillCheckOther(int param)
    {
        var value = (Validate)param;


        activateTime = 0;
        UnlockCheck();

        var list = new List<IActivator>(activators);
        foreach (var act in list)
        {
            if (User.Mine.Activator.Activators.Contains(act as ActivatorObject))
            {
                switch (value)
                {
                    case Validate.Good:
                        act.Good();
                        break;
                    case Validate.Fail:
                        act.Fail();
                        break;
                    default:
                        act.Norm();
                        break;
                }
            }
        }
        Debug.Log("NeedCheck");
        NeedCheck = false;
    }

    public bool GetCheck()
    {
        // Returns false while a check is locked. Otherwise it requests a lock on every peer and
        // returns true; online, IsChecking becomes true once the AllBuffered RPC runs here.
        if (IsChecking) return false;


        Manager.LockCheck(this);
        return true;
    }

    internal void LockCheck()
    {
        IsChecking = true;
    }

    internal void UnlockCheck()
    {
        IsChecking = false;
    }

    public virtual void Init()
    {
        NeedCheck = false;
        IsChecking = false;

        activateTime = 0;

        // ProgressRate starts at the subclass default and can later be changed on all peers with
        // SetProgressRate.
        ProgressRate = DefaultProgressRate;
    }
}
