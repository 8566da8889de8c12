/*
 * Drives the game through the host's World helpers: it places the local survivor at a generator,
 * feeds mouse input, advances frames and then checks the results. The tests cover which
 * activatable an activator targets, how finishing a repair raises Generator.OnActivate, how a
 * skill-check click changes progress, and who may heal themselves or take one more chance. Static
 * events and flags such as Generator.OnActivate and DoorLever.CanOpen are set directly, so the
 * tests restore the event and the mouse button in finally blocks.
 */
using System.Linq;
using System.Reflection;
using GameHost;
using UnityEngine;
using Xunit;

public class ActivationTests
{
    /// <summary>
    /// Switches to a game, takes the local user as a Survivor, moves it, and runs two frames so the
    /// game's per-frame code runs with the new position before the test reads anything.
    /// </summary>
    static Survivor SurvivorAt(Vector3 position)
    {
        World.ToGame();
        var survivor = (Survivor)User.Mine;
        survivor.transform.position = position;
        World.Frames(2);
        return survivor;
    }

    static Survivor SurvivorAtGenerator(out Generator generator)
    {
        // Moves to a fixed spot first, then onto the first generator found, with two more frames.
        var survivor = SurvivorAt(new Vector3(20, 0, 20));
        generator = Object.FindObjectsOfType<Generator>()[0];
        survivor.transform.position = generator.transform.position;
        World.Frames(2);
        return survivor;
    }

    [Fact]
    public void TargetIsTheReachableActivatableOfTheActivatorsTypeThatCanActivateWithTheHighestPriority()
    {
        Generator generator;
        var survivor = SurvivorAtGenerator(out generator);
        var lever = Object.FindObjectOfType<DoorLever>();
        // Putting the lever on the generator makes both reachable, so the asserts below show which
        // one wins.
        lever.transform.position = generator.transform.position;
        DoorLever.CanOpen = true;
        World.Frames(2);
        Assert.IsType<GeneratorRepairObject>(survivor.Activator.Target);

        // A full generator leaves repair out of the choice, so the lever becomes the target while
        // CanOpen is set.
        generator.Progress = generator.FullProgress;
        Assert.IsType<DoorLeverObject>(survivor.Activator.Target);

        DoorLever.CanOpen = false;
        Assert.Null(survivor.Activator.Target);

        // With progress back below full, a maniac at the same spot gets the break action rather
        // than repair.
        generator.Progress = 10;
        var maniac = World.Spawn<Maniac>("Prefabs/Butcher", generator.transform.position);
        World.Frames(2);
        Assert.IsType<GeneratorBreakObject>(maniac.Activator.Target);
        World.NoErrors();
    }

    [Fact]
    public void RepairToFullProgressRaisesGeneratorOnActivateAndEndsTheActivation()
    {
        Generator generator;
        var survivor = SurvivorAtGenerator(out generator);
        // Starts 0.1 short of full, so holding the button finishes the repair well inside the cap
        // of 100 frames.
        generator.Progress = generator.FullProgress - 0.1f;
        Generator activated = null;
        System.Action<Generator> onActivate = g => activated = g;
        Generator.OnActivate += onActivate;
        try
        {
            Input.SetKey(KeyCode.Mouse0, true);
            World.Until(() => activated != null, 100);
        }
        finally
        {
            // Unsubscribes from the static event and releases the button even when Until fails, so
            // later tests see neither.
            Generator.OnActivate -= onActivate;
            Input.SetKey(KeyCode.Mouse0, false);
        }
        Assert.Same(generator, activated);
        Assert.True(generator.light.enabled);
        Assert.False(survivor.Activator.IsActivating);
        World.NoErrors();
    }

    [Fact]
    public void AGeneratorRepairedByAnotherPlayerRaisesOnActivateOnce()
    {
        World.ToRoomGame();
        var generator = Object.FindObjectsOfType<Generator>()[0];
        int count = 0;
        System.Action<Generator> onActivate = g => count++;
        Generator.OnActivate += onActivate;
        try
        {
            // In a room the stub runs RPCs sent to All at once, so both calls finish before the
            // finally block. Activating and then adding full progress must still raise OnActivate
            // only once.
            generator.photonView.RPC("Activate", PhotonTargets.All);
            generator.photonView.RPC("AddProgressRPC", PhotonTargets.All, generator.FullProgress);
        }
        finally
        {
            Generator.OnActivate -= onActivate;
        }
        Assert.Equal(1, count);
        Assert.Equal(4, RoleController.NeedGeneratorCount);
        Assert.True(generator.light.enabled);
    }

