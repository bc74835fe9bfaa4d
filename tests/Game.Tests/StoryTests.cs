/*
 * Drives the game through the host test harness to check the scene flow from start-up to the main
 * menu, a full story level and the return to selection, the challenge list, difficulty effects and
 * cutscene playback. Each test instance hooks Record onto Engine.Frames in its constructor, so the
 * scenes list gathers each newly loaded scene name as frames run, and tests compare that list with
 * the expected order. Most tests start with StartToMainMenu, then press buttons by object name,
 * step frames or run until a scene name matches, and finally assert on scene, level progress and
 * object state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The start, the story from the menu through a level and back, challenges, difficulty, medals and cutscenes.</summary>
public class StoryTests : HostTest
{
    /// <summary>
    /// Scene names in the order they were entered, with no consecutive repeats, filled by Record.
    /// </summary>
    private readonly List<string> scenes = new List<string>();

    public StoryTests()
    {
        // Record is added here and never removed, so it runs on every Engine.Frames event for the
        // whole life of this test instance.
        Engine.Frames += Record;
    }

    private void Record()
    {
        // A name is added only when it differs from the last entry, so many frames in one scene
        // count once. LastOrDefault gives null on an empty list, so the first scene is always
        // added; frames in Splash, Splash, Intro give [Splash, Intro].
        if (scenes.LastOrDefault() != Application.loadedLevelName) scenes.Add(Application.loadedLevelName);
    }

    [Fact]
    public void TheStartTimesOutThroughTheIntroMovieToTheMainMenu()
    {
        StartToMainMenu();
        // An exact sequence, so an extra, missing or repeated scene fails the test.
        Assert.Equal(new[] { "Splash", "Intro", "CutSceneIntro", "MainMenu" }, scenes);
        Assert.True(LevelCycle.IsValid());
        // Unity's bool conversion of a GameObject is false when Find returns null, so this checks
        // that the waiting screen is gone.
        Assert.False(GameObject.Find("WaitingScreen"));
        AssertNoErrors();
    }

    [Fact]
    public void AKeyInTheIntroGoesStraightToTheMainMenuBehindTheWaitingScreen()
    {
        Application.LoadLevel(Scenes.First);
        Program.RunUntil(() => Application.loadedLevelName == "Intro", 5);
        Input.PressMouse(0);
        Engine.Frame();
        Input.ReleaseMouse(0);
        Program.RunUntil(() => Application.loadedLevelName == "MainMenu", 5);
        Assert.DoesNotContain("CutSceneIntro", scenes);
        Assert.False(GameObject.Find("WaitingScreen"));
    }

    [Fact]
    public void APlayedLevelIsPassedWithItsMedalsAndTheNextLevelOpens()
    {
        StartToMainMenu();
        Assert.True(Program.Press("StoryButton"));
        Program.RunUntil(() => Application.loadedLevelName == "PreLevel", 5);
        Program.ChooseAndLaunch("ListButtonChainGun(Clone)", "ListButtonGeneratorSolar(Clone)", "ListButtonResearchStation1(Clone)");
        // The scene is named Level1 while its parameters are looked up as Level01 below.
        Assert.Equal("Level1", Application.loadedLevelName);
        Program.PlayLevel("ListButtonChainGun(Clone)", "orbit1/slot0", "ListButtonGeneratorSolar(Clone)", "orbit1/slot1", "ListButtonResearchStation1(Clone)", "orbit2/slot0");

        LevelParameters level = Level("Level01");
        Assert.Equal("PostLevel", Application.loadedLevelName);
        Assert.True(LevelCycle.Instance.ActiveLevelSession.Victory);
        Assert.Equal(LevelParameters.LevelCompletionStates.Passed, level.LevelCompletionState);
        // The Scientist medal is recorded for Moderate only, not for Hard.
        Assert.True(level.HasMedal(DifficultyManager.DifficultyLevel.Moderate, MedalManager.Medals.Scientist));
        Assert.False(level.HasMedal(DifficultyManager.DifficultyLevel.Hard, MedalManager.Medals.Scientist));
        Assert.Equal(1, GameProgress.GetInt(LevelSession.UpgradePointKey));
        Assert.True(GameObject.Find("VictoryBanner(Clone)"));
        Assert.False(GameObject.Find("GameOverText"));
        Assert.False(GameObject.Find("ChallengeVictory"));

        Assert.True(Program.Press("Button"));
        Program.RunUntil(() => Application.loadedLevelName == "PreLevel", 5);
        Assert.Equal("Level02", LevelCycle.Instance.CurrentLevel.name);
        Assert.True(LevelCycle.Instance.CurrentLevel.IsOpen());
        AssertNoErrors();
    }

    [Fact]
    public void OpenChallengesAreListedAndPlayedLockedOnesAreNot()
    {
        StartToMainMenu();
        // The unlock happens after the menu is built, so the menu is reloaded and given two frames
        // to rebuild its challenge list.
        Level("Challenge01").Unlock();
        Application.LoadLevel("MainMenu");
        Engine.Frame();
        Engine.Frame();

        GameObject group1 = GameObject.Find("Group1/ChallengeList");
        // The open challenge is listed first and the locked one after it.
        Assert.Equal(new[] { "LevelListItem(Clone)", "LockedLevelListItem(Clone)" }, group1.transform.Cast<Transform>().Select(t => t.name));
        UIScrollList list = group1.GetComponent<UIScrollList>();
        Assert.Equal("2", ((UIButton)list.GetItem(1)).spriteText.Text);

        ((UIButton)list.GetItem(1)).Press();
        Engine.Frame();
        Assert.Equal("MainMenu", Application.loadedLevelName);
        ((UIButton)list.GetItem(0)).Press();
        Program.RunUntil(() => Application.loadedLevelName == "PreLevel", 5);
        Assert.Equal("Challenge01", LevelCycle.Instance.CurrentLevel.name);
    }

    [Fact]
    public void TheChosenDifficultySetsTheDamageFactors()
    {
        StartToMainMenu();
        Assert.True(Program.Press("Easy"));
        Assert.Equal(DifficultyManager.DifficultyLevel.Easy, LevelCycle.Instance.Difficulty.ActiveDifficulty);
        // The Hard label is drawn black once Easy has been chosen.
        Assert.Equal(Color.black, GameObject.Find("Hard/control_text").GetComponent<SpriteText>().color);

        EnterLevel("Level01");
        Habitat habitat = MainGameLogic.FindGameLogic().GetHabitat();
        habitat.ApplyTypedDamage(Prefabs.Damage(10, 0));
        // Under Easy, Damage(10, 0) leaves the habitat at exactly 193, compared to three decimal
        // places.
        Assert.Equal(193f, habitat.Health, 3);
        GameObject.Find("Timeline/Wormhole/Wave1").GetComponent<Wavelet>().CustomSpawn(Prefabs.Drone, 0);
        // One frame lets the spawned drone appear with the Alien tag before it is looked up.
        Engine.Frame();
        Alien alien = GameObject.FindGameObjectsWithTag("Alien")[0].GetComponent<Alien>();
        alien.ApplyTypedDamage(Prefabs.Damage(0, 5));
        // Under Easy, Damage(0, 5) leaves the drone at 10.
        Assert.Equal(10f, alien.Health, 3);
    }

    [Fact]
    public void ALevelWithACutscenePlaysItWithSubtitlesAndGoesOn()
    {
        StartToMainMenu();
        UserSettings.Subtitles = true;
        Level("Level02").Unlock();
        LevelCycle.Instance.CurrentLevel = Level("Level02");
        LevelCycle.Instance.LaunchLevel();
        Program.RunUntil(() => Application.loadedLevelName == "CutscenePlayer", 5);
        int launches = 0;
        // The counter is connected after the first launch, so it counts only the launch out of the
        // cutscene; exactly one is expected.
        EventManager.Connect<LevelLaunchEvent>(launch => launches++);
        MovieSubtitler subtitler = GameObject.Find("Subtitles").GetComponent<MovieSubtitler>();
        Input.PressMouse(0);
        Engine.Frame();
        Input.ReleaseMouse(0);
        // The subtitler's subtitleScreens field is read directly and must hold two screens with
        // subtitles on.
        Assert.Equal(2, Kit.Get<System.Array>(subtitler, "subtitleScreens").Length);
        Program.RunUntil(() => Application.loadedLevelName == "Level2", 5);
        Assert.Equal("Level2", Application.loadedLevelName);
        Assert.Equal(1, launches);

        // A missing movie goes straight on to the level; a click meanwhile skips nothing.
        Application.LoadLevel("MainMenu");
        Engine.Frame();
        // cutsceneIn is set to a name with no movie behind it.
        Kit.Set(Level("Level02"), "cutsceneIn", "Missing");
        LevelCycle.Instance.LaunchLevel();
        Program.RunUntil(() => Application.loadedLevelName == "CutscenePlayer", 5);
        Input.PressMouse(0);
        Engine.Frame();
        Input.ReleaseMouse(0);
        Program.RunUntil(() => Application.loadedLevelName == "Level2", 5);
        Assert.Equal("Level2", Application.loadedLevelName);
        AssertNoErrors();
    }
}
