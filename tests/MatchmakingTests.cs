/*
 * Drives the menu-to-match flow through the GameHost World harness. Each test reaches matchmaking
 * by pressing Play on the person screen, then steps frames and checks the window text, the
 * PhotonLoader and the Photon connection. The first test samples the UI once per frame and keeps
 * only changes, so its record shows the order of distinct messages, not how long each one lasted.
 */
using System.Collections.Generic;
using GameHost;
using UnityEngine;
using Xunit;

public class MatchmakingTests
{
    /// <summary>
    /// Opens the person screen and presses Play, so the returned ClientWindow is the one Play just
    /// showed.
    /// </summary>
    static ClientWindow ToMatchmaking()
    {
        World.ToPersonScreen();
        World.Click("Play");
        return Window.GetWindow<ClientWindow>();
    }

    [Fact]
    public void ClientConnectsFindsTheMatchCountsDownFromFiveAndLoadsTheGameForAll()
    {
        var window = ToMatchmaking();
        var shown = new List<string>();
        var fills = new HashSet<float>();
        var loading = new HashSet<bool>();
        // The loop ends when the scene leaves Main; the 400 cap limits only how many distinct
        // lines are gathered.
        while (World.Scene == "Main" && shown.Count < 400)
        {
            World.Frames(1);
            // IsLoading is sampled only while Percent is strictly between 0 and 1, so a set
            // holding just true means the loader reported loading on every partial-progress frame
            // seen.
            if (World.Find<PhotonLoader>() && PhotonLoader.Percent > 0 && PhotonLoader.Percent < 1)
                loading.Add(World.Find<PhotonLoader>().IsLoading);
            if (window)
            {
                fills.Add(window.loading.fillAmount);
                // The tick text is appended only while its object is active, which yields lines
                // such as "The match will begin in 5".
                string line = window.InfoText.text + (window.TickText.gameObject.activeSelf ? " " + window.TickText.text : "");
                // A line is stored only when it differs from the previous one, so each message
                // appears once per run of identical frames.
                if (shown.Count == 0 || shown[shown.Count - 1] != line) shown.Add(line);
            }
        }
        Assert.Equal(new[] { "Connecting to Server", "Finding match", "The match will begin in 5", "The match will begin in 4",
            "The match will begin in 3", "The match will begin in 2", "The match will begin in 1" }, shown.GetRange(0, 7));
        // Two or more distinct fill values show that the progress bar moved.
        Assert.True(fills.Count > 1);
        Assert.Equal(new[] { true }, loading);
        Assert.True(Client.StartTick);
        World.Until(() => World.Scene == "Game");
        World.Until(() => User.Mine != null && World.Find<PhotonLoader>() == null, 100);
        Assert.True(PhotonNetwork.inRoom);
        Assert.IsType<Survivor>(User.Mine);
        World.NoErrors();
    }

    [Fact]
    public void PhotonLoaderLoadsASceneByItsBuildIndex()
    {
        World.ToMain();
        PhotonLoader.LoadLevelPhotonAll(3);
        World.Until(() => World.Scene == "Final", 100);
        World.NoErrors();
    }

    [Fact]
    public void BreakLeavesMatchmakingAndReopensThePersonScreen()
    {
        var window = ToMatchmaking();
        // Break is pressed only after StartTick is set, so leaving is tested during the countdown.
        World.Until(() => Client.StartTick, 10);
        World.Click("Break");
        World.Frames(2);
        Assert.False(PhotonNetwork.connected);
        Assert.False(Client.StartTick);
        Assert.False(window.gameObject.activeSelf);
        Assert.True(Window.GetWindow<PersonWindow>().gameObject.activeSelf);
        // Six seconds later the scene must still be Main, so the countdown that was broken off
        // does not go on to load Game.
        World.Seconds(6);
        Assert.Equal("Main", World.Scene);
        World.NoErrors();
    }
}
