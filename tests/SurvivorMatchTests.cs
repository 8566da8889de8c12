/*
 * Plays a survivor in the Game scene, either offline through World.ToGame or in a room through
 * ToRoomGame. Tests use simulated keys, mouse moves and frame or second steps, then check
 * positions, animator parameters, windows, coins and scene changes. They cover the spawn,
 * movement, generator repair and skill checks, the door, lever and exit up to the results screen,
 * the HUD, footprints, x-ray visuals, and the grenade launched by the Throw animation.
 */
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

public class SurvivorMatchTests
{
    /// <summary>
    /// Casts the local user, which holds only while the chosen person is a survivor, such as the
    /// default Bouncer.
    /// </summary>
    static Survivor Survivor()
    {
        return (Survivor)User.Mine;
    }

    /// <summary>
    /// Holds the key for exactly the given number of frames and then releases it, so distance
    /// checks can use frames times deltaTime.
    /// </summary>
    static void Hold(KeyCode key, int frames)
    {
        Input.SetKey(key, true);
        World.Frames(frames);
        Input.SetKey(key, false);
    }

    [Fact]
    public void OfflineTheChosenPersonSpawnsAtASurvivorSpawnPoint()
    {
        World.ToGame();
        var controller = World.Find<GameController>();
        Assert.Equal("Bouncer(Clone)", User.Mine.name);
        var position = User.Mine.transform.position;
        // Only x and z are compared, within 0.01, so the spawn height does not matter.
        Assert.Contains(controller.SurvivorSpawnPosition, p => new Vector2(p.position.x - position.x, p.position.z - position.z).magnitude < 0.01f);
        Assert.Single(User.All);
        World.NoErrors();
    }

    [Fact]
    public void MovementWalksRunsOnlyWhileAllowedCrouchesFallsTurnsAndBreaksAnActivation()
    {
        World.ToGame();
        var survivor = Survivor();
        var move = MoveController.Mine;
        // Dropped from a height of 5, the survivor gets 60 frames to land. The controller's bottom
        // must then sit at 0, and that y is kept as the standing height.
        survivor.transform.position = new Vector3(30, 5, 30);
        World.Frames(60);
        Assert.Equal(0f, move.controller.bounds.min.y, 2);
        float standing = survivor.transform.position.y;
        Assert.True(move.IsGrounded());

        float z = survivor.transform.position.z;
        Hold(KeyCode.W, 50);
        // The expected distance is speed times 50 frames times deltaTime, compared to whole units.
        // At a deltaTime of 0.02 this is speed times 1.
        Assert.Equal(move.walkSpeed * 50 * Time.deltaTime, survivor.transform.position.z - z, 0);
        Assert.True(survivor.animator.GetBool("Walk"));

        Input.SetKey(KeyCode.LeftShift, true);
        z = survivor.transform.position.z;
        Hold(KeyCode.W, 50);
        Assert.Equal(move.runSpeed * 50 * Time.deltaTime, survivor.transform.position.z - z, 0);
        Assert.True(survivor.animator.GetBool("Run"));
        Assert.Equal(1f, survivor.animator.GetFloat("Motion"));
        // LeftShift is still held, so setting CanRun false must drop the survivor to walk speed
        // and clear PlayerInput.CanRun.
        move.CanRun = false;
        z = survivor.transform.position.z;
        Hold(KeyCode.W, 50);
        Input.SetKey(KeyCode.LeftShift, false);
        Assert.Equal(move.walkSpeed * 50 * Time.deltaTime, survivor.transform.position.z - z, 0);
        Assert.False(PlayerInput.CanRun);
        move.CanRun = true;

        // Twenty frames let the crouch settle before measuring. The controller must shrink below
        // 1.5 while y stays at the standing height.
        Input.SetKey(KeyCode.LeftControl, true);
        World.Frames(20);
        z = survivor.transform.position.z;
        Hold(KeyCode.W, 50);
        Input.SetKey(KeyCode.LeftControl, false);
        Assert.True(move.controller.height < 1.5f);
        Assert.Equal(standing, survivor.transform.position.y, 2);
        Assert.Equal(move.crouchSpeed * 50 * Time.deltaTime, survivor.transform.position.z - z, 0);

        // A horizontal mouse move of 30 must leave the yaw at 90 degrees after one frame.
        Input.Move(30, 0);
        World.Frames(1);
        Assert.Equal(90f, survivor.transform.eulerAngles.y, 0);
        Hold(KeyCode.D, 20);
        Assert.Equal(1f, survivor.animator.GetFloat("Horizontal"));
        move.Slow(0.5f, 1);
        World.Frames(20);
        Assert.Equal(-1f, survivor.animator.GetFloat("Flow"));

        // One click while standing at a generator starts an activation. Two frames of D then
        // cancel it and close the ActivableWindow.
        var generator = Object.FindObjectsOfType<Generator>()[0];
        survivor.transform.position = generator.transform.position;
        World.Frames(2);
        Hold(KeyCode.Mouse0, 1);
        Assert.True(survivor.Activator.IsActivating);
        Hold(KeyCode.D, 2);
        Assert.False(survivor.Activator.IsActivating);
        Assert.False(Window.GetWindow<ActivableWindow>().gameObject.activeSelf);
        World.NoErrors();
    }

