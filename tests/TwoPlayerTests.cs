/*
 * Tests of how a maniac and survivors act on each other, each built on the World harness. Every
 * test resets the program, then loads the Game scene either offline or through a one-seat room. It
 * then drives frames, key presses and direct calls, and checks survivor states, HP, prize coins,
 * kills and the final scene title. The two helpers put the local user at (20,0,20) and spawn a
 * second survivor half a unit away. They keep both users in static fields that the tests read.
 * Those statics are shared, so the tests depend on xUnit running them one at a time, which World's
 * assembly attribute enforces.
 */
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

/// <summary>Jobs that need a maniac and a survivor: both users live in one test world.</summary>
public class TwoPlayerTests
{
    /// <summary>
    /// Overwritten by each helper call, so a value is only meaningful inside the test that set it.
    /// </summary>
    static Maniac maniac;
    static Survivor survivor;

    /// <summary>The maniac is the local user; a survivor stands in his reach.</summary>
    static void ManiacAndSurvivor(bool inRoom = false)
    {
        // The room path goes through matchmaking, so round-end, leave and master-switch handling
        // run; the offline path skips all of that.
        if (inRoom) World.ToRoomGame(true); else World.ToGame(maniac: true);
        maniac = (Maniac)User.Mine;
        maniac.transform.position = new Vector3(20, 0, 20);
        // The 0.5 offset on x keeps the survivor inside the maniac's reach.
        survivor = World.Spawn<Survivor>("Prefabs/Bouncer", new Vector3(20.5f, 0, 20));
        // Two frames let the spawned objects start before the test acts.
        World.Frames(2);
    }

    /// <summary>The survivor is the local user; a second survivor stands beside him.</summary>
    static Survivor TwoSurvivors()
    {
        World.ToGame();
        survivor = (Survivor)User.Mine;
        survivor.transform.position = new Vector3(20, 0, 20);
        var other = World.Spawn<Survivor>("Prefabs/Bouncer", new Vector3(20.5f, 0, 20));
        World.Frames(2);
        return other;
    }

    /// <summary>
    /// Runs one whole attack: 2.6 seconds covers the 0.55 + 0.5 + 1 + 0.5 = 2.55 seconds after
    /// which the first test sees OnAttack turn false.
    /// </summary>
    static void Attack()
    {
        maniac.Act();
        World.Seconds(2.6f);
    }

    [Fact]
    public void AttackHurtsTheFirstSurvivorInReachStepByStepThenStunsAndEnds()
    {
        ManiacAndSurvivor();
        // A healthy survivor in reach gives no activator target, so the attack is driven by Act,
        // not by an activable.
        Assert.Null(maniac.Activator.Target);
        maniac.Act();
        Assert.True(maniac.OnAttack);
        Assert.True(maniac.animator.GetBool("Attack"));
        Assert.Contains(maniac.sound.GetComponentsInChildren<AudioSource>(), s => s.clip.name == "Saw" && s.isPlaying);
        World.Seconds(0.55f);
        Assert.Equal(SurvivorState.Wounded, survivor.State);
        Assert.False(maniac.animator.GetBool("Attack"));
        World.Seconds(0.5f);
        // After the hit, walk speed is 6 scaled by 0.3, which is 1.8, compared to three decimals.
        Assert.Equal(0.3f * 6f, MoveController.Mine.walkSpeed, 3);
        World.Seconds(1f);
        // A second later the speed is back at its base of 6.
        Assert.Equal(6f, MoveController.Mine.walkSpeed, 3);
        World.Seconds(0.5f);
        Assert.False(maniac.OnAttack);

        // The second hit takes the wounded survivor down one more state.
        Attack();
        Assert.Equal(SurvivorState.Сreepy, survivor.State);
        // The prize's SS value reads 10 after the two hits.
        Assert.Equal(10, CoinSystem.Prize.SS, 0);
        // Once the survivor is down, he becomes a hang-up target.
        Assert.IsType<HangUpManObject>(maniac.Activator.Target);
        World.NoErrors();
    }

    [Fact]
    public void DoubleDamageDownsAHealthySurvivorAtOnceAndTheNextHitPaysOnlyForTheOneItHurts()
    {
        ManiacAndSurvivor();
        maniac.DoubleDamage = true;
        Attack();
        Assert.Equal(SurvivorState.Сreepy, survivor.State);
        Assert.False(maniac.DoubleDamage);

        // The second survivor is also 0.5 away, on z, while the first one lies downed.
        var second = World.Spawn<Survivor>("Prefabs/Bouncer", new Vector3(20, 0, 20.5f));
        World.Frames(2);
        // Damage is called directly, without going through Act.
        maniac.Damage();
        Assert.Equal(SurvivorState.Wounded, second.State);
        // The total is still 10, the same as two normal hits in the first test.
        Assert.Equal(10, CoinSystem.Prize.SS, 0);
        World.NoErrors();
    }

