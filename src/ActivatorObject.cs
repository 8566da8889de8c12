/*
 * What a user activates with: the ActivatorManager on the user instantiates one per serialized
 * asset. The concrete type (SurvivorActivatorObject, ManiacActivatorObject) is what an
 * ActivatableObject's ActivatorTypes and CanActivate accept. targets holds the activatables in
 * reach; IsActivating holds while the manager activates one of them, and OnEndActivate reports
 * the end of each activation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class ActivatorObject : ScriptableObject, IActivator
{
    public ActivatorManager Manager { get; set; }

    public List<ActivatableObject> targets = new List<ActivatableObject>();

    public bool IsActivating
    {
        get { return Manager.activeActivator == this && Manager.IsActivating; }
    }

    public event Action<IActivatable> OnEndActivate;

    public PhotonView photonView
    {
        get { return Manager.photonView; }
    }

    public Animator animator
    {
        get { return Manager.GetComponent<Animator>(); }
    }

    public Transform transform
    {
        get { return Manager.transform; }
    }

    bool IsLocal
    {
        get { return User.Mine != null && User.Mine.Activator == Manager; }
    }

    /// <summary>
    /// Открывает проверку навыка у локального игрока, если активируемый объект её выдал
    /// </summary>
    public void SkillValidate(IActivatable activatable)
    {
        var target = activatable as ActivatableObject;

        if (!IsLocal || target == null || !target.GetCheck())
            return;

        var window = Window.GetWindow<SkillCheckWindow>();
        window.SkillChecker = activatable;
        window.Show();
    }

    public virtual void Good()
    {
        PlaySound("SkillGood");
    }

    public virtual void Norm()
    {
        PlaySound("SkillNormal");
    }

    public virtual void Fail()
    {
        PlaySound("SkillFail");
    }

    public void StopActivate()
    {
        if (Manager.activeActivator == this)
        {
            Manager.StopActivate();
        }
    }

    internal void EndActivate(IActivatable activatable)
    {
        if (OnEndActivate != null)
        {
            OnEndActivate(activatable);
        }
    }

    protected void PlaySound(string name)
    {
        var sound = Manager.GetComponentInChildren<Sound>();
        if (sound != null && IsLocal)
        {
            sound.Play(name);
        }
    }
}
