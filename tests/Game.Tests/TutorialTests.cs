/*
 * Plays the tutorial paths through the host harness: the selection tutorial in PreLevel and how
 * its choices carry into the launched level, the arcade mode from being locked to game over, and
 * the twelve-step tutorial of Level01. Tests set progress values directly, then press buttons by
 * name and run time or frames until a scene or object appears. Timing matters: notes are closed
 * only after CloseNote's wait, and the last test hooks a step recorder onto Engine.Frames only for
 * the length of the tutorial run.
 */
using System.Collections.Generic;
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
    public void TheSelectionTutorialWalksItsStepsAndTheChoiceGoesIntoTheLevel()
    {
        StartToMainMenu();
        GameProgress.SetInt(LevelSession.UpgradePointKey, 1);
        Program.Press("StoryButton");
        Program.RunUntil(() => Application.loadedLevelName == "PreLevel", 5);
        Engine.Frame();
        // Launching is refused while the tutorial is on its first step.
        Assert.False(Program.Press("LaunchLevelButton"));
        Assert.Equal("Tutorial Step 1/4", GameObject.Find("SelectionTutorial/ProgressText").GetComponent<SpriteText>().Text);
        Run(1.2f);
        Assert.Equal(0f, ((TutorialNote)Object.FindObjectOfType(typeof(TutorialNote))).transform.localPosition.magnitude, 2);

        SatelliteSelector selector = GameObject.Find("SatelliteSelector").GetComponent<SatelliteSelector>();
        Program.Press("ListButtonChainGun(Clone)");
        Program.Press("ListButtonGeneratorSolar(Clone)");
        Program.Press("ListButtonResearchStation1(Clone)");
        // The selection lists satellites in the reverse order of the presses: gun, solar, station
        // give station, solar, gun.
        Assert.Equal(new[] { "ResearchStationLevel1", "SolarGenerator", "ChainGunLevel1" }, LevelCycle.Instance.SelectedSatellites.Select(s => s.name));
        Engine.Frame();
        Assert.Equal("Tutorial Step 2/4", GameObject.Find("SelectionTutorial/ProgressText").GetComponent<SpriteText>().Text);
        CloseNote();
        Run(0.2f);
        Assert.Equal(1, selector.AvailableUpgrades);
        // A second press on the chain gun spends the point, and AvailableUpgrades drops from 1 to
        // 0.
        Program.Press("ListButtonChainGun(Clone)");
        Assert.Equal(0, selector.AvailableUpgrades);
        Assert.Equal(2, Prefabs.Gun.MaxRankForThisSatellite);
        Run(0.2f);
        CloseNote();
        Run(0.2f);
        // The launch button's collider is enabled only once the tutorial notes are closed.
        Assert.True(GameObject.Find("LaunchLevelButton").GetComponent<BoxCollider>().enabled);

        // Pressing the solar generator again removes it, leaving the station and the gun in their
        // order.
        Program.Press("ListButtonGeneratorSolar(Clone)");
        Assert.Equal(new[] { "ResearchStationLevel1", "ChainGunLevel1" }, LevelCycle.Instance.SelectedSatellites.Select(s => s.name));
        Assert.True(Program.Press("LaunchLevelButton"));
        Program.RunUntil(() => GameObject.Find("SatelliteScroller(Clone)"), 5);
        // The in-level scroller holds only the two chosen satellites, in selection order.
        Assert.Equal(new[] { "ListButtonResearchStation1(Clone)", "ListButtonChainGun(Clone)" },
            GameObject.Find("SatelliteScroller(Clone)").transform.Cast<Transform>().Select(t => t.name));
    }

    [Fact]
    public void TheArcadePlansWavesOnItsPathsPaysRewardsAndKeepsTheScore()
    {
        StartToMainMenu();
        foreach (string seen in new[] { "GorgDrone", "GorgSaucer", "SundroidKamikazoid", "ChainGunLevel1", "SolarGenerator" })
            Encyclopedia.UnlockCardSilently(seen);
        GameProgress.SetBool(ArcadeLogic.tutorialKey, true);
        // The arcade button refuses before Level01 is passed; it is marked Passed and the menu
        // reloaded before the next press.
        Assert.False(Program.Press("ArcadeButton"));
        Program.Press("StoryButton");
        Program.RunUntil(() => Application.loadedLevelName == "PreLevel", 5);
        Program.Press("ListButtonChainGun(Clone)");
        Level("Level01").LevelCompletionState = LevelParameters.LevelCompletionStates.Passed;
        Application.LoadLevel("MainMenu");
        Engine.Frame();
        Assert.True(Program.Press("ArcadeButton"));
        Program.RunUntil(() => Application.loadedLevelName == "Arcade", 5);
        Program.RunUntil(() => GameObject.Find("SatelliteScroller(Clone)"), 5);
        // The arcade offers exactly the chain gun and the solar generator, and the scroller shows
        // their buttons in that order.
        Assert.Equal(new[] { "ChainGunLevel1", "SolarGenerator" }, LevelCycle.Instance.CurrentLevel.AvailableSatellites.Select(s => s.name));
        Assert.Equal(new[] { "ListButtonChainGun(Clone)", "ListButtonGeneratorSolar(Clone)" },
            GameObject.Find("SatelliteScroller(Clone)").transform.Cast<Transform>().Select(t => t.name));
        Assert.Equal(LevelSession.GameMode.Arcade, Session.CurrentGameMode);
        Program.Build("ListButtonChainGun(Clone)", "orbit1/slot0");
        // Up to 120 is allowed for three arcade waves to start.
        Program.RunUntil(() => Session.ArcadeWaveCount >= 3, 120);
        Assert.True(Session.ArcadeWaveCount >= 3);
        // Every wavelet on the timeline follows a navigation path whose name starts with "Path".
        Assert.True(GameObject.Find("Timeline").GetComponentsInChildren<Wavelet>().All(w => w.navigationPath.name.StartsWith("Path")));
        Assert.StartsWith("Arcade Score ", GameObject.Find("ScoreText").GetComponent<SpriteText>().Text);
        Assert.False(GameObject.Find("WaveCounter"));

        Program.WatchLevel();
        Assert.Equal("PostLevel", Application.loadedLevelName);
        Assert.False(Session.Victory);
        int score = StatisticsCollector.Instance.GetLevelStatistics().score;
        // The arcade ends in defeat with a positive score equal to the stored arcade score, and no
        // continue button is shown.
        Assert.True(score > 0);
        Assert.Equal(score, StatisticsCollector.Instance.GetArcadeScore());
        Assert.False(GameObject.Find("ContinueButton"));
    }

    [Fact]
    public void TheFirstLevelHoldsTheTutorialAndAPlayerWalksAllItsStepsFromTheStoryButton()
    {
        StartToMainMenu();
        List<string> steps = new List<string>();
        float healthAtStep11 = 0;
        System.Action record = () =>
        {
            GameObject progress = GameObject.Find("TutorialLauncher/ProgressText");
            string text = progress ? progress.GetComponent<SpriteText>().Text : "";
            if (text == "" || steps.LastOrDefault() == text) return;
            steps.Add(text);
            // Because repeats return early, this reads the satellite's health only once, on the
            // first frame showing step 11.
            if (text.EndsWith("11/12")) healthAtStep11 = GameObject.Find("Environment/Orbits/orbit2/slot0").GetComponentInChildren<Satellite>().Health;
        };
        Engine.Frames += record;
        // The finally removes the recorder even when the tutorial run fails, so no later frame
        // writes into steps.
        try { Program.PlayTutorial(); }
        finally { Engine.Frames -= record; }

        // Steps must appear exactly as 1/12 through 12/12 in order, with none skipped or repeated.
        Assert.Equal(Enumerable.Range(1, 12).Select(i => "Tutorial Step " + i + "/12"), steps);
        Assert.Equal(100f, healthAtStep11);
        Assert.Equal(LevelParameters.LevelCompletionStates.Passed, Level("Level01").LevelCompletionState);
        Assert.Equal("PreLevel", Application.loadedLevelName);
        AssertNoErrors();
    }
}