    [Fact]
    public void RepairShowsTheProgressFillAndFiveRepairedGeneratorsUnlockTheLever()
    {
        World.ToGame();
        var survivor = Survivor();
        var generators = Object.FindObjectsOfType<Generator>();
        // The scene holds five generators. After 2 s of holding, the fill must equal Progress
        // divided by FullProgress, and some SS prize must have been earned.
        Assert.Equal(5, generators.Length);
        survivor.transform.position = generators[0].transform.position;
        World.Frames(2);
        Input.SetKey(KeyCode.Mouse0, true);
        World.Seconds(2);
        Input.SetKey(KeyCode.Mouse0, false);
        var window = Window.GetWindow<ActivableWindow>();
        Assert.True(window.gameObject.activeSelf);
        Assert.Equal(generators[0].Progress / generators[0].FullProgress, window.LoadImage.fillAmount, 2);
        Assert.True(CoinSystem.Prize.SS > 0);
        // Completing every generator brings NeedGeneratorCount to 0, shows "0" on the HUD and lets
        // the lever open.
        foreach (var generator in generators) generator.Progress = generator.FullProgress;
        Assert.Equal(0, RoleController.NeedGeneratorCount);
        Assert.Equal("0", World.Text("GeneratorsLeft"));
        Assert.True(DoorLever.CanOpen);
        World.NoErrors();
    }

    [Fact]
    public void AFailedSkillCheckShowsTheGeneratorToTheMaster()
    {
        World.ToRoomGame();
        var generator = Object.FindObjectsOfType<Generator>()[0];
        Survivor().transform.position = generator.transform.position;
        // Progress is preset to 20, and the test waits up to 700 for the skill check window. A
        // one-frame click as soon as it appears must count as a miss: the generator's x-ray and
        // XRayCamera turn on, and after 2.1 s the x-ray is off again.
        generator.Progress = 20;
        World.Frames(2);
        Hold(KeyCode.Mouse0, 1);
        var window = Window.GetWindow<SkillCheckWindow>();
        World.Until(() => window.gameObject.activeSelf, 700);
        Hold(KeyCode.Mouse0, 1);
        var xRay = generator.GetComponent<XRayObject>();
        Assert.True(xRay.IsActivate);
        Assert.True(XRayCamera.Instance.camera.enabled);
        World.Seconds(2.1f);
        Assert.False(xRay.IsActivate);
        World.NoErrors();
    }

