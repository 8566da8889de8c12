/*
 * Each test starts a fresh program and picks one perk's level-1 asset. It enters the offline Game
 * scene through Match, or the room game, and then measures what the perk changes: run speed,
 * progress rates, footprint time, bonus ratio, x-ray state or survivor state. Match keeps the
 * setup order this needs: the bank is funded, a slot is bought, the perk is placed in active slot
 * 0 and the person is chosen before the scene loads; only then are the user moved and the others
 * spawned.
 */
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

/// <summary>Each perk in a match: bought into a slot of the person's tree, run by PerkManager.</summary>
public class PerkTests
{
    /// <summary>Starts a fresh program and takes the first level of that perk from its assets.</summary>
    static T Perk<T>() where T : Perk
    {
        World.Start();
        // FindObjectsOfTypeAll also returns loaded assets that are not placed in a scene, which is
        // how the perk asset is reached. First throws if no name matches.
        return Resources.FindObjectsOfTypeAll<T>().First(p => p.name.EndsWith("1"));
    }

    /// <summary>Loads the Game scene offline with only this perk (taken by Perk) selected; the others are spawned beside the user before the perks start.</summary>
    static User Match(Perk perk, bool maniac = false, params string[] others)
    {
        World.Until(() => World.Scene == "Main");
        var person = maniac ? GameAssets.Maniacs[0] : GameAssets.Survivors[0];
        // 1000 coins let UpgradeSlot buy the first slot, so index 0 of ActivePerks exists before
        // the perk is put there.
        CoinSystem.Bank = new Coin(1000);
        person.perks.UpgradeSlot();
        person.perks.ActivePerks[0] = perk;
        GameAssets.UserInfo.Person = person;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
        World.Until(() => World.Scene == "Game");
        var user = User.Mine;
        // The user stands at (20,0,20), and the others spawn along x at 21, 21.5 and so on, so
        // each is 1 to 1.5 units or more away.
        user.transform.position = new Vector3(20, 0, 20);
        for (int i = 0; i < others.Length; i++) World.Spawn<User>(others[i], new Vector3(21 + 0.5f * i, 0, 20));
        World.Frames(2);
        return user;
    }

    static Survivor Other()
    {
        // Returns the first user that is not the local one. The cast throws if that user is not a
        // Survivor.
        return (Survivor)User.All.First(u => u != User.Mine);
    }

    static void AllGeneratorsRepaired()
    {
        // Setting each generator's Progress to FullProgress is how these tests open the exit that
        // several perks react to.
        foreach (var generator in Object.FindObjectsOfType<Generator>()) generator.Progress = generator.FullProgress;
    }

    [Fact]
    public void SprintBurstFiresFromItsButtonAndShowsItsCooldown()
    {
        var perk = Perk<SprintBurstPerk>();
        Match(perk);
        var button = World.Button("Perk1").GetComponent<PerkButton>();
        Assert.Same(perk, button.Perk);
        World.Click("Perk1");
        // The base run speed of 11 is scaled by 1.5 to 16.5 during the burst. After 2.1 s it is
        // back to 11, and the perk cannot fire until 60 s later.
        Assert.Equal(11f * 1.5f, MoveController.Mine.runSpeed, 2);
        World.Seconds(2.1f);
        Assert.Equal(11f, MoveController.Mine.runSpeed, 2);
        Assert.False(perk.CanActivate);
        // A fill between 0.0001 and 0.01 right after use shows the cooldown display starting just
        // above empty.
        Assert.InRange(button.StateImage.fillAmount, 0.0001f, 0.01f);
        World.Seconds(60);
        Assert.True(perk.CanActivate);
        World.NoErrors();
    }

    [Fact]
    public void AdrenalineRunsFasterOnceWhenTheExitOpens()
    {
        Match(Perk<AdrenalinePerk>());
        AllGeneratorsRepaired();
        World.Frames(2);
        // Opening the exit scales the run speed by 2.5 to 27.5. The check one second after it ends
        // shows that the boost does not fire again while the exit stays open.
        Assert.Equal(11f * 2.5f, MoveController.Mine.runSpeed, 2);
        World.Seconds(2.1f);
        Assert.Equal(11f, MoveController.Mine.runSpeed, 2);
        World.Seconds(1);
        Assert.Equal(11f, MoveController.Mine.runSpeed, 2);
    }

