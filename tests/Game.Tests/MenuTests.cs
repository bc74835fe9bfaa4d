/*
 * Drives the encyclopedia, the credits and the button list of the main menu, plus one level
 * feature, through simulated input. Program.Press clicks a named button, while Input calls set
 * keys, mouse and axes that the next Engine.Frame reads. Keys are pressed for a single frame and
 * released right away, so later frames do not see them held.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The encyclopedia, the credits and the menu helpers.</summary>
public class MenuTests : HostTest
{
    public MenuTests()
    {
        StartToMainMenu();
    }

    [Fact]
    public void TheEncyclopediaListsUnlockedCardsOpensOneAndClosesWithEscape()
    {
        Encyclopedia.UnlockCardSilently("GorgDrone");
        Encyclopedia.UnlockCardSilently("SolarGenerator");
        Assert.True(Program.Press("EncyclopediaButton"));
        Engine.Frame();
        UIScrollList list = GameObject.Find("EncyclopediaScroller/CardList").GetComponent<UIScrollList>();
        // The list shows SolarGenerator before GorgDrone, the reverse of the unlock order, and its
        // item text is in capitals.
        Assert.Equal(new[] { "SolarGenerator", "GorgDrone" }, Enumerable.Range(0, list.Count).Select(i => (string)list.GetItem(i).Data));
        Assert.Equal("GORG DRONE", list.GetItem(1).gameObject.GetComponentInChildren<SpriteText>().Text);
        Assert.Equal(2, GameObject.Find("EncyclopediaScroller/PageDots").transform.childCount);

        list.Select(1);
        Engine.Frame();
        GameObject card = GameObject.Find("EncyclopediaCard");
        Assert.Equal("Gorg Drone", card.transform.FindChild("CardBack/CardHeaderText").GetComponent<SpriteText>().Text);
        // A drone card shows its speed and weakness rows but not range.
        Assert.Equal(new[] { true, true, false }, new[] { "Speed", "Weakness", "Range" }.Select(row => card.transform.FindChild("CardBack/FactionStats/" + row).gameObject.active));
        Assert.Equal("About: Gorg Drone", card.transform.FindChild("CardBack/CardDescriptionText").GetComponent<SpriteText>().Text);
        Assert.Equal(0, card.GetComponentInChildren<GUITexture>().texture.width);
        // While a card is open its list item is hidden. Escape closes the card and brings the item
        // back, and the card is gone a second later.
        Assert.False(list.GetItem(1).gameObject.active);

        Input.PressKey(KeyCode.Escape);
        Engine.Frame();
        Input.ReleaseKey(KeyCode.Escape);
        Assert.True(list.GetItem(1).gameObject.active);
        Run(1);
        Assert.False(GameObject.Find("EncyclopediaCard"));
        // A second Escape, with no card open, closes the whole encyclopedia screen.
        Input.PressKey(KeyCode.Escape);
        Engine.Frame();
        Input.ReleaseKey(KeyCode.Escape);
        Engine.Frame();
        Assert.False(GameObject.Find("EncyclopediaScroller"));
        Assert.False(GameObject.Find("EncyclopediaScreen(Clone)"));
    }

    [Fact]
    public void AfterALevelTheSatellitesNewInTheNextLevelAreShownOnceAsCards()
    {
        EnterLevel("Level01");
        LevelCycle.Instance.GoToPostLevel(true);
        Program.RunUntil(() => Application.loadedLevelName == "PostLevel", 3);
        Run(0.2f);
        // After a won level the upgrade tutorial shows first. About three seconds later the solar
        // generator's card opens, and it stops being a new entry once shown.
        Assert.True(GameObject.Find("UpgradeTutorial").GetComponent<TutorialControls>().IsActive());
        Run(3);
        Assert.True(GameObject.Find("Encyclopedia"));
        Assert.Equal("Solar Generator", GameObject.Find("EncyclopediaCard/CardBack/CardHeaderText").GetComponent<SpriteText>().Text);
        Assert.False(Encyclopedia.IsNewEntry("SolarGenerator"));
        Program.ReadNewCards();
        Run(1);
        Assert.False(GameObject.Find("Encyclopedia"));
        Assert.False(Encyclopedia.IsNewEntry("ChainGunLevel1"));

        Application.LoadLevel("PostLevel");
        Run(5);
        // Loading PostLevel again opens no card, because the new cards were already read.
        Assert.False(GameObject.Find("Encyclopedia"));
    }

    [Fact]
    public void TheCreditsRollByThemselvesFollowADragAndWrapWithTheAchievement()
    {
        Assert.True(Program.Press("CreditsButton"));
        Transform roll = GameObject.Find("CreditsPanel/CreditsRoll(Clone)").transform;
        float start = roll.localPosition.y;
        Run(2);
        Assert.True(roll.localPosition.y > start + 15);

        // Frames of one second each are stepped until the gorg_buff achievement is logged, at most
        // 500 of them. The roll then sits below 1000, having wrapped.
        for (int i = 0; i < 500 && !UnityEngine.Debug.Messages.Contains("[log] Achievement: gorg_buff"); i++) Engine.Frame(1);
        Assert.Contains("[log] Achievement: gorg_buff", UnityEngine.Debug.Messages);
        Assert.True(roll.localPosition.y < 1000);

        Input.PressMouse(0);
        Engine.Frame();
        float held = roll.localPosition.y;
        Input.SetAxis("Mouse Y", -1);
        Engine.Frame();
        // Holding the mouse and moving it down drags the roll down, against its own upward motion.
        Assert.True(roll.localPosition.y < held);
        Input.ReleaseMouse(0);
        Engine.Frame();

        Assert.True(Program.Press("BackButton"));
        Assert.False(GameObject.Find("CreditsPanel"));
        Assert.True(GameObject.Find("MainPanel"));
        Assert.True(Program.Press("CreditsButton"));
        // Reopening the credits puts the roll back at its start, and credits_watched was logged
        // only once.
        Assert.Equal(start, GameObject.Find("CreditsPanel/CreditsRoll(Clone)").transform.localPosition.y, 3);
        Assert.Single(UnityEngine.Debug.Messages, m => m == "[log] Achievement: credits_watched");
    }

    [Fact]
    public void TheButtonListStacksVisibleButtonsInNameOrderWithTheUnlockColours()
    {
        Engine.Frame();
        string[] order = GameObject.Find("MenuButtons").GetComponentsInChildren<UIButton>().OrderByDescending(b => b.transform.localPosition.y).Select(b => b.name).ToArray();
        // The buttons stack top to bottom in name order. The locked arcade button is grey and
        // cannot be pressed.
        Assert.Equal(new[] { "ArcadeButton", "CreditsButton", "EncyclopediaButton", "StoryButton" }, order);
        Assert.Equal(48f, GameObject.Find("StoryButton/control_text").GetComponent<SpriteText>().characterSize);
        Assert.Equal(Color.gray, GameObject.Find("ArcadeButton/control_text").GetComponent<SpriteText>().color);
        Assert.False(Program.Press("ArcadeButton"));

        GameObject.Find("CreditsButton/control_text").GetComponent<SpriteText>().Hide(true);
        Engine.Frame();
        // Hiding the credits text takes that button out of the stack, and the story button lands
        // at -120.
        Assert.Equal(-120f, GameObject.Find("StoryButton").transform.localPosition.y);

        Input.mousePosition = MainGameLogic.FindGuiCamera().WorldToScreenPoint(GameObject.Find("StoryButton").transform.position);
        Engine.Frame();
        Assert.Equal(Color.yellow, GameObject.Find("StoryButton/control_text").GetComponent<SpriteText>().color);
    }

    [Fact]
    public void AnAsteroidThatLeavesTheViewIsRemoved()
    {
        EnterLevel("Level01");
        GameObject.Find("Timeline").SetActiveRecursively(false);
        // With the Timeline off, an asteroid flying at 40 towards negative z is still there after
        // 0.2 s and gone after two more, and the habitat keeps full health.
        Asteroid asteroid = Spawn<Asteroid>(Prefabs.Asteroid, new Vector3(5, 0, 0));
        asteroid.SetVelocity(new Vector3(0, 0, -40), 0);
        Run(0.2f);
        Assert.True(asteroid);
        Run(2);
        Assert.False(asteroid);
        Assert.True(MainGameLogic.FindGameLogic().GetHabitat().IsInMaxHealth());
    }
}
