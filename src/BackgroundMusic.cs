/*
 * Picks and crossfades the game's background music in response to game events. Awake clones each
 * assigned music prefab into a persistent object and subscribes to menu, movie, level, enemy-path
 * and boss events through EventManager. Each handler updates gameState and currentMusic and asks
 * AudioManager to play or fade sources. Temporary tracks (new wave, losing, winning, boss) arm a
 * real-time timer through SetTimer, and Update switches back to the boss or basic track once it
 * expires while still in a level. ChangeMusic does the actual crossfade and disarms that timer, so
 * callers set the timer after changing the track, and a coroutine started in Start fades out stray
 * music while in the menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BackgroundMusic : MonoBehaviour
{
    /// <summary>
    /// gameState starts as undefined, the enum's default, so the first menu or level event always
    /// counts as a change of state.
    /// </summary>
    private enum GameState
    {
        undefined,
        level,
        menu,
        movie
    }

	/// <summary>
	/// Crossfade length in seconds used by ChangeMusic, and also when StartMenuMusic fades out the
	/// old track.
	/// </summary>
	private const float MusicSwitchTime = 2.5f;

    /// <summary>
    /// These six fields hold prefabs set in the inspector until Awake replaces each with its own
    /// live clone; a missing prefab leaves the field null.
    /// </summary>
    public AudioSource menuTheme;
    public AudioSource ingameBasic;
    public AudioSource ingameBoss;
    public AudioSource ingameLosing;
    public AudioSource ingameNewWave;
    public AudioSource ingameWinning;

    /// <summary>
    /// The track last started or faded in. Null means nothing is meant to be playing, which makes
    /// the next LevelStart or menu event start music fresh instead of crossfading.
    /// </summary>
    private AudioSource currentMusic;

    private GameState gameState;

    /// <summary>
    /// musicTimerRunning and musicEndTime form the timer; musicEndTime is a
    /// Time.realtimeSinceStartup value, so the timer is not affected by Time.timeScale.
    /// </summary>
    private bool musicTimerRunning;
    private float musicEndTime;

    /// <summary>
    /// Set by BossAttack and cleared by LevelLaunch; it decides whether an expired timer returns to
    /// the boss track or the basic track.
    /// </summary>
    private bool bossMusicStarted = false;

    #region singleton

    private static BackgroundMusic instance = null;

    /// <summary>
    /// Reports an error when no live instance exists, but still returns that null or destroyed
    /// reference.
    /// </summary>
    public static BackgroundMusic Instance
    {
        get
        {
            if (!instance)
                AssertUtility.Error("BackgroundMusic instance is not valid. BackgroundMusic is probably missing from the scene.");

            return instance;
        }
    }

    #endregion


    /// <summary>
    /// Clones the prefab's whole GameObject and marks it DontDestroyOnLoad so the music keeps
    /// playing across scene loads. A missing prefab returns null, which ChangeMusic later ignores.
    /// </summary>
    private AudioSource InstantiateSource(AudioSource prefabSource)
    {
        if (prefabSource)
        {
            GameObject newObject = (GameObject)Instantiate(prefabSource.gameObject);
            DontDestroyOnLoad(newObject);
            return newObject.GetComponent<AudioSource>();
        }

        return null;
    }

    private void Awake()
    {
        // A second instance reports an error and does not replace Instance.
        if (instance != null)
            AssertUtility.Error("You can have only one ComputerInfo in the scene!");
        else
            instance = this;

        menuTheme = InstantiateSource(menuTheme);
        ingameBasic = InstantiateSource(ingameBasic);
        ingameBoss = InstantiateSource(ingameBoss);
        ingameLosing = InstantiateSource(ingameLosing);
        ingameNewWave = InstantiateSource(ingameNewWave);
        ingameWinning = InstantiateSource(ingameWinning);

        // Connect adds each handler to a static delegate kept per event type, so these handlers
        // run on every later Send of that event type.
        EventManager.Connect<MainMenuLaunchEvent>(MainMenuLaunch);
        EventManager.Connect<MainMenuStartEvent>(MainMenuStart);
        EventManager.Connect<PreLevelLaunchEvent>(PreLevelLaunch);
        EventManager.Connect<MovieLaunchEvent>(MovieLaunch);
        EventManager.Connect<LevelLaunchEvent>(LevelLaunch);
        EventManager.Connect<LevelStartEvent>(LevelStart);
        EventManager.Connect<NewEnemyPathEvent>(NewEnemyPath);
        EventManager.Connect<BossAttackEvent>(BossAttack);
    }

    private void Start()
    {
        StartCoroutine(VerifyMenuMusic());
    }

    /// <summary>
    /// MainMenuStart, MainMenuLaunch and PreLevelLaunch act the same. Only the first of them after
    /// leaving the menu state starts menu music, so repeated menu events do not restart or re-fade
    /// it.
    /// </summary>
    void MainMenuStart(MainMenuStartEvent data)
    {
        if (gameState != GameState.menu)
        {
            gameState = GameState.menu;
            StartMenuMusic();
        }
    }

    void MainMenuLaunch(MainMenuLaunchEvent data)
    {
        if (gameState != GameState.menu)
        {
            gameState = GameState.menu;
            StartMenuMusic();
        }
    }

    void PreLevelLaunch(PreLevelLaunchEvent data)
    {
        if (gameState != GameState.menu)
        {
            gameState = GameState.menu;
            StartMenuMusic();
        }
    }

    /// <summary>
    /// Cuts the current track with a short 0.1 s fade and clears currentMusic, so a later menu or
    /// level event starts its music fresh.
    /// </summary>
    void MovieLaunch(MovieLaunchEvent data)
    {
        gameState = GameState.movie;

        AudioManager.Instance.FadeOutMusic(currentMusic, 0.1f);
        currentMusic = null;
    }

    /// <summary>
    /// With nothing playing, the menu theme starts at once. With another track playing, that track
    /// fades out over MusicSwitchTime and StartMenuMusicCoroutine starts the theme later. If the
    /// theme is already current, nothing happens.
    /// </summary>
    void StartMenuMusic()
    {
        if (currentMusic == null)
        {
            AudioManager.Instance.PlayMusic(menuTheme);
            currentMusic = menuTheme;
        }
        else if (currentMusic != menuTheme)
        {
			AudioManager.Instance.FadeOutMusic(currentMusic, MusicSwitchTime);
            // The 3.5 s delay is longer than the 2.5 s fade-out above, and the theme then fades in
            // over 7 s.
            StartCoroutine(StartMenuMusicCoroutine(3.5f,7.0f));
        }
    }
    
    /// <summary>
    /// Waits delay seconds of real time and leaves early if gameState changes. It starts the theme
    /// only if still in the menu and the theme has not become current meanwhile, so a quick switch
    /// to a level or movie cancels it.
    /// </summary>
    IEnumerator StartMenuMusicCoroutine(float delay, float fadeInTime)
    {
        float startTime = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup - startTime < delay && gameState == GameState.menu)
        {
            yield return 0;
        }

        if (gameState == GameState.menu && currentMusic != menuTheme)
        {
            if (fadeInTime > 0.0f)
                AudioManager.Instance.PlayMusicWithFadeIn(menuTheme, fadeInTime);
            else
                AudioManager.Instance.PlayMusic(menuTheme);

            currentMusic = menuTheme;
        }
    }

    /// <summary>
    /// Resets boss mode on every launch. Only when entering the level state from another state is
    /// the current track cut with a 0.1 s fade, which leaves currentMusic null for LevelStart.
    /// </summary>
    void LevelLaunch(LevelLaunchEvent data)
    {
        bossMusicStarted = false;

        if (gameState != GameState.level)
        {
            gameState = GameState.level;

            if (currentMusic != null)
            {
                AudioManager.Instance.FadeOutMusic(currentMusic, 0.1f);
                currentMusic = null;
            }
        }
    }

    /// <summary>
    /// After LevelLaunch has cleared currentMusic, the basic track fades in slowly over 7 s.
    /// Otherwise, for example when a level starts again while already in the level state, it
    /// crossfades through ChangeMusic.
    /// </summary>
    void LevelStart(LevelStartEvent data)
    {
        if (currentMusic == null)
        {
            AudioManager.Instance.PlayMusicWithFadeIn(ingameBasic, 7.0f);
            currentMusic = ingameBasic;
        }
        else
        {
            ChangeMusic(ingameBasic);
        }
    }

    /// <summary>
    /// Only reacts while the basic or new-wave track is current, so it never interrupts boss,
    /// losing or winning music. Each new path restarts the 15 s window: a path at t = 100 s sets
    /// the end to 115 s, and a second path at 110 s pushes it to 125 s.
    /// </summary>
    void NewEnemyPath(NewEnemyPathEvent data)
    {
        if (currentMusic == ingameBasic || currentMusic == ingameNewWave)
        {
            ChangeMusic(ingameNewWave);
            SetTimer(15.0f);
        }
    }

    /// <summary>
    /// Switches to boss music whatever is playing. When the 120 s timer expires, bossMusicStarted
    /// makes Update pick ingameBoss again, which only fades the same track back in through
    /// ChangeMusic.
    /// </summary>
    void BossAttack(BossAttackEvent data)
    {
        bossMusicStarted = true;
        ChangeMusic(ingameBoss);
        SetTimer(120.0f);
    }

    /// <summary>
    /// Boss music is never interrupted. Otherwise the losing track is started if needed, and each
    /// call extends it for another 10 s.
    /// </summary>
    public void HabitatDamaged()
    {
        if (currentMusic != ingameBoss)
        {
            if (currentMusic != ingameLosing)
                ChangeMusic(ingameLosing);

            SetTimer(10.0f);
        }
    }

    /// <summary>
    /// Switches to the winning track only from the basic track, and repeated calls while winning
    /// extend it for another 15 s; other tracks are left as they are.
    /// </summary>
    public void PlayerWinning()
    {
        if (currentMusic == ingameBasic || currentMusic == ingameWinning)
        {
			if (currentMusic != ingameWinning)
                ChangeMusic(ingameWinning);

            SetTimer(15.0f);
        }

    }

    /// <summary>
    /// Must be called after ChangeMusic, because ChangeMusic disarms the timer.
    /// </summary>
    private void SetTimer(float time)
    {
        musicTimerRunning = true;
        musicEndTime = Time.realtimeSinceStartup + time;
    }

    /// <summary>
    /// When the timer expires in a level, ChangeMusic disarms it, so the switch back happens once.
    /// Leaving the level state disarms the timer without switching.
    /// </summary>
    private void Update()
    {
        if (musicTimerRunning)
        {
            if (gameState == GameState.level)
            {
                if (Time.realtimeSinceStartup > musicEndTime)
                {
                    if (bossMusicStarted == true)
                    {
                        ChangeMusic(ingameBoss);
                    }
                    else
                    {
                        ChangeMusic(ingameBasic);
                    }
                }
            }
            else
            {
                musicTimerRunning = false;
            }
        }

        // In development builds, F1 to F5 force the five in-game tracks in ChangeMusic(int) order.
        // F6 fades out the current track, F7 and F8 play the level-end fanfare with true and
        // false, and F9 logs each music source and whether it is playing.
        if (Debug.isDebugBuild) // Some oneliners for testing
        {
            if (Input.GetKeyDown(KeyCode.F1))
                ChangeMusic(0);
            if (Input.GetKeyDown(KeyCode.F2))
                ChangeMusic(1);
            if (Input.GetKeyDown(KeyCode.F3))
                ChangeMusic(2);
            if (Input.GetKeyDown(KeyCode.F4))
                ChangeMusic(3);
            if (Input.GetKeyDown(KeyCode.F5))
                ChangeMusic(4);

            if (Input.GetKeyDown(KeyCode.F6))
                AudioManager.Instance.FadeOutMusic(currentMusic, 0.2f);

            if (Input.GetKeyDown(KeyCode.F7))
                AudioManager.Instance.PlayLevelEndFanfare(true);
            if (Input.GetKeyDown(KeyCode.F8))
                AudioManager.Instance.PlayLevelEndFanfare(false);

            if (Input.GetKeyDown(KeyCode.F9))
            {
                foreach (var source in AudioManager.Instance.MusicSources)
                {
                    Debug.Log("AudioSource: " + source.gameObject.name + " " + source.isPlaying);
                }
            }
        }
    }

    /// <summary>
    /// Once per loop while in the menu, fades out over 1 s any music source other than the menu
    /// theme that still has volume and whose reported volume change speed is not negative. The loop
    /// has no exit and runs as long as the coroutine does.
    /// </summary>
    IEnumerator VerifyMenuMusic()
    {
        while (true)
        {
            // If more than one music is playing during menu,
            // then fade others out.
            if (gameState == GameState.menu)
            {
                List<AudioSource> musicSources = AudioManager.Instance.MusicSources;
                foreach (AudioSource source in musicSources)
                {
                    if (source != menuTheme && source.volume > 0.0f && AudioManager.Instance.VolumeChangeSpeed(source) >= 0.0f)
                    {
                        Debug.LogWarning("Extra music detected: " + source.name);
                        AudioManager.Instance.FadeOutMusic(source, 1.0f);
                    }
                }
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// Index order used by the debug keys: 0 basic, 1 boss, 2 losing, 3 new wave, 4 winning; any
    /// other index does nothing.
    /// </summary>
    private void ChangeMusic(int index)
    {
        switch (index)
        {
            case 0: ChangeMusic(ingameBasic); break;
            case 1: ChangeMusic(ingameBoss); break;
            case 2: ChangeMusic(ingameLosing); break;
            case 3: ChangeMusic(ingameNewWave); break;
            case 4: ChangeMusic(ingameWinning); break;
        }
    }

    /// <summary>
    /// A null source is ignored and leaves the timer as it was.
    /// </summary>
    private void ChangeMusic(AudioSource newMusic)
    {
        if (!newMusic)
            return;
        
        Debug.Log("ChangeMusic: " + newMusic.gameObject.name);

        // A new track takes over the old one's playback position in samples. If the old track is
        // at sample 441000, the new one is set to 441000 too; with nothing current it is set to 0.
        if (newMusic != currentMusic)
        {
			int time = 0;
			if (currentMusic != null)
			{
				time = currentMusic.timeSamples;
				AudioManager.Instance.FadeOutMusic(currentMusic, MusicSwitchTime);
			}
			
            AudioManager.Instance.PlayMusicWithFadeIn(newMusic, MusicSwitchTime);
			newMusic.timeSamples = time;
            currentMusic = newMusic;
        }
        else
        {
            // Asking for the current track again brings it back up. A source still playing is
            // faded in, and a stopped one is restarted with a fade-in.
            if (newMusic.isPlaying)
                AudioManager.Instance.FadeInMusic(newMusic, MusicSwitchTime);
            else
                AudioManager.Instance.PlayMusicWithFadeIn(newMusic, MusicSwitchTime);
        }

        // Each change that gets past the null check disarms the timer, whichever branch ran.
        musicTimerRunning = false;
        musicEndTime = 0.0f;
    }
}