    [Fact]
    public void BaitPlaysTheThrowForItsActiveTime()
    {
        var perk = Perk<BaitPerk>();
        Match(perk);
        // Activate sets the Throw flag, and 0.45 s later it must be cleared.
        perk.Activate();
        Assert.True(User.Mine.animator.GetBool("Throw"));
        World.Seconds(0.45f);
        Assert.False(User.Mine.animator.GetBool("Throw"));
    }

    [Fact]
    public void GoosebumpsShowsTheBloodWindowWhileTheManiacLooksAtYouNearby()
    {
        var perk = Perk<GoosebumpsPerk>();
        // Uses the room game instead of Match and calls Initialization and Update by hand, with a
        // Butcher spawned 5 units behind on z. One Update shows BloodWindow, and after 60 more it
        // is hidden.
        World.ToRoomGame();
        var me = User.Mine;
        World.Spawn<Maniac>("Prefabs/Butcher", me.transform.position - new Vector3(0, 0, 5));
        perk.Initialization();
        perk.Update();
        Assert.True(Window.GetWindow<BloodWindow>().gameObject.activeSelf);
        for (int i = 0; i < 60; i++) perk.Update();
        Assert.False(Window.GetWindow<BloodWindow>().gameObject.activeSelf);
    }

    [Fact]
    public void LastManStandingSpeedsUpTheDoorLeverForTheLastSurvivor()
    {
        Match(Perk<LastManStandingPerk>());
        // With only the local survivor in the match, the lever's progress rate reads 1.5.
        var lever = World.Find<DoorLever>().GetComponent<ActivatableManager>().GetActivable<DoorLeverObject>();
        Assert.Equal(1.5f, lever.ProgressRate, 3);
    }

    [Fact]
    public void LeaderRaisesTheGeneratorsGroupRepairBonuses()
    {
        Match(Perk<LeaderPerk>());
        foreach (var generator in Object.FindObjectsOfType<Generator>())
        {
            var bonuses = generator.GetComponent<ActivatableManager>().GetActivable<GeneratorRepairObject>().Bonuses;
            // The first group bonus stays 1, and the others are scaled by 1.05; for example, 0.9
            // becomes 0.945.
            Assert.Equal(new[] { 1f, 0.9f * 1.05f, 0.8f * 1.05f, 0.7f * 1.05f }, bonuses);
        }
    }

    [Fact]
    public void LightweightShortensTheFootprintsTime()
    {
        Match(Perk<LightweightPerk>());
        Assert.Equal(4f, User.Mine.GetComponent<FootprintController>().ShadowTime);
    }

    [Fact]
    public void NoOneLeftBehindRaisesThePrizeBonusWhenTheExitOpens()
    {
        Match(Perk<NoOneLeftBehindPerk>());
        // BonusRatio is 1 before the exit opens and 1.5 two frames after.
        Assert.Equal(1f, CoinSystem.BonusRatio);
        AllGeneratorsRepaired();
        World.Frames(2);
        Assert.Equal(1.5f, CoinSystem.BonusRatio);
    }

    [Fact]
    public void OneMoreChanceGivesTheHangedSurvivorOneSkillCheck()
    {
        var perk = Perk<OneMoreChancePerk>();
        var survivor = (Survivor)Match(perk);
        // The perk becomes available only after HangUp with the local player ID. Activation opens
        // the skill check, and with no input for 2.1 s the chance is used up and the survivor ends
        // Helpless.
        Assert.False(perk.CanActivate);
        survivor.HangUp(PhotonNetwork.player.ID);
        Assert.True(perk.CanActivate);
        perk.Activate();
        World.Frames(1);
        Assert.True(Window.GetWindow<SkillCheckWindow>().gameObject.activeSelf);
        World.Seconds(2.1f);
        Assert.False(OneMoreChanceObject.OneMoreChance);
        Assert.False(perk.CanActivate);
        Assert.Equal(SurvivorState.Helpless, survivor.State);
    }

    [Fact]
    public void SelfCareHealsTheWoundedSurvivorHimself()
    {
        var perk = Perk<SelfCarePerk>();
        var survivor = (Survivor)Match(perk);
        // The perk is unavailable while Healthy. Once Wounded, Activate starts a HealSelfObject;
        // the 4000 limit gives the heal time to finish, after which CanHealSelf is off.
        Assert.False(perk.CanActivate);
        survivor.State = SurvivorState.Wounded;
        perk.Activate();
        Assert.True(survivor.Activator.IsActivating);
        Assert.IsType<HealSelfObject>(survivor.Activator.Activating);
        World.Until(() => survivor.State == SurvivorState.Healthy, 4000);
        Assert.False(HealSelfObject.CanHealSelf);
        World.NoErrors();
    }