    /// <summary>Repairs until the skill check opens, clicks at the given point of the sweep, and gives the
    /// progress change as a part of the progress before the click.</summary>
    static float SkillCheck(float progress, System.Func<float, float> clickAt)
    {
        Generator generator;
        SurvivorAtGenerator(out generator);
        generator.Progress = progress;
        // A one-frame click starts the repair. The skill check may take up to 700 frames to open.
        Input.SetKey(KeyCode.Mouse0, true);
        World.Frames(1);
        Input.SetKey(KeyCode.Mouse0, false);
        var window = Window.GetWindow<SkillCheckWindow>();
        World.Until(() => window.gameObject.activeSelf, 700);
        // Reads the window's private sweep position and zone start by reflection, then waits until
        // the sweep reaches clickAt(offset) before clicking.
        var field = typeof(SkillCheckWindow).GetField("percent", BindingFlags.Instance | BindingFlags.NonPublic);
        float offset = (float)typeof(SkillCheckWindow).GetField("offset", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window);
        World.Until(() => (float)field.GetValue(window) >= clickAt(offset), 200);
        float before = generator.Progress;
        Input.SetKey(KeyCode.Mouse0, true);
        World.Frames(1);
        Input.SetKey(KeyCode.Mouse0, false);
        Assert.False(window.gameObject.activeSelf);
        // The change relative to the progress before the click. For example, going from 20 to 21
        // gives 0.05.
        return (generator.Progress - before) / before;
    }

    [Fact]
    public void SkillCheckGoodAddsFivePercentNormalNothingFailTakesTenPercent()
    {
        // Just past the offset is the good zone (20 to 21), 0.1 past it is normal (unchanged), and
        // clicking at once fails (20 to 18). Each value is checked to two decimals.
        Assert.Equal(0.05f, SkillCheck(20, offset => offset + 0.01f), 2);
        Assert.Equal(0f, SkillCheck(20, offset => offset + 0.1f), 2);
        Assert.Equal(-0.1f, SkillCheck(20, offset => 0f), 2);
        World.NoErrors();
    }

    [Fact]
    public void SelfHealOnlyForTheWoundedSurvivorHimselfWithSelfCare()
    {
        var survivor = SurvivorAt(new Vector3(20, 0, 20));
        // Compares the survivor's own activator with that of a second survivor spawned away from
        // him.
        var healSelf = survivor.GetComponent<ActivatableManager>().GetActivable<HealSelfObject>();
        var own = survivor.Activator.activeActivator;
        var other = World.Spawn<Survivor>("Prefabs/Bouncer", new Vector3(30, 0, 30)).Activator.activeActivator;
        survivor.State = SurvivorState.Wounded;
        // Wounded but without the SelfCare flag, so self-heal is refused.
        Assert.False(healSelf.CanActivate(own));
        HealSelfObject.CanHealSelf = true;
        Assert.False(healSelf.CanActivate(other));
        survivor.State = SurvivorState.Healthy;
        Assert.False(healSelf.CanActivate(own));
    }

    [Fact]
    public void OneMoreChanceOnlyForTheHelplessSurvivorHimselfWhileHeHasIt()
    {
        var survivor = SurvivorAt(new Vector3(20, 0, 20));
        // Same pattern as the self-heal test, gated by the OneMoreChance flag and the Helpless
        // state.
        var chance = survivor.GetComponent<ActivatableManager>().GetActivable<OneMoreChanceObject>();
        var own = survivor.Activator.activeActivator;
        var other = World.Spawn<Survivor>("Prefabs/Bouncer", new Vector3(30, 0, 30)).Activator.activeActivator;
        survivor.State = SurvivorState.Helpless;
        Assert.False(chance.CanActivate(own));
        OneMoreChanceObject.OneMoreChance = true;
        Assert.False(chance.CanActivate(other));
        survivor.State = SurvivorState.Сreepy;
        Assert.False(chance.CanActivate(own));
    }
}
