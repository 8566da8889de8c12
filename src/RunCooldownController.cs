/*
 * Tracks sprint stamina for the locally owned character. Holding run drains one unit per second,
 * and standing in a trigger with a Footprint while not running refills it. Reaching empty turns
 * MoveController.Mine.CanRun off, and any refill turns it back on. RunCooldown gives the level as
 * a 0 to 1 fraction for RunCooldownView.
 */
using UnityEngine;

public class RunCooldownController : Photon.MonoBehaviour
{
    /// <summary>
    /// Stamina in seconds, kept between 0 and runCooldownTime; it starts at 0.
    /// </summary>
    float runCooldown;
    public float Rate = 1;
    float runCooldownTime = 10;
    public float RunCooldown
    {
        // E.g. 4 units of stamina out of 10 reads 0.4.
        get { return runCooldown / runCooldownTime; }
    }
    // Use this for initialization
    void Awake()
    {
        PhotonUtility.Observe(this);
        // Remote copies in a room disable themselves, so only the owner's stamina changes.
        if (!photonView.isMine && PhotonNetwork.inRoom)
        {
            enabled = false;
            return;
        }
    }
	
    // Update is called once per frame
    void Update()
    {
        // Drains whenever the run input is held, whether or not the character moves.
        if (PlayerInput.Run())
        {
            runCooldown -= Time.deltaTime;
            if (runCooldown <= 0)
            {
                runCooldown = 0;
                MoveController.Mine.CanRun = false;
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if (enabled && runCooldown < runCooldownTime && other.GetComponent<Footprint>() != null && !MoveController.Mine.IsRunning())
        {   
            // Each physics step adds fixedDeltaTime times Rate for every overlapping Footprint
            // collider; with Rate 1 and one footprint, a full refill of 10 takes about 10 seconds.
            runCooldown += Time.fixedDeltaTime*Rate;
            if (runCooldown >= runCooldownTime)
            {
                runCooldown = runCooldownTime;
            }
            MoveController.Mine.CanRun = true;
        }
    }

    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        
    }
}
