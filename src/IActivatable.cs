/*
 * Exposes Percent, the owning ActivatableManager, and the OnActivate and Activating events.
 */
using System;

public interface IActivatable
{
    float Percent { get; }
    ActivatableManager Manager { get; }

    event Action OnActivate;
    event Action<float> Activating;
}
