/*
 * Process-wide coin state: the persisted bank, a fractional prize built up during a match, a bonus
 * multiplier and a separate Reward counter. AddPrize and AddPrizeBonus grow the prize, and
 * ReceivePrize moves it into the bank. Init loads the bank from PlayerPrefs under "bank_ss" and
 * "bank_se", and Save stores it there. Init must run before the bank is read, and changes persist
 * only after Save is called.
 */
using System;
using UnityEngine;

public static class CoinSystem
{
    static Coin bank;
    static CoinF prize;

    [SerializeField]
    static float _bonusRatio = 1;

    [SerializeField]
    static bool inited;

    /// <summary>
    /// Assigning through Bank, SS or SE raises UpdateCoin with the whole bank; writing the field
    /// directly, as Reset and Init do, raises nothing.
    /// </summary>
    public static Coin Bank
    {
        get { return bank; }
        set
        {
            bank = value;
            if(UpdateCoin != null)
                UpdateCoin(bank);
        }
    }

    public static int SS
    {
        get { return bank.SS; }
        set
        {
            bank.SS = value;
            if(UpdateCoin != null)
                UpdateCoin(bank);
        }
    }

    public static int SE
    {
        get { return bank.SE; }
        set
        {
            bank.SE = value;
            if(UpdateCoin != null)
                UpdateCoin(bank);
        }
    }

    public static CoinF Prize
    {
        get { return prize; }
        private set { prize = value; }
    }

    public static float Reward { get; set; }

    public static event Action<Coin> UpdateCoin;

    public static void Reset()
    {
        bank = new Coin();
    }

    public static float BonusRatio
    {
        get { return _bonusRatio; }
        set { _bonusRatio = value; }
    }

    /// <summary>
    /// Scaled by the current BonusRatio, e.g. a ratio of 2 turns (1,0) into (2,0).
    /// </summary>
    public static void AddPrizeBonus(float ss, float se)
    {
        Prize += new CoinF(ss, se) * BonusRatio;
    }

    public static void AddPrize(float ss, float se)
    {
        Prize += new CoinF(ss, se);
    }

    /// <summary>
    /// Each field of the prize is rounded up as it is added, e.g. a prize of (2.5,0) adds 3 SS.
    /// ResetPrize then clears the prize and sets the ratio back to 1.
    /// </summary>
    public static void ReceivePrize()
    {
        Bank += Prize;
        ResetPrize();
    }

    public static void ResetPrize()
    {
        prize = new CoinF();
        BonusRatio = 1;
    }

    public static void Init()
    {
        // The guard makes later calls do nothing; the bank is loaded only when both keys exist.
        if(!inited)
        {
            ResetPrize();

            if(PlayerPrefs.HasKey("bank_ss") && PlayerPrefs.HasKey("bank_se"))
            {
                bank = new Coin(PlayerPrefs.GetInt("bank_ss"), PlayerPrefs.GetInt("bank_se"));
            }
            else
            {
                bank = new Coin(0);
            }

            inited = true;
        }
    }

    public static void Save()
    {
        PlayerPrefs.SetInt("bank_ss", bank.SS);
        PlayerPrefs.SetInt("bank_se", bank.SE);
    }
}
