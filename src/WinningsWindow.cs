/*
 * Post-match results screen: it leaves the Photon room and shows the chosen person's model with a
 * title for the outcome. It then counts the SS and SE prize amounts up from zero over two seconds
 * while the prize is received and saved. A rewarded video adds a 100-coin bonus, and ShowMenu
 * returns to the Main scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class WinningsWindow : MonoBehaviour
{
    public UserInfo userInfo;
    public Text Title;
    public Text SS;
    public Text SE;
    public Transform PlayerPosition;
    public Text BonusText;

    private const string placementId = "rewardedVideo";

    private float totalSS = 0;
    private float totalSE = 0;
    private float totalTime = 2;

    private void Awake()
    {
        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.Disconnect();
        }
        PhotonLoader.OffWindow();
        // The model prefab is loaded from the path on the person data that PersonWindow stored
        // when the choice was confirmed.
        Instantiate(Resources.Load<GameObject>(userInfo.Person.ModelPrefabPath), PlayerPosition);
        UpdateText();
        // The totals are read in Awake, before ShowCoroutine calls ReceivePrize from Start, so
        // they reflect the prize as it stood on arrival.
        totalSS = CoinSystem.Prize.SS;
        totalSE = CoinSystem.Prize.SE;
        BonusText.enabled = false;
    }

    private void Start()
    {
        StartCoroutine("ShowCoroutine");
    }

    private IEnumerator ShowCoroutine()
    {
        // Per-second rates: a prize of 150 SS counts up at 75 per second and shows 75 after one
        // second.
        float ssRate = totalSS / totalTime;
        float seRate = totalSE / totalTime;
        CoinSystem.ReceivePrize();
        CoinSystem.Save();

        for (float time = 0; time < totalTime; time += Time.deltaTime)
        {
            SS.text = Mathf.CeilToInt(ssRate * time).ToString();
            SE.text = Mathf.CeilToInt(seRate * time).ToString();
            yield return new WaitForEndOfFrame();
        }
        // The loop stops just short of totalTime, so the exact totals are written last.
        SS.text = Mathf.CeilToInt(totalSS).ToString();
        SE.text = Mathf.CeilToInt(totalSE).ToString();
    }

    #region BonusCoin

    public void GetBonus()
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;

        Advertisement.Show(placementId, options);
    }

    void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            // The bonus is received at once, and the SS and SE counters are not changed.
            BonusText.enabled = true;
            CoinSystem.AddPrize(100, 0);
            CoinSystem.ReceivePrize();
            CoinSystem.Save();
            Debug.Log("Video completed - Offer a reward to the player");
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");
        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show");
        }
    }

    #endregion

    public void ShowMenu()
    {
        PhotonLoader.LoadLevelPhoton("Main");
    }

    private void UpdateText()
    {
        // Four titles, chosen by side and by RoleController.Win.
        if (userInfo.ManiacMod)
        {
            if (RoleController.Win)
            {
                Title.text = Translator.Translate("Victory!");
            }
            else
            {
                Title.text = Translator.Translate("Defeat!");
            }
        }
        else
        {
            if (RoleController.Win)
            {
                Title.text = Translator.Translate("You escaped!");
            }
            else
            {
                Title.text = Translator.Translate("You are dead!");
            }
        }
    }
}
