/*
 * Drives a perk shop panel in which Awake binds seven perk buttons and three slot buttons to
 * Select and SelectSlot; the perk buttons are three ranks with a left and right choice plus a
 * single rank-3 button. Assigning Perks resets the selection, shows or hides every button, sets
 * their sprites, replays the stored choice for ranks that have an opened perk, then refreshes.
 * UpdateWindow recomputes each button's visual state from the PerkSystem, while Select and
 * SelectSlot fill the title, description, price and the shared update button. Nothing refreshes
 * until Perks has been given a non-null value.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class PerkUpgrader : MonoBehaviour
{
    [SerializeField]
    Text TitleText;
    [SerializeField]
    Text DescriptionText;
    [SerializeField]
    CoinText PriceText;
    [SerializeField]
    Button UpdateButton;
    /// <summary>
    /// Label of UpdateButton, switched between Buy and Upgrade depending on what a click will do.
    /// </summary>
    Text updateText;

    [Header("Select Buttons")]
    [SerializeField]
    PerkDescripter PerkA1Btn;
    [SerializeField]
    PerkDescripter PerkA2Btn;
    [SerializeField]
    PerkDescripter PerkB1Btn;
    [SerializeField]
    PerkDescripter PerkB2Btn;
    [SerializeField]
    PerkDescripter PerkC1Btn;
    [SerializeField]
    PerkDescripter PerkC2Btn;
    [SerializeField]
    PerkDescripter PerkSBtn;

    [Header("Select Buttons")]
    [SerializeField]
    PerkDescripter SlotAButton;
    [SerializeField]
    PerkDescripter SlotBButton;
    [SerializeField]
    PerkDescripter SlotCButton;

    [Header("Perk States")]
    [SerializeField]
    Sprite PerkNotAvailable;
    [SerializeField]
    Sprite PerkAvailable;
    [SerializeField]
    Sprite PerkActivate;

    [Header("Slot States")]
    [SerializeField]
    Sprite SlotAvailable;
    [SerializeField]
    Sprite SlotNotAvailable;

    /// <summary>
    /// All ten selection buttons, collected so the Perks setter can show or hide them together.
    /// </summary>
    List<Button> buttons;
    /// <summary>
    /// Keys passed through Translator.Translate when a slot is selected.
    /// </summary>
    string SlotTilte = "Ability slot";
    string SlotDescription = "You can purchase a slot for new ability";

    PerkSystem perks;
    /// <summary>
    /// Stays false while the Perks setter replays selections, so the UpdateWindow calls inside
    /// Select return early and the setter refreshes once at the end.
    /// </summary>
    bool initedPerk = false;
    /// <summary>
    /// -1 means no perk is chosen; SelectSlot and the Perks setter reset it to this.
    /// </summary>
    int selectedRank = -1;
    bool selectedLeft;

    private void Awake()
    {
        buttons = new List<Button>();
        updateText = UpdateButton.GetComponentInChildren<Text>();
        // Each lambda passes fixed arguments; the rank-3 button only ever uses the left side.
        PerkA1Btn.GetComponent<Button>().onClick.AddListener(() => Select(0, true));
        buttons.Add(PerkA1Btn.GetComponent<Button>());
        PerkA2Btn.GetComponent<Button>().onClick.AddListener(() => Select(0, false));
        buttons.Add(PerkA2Btn.GetComponent<Button>());
        PerkB1Btn.GetComponent<Button>().onClick.AddListener(() => Select(1, true));
        buttons.Add(PerkB1Btn.GetComponent<Button>());
        PerkB2Btn.GetComponent<Button>().onClick.AddListener(() => Select(1, false));
        buttons.Add(PerkB2Btn.GetComponent<Button>());
        PerkC1Btn.GetComponent<Button>().onClick.AddListener(() => Select(2, true));
        buttons.Add(PerkC1Btn.GetComponent<Button>());
        PerkC2Btn.GetComponent<Button>().onClick.AddListener(() => Select(2, false));
        buttons.Add(PerkC2Btn.GetComponent<Button>());
        PerkSBtn.GetComponent<Button>().onClick.AddListener(() => Select(3, true));
        buttons.Add(PerkSBtn.GetComponent<Button>());

        SlotAButton.GetComponent<Button>().onClick.AddListener(() => SelectSlot(0));
        buttons.Add(SlotAButton.GetComponent<Button>());
        SlotBButton.GetComponent<Button>().onClick.AddListener(() => SelectSlot(1));
        buttons.Add(SlotBButton.GetComponent<Button>());
        SlotCButton.GetComponent<Button>().onClick.AddListener(() => SelectSlot(2));
        buttons.Add(SlotCButton.GetComponent<Button>());
    }

    void Start()
    {
        UpdateWindow();
    }

    public PerkSystem Perks
    {
        get { return perks; }
        set
        {
            perks = value;
            selectedRank = -1;
            foreach (var button in buttons)
            {
                button.gameObject.SetActive(perks != null);
            }
            initedPerk = false;
            if (perks != null)
            {
                InitPerks();
                // Only ranks below SlotCount with an opened perk on either side are replayed, and
                // the last one replayed stays as the shown selection; with SlotCount 2 and rank 1
                // opened, rank 1 ends up selected on the side the PerkSystem reports through
                // IsLeftSelected.
                for (int i = 0; i < perks.SlotCount; i++)
                {
                    if (Perks.GetPerkEvo(i, true).OpenLevel > 0 || Perks.GetPerkEvo(i, false).OpenLevel > 0)
                    {
                        Select(i, perks.IsLeftSelected(i));
                    }
                }
                initedPerk = true;
                UpdateWindow();
            }
        }
    }

    public void UpdateWindow()
    {
        if (!initedPerk)
            return;
        for (int i = 0; i < 3; i++)
        {
            UpdateDescripter(i, true);
            UpdateDescripter(i, false);
        }
        UpdateDescripter(3, true);

        // A chosen button that is not in the selected state is set to allotted, overriding the
        // state UpdateDescripter just gave it.
        if (selectedRank >= 0 && GetButtonDescripter(selectedRank, selectedLeft).State != PerkDescripter.StatePerk.selected)
        {
            GetButtonDescripter(selectedRank, selectedLeft).State = PerkDescripter.StatePerk.allotted;
        }

        // Owned slots show allotted, a slot CanUpgradeSlot accepts shows available, and the rest
        // blocked; with SlotCount 1, slot A is allotted and B and C depend on CanUpgradeSlot.
        SlotAButton.State = Perks.SlotCount > 0 ? PerkDescripter.StatePerk.allotted : Perks.CanUpgradeSlot(0) ? PerkDescripter.StatePerk.available : PerkDescripter.StatePerk.blocked ;
        SlotBButton.State = Perks.SlotCount > 1 ? PerkDescripter.StatePerk.allotted : Perks.CanUpgradeSlot(1) ? PerkDescripter.StatePerk.available : PerkDescripter.StatePerk.blocked;
        SlotCButton.State = Perks.SlotCount > 2 ? PerkDescripter.StatePerk.allotted : Perks.CanUpgradeSlot(2) ? PerkDescripter.StatePerk.available : PerkDescripter.StatePerk.blocked;
    }

    /// <summary>
    /// Opened perks show selected when they are the rank's chosen side and available otherwise;
    /// unopened ones show sold when they can be bought and blocked when not.
    /// </summary>
    void UpdateDescripter(int rank, bool left)
    {
        PerkDescripter descripter = GetButtonDescripter(rank, left);
        if (Perks.GetPerkEvo(rank, left).OpenLevel > 0)
            if (Perks.IsLeftSelected(rank) == left)
            {
                descripter.State = PerkDescripter.StatePerk.selected;
            }
            else
            {
                descripter.State = PerkDescripter.StatePerk.available;
            }
        else if (Perks.CanUpgradePerk(rank, left))
            descripter.State = PerkDescripter.StatePerk.sold;
        else
            descripter.State = PerkDescripter.StatePerk.blocked;
    }

    /// <summary>
    /// Clears the three slot sprites and gives each perk button the sprite of its current perk, or
    /// of the next level when none is owned, via GetPerk.
    /// </summary>
    void InitPerks()
    {
        if (Perks == null)
            return;

        for (int i = 0; i < 3; i++)
        {
            GetSlotDescripter(i).PerkSprite = null ;
            var descripter = GetButtonDescripter(i, true);
            descripter.PerkSprite = GetPerk(i, true).SpriteAvailable;
            descripter = GetButtonDescripter(i, false);
            descripter.PerkSprite = GetPerk(i, false).SpriteAvailable;
        }
        var smash = GetButtonDescripter(3, true);
        smash.PerkSprite = GetPerk(3, true).SpriteAvailable;
    }

    /// <summary>
    /// Clears any perk selection first so UpdateWindow drops the allotted state. Only an unowned
    /// slot, numberSlot at or above SlotCount, gets a price and a Buy button; after a purchase the
    /// handler refreshes and calls SelectSlot again for the same slot so the panel is re-evaluated.
    /// </summary>
    public void SelectSlot(int numberSlot)
    {
        selectedRank = -1;
        UpdateWindow();
        TitleText.text = Translator.Translate(SlotTilte);
        DescriptionText.text = Translator.Translate(SlotDescription);
        if (numberSlot >= perks.SlotCount)
        {
            PriceText.gameObject.SetActive(true);
            PriceText.Coin = Perks.GetSlotPrice(numberSlot);
            updateText.text = Translator.Translate("Buy");
            UpdateButton.interactable = Perks.CanUpgradeSlot(numberSlot);
            UpdateButton.gameObject.SetActive(true);
            // Removing old listeners first keeps one click from also running an earlier perk or
            // slot action.
            UpdateButton.onClick.RemoveAllListeners();
            UpdateButton.onClick.AddListener(() => { perks.UpgradeSlot(); UpdateWindow(); SelectSlot(numberSlot); });
        }
        else
        {
            PriceText.gameObject.SetActive(false);
            UpdateButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// UpdatePerkDescription runs first because it may call Perks.Select, and UpdateWindow then
    /// reads the PerkSystem to set each button's state.
    /// </summary>
    void Select(int rank, bool left)
    {
        selectedRank = rank;
        selectedLeft = left;
        UpdatePerkDescription();
        UpdateWindow();
    }

    void UpdatePerkDescription()
    {
        // Only an opened perk is made the active choice; clicking an unbought one just previews
        // it.
        if (Perks.GetPerkEvo(selectedRank, selectedLeft).OpenLevel > 0)
        {
            Perks.Select(selectedRank, selectedLeft);
        }
        var perk = Selected;
        if (perk != null)
        {
            TitleText.text = Translator.Translate(perk.Title);
            DescriptionText.text = Translator.Translate(perk.Description);
            // At max level there is nothing to buy, so price and button are hidden.
            if (Perks.MaxLevel(selectedRank, selectedLeft))
            {
                PriceText.gameObject.SetActive(false);
                UpdateButton.gameObject.SetActive(false);
            }
            else
            {
                PriceText.Coin = Perks.GetPerkPrice(selectedRank, selectedLeft);
                PriceText.gameObject.SetActive(true);
                if (Perks.GetPerkEvo(selectedRank, selectedLeft).OpenLevel > 0)
                {
                    updateText.text = Translator.Translate("Upgrade");
                }
                else
                {
                    updateText.text = Translator.Translate("Buy");
                }
                UpdateButton.interactable = Perks.CanUpgradePerk(selectedRank, selectedLeft);
                UpdateButton.gameObject.SetActive(true);
                UpdateButton.onClick.RemoveAllListeners();
                // The handler reads selectedRank and selectedLeft when clicked, not when bound; it
                // upgrades, then redraws the description and the window.
                UpdateButton.onClick.AddListener(() => { perks.Upgrade(selectedRank, selectedLeft); UpdatePerkDescription(); UpdateWindow(); });
            }
        }
    }

    /// <summary>
    /// Returns the current level's perk, or the next level's when none is owned; null when Perks is
    /// null.
    /// </summary>
    Perk GetPerk(int rank, bool left)
    {
        if (Perks != null)
        {
            var evo = Perks.GetPerkEvo(rank, left);
            if (evo.Current != null)
                return evo.Current;
            return evo.Next;
        }
        return null;
    }

    public Perk Selected
    {
        get { return GetPerk(selectedRank, selectedLeft); }
    }

    PerkDescripter GetSlotDescripter(int rank)
    {
        PerkDescripter descripter = null;
        switch (rank)
        {
            case 0:
                descripter = SlotAButton;
                break;
            case 1:
                descripter = SlotBButton;
                break;
            case 2:
                descripter = SlotCButton;
                break;
        }
        return descripter;
    }

    /// <summary>
    /// Ranks outside 0 to 3 yield null; for rank 3 the side is ignored.
    /// </summary>
    PerkDescripter GetButtonDescripter(int rank, bool left)
    {
        PerkDescripter descripter = null;
        switch (rank)
        {
            case 0:
                descripter = left ? PerkA1Btn : PerkA2Btn;
                break;
            case 1:
                descripter = left ? PerkB1Btn : PerkB2Btn;
                break;
            case 2:
                descripter = left ? PerkC1Btn : PerkC2Btn;
                break;
            case 3:
                descripter = PerkSBtn;
                break;
        }
        return descripter;
    }
}
