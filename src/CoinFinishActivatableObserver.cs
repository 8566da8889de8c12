/*
 * Pays a fixed reward into CoinSystem.Reward each time a sibling IActivatable of a listed type
 * finishes activating.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(IActivatable))]
public class CoinFinishActivatableObserver : MonoBehaviour
{
    /// <summary>
    /// Flat reward per exact activatable type, added once for each OnActivate.
    /// </summary>
    static Dictionary<Type, float> Reward;

    private Type currentActivatableType;

    private IActivatable activatable;

    #region Инициалайзер

    static CoinFinishActivatableObserver()
    {
        Reward = new Dictionary<Type, float>();
        Reward.Add(typeof(GeneratorBreakObject), 5);
    }

    #endregion

    private void Awake()
    {
        activatable = GetComponent<IActivatable>();

        currentActivatableType = activatable.GetType();

        // Only an exact type match subscribes; for other activatables this component does nothing.
        if(Reward.ContainsKey(currentActivatableType))
            activatable.OnActivate += UpReward;
    }

    /// <summary>
    /// Every OnActivate adds the full amount again, e.g. two activations of a type worth 5 add 10.
    /// </summary>
    private void UpReward()
    {
        CoinSystem.Reward += Reward[currentActivatableType];
    }
}
