/*
 * Lets another survivor rescue a hanged survivor, which takes 1 second at the default rate. On
 * completion the rescuer gets a prize bonus. In a room, an RPC also tells the rescued player's
 * client to restore that survivor and free the nearest gallows. EndActivate clears progress, so a
 * rescue interrupted through StopActivate starts over.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "HangUpHelpObject", menuName = "ActivateSystem/HangUpHelpObject")]
public class HangUpHelpObject : ActivatableObject
{
    private Survivor survivor;

    public override string Name
    {
        get
        {
            return "Спасти";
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
            return 1;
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
        // Stops a survivor from rescuing himself. Users that are not ActivatorObject skip this
        // test and are judged only by the Helpless state.
        if (user is ActivatorObject && user.Manager.gameObject == survivor.gameObject)
        {
            return false;
        }

        return survivor.State == SurvivorState.Helpless;
    }

    public override void ResetItem()
    {
        Progress = 0;
    }

    public override void Init()
    {
        base.Init();

        survivor = Manager.GetComponent<Survivor>();

        OnActivate += Help;
    }

    private void Help()
    {
        CoinSystem.AddPrizeBonus(10, 0);

        // Offline no RPC is sent, so only the prize is granted.
        if (PhotonNetwork.inRoom)
        {
            Manager.RPC(this, PhotonTargets.OthersBuffered, "HelpRPC", survivor.ID);
        }
    }

    [PunRPC]
    public void HelpRPC(int ID)
    {
        // Sent to everyone else, but only the client whose Photon player ID equals the sent ID
        // acts. That client re-enables movement and camera and releases the gallows nearest this
        // object.
        if(ID == PhotonNetwork.player.ID)
        {
            survivor.State = SurvivorState.Wounded;
            survivor.GetComponent<MoveController>().enabled = true;
            survivor.GetComponent<CameraLook>().enabled = true;

            Gallows.GetNearGallows(transform.position).Help();
        }
    }

    protected override void BeginActivate(IActivator user)
    {
        user.animator.SetBool("Help", true);
    }

    protected override void EndActivate(IActivator user)
    {
        user.animator.SetBool("Help", false);
        // Also runs after completion: the LocalProgress setter fires OnActivate first, then stops
        // each activator, which lands here and sets Progress to zero.
        ResetItem();
    }
}
