/*
 * Lets one survivor heal another, raising the healed survivor's state one step each time 10 units
 * of progress fill. Skill checks come due after 10 seconds of healer time, with the same good and
 * fail rules as repair. While anyone heals, a coroutine on the manager stops all healers if the
 * healed survivor moves more than 0.5 units from where the latest heal began. Static events report
 * each start and end of healing, with the healer and the healed survivor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "HealableObject", menuName = "ActivateSystem/HealableObject")]
public class HealableObject : ActivatableObject
{
    private Survivor survivor;
    /// <summary>
    /// Arguments are the healer's Survivor, taken from the activator's transform, then the healed
    /// survivor.
    /// </summary>
    public static event Action<Survivor, Survivor> OnBeginHeal;
    public static event Action<Survivor, Survivor> OnEndHeal;

    public override string Name
    {
        get
        {
            return "Лечить";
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
            return 10f;
        }
    }

    public override float Progress { get; set; }

    List<Type> checkValidatorTypes = new List<Type>() { typeof(SurvivorActivatorObject)};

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
            return 10f;
        }
    }

    protected override float GoodCheckValue
    {
        get
        {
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
        if (user is ActivatorObject && user.Manager.gameObject == survivor.gameObject)
        {
            return false;
        }

        return  survivor.State == SurvivorState.Сreepy || survivor.State == SurvivorState.Wounded;
    }

    public override void ResetItem()
    {
        Progress = 0;
    }

    public override void Init()
    {
        // Drops every handler already attached to these static events, so listeners must subscribe
        // after the managers have run Init.
        OnBeginHeal = null;
        OnEndHeal = null;

        base.Init();

        survivor = Manager.GetComponent<Survivor>();

        // Help is attached before ResetItem, so the state changes before progress is cleared.
        OnActivate += Help;
        OnActivate += ResetItem;
    }

    private void Help()
    {
        CoinSystem.AddPrizeBonus(10, 0);

        // Сreepy becomes Wounded and Wounded becomes Healthy. Any other state stays as it is.
        if (survivor.State == SurvivorState.Сreepy)
        {
            survivor.State = SurvivorState.Wounded;
        }
        else if (survivor.State == SurvivorState.Wounded)
        {
            survivor.State = SurvivorState.Healthy;
        }
    }
    Vector3 startPosition;
    float maxDistance = 0.5f;

    protected override void BeginActivate(IActivator user)
    {
        user.animator.SetBool("Heal", true);

        // Shared by all healers, so each new healer moves the reference point to where the
        // survivor stands at that moment.
        startPosition = transform.position;
        // Runs on the manager because a ScriptableObject cannot host a coroutine. Each start
        // begins its own observer.
        Manager.StartCoroutine(MoveObserver());

        if (OnBeginHeal != null)
        {
            OnBeginHeal((user.transform.GetComponent<Survivor>()), Manager.GetComponent<Survivor> ());
        }
    }
    IEnumerator MoveObserver()
    {
        yield return new WaitForEndOfFrame();

        // Ends by itself once the last healer stops. The list is copied because stopping removes
        // entries from it.
        while (activators.Count > 0)
        {
            if(Vector3.Distance(transform.position, startPosition) > maxDistance)
            {
                foreach (var act in new List<IActivator>(activators))
                {
                    act.Manager.StopActivate();
                }
            }

            yield return new WaitForEndOfFrame();
        }
    }

    protected override void EndActivate(IActivator user)
    {
        user.animator.SetBool("Heal", false);

        if (OnEndHeal != null)
        {
            OnEndHeal((user.transform.GetComponent<Survivor>()), Manager.GetComponent<Survivor>());
        }
    }
}
