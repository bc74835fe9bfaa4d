using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The pre-level selection with its tutorial, the arcade, and the tutorial level.</summary>
public class TutorialTests : HostTest
{
    /// <summary>A click once the note has finished sliding in, which closes it.</summary>
    private static void CloseNote()
    {
        Run(1.2f);
        Program.Click(Vector3.zero);
    }

    [Fact]
    public void J5_TheSelectionTutorialWalksItsStepsAndTheChoiceGoesIntoTheLevel()
    {
        StartToMainMenu();
        GameProgress.SetInt(LevelSession.UpgradePointKey, 1);
        Program.Press("StoryButton");
        Program.RunUntil(() => Application.loadedLevelName == "PreLevel", 5);
        Engine.Frame();
        Assert.False(Program.Press("LaunchLevelButton"));
        Assert.Equal("Tutorial Step 1/4", GameObject.Find("SelectionTutorial/ProgressText").GetComponent<SpriteText>().Text);

        SatelliteSelector selector = GameObject.Find("SatelliteSelector").GetComponent<SatelliteSelector>();
        Program.Press("ListButtonChainGun(Clone)");
        Program.Press("ListButtonGeneratorSolar(Clone)");
        Program.Press("ListButtonResearchStation1(Clone)");
        Assert.Equal(new[] { "ResearchStationLevel1", "SolarGenerator", "ChainGunLevel1" }, LevelCycle.Instance.SelectedSatellites.Select(s => s.name));
        Engine.Frame();
        Assert.Equal("Tutorial Step 2/4", GameObject.Find("SelectionTutorial/ProgressText").GetComponent<SpriteText>().Text);
        CloseNote();
        Run(0.2f);
        Assert.Equal(1, selector.AvailableUpgrades);
        Program.Press("ListButtonChainGun(Clone)");
        Assert.Equal(0, selector.AvailableUpgrades);
        Assert.Equal(2, Prefabs.Gun.MaxRankForThisSatellite);
        Run(0.2f);
        CloseNote();
        Run(0.2f);
        Assert.True(GameObject.Find("LaunchLevelButton").GetComponent<BoxCollider>().enabled);

        Program.Press("ListButtonGeneratorSolar(Clone)");
        Assert.Equal(new[] { "ResearchStationLevel1", "ChainGunLevel1" }, LevelCycle.Instance.SelectedSatellites.Select(s => s.name));
        Assert.True(Program.Press("LaunchLevelButton"));
        Program.RunUntil(() => GameObject.Find("SatelliteScroller(Clone)"), 5);
        Assert.Equal(new[] { "ListButtonResearchStation1(Clone)", "ListButtonChainGun(Clone)" },
            GameObject.Find("SatelliteScroller(Clone)").transform.Cast<Transform>().Select(t => t.name));
    }

    [Fact]
    public void J15_TheArcadePlansWavesOnItsPathsPaysRewardsAndKeepsTheScore()
    {
        StartToMainMenu();
        foreach (string seen in new[] { "GorgDrone", "GorgSaucer", "SundroidKamikazoid", "ChainGunLevel1", "SolarGenerator" })
            Encyclopedia.UnlockCardSilently(seen);
        GameProgress.SetBool(ArcadeLogic.tutorialKey, true);
        Assert.False(Program.Press("ArcadeButton"));
        Level("Level01").LevelCompletionState = LevelParameters.LevelCompletionStates.Passed;
        Application.LoadLevel("MainMenu");
        Engine.Frame();
        Assert.True(Program.Press("ArcadeButton"));
        Program.RunUntil(() => Application.loadedLevelName == "Arcade", 5);
        Program.RunUntil(() => GameObject.Find("SatelliteScroller(Clone)"), 5);
        Assert.Equal(new[] { "ChainGunLevel1", "SolarGenerator" }, LevelCycle.Instance.CurrentLevel.AvailableSatellites.Select(s => s.name));
        Assert.Equal(LevelSession.GameMode.Arcade, Session.CurrentGameMode);
        Program.Build("ListButtonChainGun(Clone)", "orbit1/slot0");
        Program.RunUntil(() => Session.ArcadeWaveCount >= 3, 120);
        Assert.True(Session.ArcadeWaveCount >= 3);
        Assert.True(GameObject.Find("Timeline").GetComponentsInChildren<Wavelet>().All(w => w.navigationPath.name.StartsWith("Path")));
        Assert.StartsWith("Arcade Score ", GameObject.Find("ScoreText").GetComponent<SpriteText>().Text);
        Assert.False(GameObject.Find("WaveCounter"));

        Program.WatchLevel();
        Assert.Equal("PostLevel", Application.loadedLevelName);
        Assert.False(Session.Victory);
        int score = StatisticsCollector.Instance.GetLevelStatistics().score;
        Assert.True(score > 0);
        Assert.Equal(score, StatisticsCollector.Instance.GetArcadeScore());
        Assert.False(GameObject.Find("ContinueButton"));
    }

    [Fact]
    public void J18_TheTutorialLevelGuidesTheFirstBuildsAndCanBeSkipped()
    {
        StartToMainMenu();
        LevelCycle.Instance.CurrentLevel = Level("Level01");
        Application.LoadLevel("Tutorial");
        Program.RunUntil(() => GameObject.Find("GeneralInfo(Clone)"), 3);
        Assert.Equal("Tutorial Step 1/12", GameObject.Find("TutorialLauncher/ProgressText").GetComponent<SpriteText>().Text);
        Assert.True(GameTime.TutorialPaused);
        Assert.False(GameObject.Find("Timeline/Wormhole").GetComponent<Wormhole>().enabled);
        Assert.False(GameObject.Find("ListButtonChainGun(Clone)").GetComponent<BoxCollider>().enabled);
        CloseNote();
        Program.RunUntil(() => GameObject.Find("GeneratorBuildInfo(Clone)"), 3);
        CloseNote();

        Assert.False(Program.Press("ListButtonChainGun(Clone)"));
        Program.Build("ListButtonGeneratorSolar(Clone)", "orbit1/slot1");
        Program.RunUntil(() => GameObject.Find("GeneratorBuiltMoney(Clone)"), 3);
        Assert.Equal("Tutorial Step 3/12", GameObject.Find("TutorialLauncher/ProgressText").GetComponent<SpriteText>().Text);
        CloseNote();
        Program.RunUntil(() => GameObject.Find("ResearchBuildInfo(Clone)"), 10);
        Assert.True(Session.Money >= 75);
        Assert.True(GameObject.Find("ListButtonResearchStation1(Clone)").GetComponent<BoxCollider>().enabled);

        Input.mousePosition = new Vector3(512 + 400, 384 + 300, 0);
        Input.PressMouse(0);
        Engine.Frame();
        Input.ReleaseMouse(0);
        Run(0.5f);
        Assert.False(GameObject.Find("TutorialLauncher"));
        Assert.False(GameTime.TutorialPaused);
        Assert.True(GameObject.Find("Timeline/Wormhole").GetComponent<Wormhole>().enabled);
        Assert.True(GameObject.Find("ListButtonChainGun(Clone)").GetComponent<BoxCollider>().enabled);
    }
}