    [Fact]
    public void EscapeTheDoorStopsTheWayUntilTheLeverOpensItThenTheExitSetsFreeWinsAndTheResultsCountThePrize()
    {
        World.ToRoomGame();
        var survivor = Survivor();
        // The survivor starts 3 units past the door on +z and is turned by the mouse. Holding W
        // for 100 frames must leave z between start − 3 and start, so the closed door stops the
        // survivor, who stays Healthy.
        var start = World.Find<Door>().transform.position + new Vector3(0, 0, 3);
        survivor.transform.position = start;
        Input.Move(60, 0);
        World.Frames(1);
        Hold(KeyCode.W, 100);
        Assert.InRange(survivor.transform.position.z, start.z - 3, start.z);
        Assert.Equal(SurvivorState.Healthy, survivor.State);

        foreach (var generator in Object.FindObjectsOfType<Generator>()) generator.Progress = generator.FullProgress;
        var lever = World.Find<DoorLever>();
        survivor.transform.position = lever.transform.position;
        World.Frames(2);
        Hold(KeyCode.Mouse0, 1);
        // One click and 10.5 s at the lever open both animators. Prize and bank are captured right
        // after, so the results check counts from this point.
        World.Seconds(10.5f);
        Assert.True(lever.GetComponent<Animator>().GetBool("Open"));
        Assert.True(World.Find<Door>().GetComponent<Animator>().GetBool("Open"));
        var prize = CoinSystem.Prize;
        var bank = CoinSystem.Bank;

        World.Seconds(1);
        survivor.transform.position = start;
        // A yaw of 180 faces −z through the open door, and W is held until the state becomes Free,
        // with a limit of 100.
        survivor.transform.rotation = Quaternion.Euler(0, 180, 0);
        Input.SetKey(KeyCode.W, true);
        World.Until(() => survivor.State == SurvivorState.Free, 100);
        Input.SetKey(KeyCode.W, false);
        Assert.True(RoleController.Win);
        World.Until(() => World.Scene == "Final", 100);
        Assert.Equal("You escaped!", World.Text("Title"));
        // The results add CoinF(25, 10) to the captured prize. If the expected SS is 32.2, the
        // counter must show between 1 and 32 after one second and "33" after another 1.1 s; the
        // bank and the bank_ss pref must then hold the new total.
        var expected = prize + new CoinF(25, 10);
        World.Seconds(1);
        Assert.InRange(int.Parse(World.Text("SS")), 1, Mathf.CeilToInt(expected.SS) - 1);
        World.Seconds(1.1f);
        Assert.Equal(Mathf.CeilToInt(expected.SS).ToString(), World.Text("SS"));
        Assert.Equal("10", World.Text("SE"));
        Assert.Equal(bank + (Coin)expected, CoinSystem.Bank);
        Assert.Equal(CoinSystem.Bank.SS, PlayerPrefs.GetInt("bank_ss"));
        Assert.False(PhotonNetwork.inRoom);
        World.Click("Menu");
        World.Until(() => World.Scene == "Main", 100);
        World.NoErrors();
    }

    [Fact]
    public void HudShowsEachSurvivorsStateAndHpThePrizeAndTheSelectedPerks()
    {
        World.Start();
        World.Until(() => World.Scene == "Main");
        // 1000 coins pay for two slots with one upgrade each, which puts PerkA1 and PerkB1 in
        // buttons Perk1 and Perk2 and leaves no Perk3.
        var perks = GameAssets.Survivors[0].perks;
        CoinSystem.Bank = new Coin(1000);
        perks.UpgradeSlot();
        perks.Upgrade(0, true);
        perks.UpgradeSlot();
        perks.Upgrade(1, true);
        GameAssets.UserInfo.Person = GameAssets.Survivors[0];
        UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
        World.Until(() => World.Scene == "Game");
        World.Frames(3);
        var survivor = Survivor();
        var hud = World.Find<GameStatistics>();
        var state = World.Child<UnityEngine.UI.Image>(hud.gameObject, "Survivor1/State");
        Assert.Equal("Healthy", state.sprite.name);
        // Damage changes the state sprite from Healthy to Wounded. An HP of 40 must give a bar
        // fill of 0.4.
        survivor.Damage();
        Assert.Equal("Wounded", state.sprite.name);
        survivor.HP = 40;
        Assert.Equal(0.4f, World.Child<UnityEngine.UI.Image>(hud.gameObject, "Survivor1/Hp").fillAmount, 3);
        // AddPrize(12, 3) must appear as "SS 12 + SE 3" one frame later.
        CoinSystem.AddPrize(12, 3);
        World.Frames(1);
        Assert.Equal("SS 12 + SE 3", World.Text("Prize"));
        Assert.Same(perks.PerkA1.Current, World.Button("Perk1").GetComponent<PerkButton>().Perk);
        Assert.Same(perks.PerkB1.Current, World.Button("Perk2").GetComponent<PerkButton>().Perk);
        Assert.Null(World.Button("Perk3"));
        World.NoErrors();
    }

