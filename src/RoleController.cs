/*
 * Decides when a round ends. It counts distinct activated generators and unlocks the exit door at
 * five. It also watches every Survivor's state: when all other seats are dead, or every survivor
 * is dead, helpless, disconnected or free, it schedules ManiacWin. On the master client ManiacWin
 * adds helpless survivors to the kills, sets Win and loads the Final scene for everyone. Win and
 * Finish are static so later code can read the result, and Awake resets them.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class RoleController : Singleton<RoleController>
{
    public static bool Win;
    public static event Action UpdateGeneratorCount;
    private int activeGeneratorCount = 0;
    public const int FinishGeneratorStatus = 5;
    public static int ActiveGeneratorCount
    {
        get { return Instance.activeGeneratorCount; }
        set 
        { 
            // The setter raises UpdateGeneratorCount on every assignment, including the reset to 0
            // in Awake.
            Instance.activeGeneratorCount = value;  
            if(UpdateGeneratorCount != null)
                 UpdateGeneratorCount(); 
        }
    }
    public static int NeedGeneratorCount
    {
        // Generators still needed, e.g. 2 active leaves 3.
        get { return FinishGeneratorStatus - ActiveGeneratorCount; }
    }

    protected override bool DontDestroy
    {
        get { return false; }
    }

    protected override void Awake()
    {
        base.Awake();
        Win = false;
        Finish = false;
        StartCoroutine("LoadUser");
        ActiveGeneratorCount = 0;
        Generator.OnActivate += UpdateGenerator;
    }

    protected override void OnDestroy()
    {
        Generator.OnActivate -= UpdateGenerator;
        base.OnDestroy();
    }

    IEnumerator LoadUser()
    {
        if (PhotonNetwork.inRoom)
        {
            // In a room it waits frame by frame until there are as many User objects as players in
            // the room, then subscribes to each Survivor's state changes; offline it subscribes at
            // once.
            while (User.All.Count < (PhotonNetwork.room.PlayerCount))
            {
                yield return new WaitForEndOfFrame();
            }
        }
        foreach (var user in User.All)
        {
            if (user is Survivor)
            {
                (user as Survivor).OnUpdateState += UpdateState;
            }
        }
    }

    List<Survivor>  deadSurvivors = new List<Survivor>();

    void UpdateState(Survivor surv)
    {
        // The list stops a survivor from being counted twice. In a room the win is scheduled 2
        // seconds later when the dead count equals the room's maximum minus one, e.g. 4 dead when
        // the maximum is 5.
        if (surv.State == SurvivorState.Dead && !deadSurvivors.Contains(surv))
        {
            deadSurvivors.Add(surv);
            if (PhotonNetwork.inRoom && deadSurvivors.Count == (PhotonNetwork.room.MaxPlayers - 1))
            {
                Invoke("ManiacWin", 2);
            }
        }
        // Checked on every state change; ManiacWinTechnical checks again after 6 seconds, so the
        // round ends only if the condition still holds then.
        if (AllPlayerOff())
        {
            Invoke("ManiacWinTechnical", 6);
        }
    }

    bool AllPlayerOff()
    {
        // Starts true and ANDs in each survivor's state, so with no survivors it returns true.
        bool allOff = true;
        foreach (User user in User.All)
        {
            if(user!=null && user is Survivor)
            {
                SurvivorState current = (user as Survivor).State;
                allOff &= (current == SurvivorState.Dead ||
                         current == SurvivorState.Helpless ||
                         current == SurvivorState.Disconnect || 
                         current == SurvivorState.Free );
            }
        }
        return allOff;
    }

    List<Generator> activeGenerators = new List<Generator>();

    void UpdateGenerator(Generator generator)
    {
        // Each generator counts only once; the fifth distinct one unlocks the exit.
        if (!activeGenerators.Contains(generator))
        {
            activeGenerators.Add(generator);
            ActiveGeneratorCount++;
            if (ActiveGeneratorCount == FinishGeneratorStatus)
            {
                UnlockExit();
            }
        }
    }
    void UnlockExit()
    {
        DoorLever.CanOpen = true;
    }

    public static bool Finish = false;

    public void ManiacWinTechnical()
    {
        // Finish stops this from running ManiacWin again after a win has already been declared.
        if( AllPlayerOff() && !Finish)
            ManiacWin();
    }
    
    public void ManiacWin()
    {
        Finish = true;
        // Only the master client records kills and loads the level; other clients only set Finish.
        if (PhotonNetwork.isMasterClient)
        {
            foreach (User user in User.All)
            {
                if (user.gameObject != null && user is Survivor && (user as Survivor).State == SurvivorState.Helpless &&
                    !Maniac.Kills.Contains(user.ID))
                {
                    Maniac.Kills.Add(user.ID);
                }
            }
            // More than one kill counts as a maniac win, e.g. 2 kills gives true and 1 gives
            // false.
            Win = Maniac.Kills.Count > 1;
            PhotonLoader.LoadLevelPhotonAll("Final");
        }
    }

    public void ManiacLose()
    {

    }
    public void SurvivorWin()
    {

    }
    public void SurvivorLose()
    {

    }
}
