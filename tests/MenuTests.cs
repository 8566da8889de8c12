/*
 * Covers the boot and menu screens: the Loading scene handing over to Main, the hello and main
 * windows, the person screen with its perk tree, the return from the Final scene, and the
 * rewarded-video bonus. Tests act through World.Click and read back window activity, labelled
 * texts, GameAssets.UserInfo, CoinSystem.Bank and PlayerPrefs. This checks both what the UI shows
 * and the state it stores.
 */
using GameHost;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class MenuTests
{
    [Fact]
    public void BootLoadsMainWhileTheIndicatorFollowsTheLoader()
    {
        World.Start();
        Assert.Equal("Loading", World.Scene);
        var indicator = World.Find<LoaderIndicator>();
        var shown = new System.Collections.Generic.List<string>();
        // Samples the indicator once per frame while Loading is up, with at most 20 samples. The
        // fill is formatted to two decimals, so a third of progress reads "33/0.33".
        while (World.Scene == "Loading" && shown.Count < 20)
        {
            World.Frames(1);
            if (indicator) shown.Add(indicator.IndicatorText.text + "/" + indicator.IndicatorImage.fillAmount.ToString("0.00"));
        }
        // Each pair requires the text and the fill to agree on the same frame, for example 33 with
        // 0.33 and 67 with 0.67.
        Assert.Contains("33/0.33", shown);
        Assert.Contains("67/0.67", shown);
        World.Until(() => World.Scene == "Main");
        World.NoErrors();
    }

    [Fact]
    public void HelloFirstStartInitializesAdsThenNextOpensMainMenu()
    {
        World.ToMain();
        World.Frames(1);
        Assert.True(Advertisement.isInitialized);
        // Ads and the never-sleep timeout must already be set one frame after Main loads, before
        // Next is pressed.
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        World.Click("Next");
        Assert.True(Window.GetWindow<MainWindow>().gameObject.activeSelf);
        Assert.False(Window.GetWindow<HelloWindow>().gameObject.activeSelf);
        World.NoErrors();
    }

    [Fact]
    public void MainMenuOpensThePersonScreenOnEachSideAndExitQuits()
    {
        World.ToMain();
        World.Frames(1);
        World.Click("Next");
        // Hunting sets ManiacMod and shows Butcher. Survival clears it and shows Bouncer.
        World.Click("Hunting");
        Assert.True(GameAssets.UserInfo.ManiacMod);
        Assert.Equal("Butcher", World.Text("Name"));
        World.Click("Back");
        World.Click("Survival");
        Assert.False(GameAssets.UserInfo.ManiacMod);
        Assert.Equal("Bouncer", World.Text("Name"));
        World.Click("Back");
        World.Click("Exit");
        Assert.True(Engine.QuitRequested);
        World.NoErrors();
    }

    [Fact]
    public void BackFromAMatchTheLaterStartOpensTheMainMenuAndRemovesTheLoader()
    {
        World.ToMain();
        World.Frames(1);
        // Loading Final directly stands in for a finished match. Pressing Menu there must reach
        // Main with MainWindow open instead of HelloWindow, and with no PhotonLoader left.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Final");
        World.Until(() => World.Scene == "Final");
        World.Frames(2);
        World.Click("Menu");
        World.Until(() => World.Scene == "Main");
        World.Frames(2);
        Assert.True(Window.GetWindow<MainWindow>().gameObject.activeSelf);
        Assert.False(Window.GetWindow<HelloWindow>().gameObject.activeSelf);
        Assert.Null(World.Find<PhotonLoader>());
        World.NoErrors();
    }

    [Fact]
    public void PersonScreenWrapsSwitchesSidesShowsLockedPersonsAndPlayStoresThePerson()
    {
        World.ToPersonScreen();
        // The clicks show the survivor order Bouncer, Runner, Medic and then back to Bouncer.
        // Medic is locked, so it shows Closed and offers no Play button.
        World.Click("NextPerson");
        Assert.Equal("Runner", World.Text("Name"));
        World.Click("NextPerson");
        Assert.Equal("Medic", World.Text("Name"));
        Assert.NotNull(World.Text("Closed"));
        Assert.Null(World.Button("Play"));
        World.Click("NextPerson");
        Assert.Equal("Bouncer", World.Text("Name"));
        Assert.Null(World.Text("Closed"));
        World.Click("PrevPerson");
        Assert.Equal("Medic", World.Text("Name"));
        // Switch toggles ManiacMod and the side. Switching back and stepping once lands on Runner,
        // which Play stores in UserInfo.Person.
        World.Click("Switch");
        Assert.True(GameAssets.UserInfo.ManiacMod);
        Assert.Equal("Butcher", World.Text("Name"));
        World.Click("Switch");
        World.Click("NextPerson");
        World.Click("Play");
        Assert.Equal("Runner", GameAssets.UserInfo.Person.Name);
        Assert.True(Window.GetWindow<ClientWindow>().gameObject.activeSelf);
        Assert.False(Window.GetWindow<PersonWindow>().gameObject.activeSelf);
        World.NoErrors();
    }

    [Fact]
    public void PerkTreeBuysSlotsAndPerksWithCoinsRefusesWhenShortHidesThePriceOnAPersonChangeAndKeepsAllAcrossAQuit()
    {
        World.Reset();
        // The bank is seeded in PlayerPrefs before the start, and keepPrefs keeps it, so the
        // screen shows the 300 read from storage.
        PlayerPrefs.SetInt("bank_ss", 300);
        PlayerPrefs.SetInt("bank_se", 0);
        World.ToPersonScreen(keepPrefs: true);
        Assert.Equal("300", World.Text("Bank/SS"));
        var perks = GameAssets.Survivors[0].perks;

        World.Click("SlotA");
        // The costs follow from the balance: the slot costs 50 (300 to 250), two PerkA1 levels
        // cost 150 (250 to 100), and one PerkA2 level costs 75 (100 to 25).
        World.Click("Upgrade");
        Assert.Equal(1, perks.SlotCount);
        Assert.Equal(250, CoinSystem.Bank.SS);

        World.Click("PerkA1");
        Assert.Equal("Sprint Burst", World.Text("PerkTitle"));
        World.Click("Upgrade");
        World.Click("Upgrade");
        Assert.Equal(2, perks.PerkA1.OpenLevel);
        Assert.Equal(100, CoinSystem.Bank.SS);
        Assert.Same(perks.PerkA1.Current, perks.ActivePerks[0]);

        World.Click("PerkA2");
        World.Click("Upgrade");
        Assert.Equal(25, CoinSystem.Bank.SS);
        // Buying PerkA2 puts its current level into the single active slot 0 in place of PerkA1.
        Assert.Same(perks.PerkA2.Current, perks.ActivePerks[0]);
        Assert.Equal("25", World.Text("Bank/SS"));

        // With 25 coins the button is disabled, and a direct Upgrade(0, false) call leaves PerkA2
        // at level 1 and the bank at 25.
        Assert.False(World.Button("Upgrade").interactable);
        perks.Upgrade(0, false);
        Assert.Equal(1, perks.PerkA2.OpenLevel);
        Assert.Equal(25, CoinSystem.Bank.SS);

        // The upgrade button and the price are hidden on another person. Coming back and picking
        // PerkA1 again sets the selection that must survive the quit.
        World.Click("NextPerson");
        Assert.Null(World.Button("Upgrade"));
        Assert.Null(World.Text("PerkPrice/SS"));
        World.Click("PrevPerson");
        World.Click("PerkA1");
        // After a quit and a PlayerPrefs reload, Load must report IsLeftSelected(0) from storage.
        Application.Quit();
        PlayerPrefs.Reload();
        perks.Load();
        Assert.True(perks.IsLeftSelected(0));

        // A fresh start with keepPrefs must restore the bank, the slot count, both perk levels and
        // the active perk.
        World.Start(keepPrefs: true);
        GameAssets.Survivors[0].perks.Load();
        Assert.Same(GameAssets.Survivors[0].perks.PerkA1.Current, GameAssets.Survivors[0].perks.ActivePerks[0]);
        World.ToPersonScreen(keepPrefs: true);
        perks = GameAssets.Survivors[0].perks;
        Assert.Equal(25, CoinSystem.Bank.SS);
        Assert.Equal(1, perks.SlotCount);
        Assert.Equal(2, perks.PerkA1.OpenLevel);
        Assert.Equal(1, perks.PerkA2.OpenLevel);
        Assert.Same(perks.PerkA1.Current, perks.ActivePerks[0]);
        World.NoErrors();
    }

    [Fact]
    public void RewardedVideoAddsOneHundredCoinsAndHidesTheBonusForTenMinutesAFailedOneGivesNothing()
    {
        World.ToPersonScreen();
        // Bonus adds 100 to the bank and to the bank_ss pref and then hides itself. After 601
        // seconds, just past ten minutes, it shows again.
        World.Click("Bonus");
        Assert.Equal(100, CoinSystem.Bank.SS);
        Assert.Equal(100, PlayerPrefs.GetInt("bank_ss"));
        Assert.Null(World.Button("Bonus"));
        World.Click("Back");
        World.Seconds(601);
        World.Click("Survival");
        Assert.NotNull(World.Button("Bonus"));

        // The Final scene has its own Bonus, which takes the bank from 100 to 200. After
        // Advertisement.Reset, another click leaves it at 200.
        UnityEngine.SceneManagement.SceneManager.LoadScene("Final");
        World.Until(() => World.Scene == "Final");
        World.Click("Bonus");
        Assert.Equal(200, CoinSystem.Bank.SS);
        Assert.Equal(200, PlayerPrefs.GetInt("bank_ss"));

        Advertisement.Reset();
        World.Click("Bonus");
        Assert.Equal(200, CoinSystem.Bank.SS);
        World.NoErrors();
    }
}
