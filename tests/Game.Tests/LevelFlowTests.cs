/*
 * Plays levels of the example host through to what the player sees: defeat, a money target, the
 * HUD, pause and speed, replay, skip and exit, and the camera. The constructor puts every test in
 * the main menu, and each test then launches a level with EnterLevel. Time passes only through
 * Run, RunUntil and Engine.Frame, so each value is read after a fixed span of game time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Losing a level, the HUD, the in-game menu and the camera.</summary>
public class LevelFlowTests : HostTest
{
    public LevelFlowTests()
    {
        StartToMainMenu();
    }

    [Fact]
    public void ALevelIsLostWhenTheHabitatFallsAndTheGameOverFollows()
    {
        // Level02 is locked at a fresh start, so it must be unlocked before it can be launched.
        Level("Level02").Unlock();
        EnterLevel("Level02");
        Program.WatchLevel();
        Assert.Equal("PostLevel", Application.loadedLevelName);
        Assert.False(Session.Victory);
        Assert.False(Session.SessionActive);
        // A lost level stays OpenNotPassed and earns no Survivor medal.
        Assert.Equal(LevelParameters.LevelCompletionStates.OpenNotPassed, Level("Level02").LevelCompletionState);
        Assert.True(GameObject.Find("GameOverBanner(Clone)"));
        Assert.True(Kit.Get<AudioSource>(AudioManager.Instance, "defeatFanfare").isPlaying);
        Program.ReadNewCards();
        // Once the new cards are read, the defeat screen has no ContinueButton, and RetryButton
        // returns to PreLevel with the same level.
        Assert.False(GameObject.Find("ContinueButton"));
        Assert.False(Level("Level02").HasMedal(DifficultyManager.DifficultyLevel.Easy, MedalManager.Medals.Survivor));

        Assert.True(Program.Press("RetryButton"));
        Program.RunUntil(() => Application.loadedLevelName == "PreLevel", 5);
        Assert.Equal("Level02", LevelCycle.Instance.CurrentLevel.name);
    }

    [Fact]
    public void MoneyTargetHoldsTheWinUntilItIsReached()
    {
        EnterLevel("Challenge01");
        // With every alien destroyed and the Timeline off, only the money target can end the
        // level, so ten seconds of play must leave Challenge1 loaded.
        foreach (GameObject alien in GameObject.FindGameObjectsWithTag("Alien")) Object.Destroy(alien);
        GameObject.Find("Timeline").SetActiveRecursively(false);
        Run(10);
        Assert.Equal("Challenge1", Application.loadedLevelName);
        Session.ChangeMoney(100);
        Program.RunUntil(() => Application.loadedLevelName == "PostLevel", 3);
        Assert.True(Session.Victory);
    }

    [Fact]
    public void TheHudShowsMoneyWavesAndTheEnemies()
    {
        EnterLevel("Level01");
        Session.ChangeMoney(42);
        Run(0.5f);
        // The text reads 342 after 42 is added, so the level starts with 300.
        Assert.Equal("342", GameObject.Find("MoneyText").GetComponent<SpriteText>().Text);
        GameObject counter = GameObject.Find("WaveCounter");
        // Only sprites named with Unity's "(Clone)" suffix are compared, as rounded x positions.
        Assert.Equal(new[] { -88f, -64f, -15f, 94f }, counter.GetComponentsInChildren<PackedSprite>().Where(s => s.name.EndsWith("(Clone)")).Select(s => Mathf.Round(s.transform.localPosition.x)));
        Run(2.5f);
        float shown = counter.transform.FindChild("Meter").GetComponent<PackedSprite>().truncateRight;
        Assert.Equal(MainGameLogic.FindGameLogic().CurrentWaveProgress(), shown, 1);
        // The glow spans 200 units starting at -100, so at a meter value of 0.5 it sits at 0.
        Assert.Equal(-100 + 200 * shown, counter.transform.FindChild("Glow").localPosition.x, 3);

        UIScrollList list = GameObject.Find("SurveillanceScroller").GetComponent<UIScrollList>();
        Assert.Equal(3, list.Count);
        // Selecting the third of the three list items shows its name in the info header and
        // scrolls the list to its end, position 1.
        list.Select(2);
        Assert.Equal("Gorg Saucer", GameObject.Find("InfoHeader").GetComponent<SpriteText>().Text);
        Assert.Equal(1f, list.ScrollPosition);
    }

    [Fact]
    public void PauseFastForwardAndHowToPlay()
    {
        EnterLevel("Level01");
        // A pause sets the time scale to 0; fast forward sets it to 4, and a second press sets it
        // back to 1.
        Assert.True(Program.Press("PauseButton"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(GameTime.Paused);
        Assert.True(Program.Press("ResumeButton"));
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Program.Press("FastForwardButton"));
        Assert.Equal(4f, Time.timeScale);
        Assert.Equal("Fast", GameObject.Find("FastForwardButton").GetComponent<UIStateToggleBtn>().StateName);
        Assert.True(Program.Press("FastForwardButton"));
        Assert.Equal(1f, Time.timeScale);

        // A pause during a tutorial note: what the note stopped moves again once both are over.
        PackedSprite flash = null;
        Engine.Build(() => flash = new GameObject("Flash").AddComponent<PackedSprite>());
        flash.PlayAnim(0);
        GameTime.TutorialPause(true);
        Assert.True(Program.Press("PauseButton"));
        Assert.True(Program.Press("ResumeButton"));
        // The resume does not restart the sprite while the tutorial pause still holds; only ending
        // the tutorial pause restarts it.
        Assert.False(flash.IsAnimating());
        GameTime.TutorialPause(false);
        Assert.True(flash.IsAnimating());

        Assert.True(Program.Press("HowToPlayButton"));
        UIPanelManager panels = GameObject.Find("HowToPlayPanels").GetComponent<UIPanelManager>();
        // The how-to-play pages are panels 21 to 24: going back from page one wraps to 24, and
        // Back returns to panel 0.
        Assert.Equal(21, panels.CurrentPanel.index);
        Assert.Equal("HOW TO PLAY PAGE 1/4", GameObject.Find("HowToPlayPageText").GetComponent<SpriteText>().Text);
        Assert.True(Program.Press("PreviousPageButton"));
        Assert.Equal(24, panels.CurrentPanel.index);
        Assert.True(Program.Press("BackButton"));
        Assert.Equal(0, panels.CurrentPanel.index);
        Assert.True(Program.Press("HowToPlayButton"));
        Assert.Equal(21, panels.CurrentPanel.index);
        Assert.True(GameObject.Find("BackButton").GetComponent<HowToPlayControls>().controlsShown);
        Transform controls = GameObject.Find("HowToPlayControlGraphics").transform;
        Run(0.5f);
        float shown = controls.localPosition.y;
        Assert.True(Program.Press("BackButton"));
        Run(0.5f);
        // Back slides the controls graphic down by 520 within half a second.
        Assert.Equal(shown - 520, controls.localPosition.y, 3);
    }

    [Fact]
    public void ReplaySkipAndExitLeaveTheLevel()
    {
        EnterLevel("Level01");
        Run(3);
        Assert.True(Program.Press("ReplayButton"));
        // Replay reloads the same scene, which a small timeSinceLevelLoad reveals, and no aliens
        // remain afterwards.
        Program.RunUntil(() => Time.timeSinceLevelLoad < 0.5f, 2);
        Assert.Equal("Level1", Application.loadedLevelName);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Alien"));

        Assert.True(Program.Press("SkipButton"));
        Program.RunUntil(() => Application.loadedLevelName == "PreLevel", 3);
        Assert.Equal("Level02", LevelCycle.Instance.CurrentLevel.name);

        EnterLevel("Level01");
        Assert.True(Program.Press("ExitButton"));
        Program.RunUntil(() => Application.loadedLevelName == "MainMenu", 3);
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void TheCameraSwitchesToTheTopViewZoomsAndBillboardsFaceIt()
    {
        EnterLevel("Level01");
        Run(2);
        Vector3 sky = GameObject.Find("SkyboxCamera").transform.forward;
        Assert.True(sky.x > 0.01f, "skybox facing " + sky);
        Camera camera = MainGameLogic.FindMainCamera();
        Vector3 start = camera.transform.position;
        // The first press moves the camera over the centre (z from beyond 10 to near 0), looking
        // almost straight down.
        Assert.True(Program.Press("TopViewButton"));
        Run(3);
        Assert.True(Mathf.Abs(camera.transform.position.z) < 2 && Mathf.Abs(start.z) > 10, "camera at " + camera.transform.position);
        Assert.True(Vector3.Dot(camera.transform.forward, Vector3.up) < -0.95f);

        Assert.True(Program.Press("TopViewButton"));
        Run(3);
        float height = camera.transform.position.y;
        Input.mousePosition = camera.WorldToScreenPoint(new Vector3(4, 0, 0));
        Input.SetAxis("Mouse ScrollWheel", 1);
        Run(3);
        // Scrolling with the mouse over (4, 0, 0) must lower the camera by more than 5 within
        // three seconds.
        Assert.True(camera.transform.position.y < height - 5, "camera at " + camera.transform.position + " from " + height);

        Billboard billboard = null;
        Engine.Build(() => billboard = new GameObject("Sign").AddComponent<Billboard>());
        Engine.Build(() => Kit.Add<ScreenPlacement>(new GameObject("Corner"), "viewPortCoordinates", new Vector2(1, 1)));
        Engine.Frame();
        Assert.True(Vector3.Dot(billboard.transform.forward, camera.transform.forward) < -0.99f);
        Vector3 corner = GameObject.Find("Corner").transform.position;
        // After one frame the new billboard faces the camera, and a ScreenPlacement at viewport
        // (1, 1) sits at a rounded (512, 384).
        Assert.Equal(new Vector3(512, 384, 0), new Vector3(Mathf.Round(corner.x), Mathf.Round(corner.y), 0));
    }
}
