/*
 * Checks the level tree through the LevelCycle singleton: which levels are open at a first start,
 * what passing a story level or a challenge opens, and what the next start remembers. A restart
 * here is always Engine.Shutdown, then Restart, then Scenes.RegisterAll, before returning to the
 * main menu. Restart keeps HOME's files, so the state seen after it comes only from what the same
 * test saved.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules of the level tree: open and locked levels, passing, the next level, the level remembered.</summary>
public class LevelCycleTests : HostTest
{
    [Fact]
    public void PassingAStoryLevelOpensTheNextAndTheLastOneIsRemembered()
    {
        StartToMainMenu();
        LevelCycle cycle = LevelCycle.Instance;
        Assert.True(Level("Level01").IsOpen());
        Assert.False(Level("Level02").IsOpen());
        Assert.False(cycle.IsNextLevelOpen());

        EnterLevel("Level01");
        // EnterLevel has already marked Level01 as passed to skip its tutorial, so this call must
        // keep it Passed and open Level02.
        cycle.MarkCurrentLevelPassed();
        Assert.Equal(LevelParameters.LevelCompletionStates.Passed, Level("Level01").LevelCompletionState);
        Assert.True(cycle.IsNextLevelOpen());
        cycle.CurrentLevel = cycle.NextLevel();
        // Once Level02 is current it is the last story level, and NextLevel wraps back to Level01.
        Assert.True(cycle.IsLastLevel());
        Assert.Equal("Level01", cycle.NextLevel().name);

        cycle.ReturnToMainMenu();
        Program.RunUntil(() => Application.loadedLevelName == "MainMenu", 5);
        Engine.Shutdown();
        Restart();
        Scenes.RegisterAll();
        StartToMainMenu();
        Assert.Equal("Level02", LevelCycle.Instance.CurrentStoryLevel.name);
        Assert.Equal(LevelParameters.LevelCompletionStates.Passed, Level("Level01").LevelCompletionState);
        Assert.True(Level("Level02").IsOpen());
        Assert.True(Program.Press("StoryButton"));
        Program.RunUntil(() => Application.loadedLevelName == "PreLevel", 5);
        Assert.Equal("Level02", LevelCycle.Instance.CurrentLevel.name);

        Engine.Shutdown();
        Restart();
        Scenes.RegisterAll();
        StartToMainMenu();
        Assert.Equal("Level02", LevelCycle.Instance.CurrentLevel.name);
    }

    [Fact]
    public void PassingAChallengeOpensNoStoryLevel()
    {
        StartToMainMenu();
        LevelCycle cycle = LevelCycle.Instance;
        EnterLevel("Challenge01");
        Assert.True(cycle.ActiveLevelSession.IsChallenge);
        cycle.MarkCurrentLevelPassed();
        Assert.Equal(LevelParameters.LevelCompletionStates.Passed, Level("Challenge01").LevelCompletionState);
        Assert.Equal("Challenge02", cycle.NextLevel().name);
        Assert.False(Level("Challenge02").IsOpen());
        Assert.False(Level("Level02").IsOpen());
    }
}