    [Fact]
    public void StaminaIsOffAtStartRefillsOnFootprintsAndDrainsWhileRunning()
    {
        World.ToGame(maniac: true);
        maniac = (Maniac)User.Mine;
        var stamina = maniac.GetComponent<RunCooldownController>();
        var view = World.Find<RunCooldownView>().GetComponent<UnityEngine.UI.Image>();
        // Stamina starts empty, so running is off and the bar is empty.
        Assert.False(MoveController.Mine.CanRun);
        Assert.Equal(0f, view.fillAmount);
        // A footprint at the maniac's feet refills stamina; five seconds bring it to 0.5.
        World.Spawn<Footprint>("Prefabs/Footprint", maniac.transform.position).Show(20);
        World.Seconds(5);
        Assert.True(MoveController.Mine.CanRun);
        Assert.Equal(0.5f, stamina.RunCooldown, 1);
        // The view's fill follows RunCooldown to two decimals.
        Assert.Equal(stamina.RunCooldown, view.fillAmount, 2);
        // The maniac is moved far from the footprint before running.
        maniac.transform.position = new Vector3(-20, 0, -20);
        Input.SetKey(KeyCode.LeftShift, true);
        // Holding shift for 5.1 seconds drains the 0.5 down to 0.
        World.Seconds(5.1f);
        Input.SetKey(KeyCode.LeftShift, false);
        Assert.Equal(0f, stamina.RunCooldown);
        Assert.False(MoveController.Mine.CanRun);
        World.NoErrors();
    }

    [Fact]
    public void HangingADownedSurvivorDrainsHisHpToDeathFasterOnLaterHangings()
    {
        ManiacAndSurvivor();
        // Setting the state directly and waiting one frame is enough for the hang-up target to
        // appear.
        survivor.State = SurvivorState.Сreepy;
        World.Frames(1);
        Assert.IsType<HangUpManObject>(maniac.Activator.Target);
        maniac.Act();
        Assert.True(maniac.animator.GetBool("HangUp"));
        World.Seconds(0.5f);
        Assert.False(maniac.Activator.IsActivating);

        // HangUp is called directly with the local player's ID instead of finishing the
        // activation.
        survivor.HangUp(PhotonNetwork.player.ID);
        var gallows = Gallows.GetNearGallows(survivor.transform.position);
        Assert.Equal(SurvivorState.Helpless, survivor.State);
        Assert.False(survivor.GetComponent<MoveController>().enabled);
        Assert.False(gallows.IsFree);
        Assert.True(Window.GetWindow<ActivableWindow>().gameObject.activeSelf);
        // Sixty seconds on the gallows leave 50 HP.
        World.Seconds(60);
        Assert.Equal(50f, survivor.HP, 0);

        // HelpRPC is called directly, as if the rescue had been completed.
        survivor.GetComponent<ActivatableManager>().GetActivable<HangUpHelpObject>().HelpRPC(PhotonNetwork.player.ID);
        Assert.Equal(SurvivorState.Wounded, survivor.State);
        Assert.True(survivor.GetComponent<MoveController>().enabled);
        Assert.True(gallows.IsFree);

        // HP is reset to full so that the later checks measure from 100.
        survivor.HP = 100;
        survivor.HangUp(PhotonNetwork.player.ID);
        // The second hanging takes 100 to 50 at once.
        Assert.Equal(50f, survivor.HP, 0);
        survivor.GetComponent<ActivatableManager>().GetActivable<HangUpHelpObject>().HelpRPC(PhotonNetwork.player.ID);
        survivor.HangUp(PhotonNetwork.player.ID);
        // The third hanging takes 50 to 25; the following 31 seconds drain the rest and record the
        // kill under the survivor's ID.
        Assert.Equal(25f, survivor.HP, 0);
        World.Seconds(31);
        Assert.Equal(SurvivorState.Dead, survivor.State);
        Assert.Contains(survivor.ID, Maniac.Kills);
        World.NoErrors();
    }

    [Fact]
    public void AnotherSurvivorRescuesTheHangedOne()
    {
        var hanged = TwoSurvivors();
        hanged.HangUp(PhotonNetwork.player.ID);
        // The hanged survivor is put back 0.5 units from the local survivor so that he is in
        // reach.
        hanged.transform.position = survivor.transform.position + new Vector3(0.5f, 0, 0);
        World.Frames(2);
        Assert.IsType<HangUpHelpObject>(survivor.Activator.Target);
        survivor.Act();
        // The rescue finishes within 1.1 seconds and pays 10.
        World.Seconds(1.1f);
        Assert.False(survivor.Activator.IsActivating);
        Assert.Equal(10, CoinSystem.Prize.SS, 0);
        World.NoErrors();
    }

