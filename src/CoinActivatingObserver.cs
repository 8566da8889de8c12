/*
 * Turns progress reported by a sibling IActivatable into CoinSystem.Reward, using a multiplier
 * looked up by the activatable's type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CoinActivatingObserver : MonoBehaviour
{
    /// <summary>
    /// Multiplier per exact runtime type of the activatable; only the types listed here earn a
    /// reward.
    /// </summary>
    static Dictionary<Type, float> Reward;

    private Type currentActivatableType;

    private IActivatable activatable;

    #region Инициалайзер

    static CoinActivatingObserver()
    {
        Reward = new Dictionary<Type, float>();
        Reward.Add(typeof(GeneratorRepairObject), 1);
    }

    #endregion

    private void Awake()
    {
        activatable = GetComponent<IActivatable>();

        currentActivatableType = activatable.GetType();

        // ContainsKey matches the exact type, so subclasses of a listed type are not subscribed.
        if(Reward.ContainsKey(currentActivatableType))
            activatable.Activating += UpReward;
    }

    /// <summary>
    /// Adds the multiplier times the reported amount, e.g. 1 * 0.3 adds 0.3 to Reward.
    /// </summary>
    private void UpReward(float value)
    {
        CoinSystem.Reward += Reward[currentActivatableType] * value;
    }
}
