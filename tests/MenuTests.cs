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
        while (World.Scene == "Loading" && shown.Count < 20)
        {
            World.Frames(1);
            if (indicator) shown.Add(indicator.IndicatorText.text + "/" + indicator.IndicatorImage.fillAmount.ToString("0.00"));
        }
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
}
