/*
 * What activatables need from a user: network view, animator, transform, manager, skill-check
 * results and stopping.
 */
using UnityEngine;

public interface IActivator
{
    PhotonView photonView { get; }
    Animator animator { get; }
    Transform transform { get; }
    ActivatorManager Manager { get; }

    void SkillValidate(IActivatable activatable);
    void Good();
    void Norm();
    void Fail();
    void StopActivate();
}
