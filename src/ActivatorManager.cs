/*
 * The user's side of the activation system, the twin of ActivatableManager. It instantiates the
 * serialized ActivatorObjects and keeps in each one's targets the activatables in reach: those of
 * every ActivatableManager whose collider overlaps the user's trigger, plus the user's own.
 * Target is the reachable activatable with the highest Priority that accepts the active activator
 * and CanActivate; StartActivate starts it through its manager, shows ActivableWindow when it has
 * a progress bar, turns the user toward it and stands him at its nearest PositionsByActivate
 * point. StopActivate ends the activation and hides the window.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivatorManager : Photon.MonoBehaviour
{
    [SerializeField]
    ActivatorObject[] _activators;
    List<ActivatorObject> activators;

    ActivatableObject activating;
    ActivableWindow activableWindow;

    public List<ActivatorObject> Activators
    {
        get
        {
            return activators;
        }

        private set
        {
            activators = value;
        }
    }

    public ActivatorObject activeActivator { get; private set; }

    /// <summary>
    /// Объект, который сейчас активируется
    /// </summary>
    public ActivatableObject Activating
    {
        get { return activating; }
    }

    public bool IsActivating
    {
        get { return activating != null; }
    }

    public ActivatableObject Target
    {
        get
        {
            if (activeActivator == null)
                return null;

            ActivatableObject target = null;
            foreach (var act in activeActivator.targets)
            {
                if (act == null || act.Manager == null || !act.ActivatorTypes.Contains(activeActivator.GetType()))
                    continue;

                if (act.CanActivate(activeActivator) && (target == null || act.Priority > target.Priority))
                {
                    target = act;
                }
            }

            return target;
        }
    }

    void Awake()
    {
        Activators = new List<ActivatorObject>();

        for (int i = 0; i < _activators.Length; i++)
        {
            if (_activators[i] != null)
                Activators.Add(Instantiate(_activators[i]));
        }

        foreach (var act in Activators)
        {
            act.Manager = this;
        }

        activeActivator = Activators.Count > 0 ? Activators[0] : null;
    }

    void Start()
    {
        var own = GetComponent<ActivatableManager>();
        if (own != null)
        {
            AddTargets(own);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        var manager = other.GetComponent<ActivatableManager>();
        if (manager != null && manager.gameObject != gameObject)
        {
            AddTargets(manager);
        }
    }

    void OnTriggerExit(Collider other)
    {
        var manager = other.GetComponent<ActivatableManager>();
        if (manager != null && manager.gameObject != gameObject)
        {
            foreach (var activator in Activators)
            {
                foreach (var act in manager.Activatables)
                {
                    activator.targets.Remove(act);
                }
            }
        }
    }

    void AddTargets(ActivatableManager manager)
    {
        foreach (var activator in Activators)
        {
            activator.targets.AddRange(manager.Activatables);
        }
    }

    public void StartActivate()
    {
        var target = Target;
        if (target == null || IsActivating)
            return;

        activating = target;
        target.Manager.StartActivate(target, activeActivator);

        if (target.HasProgressBar && (photonView.isMine || !PhotonNetwork.inRoom))
        {
            activableWindow = Window.GetWindow<ActivableWindow>();
            if (activableWindow != null)
            {
                activableWindow.Activatable = target;
                activableWindow.Show();
            }
        }

        var moveController = GetComponent<MoveController>();
        if (target.CanRotate && moveController != null && moveController.isActiveAndEnabled)
        {
            moveController.SetDestination(target.transform.position);
        }

        var positions = new List<Vector3>();
        foreach (var position in target.PositionsByActivate)
        {
            positions.Add(target.transform.position + target.transform.rotation * position);
        }

        var nearest = UnityUtility.GetNearest(transform.position, positions);
        if (!float.IsInfinity(nearest.x))
        {
            transform.position = nearest;
        }
    }

    public void StopActivate()
    {
        if (!IsActivating)
            return;

        var target = activating;
        activating = null;
        target.Manager.StopActivate(target, activeActivator);

        if (activableWindow != null && activableWindow.Activatable == target)
        {
            activableWindow.Activatable = null;
            activableWindow.Hide();
        }

        activeActivator.EndActivate(target);
    }
}
