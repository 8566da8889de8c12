/*
 * Player-controlled maniac that either activates a target or attacks, hits and hangs up survivors
 * inside its trigger collider, weakens the nearest generator and pays an end-of-match prize by
 * kill count. Damage and HangUp act only on the master client, Damage also offline, and block
 * repeats with short locks released through Invoke. The survivors list, kept by OnTriggerEnter and
 * OnTriggerExit, is the only source of hit and hang-up targets.
 */
using UnityEngine;
using System.Collections.Generic;

public class Maniac : User
{
    //animation
    private bool onAttack;
    /// <summary>
    /// Consumed by the next Damage call that passes the lock, which resets it whether or not a
    /// survivor was hit.
    /// </summary>
    public bool DoubleDamage;
    private bool lockDamage;
    public const float BreakForce = 20f;
    //General
    private List<Survivor> survivors = new List<Survivor>();
    //Fild for some commands
    private bool lockHangUp;
    
    //Statistik
    public static List<int> Kills = new List<int>();
    /// <summary>
    /// Indexed by kill count minus one: one kill pays the first entry and four kills the last,
    /// while counts above four pay nothing.
    /// </summary>
    private static Coin[] ManiacBonus = new Coin[] {new Coin(10,0), new Coin(15,5), new Coin(20,10), new Coin(25,15)};

    public override bool CanAction
    {
        get
        {
            return !Activator.IsActivating && !onAttack;
        }
    }

    public override bool CanActivate
    {
        get
        {
            // With no survivor in range any target qualifies; with a survivor in range only
            // targets whose manager carries a Survivor component do, so Act attacks instead of
            // using other objects.
            return 
                Activator.Target != null &&
                (survivors.Count == 0 || Activator.Target.Manager.GetComponent<Survivor>() != null);
        }
    }

    public override void Act()
    {
        if (CanActivate)
        {
            Activator.StartActivate();
        }
        else if (!onAttack)
            Attack();
    }

    public bool OnAttack
    {
        get { return onAttack; }
    }

    public void Attack()
    {
        animator.SetBool("Attack", true);
        BeginSaw();
        if (PhotonNetwork.inRoom)
        {
            photonView.RPC("BeginSaw", PhotonTargets.Others);
        }
        onAttack = true;
    }
    [PunRPC]
    internal void BeginSaw()
    {
        sound.Play("Saw");
    }
    private void Stun()
    {
        Stun(1);
    }
    private void Stun(float time)
    {

        MoveController.Mine.Slow(0.3f, time);
    }

    private void EndAttack()
    {
        onAttack = false;
    }


    public void Damage()
    {

        if (!PhotonNetwork.inRoom || PhotonNetwork.isMasterClient)
        {
            if (!lockDamage)
            {
                lockDamage = true;
                // Invoke finds methods by name, so renaming UnlockDamage, Stun or EndAttack
                // silently breaks these timers.
                Invoke("UnlockDamage", 0.5f);
                foreach (Survivor survivor in survivors)
                {
                    // Takes the first survivor in trigger order below Incapacitated and stops, so
                    // one swing hits at most one survivor.
                    if (survivor.State < SurvivorState.Incapacitated)
                    {
                        CoinSystem.AddPrizeBonus(5, 0);
                        if (DoubleDamage)
                            survivor.DoubleDamage();
                        else
                            survivor.Damage();
                        break;
                    }
                }

                DoubleDamage = false;
                animator.SetBool("Attack", false);
                // Half a second later the local player is slowed with factor 0.3 for one second;
                // onAttack stays true for two seconds, blocking Act and CanAction.
                Invoke("Stun", 0.5f);
                Invoke("EndAttack", 2f);
            }
        }
    }

    private void UnlockDamage()
    {
        lockDamage = false;
    }


    public void GeneratorBreak()
    {
        GameObject[] generators = GameObject.FindGameObjectsWithTag("Generator");
        GameObject generator = UnityUtility.GetNearest(transform.position, generators);
        if (generator != null)
        {
            generator.GetComponent<Generator>().Progress -= BreakForce;
            CoinSystem.AddPrizeBonus(5, 0);
        }
    }

    public void HangUp()
    {
        if (PhotonNetwork.isMasterClient && !lockHangUp)
        {
            lockHangUp = true;
            Invoke("unlockHangUp", 0.4f);
            foreach (Survivor survivor in survivors)
            {
                if (survivor.State == SurvivorState.Сreepy)
                {
                    CoinSystem.AddPrizeBonus(5, 0);
                    // Buffered so clients that join later also receive the hang-up.
                    survivor.photonView.RPC("HangUp", PhotonTargets.OthersBuffered, survivor.ID);
                    break;
                }
            }
        }
    }

    private void unlockHangUp()
    {
        lockHangUp = false;
    }


    protected override void Update()
    {
        base.Update();
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        Survivor[] otherSurvivors = other.GetComponents<Survivor>();
        foreach(Survivor surv in otherSurvivors)
        if (!survivors.Contains(surv))
        {
            survivors.Add(surv);
        }
    }

    protected virtual void OnTriggerExit(Collider other)
    {
        Survivor[] otherSurvivors = other.GetComponents<Survivor>();
        foreach (Survivor surv in otherSurvivors)
            if (survivors.Contains(surv))
            {
                survivors.Remove(surv);
            }
    }

    protected override void Awake()
    {
        base.Awake();
        Kills.Clear();
        // Disables running on the local MoveController when this maniac is local or play is
        // offline.
        if (photonView.isMine || !PhotonNetwork.inRoom)
            MoveController.Mine.CanRun = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (photonView.isMine)
        {
            if (Kills.Count > 0 && Kills.Count <= ManiacBonus.Length)
                CoinSystem.AddPrize(ManiacBonus[Kills.Count-1].SS, ManiacBonus[Kills.Count - 1].SE);
            // Clearing after the payout stops OnDestroy and OnDisconnectedFromPhoton from both
            // paying for the same kills.
            Kills.Clear();
        }
    }

    internal override void OnDisconnectedFromPhoton()
    {
        base.OnDisconnectedFromPhoton();
        if (photonView.isMine)
        {
            if (Kills.Count > 0 && Kills.Count <= ManiacBonus.Length)
            {
                Debug.Log(ManiacBonus[Kills.Count - 1].SS + " " + ManiacBonus[Kills.Count - 1].SE );
                CoinSystem.AddPrize(ManiacBonus[Kills.Count - 1].SS, ManiacBonus[Kills.Count - 1].SE);
            }
            Kills.Clear();
        }
    }


    protected virtual void Start () {
	}
}
