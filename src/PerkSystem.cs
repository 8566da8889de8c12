/*
 * Stores a player's perk tree, slot count and chosen perks as an asset and persists them in
 * PlayerPrefs under keys suffixed with the asset name. Seven PerkEvo pools sit in ranks 0 to 3,
 * two per rank except the single rank-3 pool, and GetPerkEvo addresses them by rank and a
 * left/right flag. Upgrade and UpgradeSlot spend CoinSystem.Bank at prices from GetPerkPrice and
 * GetSlotPrice, then save. Select fills the slot for a rank with that pool's current level, and
 * Load rebuilds levels, slot count and selections.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "PerkSystem", menuName = "Perks/PerkSystem")]
public class PerkSystem : ScriptableObject
{
    /// <summary>
    /// Slots are indexed by rank, so this caps both the slot count and the size of selectedIdx at
    /// four.
    /// </summary>
    private const int MaxSlotCount = 4;

    [SerializeField]
    private int slotCount;


    /// <summary>
    /// Выбранные перки
    /// </summary>
    [SerializeField]
    private Perk[] activePerks;

    [Header("First rank Perks")]
    /// <summary>
    /// Первый перк 1 ранга
    /// </summary>
    public PerkEvo PerkA1;

    /// <summary>
    /// Второй перк 1 ранга
    /// </summary>
    public PerkEvo PerkA2;

    [Header("Second rank Perks")]
    /// <summary>
    /// Первый перк 2 ранга
    /// </summary>
    public PerkEvo PerkB1;

    /// <summary>
    /// Второй перк 2 ранга
    /// </summary>
    public PerkEvo PerkB2;

    [Header("Third rank Perks")]
    /// <summary>
    /// Первый перк 3 ранга
    /// </summary>
    public PerkEvo PerkC1;

    /// <summary>
    /// Второй перк 3 ранга
    /// </summary>
    public PerkEvo PerkC2;

    [Header("Fourth rank Perks")]
    /// <summary>
    /// Перк 4 ранга
    /// </summary>
    public PerkEvo PerkS;

    [Header("Costs")]
    /// <summary>
    /// Стоимость улучшений
    /// </summary>
    public PerkCost costs;

    /// <summary>
    /// One flag per rank, true when the left pool is the selected one; Save writes each flag as 1
    /// or 0.
    /// </summary>
    private bool[] selectedIdx = new bool[MaxSlotCount];

    public int SlotCount
    {
        get { return slotCount; }
        // Setting the count rebuilds activePerks at the new size and keeps the entries below it:
        // growing from 2 to 4 keeps both perks and adds two empty slots, while shrinking to 1
        // drops the rest.
        private set
        {
            slotCount = value;
            Perk[] newActivePerks = new Perk[slotCount];
            for (int i = 0; i < ActivePerks.Length; ++i)
            {
                if (i < slotCount)
                {
                    newActivePerks[i] = activePerks[i];
                }
            }
            activePerks = newActivePerks;
        }
    }

    public bool IsLeftSelected(int rank)
    {
        return selectedIdx[rank];
    }

    public Perk[] ActivePerks
    {
        get
        {
            // The array is sized to slotCount the first time it is read, if nothing was serialized
            // or assigned before.
            if (activePerks == null)
            {
                activePerks = new Perk[slotCount];
            }
            return activePerks;
        }
    }

    /// <summary>
    /// Выбрать перк
    /// </summary>
    /// <param name="rank">Ранг</param>
    /// <param name="left">Левый или правый</param>
    public void Select(int rank, bool left)
    {
        // Ranks at or beyond the slot count are ignored, so a locked slot gets no perk and this
        // call records no flag.
        if (rank < ActivePerks.Length)
        {
            // Current is null until the pool has been opened, so selecting an unopened side
            // empties the slot.
            ActivePerks[rank] = GetPerkEvo(rank, left).Current;
            selectedIdx[rank] = left;
        }
    }

    /// <summary>
    /// Улучшить перк
    /// </summary>
    /// <param name="rank">Ранг перка</param>
    /// <param name="left">Левый или правый</param>
    public void Upgrade(int rank, bool left)
    {
        PerkEvo perkEvo = GetPerkEvo(rank, left);
        if (perkEvo.CanUpdate)
        {
            Coin upgradeCost = GetPerkPrice(rank, left);
            // The price is checked and deducted before the level changes; an unaffordable upgrade
            // returns with nothing spent.
            if (CoinSystem.Bank >= upgradeCost)
            {
                CoinSystem.Bank -= upgradeCost;
            }
            else
            {
                return;
            }
            perkEvo.Upgrade();
            // Re-selecting puts the new level's perk into the slot and marks this side as
            // selected; then both the coins and the perks are saved.
            Select(rank, left);
            CoinSystem.Save();
            Save();
        }
    }

    /// <summary>
    /// Открыть новый слот для перка
    /// </summary>
    public void UpgradeSlot()
    {
        if (CanUpgradeSlot(SlotCount))
        {
            CoinSystem.Bank -= GetSlotPrice(SlotCount);
            // A count of 3 is never kept: going from 2 to 3 moves straight to 4, paying only the
            // price of slot index 2.
            SlotCount++;
            if (SlotCount == 3)
            {
                SlotCount++;
            }
            CoinSystem.Save();
            Save();
        }
    }

    /// <summary>
    /// Проверка на капсулы
    /// </summary>
    /// <param name="rank">Ранг перка</param>
    /// <param name="left">Левый или правый</param>
    /// <returns></returns>
    public bool MaxLevel(int rank, bool left)
    {
        return !GetPerkEvo(rank, left).CanUpdate;
    }

    /// <summary>
    /// Можно ли улучшить перк 
    /// </summary>
    /// <param name="rank">Ранг перка</param>
    /// <param name="left">Левый или правый</param>
    /// <returns></returns>
    public bool CanUpgradePerk(int rank, bool left)
    {
        // Rank 0 is always open. A higher rank needs a pool of the previous rank opened at least
        // once, a slot for the rank, another level left to open, and enough coins; for example,
        // rank 2 with a SlotCount of 2 fails the slot check.
        return (rank == 0 || GetPerkEvo(rank - 1, true).OpenLevel > 0 || GetPerkEvo(rank - 1, false).OpenLevel > 0) &&
            (rank < SlotCount && GetPerkEvo(rank, left).CanUpdate) && CoinSystem.Bank >= GetPerkPrice(rank, left);
    }

    /// <summary>
    /// Можно ли улучшить слот
    /// </summary>
    /// <param name="number">Номер -1 слота</param>
    /// <returns></returns>
    public bool CanUpgradeSlot(int number)
    {
        // Only the next slot qualifies, because number must equal SlotCount. It uses the same
        // previous-rank gate as perks, so opening slot 2 needs a rank-1 pool to be open.
        return (number == 0 || GetPerkEvo(number - 1, true).OpenLevel > 0 || GetPerkEvo(number - 1, false).OpenLevel > 0) &&
            SlotCount == number && SlotCount < MaxSlotCount && CoinSystem.Bank >= GetSlotPrice(number);
    }

    /// <summary>
    /// Получить ПулПерков по рангу и номеру
    /// </summary>
    /// <param name="rank"></param>
    /// <param name="left"></param>
    /// <returns></returns>
    public PerkEvo GetPerkEvo(int rank, bool left)
    {
        // Ranks outside 0 to 3 fall through and return this fresh PerkEvo, which is at level 0
        // with no Levels array assigned.
        PerkEvo perkEvo = new PerkEvo();
        switch (rank)
        {
            case 0:
                {
                    perkEvo = left ? PerkA1 : PerkA2;
                }
                break;
            case 1:
                {
                    perkEvo = left ? PerkB1 : PerkB2;
                }
                break;
            case 2:
                {
                    perkEvo = left ? PerkC1 : PerkC2;
                }
                break;
            case 3:
                {
                    // Rank 3 has a single pool, so the left flag is ignored.
                    perkEvo = PerkS;
                }
                break;
        }

        return perkEvo;
    }

    /// <summary>
    /// Цена следущего улучшения перка
    /// </summary>
    /// <param name="rank"></param>
    /// <param name="left"></param>
    /// <returns></returns>
    public Coin GetPerkPrice(int rank, bool left)
    {
        Coin price = new Coin();
        // The side with at least as many opened levels pays from the First table, and the trailing
        // side pays from the Second table; both sides at level 0 count as first. For example, on
        // rank 0 with left at 1 and right at 0, right pays SecondOpenA[0] and left pays
        // FirstOpenA[1].
        var areFirst = GetPerkEvo(rank, left).OpenLevel >= GetPerkEvo(rank, !left).OpenLevel;
        switch (rank)
        {
            case 0:
                {
                    price = areFirst ? costs.FirstOpenA[GetPerkEvo(rank, left).OpenLevel]
                                        : costs.SecondOpenA[GetPerkEvo(rank, left).OpenLevel];
                }
                break;
            case 1:
                {
                    price = areFirst ? costs.FirstOpenB[GetPerkEvo(rank, left).OpenLevel]
                                        : costs.SecondOpenB[GetPerkEvo(rank, left).OpenLevel];
                }
                break;
            case 2:
                {
                    price = areFirst ? costs.FirstOpenC[GetPerkEvo(rank, left).OpenLevel]
                                        : costs.SecondOpenC[GetPerkEvo(rank, left).OpenLevel];
                }
                break;
            case 3:
                {
                    // Rank 3 compares PerkS with itself, so only OpenS applies, indexed by its
                    // opened level.
                    price = costs.OpenS[GetPerkEvo(rank, left).OpenLevel];
                }
                break;
        }

        return price;
    }

    /// <summary>
    /// Цена следующего слота
    /// </summary>
    /// <param name="number"></param>
    /// <returns></returns>
    public Coin GetSlotPrice(int number)
    {
        // A slot index past the Slots table costs a default Coin.
        return (number < costs.Slots.Length) ? costs.Slots[number] : new Coin();
    }

    public void Init()
    {
    }

    public void Reset()
    {
        SlotCount = 1;
    }

    public void Load()
    {
        if (PlayerPrefs.HasKey("SlotCount" + name))
        {
            SlotCount = PlayerPrefs.GetInt("SlotCount" + name);
        }
        else
        {
            // With no saved value, Load starts at zero slots, unlike Reset, which sets one.
            SlotCount = 0;
        }
        LoadPerkEvo(PerkA1, "PerkA1" + name);
        LoadPerkEvo(PerkA2, "PerkA2" + name);
        LoadPerkEvo(PerkB1, "PerkB1" + name);
        LoadPerkEvo(PerkB2, "PerkB2" + name);
        LoadPerkEvo(PerkC1, "PerkC1" + name);
        LoadPerkEvo(PerkC2, "PerkC2" + name);
        LoadPerkEvo(PerkS, "PerkS" + name);

        // Each rank's saved side is applied through Select, which skips ranks beyond the restored
        // slot count; a missing key keeps the flag already in memory.
        for (int i = 0; i < selectedIdx.Length; ++i)
        {
            if (PlayerPrefs.HasKey("selectedIdx" + i + name))
            {
                selectedIdx[i] = PlayerPrefs.GetInt("selectedIdx" + i + name) == 1;
            }
            Select(i, selectedIdx[i]);
        }
    }

    public void Save()
    {
        PlayerPrefs.SetInt("SlotCount" + name, SlotCount);
        SavePerkEvo(PerkA1, "PerkA1" + name);
        SavePerkEvo(PerkA2, "PerkA2" + name);
        SavePerkEvo(PerkB1, "PerkB1" + name);
        SavePerkEvo(PerkB2, "PerkB2" + name);
        SavePerkEvo(PerkC1, "PerkC1" + name);
        SavePerkEvo(PerkC2, "PerkC2" + name);
        SavePerkEvo(PerkS, "PerkS" + name);
        for (int i = 0; i < selectedIdx.Length; ++i)
        {
            PlayerPrefs.SetInt("selectedIdx" + i + name, selectedIdx[i] ? 1 : 0);
        }
    }

    private void LoadPerkEvo(PerkEvo perkEvo, string key)
    {
        // Levels are rebuilt by calling Upgrade repeatedly from zero, so a saved level above the
        // pool size stops at Levels.Length: a saved 5 for a 3-level pool gives 3.
        perkEvo.Reset();
        var lvl = 0;
        if (PlayerPrefs.HasKey(key))
        {
            lvl = PlayerPrefs.GetInt(key);
        }
        for (int i = 0; i < lvl; ++i)
        {
            perkEvo.Upgrade();
        }
    }

    private void SavePerkEvo(PerkEvo perkEvo, string key)
    {
        PlayerPrefs.SetInt(key, perkEvo.OpenLevel);
    }

    /// <summary>
    /// Holds one pool's perks in opening order and how many are open: at level n, Current is
    /// Levels[n - 1] and Next is Levels[n].
    /// </summary>
    [System.Serializable]
    public class PerkEvo
    {
        [SerializeField]
        private int _openLevel;

        [SerializeField]
        private Perk[] Levels;

        public int OpenLevel
        {
            get
            {
                return _openLevel;
            }
            private set
            {
                _openLevel = value;
            }
        }

        public Perk Current
        {
            get
            {
                if (OpenLevel < 1)
                {
                    return null;
                }
                return Levels[OpenLevel - 1];
            }
        }

        public Perk Next
        {
            get
            {
                // Next is null once every level is open, that is, when OpenLevel equals
                // Levels.Length.
                if (OpenLevel < 0 || OpenLevel >= Levels.Length)
                {
                    return null;
                }
                return Levels[OpenLevel];
            }
        }

        public void Upgrade()
        {
            if (CanUpdate)
            {
                OpenLevel++;
            }
        }

        public bool CanUpdate
        {
            get
            {
                return OpenLevel < Levels.Length;
            }
        }

        public void Reset()
        {
            _openLevel = 0;
        }
    }
}