    [Fact]
    public void RunningLeavesFootprintsThatFadeAfterTheShadowTime()
    {
        World.ToGame();
        var survivor = Survivor();
        var footprints = survivor.GetComponent<FootprintController>();
        // Running for 40 frames must leave at least two footprints, each with a life in (0,
        // ShadowTime]. ShadowTime + 0.1 s later, none may remain.
        Input.SetKey(KeyCode.LeftShift, true);
        Hold(KeyCode.W, 40);
        Input.SetKey(KeyCode.LeftShift, false);
        var shown = Object.FindObjectsOfType<Footprint>();
        Assert.True(shown.Length >= 2);
        Assert.All(shown, f => Assert.True(f.timeToLife > 0 && f.timeToLife <= footprints.ShadowTime));
        World.Seconds(footprints.ShadowTime + 0.1f);
        Assert.Empty(Object.FindObjectsOfType<Footprint>());
        World.NoErrors();
    }

    [Fact]
    public void XRaySwitchesTheRenderersLayerMaterialAndOutlineAndTheXRayCamera()
    {
        World.ToGame();
        var generator = Object.FindObjectsOfType<Generator>()[0];
        var xRay = generator.GetComponent<XRayObject>();
        var renderer = generator.GetComponentInChildren<MeshRenderer>();
        // Activate moves the renderer to the x-ray layer with the outline material, turns on a red
        // outline and enables the camera. Deactivate restores layer 0 and the default material.
        xRay.Activate();
        Assert.Equal(Prefabs.XRayGeneratorLayer, renderer.gameObject.layer);
        Assert.Same(GameAssets.OutlineMaterial, renderer.material);
        Assert.True(renderer.GetComponent<OutlineTransparent>().enabled);
        Assert.Equal(Color.red, renderer.GetComponent<OutlineTransparent>().m_OutlineColor);
        Assert.True(XRayCamera.Instance.camera.enabled);
        xRay.Deactivate();
        Assert.Equal(0, renderer.gameObject.layer);
        Assert.Same(GameAssets.DefaultMaterial, renderer.material);
        Assert.False(renderer.GetComponent<OutlineTransparent>().enabled);
        Assert.False(XRayCamera.Instance.camera.enabled);

        xRay.Layer = xRay.Layer;
        // AllLayer must equal the bitwise OR of 1 shifted by each of the two x-ray layer indices.
        Assert.Equal((1 << Prefabs.XRayGeneratorLayer) | (1 << Prefabs.XRaySurvivorLayer), XRayObject.AllLayer.value);
        var other = Object.FindObjectsOfType<Generator>()[1].GetComponent<XRayObject>();
        // The camera stays on while any XRayObject is active: turning off the other generator
        // keeps it on, and turning off the last one disables it.
        xRay.Activate();
        other.Activate();
        other.Deactivate();
        Assert.True(XRayCamera.Instance.camera.enabled);
        xRay.Deactivate();
        Assert.False(XRayCamera.Instance.camera.enabled);

        // A second XRayCamera with SeeAll set must cull exactly AllLayer after one frame.
        var second = new GameObject("Second XRayCamera");
        second.AddComponent<Camera>();
        second.AddComponent<XRayCamera>().SeeAll = true;
        World.Frames(1);
        Assert.Equal(XRayObject.AllLayer.value, second.GetComponent<Camera>().cullingMask);
        World.NoErrors();
    }

    [Fact]
    public void TheThrowEventLaunchesAGrenadeThatExplodesAndIsDestroyed()
    {
        World.ToGame();
        // Setting Throw and waiting 0.35 s spawns a grenade. Two frames later it moves faster than
        // 3.9; after 2 s its Boom object is active and its mesh hidden; 2.1 s after that it is
        // gone.
        Survivor().animator.SetBool("Throw", true);
        World.Seconds(0.35f);
        var grenade = World.Find<Grenade>();
        Assert.NotNull(grenade);
        World.Frames(2);
        Assert.True(grenade.GetComponent<Rigidbody>().velocity.magnitude > 3.9f);
        World.Seconds(2);
        Assert.True(grenade.Boom.activeSelf);
        Assert.False(grenade.GetComponent<MeshRenderer>().enabled);
        World.Seconds(2.1f);
        Assert.Null(World.Find<Grenade>());
        World.NoErrors();
    }
}