    [Fact]
    public void OneMoreChanceIsOneSkillCheckWithItsOwnAreasThatFreesOnSuccess()
    {
        World.ToGame();
        survivor = (Survivor)User.Mine;
        survivor.HangUp(PhotonNetwork.player.ID);
        // These statics are set after the hang-up; World.Reset restores OneMoreChance to false on
        // the next test.
        OneMoreChanceObject.OneMoreChance = true;
        OneMoreChanceObject.GoodArea = 0.1f;
        OneMoreChanceObject.NormalArea = 0.2f;
        var window = Window.GetWindow<SkillCheckWindow>();

        survivor.Activator.StartActivate();
        World.Frames(1);
        Assert.True(window.gameObject.activeSelf);
        // The window's GoodArea image shows the 0.1 width set above.
        Assert.Equal(0.1f, window.GetComponentsInChildren<UnityEngine.UI.Image>().First(i => i.name == "GoodArea").fillAmount);
        // Reads the window's private percent and offset by reflection.
        var percent = typeof(SkillCheckWindow).GetField("percent", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        float offset = (float)typeof(SkillCheckWindow).GetField("offset", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(window);
        // Waits up to 200 frames until percent is 0.02 past offset, then presses once; the test
        // expects that press to succeed.
        World.Until(() => (float)percent.GetValue(window) >= offset + 0.02f, 200);
        Input.SetKey(KeyCode.Mouse0, true);
        World.Frames(1);
        Input.SetKey(KeyCode.Mouse0, false);
        Assert.Equal(SurvivorState.Wounded, survivor.State);
        Assert.True(Gallows.GetNearGallows(survivor.transform.position).IsFree);
        // The check's own areas leave the global GoodThreshold at its reset value of 0.05.
        Assert.Equal(0.05f, SkillCheckWindow.GoodThreshold);
        World.NoErrors();
    }

    [Fact]
    public void ASurvivorHealsAnotherButNotHimselfAndMovingAwayBreaksTheHeal()
    {
        var patient = TwoSurvivors();
        patient.State = SurvivorState.Wounded;
        survivor.State = SurvivorState.Wounded;
        Assert.IsType<HealableObject>(survivor.Activator.Target);
        // The target belongs to the patient, not to the healer himself.
        Assert.Same(patient, ((HealableObject)survivor.Activator.Target).Manager.GetComponent<Survivor>());
        survivor.Act();
        World.Seconds(1);
        Assert.True(survivor.animator.GetBool("Heal"));
        // Moving the patient to 1.5 units away ends the heal within two frames.
        patient.transform.position += new Vector3(1, 0, 0);
        World.Frames(2);
        Assert.False(survivor.Activator.IsActivating);

        patient.transform.position = survivor.transform.position + new Vector3(0.5f, 0, 0);
        World.Frames(2);
        survivor.Act();
        World.Until(() => patient.State == SurvivorState.Healthy, 1000);
        // The healer stays wounded, so he does not heal himself.
        Assert.Equal(SurvivorState.Wounded, survivor.State);

        patient.State = SurvivorState.Сreepy;
        World.Frames(2);
        survivor.Act();
        World.Until(() => patient.State != SurvivorState.Сreepy, 1000);
        // A downed patient is healed by one step only, up to Wounded.
        Assert.Equal(SurvivorState.Wounded, patient.State);
        World.NoErrors();
    }

    [Fact]
    public void TheManiacBreaksOnlyAPartlyRepairedGeneratorTakingTheBreakForceOncePerBreak()
    {
        ManiacAndSurvivor();
        var generator = Object.FindObjectsOfType<Generator>()[0];
        maniac.transform.position = generator.transform.position;
        // The survivor is sent far away so that only the generator can become the target.
        survivor.transform.position = new Vector3(-30, 0, -30);
        World.Frames(2);
        Assert.Null(maniac.Activator.Target);
        // Raising the progress makes the break target appear at once, without waiting a frame.
        generator.Progress = 30;
        Assert.IsType<GeneratorBreakObject>(maniac.Activator.Target);
        var prize = CoinSystem.Prize;
        maniac.Act();
        Assert.True(maniac.Activator.IsActivating);
        World.Until(() => !maniac.Activator.IsActivating, 700);
        // Progress drops by BreakForce exactly once.
        Assert.Equal(30 - Maniac.BreakForce, generator.Progress, 1);
        // The break adds CoinF(5, 0) to the prize snapshot taken before it.
        Assert.Equal(prize + new CoinF(5, 0), CoinSystem.Prize);
        World.NoErrors();
    }

    [Fact]
    public void AllSurvivorsDownEndTheRoundAsTheManiacsWinSixSecondsLater()
    {
        ManiacAndSurvivor(inRoom: true);
        // Starts the LoadUser coroutine by its name.
        RoleController.Instance.StartCoroutine("LoadUser");
        // The ID is kept before the state change ends the round.
        int id = survivor.ID;
        survivor.State = SurvivorState.Helpless;
        Assert.Equal("Game", World.Scene);
        World.Seconds(5);
        // Still unfinished at 5 seconds; the round must then end within 100 frames.
        Assert.False(RoleController.Finish);
        World.Until(() => RoleController.Finish, 100);
        Assert.Contains(id, Maniac.Kills);
        // With a single kill the maniac loses, which leads to "Defeat!".
        Assert.False(RoleController.Win);
        World.Until(() => World.Scene == "Final", 200);
        Assert.Equal("Defeat!", World.Text("Title"));
        World.NoErrors();
    }

    [Fact]
    public void AHangedSurvivorWhosePlayerLeavesIsCountedAsAKillUnderHisID()
    {
        ManiacAndSurvivor(inRoom: true);
        // The survivor's view is given owner 2 so that the leave below matches him.
        survivor.photonView.Set("owner", 2);
        survivor.HangUp(maniac.ID);
        Assert.Equal(SurvivorState.Helpless, survivor.State);
        // A player with ID 2, set through the backing field.
        var leaver = new PhotonPlayer().Set("<ID>k__BackingField", 2);
        Engine.SendToAll("OnPhotonPlayerDisconnected", leaver);
        // The kill list then holds exactly 2.
        Assert.Equal(new[] { 2 }, Maniac.Kills);
    }

    [Fact]
    public void ManiacWinCountsHelplessSurvivorsAsKillsAndWinsWithMoreThanOne()
    {
        ManiacAndSurvivor(inRoom: true);
        // The preset kill 7 plus the helpless survivor gives two kills, enough for a win.
        Maniac.Kills.Add(7);
        survivor.State = SurvivorState.Helpless;
        RoleController.Instance.ManiacWin();
        Assert.True(RoleController.Finish);
        Assert.True(RoleController.Win);
        World.Until(() => World.Scene == "Final", 200);
        Assert.Equal("Victory!", World.Text("Title"));
    }

    [Fact]
    public void SurvivorsWinWhenTheManiacLeaves()
    {
        World.ToRoomGame();
        // A master switch to the local survivor counts as the maniac leaving.
        Engine.SendToAll("OnMasterClientSwitched", PhotonNetwork.player);
        Assert.True(RoleController.Finish);
        Assert.True(RoleController.Win);
        World.Until(() => World.Scene == "Final", 200);
        Assert.Equal("You escaped!", World.Text("Title"));
    }

    [Fact]
    public void ALostConnectionShowsTheDisconnectWindowWhoseExitGoesToMainInALaterMatchToo()
    {
        World.ToRoomGame();
        ((Survivor)User.Mine).HP = 0;
        // The first match ends on HP 0; the test then returns to Main and starts a second room
        // match.
        World.Until(() => World.Scene == "Final", 200);
        World.Click("Menu");
        World.Until(() => World.Scene == "Main", 200);
        World.Frames(1);
        World.Click("Survival");
        World.Click("Play");
        World.Until(() => World.Scene == "Game", 1000);
        World.Until(() => User.Mine != null && World.Find<PhotonLoader>() == null, 100);
        // The disconnect happens in the later match, and the window and its Exit must still work
        // there.
        PhotonNetwork.Disconnect();
        World.Frames(2);
        Assert.True(World.Find<FinalWindow>().gameObject.activeSelf);
        World.Click("Exit");
        World.Until(() => World.Scene == "Main", 200);
        World.NoErrors();
    }

    [Fact]
    public void OfflineASurvivorsDeathEndsTheRoundSixSecondsLater()
    {
        World.ToGame();
        // A RoleController that wakes after the user is made subscribes to him at once.
        Object.DestroyImmediate(RoleController.Instance.gameObject);
        new GameObject("RoleController").AddComponent<RoleController>();
        ((Survivor)User.Mine).HP = 0;
        // Unfinished at 5.9 seconds and finished by 6.1, so the end falls between them.
        World.Seconds(5.9f);
        Assert.False(RoleController.Finish);
        World.Seconds(0.2f);
        Assert.True(RoleController.Finish);
        World.NoErrors();
    }

    [Fact]
    public void ADeadSurvivorsMatchEndsOnHisResults()
    {
        World.ToRoomGame();
        ((Survivor)User.Mine).HP = 0;
        // HP 0 sets Dead at once and also leaves the room.
        Assert.Equal(SurvivorState.Dead, ((Survivor)User.Mine).State);
        Assert.False(PhotonNetwork.inRoom);
        World.Until(() => World.Scene == "Final", 200);
        Assert.Equal("You are dead!", World.Text("Title"));
    }
}
