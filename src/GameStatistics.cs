/*
 * Match HUD that shows each survivor's state and health plus the number of generators still
 * needed. Awake maps each listed survivor state to a sprite and starts LoadUser, which waits until
 * all users are present. LoadUser then binds each survivor, in User.All order, to the next
 * indicator slot and follows its state and health events. Indicators are keyed by survivor ID,
 * which is matched against the Photon player ID when a player disconnects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameStatistics : Photon.MonoBehaviour
{
    [SerializeField]
    SurvIndicator[] SurvIndicators;

    [SerializeField]
    Sprite DisconnectStateSprite, HealthyStateSprite, WoundedStateSprite, СreepyStateSprite, HelplessStateSprite, DeadStateSprite, FreeStateSprite;

    [SerializeField]
    Text GenerateCount;

    /// <summary>
    /// Keyed by survivor ID; only survivors bound in LoadUser have entries.
    /// </summary>
    Dictionary<int, SurvIndicator> survDictionary = new Dictionary<int, SurvIndicator>();

    Dictionary<SurvivorState, Sprite> stateDictionary = new Dictionary<SurvivorState, Sprite>();

    void Awake()
    {
        RoleController.UpdateGeneratorCount += UpdateGenerator;
        GenerateCount.text = RoleController.NeedGeneratorCount.ToString();

        stateDictionary.Add(SurvivorState.Disconnect, DisconnectStateSprite);
        stateDictionary.Add(SurvivorState.Healthy, HealthyStateSprite);
        stateDictionary.Add(SurvivorState.Wounded, WoundedStateSprite);
        stateDictionary.Add(SurvivorState.Сreepy, СreepyStateSprite);
        stateDictionary.Add(SurvivorState.Helpless, HelplessStateSprite);
        stateDictionary.Add(SurvivorState.Dead, DeadStateSprite);
        stateDictionary.Add(SurvivorState.Free, FreeStateSprite);

        StartCoroutine("LoadUser");
    }

    void OnDestroy()
    {
        // Unsubscribes from the static event so it stops calling into a destroyed HUD.
        RoleController.UpdateGeneratorCount -= UpdateGenerator;
    }

    IEnumerator LoadUser()
    {
        if(PhotonNetwork.inRoom)
        {
            // In a room, waits until every player in the room has a User; offline, waits until at
            // least one exists.
            while(User.All.Count < PhotonNetwork.room.PlayerCount)
            {
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            while(User.All.Count == 0)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        Survivor surv;
        int i = 0;
        // The slot index advances only for survivors, so SurvIndicators needs as many slots as
        // there are survivors.
        foreach(var user in User.All)
        {
            if(user is Survivor)
            {
                surv = user as Survivor;
                survDictionary.Add(surv.ID, SurvIndicators[i]);
                surv.OnUpdateState += UpdateState;
                surv.OnUpdateHp += UpdateHp;
                // Pushes the current values once so the HUD is correct before any event fires.
                UpdateState(surv);
                UpdateHp(surv);
                i++;
            }
        }
    }

    void UpdateState(Survivor surv)
    {
        if(survDictionary.ContainsKey(surv.ID))
        {
            survDictionary[surv.ID].stateImages.sprite = stateDictionary[surv.State];
        }
        // The full-health marker is shown only while the survivor is Helpless.
        survDictionary[surv.ID].fullHpImages.gameObject.SetActive(surv.State == SurvivorState.Helpless);
    }

    void UpdateHp(Survivor surv)
    {
        if(survDictionary.ContainsKey(surv.ID))
        {
            // The fill is the HP fraction, e.g. 30 of 120 gives 0.25.
            survDictionary[surv.ID].hpImages.fillAmount = surv.HP / surv.FullHP;
        }
    }

    void UpdateGenerator()
    {
        GenerateCount.text = RoleController.NeedGeneratorCount.ToString();
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        if(survDictionary.ContainsKey(otherPlayer.ID))
        {
            // The sprite on screen stands in for the last known state. A Helpless survivor who
            // leaves is shown as Dead, Dead or Free survivors keep their sprite, and anyone else
            // is shown as Disconnected.
            if(survDictionary[otherPlayer.ID].stateImages.sprite == stateDictionary[SurvivorState.Helpless])
            {
                survDictionary[otherPlayer.ID].stateImages.sprite = stateDictionary[SurvivorState.Dead];
            }
            else
                if(survDictionary[otherPlayer.ID].stateImages.sprite != stateDictionary[SurvivorState.Dead]
                && survDictionary[otherPlayer.ID].stateImages.sprite != stateDictionary[SurvivorState.Free])
            {
                survDictionary[otherPlayer.ID].stateImages.sprite = stateDictionary[SurvivorState.Disconnect];
            }
            survDictionary[otherPlayer.ID].fullHpImages.gameObject.SetActive(false);
        }
    }

    [System.Serializable]
    class SurvIndicator
    {
        public Image stateImages;
        public Image fullHpImages;
        public Image hpImages;
    }
}