    [Fact]
    public void BloodPhobiaSlowsTheSurvivorsWork()
    {
        // Passing others spawns a Bouncer beside the maniac, and Other fetches it.
        Match(Perk<BloodPhobiaPerk>(), maniac: true, others: "Prefabs/Bouncer");
        var survivor = Other();
        survivor.State = SurvivorState.Wounded;
        // The 0.95 rate applies both to being healed and to healing oneself.
        Assert.Equal(0.95f, survivor.GetComponent<ActivatableManager>().GetActivable<HealableObject>().ProgressRate, 3);
        Assert.Equal(0.95f, survivor.GetComponent<ActivatableManager>().GetActivable<HealSelfObject>().ProgressRate, 3);
    }

    [Fact]
    public void BloodlustRefillsStaminaFaster()
    {
        Match(Perk<BloodlustPerk>(), maniac: true);
        Assert.Equal(1.05f, User.Mine.GetComponent<RunCooldownController>().Rate, 3);
    }

    [Fact]
    public void BloodyWoundsKeepWoundedSurvivorsFootprintsLonger()
    {
        Match(Perk<BloodyWoundsPerk>(), maniac: true, others: "Prefabs/Bouncer");
        var survivor = Other();
        survivor.State = SurvivorState.Wounded;
        // Wounded gives 5.5 against a healthy 5, which is a tenth longer.
        Assert.Equal(5.5f, survivor.GetComponent<FootprintController>().ShadowTime, 3);
        survivor.State = SurvivorState.Healthy;
        Assert.Equal(5f, survivor.GetComponent<FootprintController>().ShadowTime, 3);
    }

    [Fact]
    public void DreadfulIsHeardFurtherAndRaisesThePrizeBonus()
    {
        var maniac = Match(Perk<DreadfulPerk>(), maniac: true);
        // Both values are set at match start, without any trigger.
        Assert.Equal(1000f, maniac.GetComponent<AudioSource>().maxDistance);
        Assert.Equal(1.5f, CoinSystem.BonusRatio);
    }

    [Fact]
    public void HunterSeesCrawlingSurvivorsNearby()
    {
        Match(Perk<HunterPerk>(), maniac: true, others: "Prefabs/Bouncer");
        var survivor = Other();
        // While crawling near the maniac the survivor is shown. Moved to (-20,0,-20), about 57
        // units from (20,0,20), it is hidden again.
        survivor.State = SurvivorState.Сreepy;
        World.Frames(2);
        Assert.True(survivor.GetComponent<XRayObject>().IsActivate);
        survivor.transform.position = new Vector3(-20, 0, -20);
        World.Frames(2);
        Assert.False(survivor.GetComponent<XRayObject>().IsActivate);
    }

    [Fact]
    public void ISeeYouSeesHealingSurvivorsNearby()
    {
        // The two spawned Bouncers are read at indices 1 and 2 of User.All. Starting a heal
        // between them shows both, and stopping it hides both.
        Match(Perk<ISeeYouPerk>(), true, "Prefabs/Bouncer", "Prefabs/Bouncer");
        var healer = (Survivor)User.All[1];
        var patient = (Survivor)User.All[2];
        patient.State = SurvivorState.Wounded;
        var heal = patient.GetComponent<ActivatableManager>().GetActivable<HealableObject>();
        patient.GetComponent<ActivatableManager>().StartActivate(heal, healer.Activator.activeActivator);
        World.Frames(2);
        Assert.True(healer.GetComponent<XRayObject>().IsActivate);
        Assert.True(patient.GetComponent<XRayObject>().IsActivate);
        patient.GetComponent<ActivatableManager>().StopActivate(heal, healer.Activator.activeActivator);
        World.Frames(2);
        Assert.False(healer.GetComponent<XRayObject>().IsActivate);
        Assert.False(patient.GetComponent<XRayObject>().IsActivate);
    }

    [Fact]
    public void NoEscapeAttacksWithDoubleDamageOnceTheExitOpens()
    {
        var perk = Perk<NoEscapePerk>();
        var maniac = (Maniac)Match(perk, maniac: true);
        // Activation is refused until the exit opens. After all generators are repaired, Activate
        // sets DoubleDamage and OnAttack.
        Assert.False(perk.CanActivate);
        AllGeneratorsRepaired();
        perk.Activate();
        Assert.True(maniac.DoubleDamage);
        Assert.True(maniac.OnAttack);
    }
}
