/*
 * Character-selection screen: it keeps one preview model per survivor and per hunter and shows one
 * at a time with its translated name, description and perks. The player can cycle through them,
 * switch side, go back or confirm. The chosen side lives in userInfo.ManiacMod and the current
 * index in activeNumber, and both decide which array and dictionary Show and Finish read. Opening
 * the window resets the camera, subscribes to bank changes and shows index 0; closing it
 * unsubscribes and hides the model. A rewarded video grants 100 coins and starts a ten-minute
 * cooldown on the bonus button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class PersonWindow : Window
{
    [SerializeField]
    private UserInfo userInfo;
    [SerializeField]
    private PerkUpgrader perkUpgrader;
    [SerializeField]
    private Button SwichButton;
    [SerializeField]
    private Button NextButton;
    [SerializeField]
    private Button PrevButton;
    [SerializeField]
    private Button BackButton;
    [SerializeField]
    private Button GameButton;
    [SerializeField]
    private Button BonusButton;
    [SerializeField]
    private Button PriceButton;
    [SerializeField]
    private Text TitleText;
    [SerializeField]
    private Text DescriptionText;
    [SerializeField]
    private Text ClosePersonText;
    [SerializeField]
    private CoinText PriceText;
    [SerializeField]
    private CoinText MoneyText;
    [SerializeField]
    private Sprite survivorSprite;
    [SerializeField]
    private Sprite maniacSprite;
    [SerializeField]
    private PersonInfoComponent[] survivors;
    [SerializeField]
    private PersonInfoComponent[] maniacs;
    [SerializeField]
    private CameraMoving cameraMoving;

    /// <summary>
    /// Preview model currently shown; it is null after OnDisable, so the next Show always activates
    /// a model.
    /// </summary>
    private GameObject activeObj;
    /// <summary>
    /// Index into the array of the current side; Finish reads it to pick the confirmed person.
    /// </summary>
    private int activeNumber;

    /// <summary>
    /// Keys are array indices, so Show can look up the model and the matching data entry with the
    /// same number.
    /// </summary>
    private Dictionary<int, GameObject> survivorDictionary = new Dictionary<int, GameObject>();
    private Dictionary<int, GameObject> maniacDictionary = new Dictionary<int, GameObject>();

    public bool ManiacMod { get { return userInfo.ManiacMod; } set { userInfo.ManiacMod = value; } }

    private void Awake()
    {
        for (int i = 0; i < survivors.Length; ++i)
        {
            survivorDictionary.Add(i, survivors[i].gameObject);
            survivorDictionary[i].SetActive(false);
            survivorDictionary[i].GetComponent<PersonInfoComponent>().Init();
        }
        for (int i = 0; i < maniacs.Length; ++i)
        {
            maniacDictionary.Add(i, maniacs[i].gameObject);
            maniacDictionary[i].SetActive(false);
            maniacDictionary[i].GetComponent<PersonInfoComponent>().Init();
        }

        SwichButton.onClick.AddListener(Swich);
        NextButton.onClick.AddListener(NextPerson);
        PrevButton.onClick.AddListener(PrevPerson);
        BackButton.onClick.AddListener(Back);
        GameButton.onClick.AddListener(Finish);

        CoinSystem.Init();
    }

    private void UpdateBank(Coin value)
    {
        MoneyText.Coin = value;
    }

    void OnEnable()
    {
        cameraMoving.SetPosition(0);
        // Unsubscribed in OnDisable so a hidden window stops receiving bank updates; the direct
        // call then fills the text right away.
        CoinSystem.UpdateCoin += UpdateBank;
        UpdateBank(CoinSystem.Bank);

        UpdateWindow();
        Show(0);
    }

    void OnDisable()
    {
        CoinSystem.UpdateCoin -= UpdateBank;
        if (activeObj != null)
        {
            activeObj.SetActive(false);
        }
        // Show skips a person that is already active, so without this reset, reopening the window
        // on index 0 would leave its model hidden.
        activeObj = null;
    }

    private void UpdateWindow()
    {
        if(ManiacMod)
        {
            SwichButton.image.sprite = maniacSprite;
            // The arrows appear only when the side has more than one person to cycle through.
            PrevButton.gameObject.SetActive(maniacs.Length > 1);
            NextButton.gameObject.SetActive(maniacs.Length > 1);
        }
        else
        {
            SwichButton.image.sprite = survivorSprite;
            PrevButton.gameObject.SetActive(survivors.Length > 1);
            NextButton.gameObject.SetActive(survivors.Length > 1);
        }
    }
	
	private void Show (int numberSkin) 
	{
        // Runs before the early return, so the button state refreshes even on a repeated request;
        // bonusTime is static, so the cooldown holds across reopenings.
        BonusButton.gameObject.SetActive(Time.time > bonusTime);
        if (ManiacMod)
        {
            // Asking for the model already on screen changes nothing.
            if(activeObj == maniacDictionary[numberSkin])
            {
                return;
            }
        }
        else
        {
            if (activeObj == survivorDictionary[numberSkin])
            {
                return;
            }
        }

        PersonInfo info;
        activeNumber = numberSkin;
        if (activeObj != null)
        {
            activeObj.SetActive(false);
        }
        if (ManiacMod)
        {
            activeObj = maniacDictionary[numberSkin];
            info = maniacs[numberSkin].data;
        }
        else
        {
            activeObj = survivorDictionary[numberSkin];
            info = survivors[numberSkin].data;
        }
        perkUpgrader.Perks = info.perks;
        PriceText.gameObject.SetActive(false);
        PriceButton.gameObject.SetActive(false);
        // A locked person shows the closed notice and hides the play button, so the button leads
        // to Finish only for open ones.
        ClosePersonText.gameObject.SetActive(!info.Open);
        GameButton.gameObject.SetActive(info.Open);
        TitleText.text = Translator.Translate(info.Name);
        DescriptionText.text = Translator.Translate(info.Description);
        activeObj.SetActive(true);
        activeObj.transform.localRotation = Quaternion.identity;
	}

    public void Swich()
    {
        // Flipping writes through to userInfo; then the button sprite and arrows follow the new
        // side, and its first person is shown.
        ManiacMod = !ManiacMod;
        UpdateWindow();
        Show(0);
    }

    public void Back()
    {
        Hide();
        Window.Show<MainWindow>();
    }

    public void Finish()
    {
        if (ManiacMod)
        {
            // The selected data is stored on userInfo before ClientWindow opens.
            userInfo.Person = maniacs[activeNumber].data;
        }
        else
        {
            userInfo.Person = survivors[activeNumber].data;
        }
        Window.Show<ClientWindow>();
        Hide();
    }

    public void NextPerson()
    {
        activeNumber++;
        // Wraps forward: with three survivors, Next from index 2 goes to 0.
        if ((ManiacMod && activeNumber >= maniacs.Length) ||
            (!ManiacMod && activeNumber >= survivors.Length))
        {
            activeNumber = 0;
        }

        Show(activeNumber);
    }

    public void PrevPerson()
    {
        activeNumber--;
        if (activeNumber < 0)
        {
            // Wraps back: with three survivors, Prev from index 0 goes to 2.
            activeNumber = ManiacMod ? maniacs.Length - 1 : survivors.Length - 1;
        }
        Show(activeNumber);
    }

    #region BonusCoin

    private const string placementId = "rewardedVideo";
    private static float bonusTime;
    private static float deltaBonusTime = 600.0f;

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
            // Adds a 100-coin prize, receives and saves it, then hides the bonus button; finishing
            // at Time.time 50 keeps it hidden until 650.
            CoinSystem.AddPrize(100, 0);
            CoinSystem.ReceivePrize();
            CoinSystem.Save();
            bonusTime = Time.time + deltaBonusTime;
            BonusButton.gameObject.SetActive(false);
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
}
