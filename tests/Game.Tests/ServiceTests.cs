/*
 * Tests the services around the game: settings, localization, statistics upload, downloaded tuning
 * data, audio, Steam, the FPS counter and the check dialog. Several tests restart within
 * themselves (Shutdown, Restart, RegisterAll) to see what the next start reads from HOME. Network
 * tests serve a temporary folder through a local GameServer and point Scenes' URLs at it.
 * Otherwise HostTest's URLs aim at a local port the tests expect to get no answer from.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Ionic.Zip;
using UnityEngine;
using Xunit;

/// <summary>Settings, texts, statistics, tuning data, sound, Steam, the FPS counter and the error dialog.</summary>
public class ServiceTests : HostTest
{
    /// <summary>
    /// Settings lines have the form "Type name = value".
    /// </summary>
    private static string Settings()
    {
        return File.ReadAllText(UserSettings.DataFile());
    }

    /// <summary>
    /// Places the mouse knobX to the right of screen point (512, 384), then presses the named
    /// slider.
    /// </summary>
    private static void PressSlider(string name, float knobX)
    {
        Input.mousePosition = new Vector3(512 + knobX, 384, 0);
        Assert.True(Program.Press(name));
    }

    [Fact]
    public void ChangedOptionsAreWrittenAndReadBackAtTheNextStart()
    {
        StartToMainMenu();
        Assert.True(Program.Press("FullscreenButton"));
        // A knob at -90 selects the fastest quality and one at 50 a music volume of 0.75. Every
        // change is written to the settings file at once.
        PressSlider("SliderGraphicsQuality", -90);
        PressSlider("SliderMusic", 50);
        Assert.True(Program.Press("SubtitlesButton"));
        Assert.True(Screen.fullScreen);
        Assert.Equal(QualityLevel.Fastest, QualitySettings.currentLevel);
        Assert.Equal("Quality Fastest", GameObject.Find("SliderGraphicsQuality/ValueText").GetComponent<SpriteText>().Text);
        Assert.Contains("Boolean fullScreen = True", Settings());
        Assert.Contains("Int32 visualQuality = 0", Settings());
        Assert.Contains("Single musicVolume = 0.75", Settings());
        Assert.Contains("Boolean subtitles = True", Settings());

        Engine.Shutdown();
        Restart();
        Scenes.RegisterAll();
        StartToMainMenu();
        Assert.True(Screen.fullScreen);
        Assert.Equal(QualityLevel.Fastest, QualitySettings.currentLevel);
        Assert.Equal(0.75f, AudioManager.Instance.MusicVolume);
        Assert.True(AudioManager.Instance.Subtitles);
    }

    [Fact]
    public void ASliderWithALongerLeftSideReachesItsTopValueAtItsRightEnd()
    {
        // The music slider's knob range is set to -150 to 50, so a press at 50 is its right end
        // and must give the full volume of 1.
        Engine.RegisterScene("MainMenu", () =>
        {
            Scenes.BuildMainMenu();
            VolumeSlider music = GameObject.Find("Options/SliderMusic").GetComponent<VolumeSlider>();
            Kit.Set(music, "knobLimitLeft", -150f);
            Kit.Set(music, "knobLimitRight", 50f);
        });
        StartToMainMenu();
        PressSlider("SliderMusic", 50);
        Assert.Equal(1f, AudioManager.Instance.MusicVolume);
    }

    [Fact]
    public void ASettingsLineOfTheWrongTypeIsSkipped()
    {
        Directory.CreateDirectory(UserSettings.ApplicationDataFolder());
        // The musicVolume line has the wrong type, so it is skipped and the volume stays 0.5. The
        // Single line still applies, and the unknown name does not stop the lines after it.
        File.WriteAllText(UserSettings.DataFile(), "Int32 musicVolume = 1\nSingle soundVolume = 0.25\nBoolean nosuchsetting = True\n");
        StartToMainMenu();
        Assert.Equal(0.5f, AudioManager.Instance.MusicVolume);
        Assert.Equal(0.25f, AudioManager.Instance.SoundVolume);
    }

    [Fact]
    public void TextsAreLocalizedAndTheLanguageToggleSwitchesToGerman()
    {
        StartToMainMenu();
        SpriteText text = GameObject.Find("HowToPlayPageText") ? null : Kit.Text(new GameObject("Probe"), "Text");
        Localizer.Instance.Resolve("encyclopedia_gorg_drone", ref text);
        Assert.Equal("Gorg Drone", text.Text);
        Assert.False(GameObject.Find("GermanOnlyNote"));

        Assert.True(Program.Press("LanguageButton"));
        Assert.Equal(Localizer.Language.German, Localizer.Instance.CurrentLanguage);
        // The toggle switches to German and stores it in the settings as language 1.
        Assert.Contains("Int32 language = 1", Settings());
        Localizer.Instance.Resolve("encyclopedia_gorg_drone", ref text);
        Assert.Equal("Gorg Drohne", text.Text);
        Localizer.Instance.Resolve("no_such_text", ref text);
        // A missing key resolves to "LOC_ERROR:" followed by the key.
        Assert.Equal("LOC_ERROR:no_such_text", text.Text);

        Assert.True(Program.Press("StoryButton"));
        Program.RunUntil(() => Application.loadedLevelName == "PreLevel", 5);
        Run(1);
        Assert.Equal("PreLevel", Application.loadedLevelName);
        Application.LoadLevel("MainMenu");
        Engine.Frame();
        // The GermanOnlyNote appears only once the main menu is loaded again with German active.
        Assert.True(GameObject.Find("GermanOnlyNote"));

        // A text's size factor is written with a point, and read so in a locale whose decimals take a comma.
        CultureInfo locale = CultureInfo.CurrentCulture;
        // de-DE uses a comma for decimals, yet the fontsize attribute "0.8" must still read as
        // 0.8.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            XmlDocument entry = new XmlDocument();
            entry.LoadXml("<german fontsize=\"0.8\">Gorg Drohne</german>");
            object translation = typeof(Localizer).GetMethod("GenerateTranslation", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Localizer.Instance, new object[] { entry.DocumentElement });
            Assert.Equal(0.8f, Kit.Get<float>(translation, "fontSizeFactor"));
        }
        finally { CultureInfo.CurrentCulture = locale; }
    }

    [Fact]
    public void StatisticsAreWrittenAndUploadedZippedAtTheNextStart()
    {
        string served = Path.Combine(home, "served");
        Directory.CreateDirectory(served);
        using (GameServer server = new GameServer(served))
        {
            Scenes.StatisticsUrl = server.Url + "statsreceive";
            StartToMainMenu();
            // The statistics file exists from the first start, and nothing is uploaded during that
            // start.
            Assert.True(File.Exists(StatisticsCollector.Instance.DataFile()));
            Assert.False(Directory.Exists(server.UploadFolder));
            EnterLevel("Level01");
            StatisticsCollector.Instance.MedalEarned(MedalManager.Medals.Engineer);
            StatisticsCollector.Instance.ScoringFinished();
            // An Engineer medal plus finished scoring in Level01 give a total of 5000.
            Assert.Equal(5000, StatisticsCollector.Instance.GetTotalScore());
            LevelCycle.Instance.ReturnToMainMenu();
            Program.RunUntil(() => Application.loadedLevelName == "MainMenu", 5);
            Engine.Shutdown();

            Restart();
            Scenes.RegisterAll();
            Scenes.StatisticsUrl = server.Url + "statsreceive";
            StartToMainMenu();
            // The next start uploads the saved statistics as a single zip file containing
            // statistics.xml, and the total of 5000 is still there.
            Program.RunUntil(() => Directory.Exists(server.UploadFolder), 5);
            Assert.Equal(5000, StatisticsCollector.Instance.GetTotalScore());
            using (ZipFile zip = ZipFile.Read(Directory.GetFiles(server.UploadFolder).Single()))
            using (StreamReader reader = new StreamReader(zip["statistics.xml"].OpenReader()))
            {
                string xml = reader.ReadToEnd();
                Assert.Contains("finished_normally=\"true\"", xml);
                Assert.Contains("level_name=\"Level1\"", xml);
            }
        }
    }

    [Fact]
    public void AnUnreachableStatisticsServerIsOnlyLogged()
    {
        StartToMainMenu();
        Engine.Shutdown();
        Restart();
        Scenes.RegisterAll();
        StartToMainMenu();
        // With no answer from the statistics server, the failure is only logged and the main menu
        // stays loaded.
        Program.RunUntil(() => UnityEngine.Debug.Messages.Any(m => m.StartsWith("[log] Submit failed")), 10);
        Assert.Contains(UnityEngine.Debug.Messages, m => m.StartsWith("[log] Submit failed"));
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    /// <summary>
    /// Serves tuning data in which the chain gun costs 77 and takes 0.75 of physical damage, after a
    /// repair station that the game does not load.
    /// </summary>
    private GameServer TuningServer(bool tampered)
    {
        // The data is written inside Engine.Build from freshly created prefabs. With tampered set,
        // one byte is flipped so the file fails its check. The caller must dispose the returned
        // server.
        string served = Path.Combine(home, "served");
        Directory.CreateDirectory(served);
        Engine.Build(() =>
        {
            Prefabs.Create();
            Kit.Set(Prefabs.Gun, "moneyToBuy", 77);
            Kit.Set(Prefabs.Gun, "physicalDamageFactor", 0.75f);
            // The data version 3 is what VersionManager reports once this data has been applied.
            PrefabDataManager writer = Kit.Add<PrefabDataManager>(Kit.Prefab("Writer"), "dataVersion", 3, "prefabs",
                new System.Collections.Generic.List<GameObject> { Prefabs.Repair.gameObject, Prefabs.Gun.gameObject });
            Kit.WriteTuningData(writer, Path.Combine(served, "PrefabData"));
        });
        if (tampered)
        {
            byte[] data = File.ReadAllBytes(Path.Combine(served, "PrefabData.dat"));
            data[40] ^= 0x5a;
            File.WriteAllBytes(Path.Combine(served, "PrefabData.dat"), data);
        }
        GameServer server = new GameServer(served);
        Scenes.DataUrl = server.Url + "PrefabData.dat";
        return server;
    }

    [Fact]
    public void DownloadedTuningDataIsAppliedToThePrefabsAndKeptForWhenTheServerIsDown()
    {
        using (TuningServer(false))
        {
            StartToMainMenu();
            Assert.Contains("Int32 moneyToBuy = 77", File.ReadAllText(Path.Combine(home, "served", "PrefabData.txt")));
            Assert.Equal(77, Prefabs.Gun.moneyToBuy);
            Assert.Equal(3, VersionManager.GetDataVersion());
        }
        Engine.Shutdown();
        Restart();
        Scenes.RegisterAll();
        StartToMainMenu();
        // With the server gone, the next start logs that it uses its local copy and still prices
        // the chain gun at 77.
        Assert.Contains(UnityEngine.Debug.Messages, m => m == "[log] Using local copy");
        Assert.Equal(77, Prefabs.Gun.moneyToBuy);
    }

    [Fact]
    public void TuningDataKeepsItsPointDecimalsInACommaLocaleAndSkipsAFieldTheGameLacks()
    {
        CultureInfo locale = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            using (TuningServer(false)) StartToMainMenu();
            // Even under de-DE, the written text keeps 0.75 with a point, and the prefab reads it
            // back as 0.75.
            Assert.Contains("Single physicalDamageFactor = 0.75", File.ReadAllText(Path.Combine(home, "served", "PrefabData.txt")));
            Assert.Equal(0.75f, Kit.Get<float>(Prefabs.Gun, "physicalDamageFactor"));
        }
        finally { CultureInfo.CurrentCulture = locale; }

        PrefabDataManager reader = Kit.Add<PrefabDataManager>(Kit.Prefab("Reader"), "prefabs", new System.Collections.Generic.List<GameObject> { Prefabs.Gun.gameObject });
        // The Damage block names a field the chain gun lacks. It is skipped, and the moneyToBuy
        // line after it still sets 55.
        typeof(PrefabDataManager).GetMethod("ReadString", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(reader,
            new object[] { "GameObject ChainGunLevel1:\n    Component WeaponSatellite:\n        Damage formerDamage:\n            Single physical = 5\n        Int32 moneyToBuy = 55\n" });
        Assert.Equal(55, Prefabs.Gun.moneyToBuy);
    }

    [Fact]
    public void TuningDataThatFailsItsHashIsNotApplied()
    {
        using (TuningServer(true))
        {
            StartToMainMenu();
            // The tampered data leaves the default price of 100 and a data version other than 3.
            Assert.Equal(100, Prefabs.Gun.moneyToBuy);
            Assert.NotEqual(3, VersionManager.GetDataVersion());
        }
    }

    [Fact]
    public void EffectsPlayOncePerTenthOfASecondAndTheMusicFollowsTheGame()
    {
        StartToMainMenu();
        AudioSource menuTheme = Kit.Get<AudioSource>(BackgroundMusic.Instance, "menuTheme");
        Assert.True(menuTheme.isPlaying);
        AudioSource effect = AudioEffects.Instance.guiButtonPlay;
        Assert.True(AudioManager.Instance.CheckTimeThreshold(effect));
        // The same effect passes the threshold once and is refused right after. It passes again
        // 0.15 s later, past a tenth of a second.
        Assert.False(AudioManager.Instance.CheckTimeThreshold(effect));
        Engine.Frame(0.15f);
        Assert.True(AudioManager.Instance.CheckTimeThreshold(effect));

        EnterLevel("Level01");
        Run(3);
        Assert.Equal("ingameNewWave(Clone)", Kit.Get<AudioSource>(BackgroundMusic.Instance, "currentMusic").name);
        // In the level, the new-wave music is current and the menu theme's volume is not rising.
        Assert.True(AudioManager.Instance.VolumeChangeSpeed(menuTheme) <= 0);
        EventManager.Send(new BossAttackEvent());
        // After a boss attack event, 125 one-second frames make the boss music current and
        // playing.
        for (int i = 0; i < 125; i++) Engine.Frame(1);
        AudioSource boss = Kit.Get<AudioSource>(BackgroundMusic.Instance, "ingameBoss");
        Assert.Equal(boss, Kit.Get<AudioSource>(BackgroundMusic.Instance, "currentMusic"));
        Assert.True(boss.isPlaying);

        AudioSource levelMusic = null;
        Engine.Build(() => levelMusic = Kit.Sound(new GameObject("LevelMusic"), "theme"));
        AudioManager.Instance.PlayMusic(levelMusic);
        Application.LoadLevel("MainMenu");
        Engine.Frame();
        Engine.Frame();
        // Music started in a level is dropped from MusicSources once another scene loads.
        Assert.DoesNotContain(levelMusic, AudioManager.Instance.MusicSources);
        Engine.Build(() => new GameObject("SecondAudioManager").AddComponent<AudioManager>());
        Engine.Frame();
        // A second AudioManager leaves only one alive after a frame.
        Assert.Single(Object.FindObjectsOfType(typeof(AudioManager)));
    }

    [Fact]
    public void SteamRefusesItsLicenceCheckSoEverySteamFeatureStaysOff()
    {
        StartToMainMenu();
        // With Steam off, its buttons are disabled or hidden and the ID shows 0. Achievements are
        // only logged, and progress still saves to its file.
        Assert.False(Steam.Instance.SteamEnabled);
        Assert.False(Steam.IsAvailable());
        Run(0.2f);
        Assert.False(GameObject.Find("Options/SteamButton").GetComponent<BoxCollider>().enabled);
        Assert.True(GameObject.Find("Options/SteamButton/control_text").GetComponent<SpriteText>().IsHidden());
        Assert.True(GameObject.Find("Options/LeaderboardButton/control_text").GetComponent<SpriteText>().IsHidden());
        Assert.EndsWith("ID:0", GameObject.Find("SteamIdText").GetComponent<SpriteText>().Text);
        EventManager.Send(new AchievementEvent("first_victory"));
        Assert.Contains("[log] Achievement: first_victory", UnityEngine.Debug.Messages);
        GameProgress.SetInt("LastStoryLevel", 1);
        Assert.True(File.Exists(GameProgress.DataFile()));
    }

    [Fact]
    public void TheFpsCounterTogglesWithF4AndOnlyTheFirstErrorShowsTheDialog()
    {
        StartToMainMenu();
        GUIText fps = GameObject.Find("FpsCounter").GetComponent<GUIText>();
        Assert.False(fps.enabled);
        // Releasing F4 toggles the counter on. Its text appears after more than half a second has
        // passed.
        Input.ReleaseKey(KeyCode.F4);
        Engine.Frame();
        Assert.True(fps.enabled);
        System.Threading.Thread.Sleep(600);
        Engine.Frame();
        Assert.StartsWith("Fps: ", fps.text);

        AssertUtility.Check(false, "first");
        // The first failed check sets ignoreErrors, so the second is only logged as an error and
        // no quit is requested.
        Assert.True((bool)typeof(AssertUtility).GetField("ignoreErrors", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null));
        AssertUtility.Check(false, "second");
        Assert.Contains("[error] second", UnityEngine.Debug.Messages);
        Assert.False(Engine.QuitRequested);
    }

    [System.Runtime.InteropServices.DllImport("libc")]
    private static extern int setenv(string name, string value, int overwrite);

    [Fact]
    public void CancelOnTheFirstFailedCheckEndsTheRun()
    {
        StartToMainMenu();
        // MESSAGEBOX_ANSWER is set through libc so the failed lookup's dialog answers Cancel. It
        // is reset to OK even if the lookup throws.
        setenv("MESSAGEBOX_ANSWER", "Cancel", 1);
        try { LevelCycle.Instance.FindLevelByName("Level99"); }
        finally { setenv("MESSAGEBOX_ANSWER", "OK", 1); }
        // The cancel takes effect at the next Program.Frame, which throws. Afterwards no frame
        // runs, LevelCycle is gone, and the time played is logged exactly once.
        Assert.Throws<System.OperationCanceledException>(() => Program.Frame());
        int frame = Time.frameCount;
        Engine.Frame();
        Engine.Shutdown();
        Assert.Equal(frame, Time.frameCount);
        Assert.False(GameObject.Find("LevelCycle"));
        Assert.Single(UnityEngine.Debug.Messages, m => m.StartsWith("[log] Time played"));
    }
}
