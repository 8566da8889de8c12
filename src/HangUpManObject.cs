/*
 * Lets the maniac hang a survivor who is in the Сreepy state on a gallows, which takes 0.4 seconds
 * at the default rate. HangUpRPC switches the survivor to Helpless, turns off movement and camera
 * look, and hangs him on the nearest free gallows. HangUp applies that locally, grants a prize and
 * replays it on other peers. Progress is reset on completion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "HangUpManObject", menuName = "ActivateSystem/HangUpManObject")]
public class HangUpManObject : ActivatableObject
{
    private Survivor survivor;

    public override string Name
    {
        get
        {
            return "Повешать";
        }
    }

    public override int Priority
    {
        get
        {
            return 11;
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
            return 0.4f;
        }
    }

    public override float Progress { get; set; }

    List<Type> checkValidatorTypes = new List<Type>();

    protected override List<Type> CheckValidatorTypes
    {
        get
        {
            return checkValidatorTypes;
        }
    }

    List<Type> _activatorTypes = new List<Type>() { typeof(ManiacActivatorObject) };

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
            return false;
        }
    }

    protected override bool Checker
    {
        get
        {
            return false;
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
            return 0f;
        }
    }

    protected override float NormalCheckValue
    {
        get
        {
            return 0f;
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
        // Ignores who the user is. Only a free gallows and the survivor's Сreepy state matter.
        return Gallows.HaveFreeGallows() && survivor.State == SurvivorState.Сreepy;
    }

    public override void ResetItem()
    {
        Progress = 0;
    }

    public override void Init()
    {
        base.Init();

        survivor = Manager.GetComponent<Survivor>();

        // Resets progress on completion so the action can run again later.
        OnActivate += ResetItem;
    }

    private void HangUp()
    {
        // Applied locally first, then sent OthersBuffered so that players who join later also see
        // the survivor hung.
        HangUpRPC();
        CoinSystem.AddPrizeBonus(5f, 0);

        if (PhotonNetwork.inRoom)
        {
            Manager.RPC(this, PhotonTargets.OthersBuffered, "HangUpRPC", null);
        }
    }

    [PunRPC]
    public void HangUpRPC()
    {
        survivor.State = SurvivorState.Helpless;
        survivor.GetComponent<MoveController>().enabled = false;
        survivor.GetComponent<CameraLook>().enabled = false;

        // Uses this object's position, which is the manager's transform, to choose the gallows.
        Gallows.GetNearGallowsFree(transform.position).HangUp(survivor);
    }

    protected override void BeginActivate(IActivator user)
    {
        // The HangUp animator flag stays on until EndActivate clears it.
        user.animator.SetBool("HangUp", true);
    }

    protected override void EndActivate(IActivator user)
    {
        user.animator.SetBool("HangUp", false);
    }
}
