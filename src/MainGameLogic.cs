using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a level: starts the level session, keeps the wave timeline, watches the win conditions and
/// the waves, and ends the level with a win or a loss. Lives on the "GameLogic" object that
/// IngameLevel instantiates.
/// </summary>
public class MainGameLogic : MonoBehaviour
{
	/// <summary>
	/// When a wavelet starts spawning, as a fraction of the wave timeline, and what it sends.
	/// </summary>
	public class WaveletSpawnTime
	{
		public GameObject alienPrefab;
		public float time;
	}

	private List<LevelWinCondition> winConditions = new List<LevelWinCondition>();
	private float waveEndTime = 0;
	private float levelStartTime = 0;
	private bool levelEnded = false;

	public static MainGameLogic FindGameLogic()
	{
		GameObject gameLogic = GameObject.Find("GameLogic");
		return gameLogic ? gameLogic.GetComponent<MainGameLogic>() : null;
	}

	public static Camera FindMainCamera()
	{
		return Camera.main;
	}

	/** The camera of the GUI, on the "GuiCamera" object as ScreenPlacement finds it. */
	public static Camera FindGuiCamera()
	{
		GameObject guiCamera = GameObject.Find("GuiCamera");
		return guiCamera ? guiCamera.camera : null;
	}

	public IngameLevel GetIngameLevel()
	{
		GameObject level = GameObject.Find("Level");
		return level ? level.GetComponent<IngameLevel>() : null;
	}

	public Habitat GetHabitat()
	{
		GameObject[] habitats = GameObject.FindGameObjectsWithTag("Habitat");
		return habitats.Length > 0 ? habitats[0].GetComponent<Habitat>() : null;
	}

	public Vector3 GetHabitatPosition()
	{
		Habitat habitat = GetHabitat();
		return habitat ? habitat.transform.position : Vector3.zero;
	}

	public void AddWinCondition(LevelWinCondition condition)
	{
		winConditions.Add(condition);
	}

	/** The distinct alien prefabs that the level's wavelets send. */
	public Alien[] FindEnemies()
	{
		List<Alien> enemies = new List<Alien>();
		foreach (Wavelet wavelet in Wavelets())
		{
			Alien alien = wavelet.alienPrefab ? wavelet.alienPrefab.GetComponent<Alien>() : null;
			if (alien && !enemies.Contains(alien))
				enemies.Add(alien);
		}
		return enemies.ToArray();
	}

	/** Start of each wavelet that sends aliens, as a fraction of the wave timeline, earliest first. */
	public WaveletSpawnTime[] CalculateWaveTimes()
	{
		List<WaveletSpawnTime> times = new List<WaveletSpawnTime>();
		foreach (Wavelet wavelet in Wavelets())
		{
			if (wavelet.NumberOfAliensToSpawn <= 0)
				continue;

			WaveletSpawnTime spawnTime = new WaveletSpawnTime();
			spawnTime.alienPrefab = wavelet.alienPrefab;
			spawnTime.time = waveEndTime > 0 ? Mathf.Clamp(wavelet.StartTime() / waveEndTime, 0.0f, 1.0f) : 0.0f;
			times.Add(spawnTime);
		}
		times.Sort(delegate (WaveletSpawnTime a, WaveletSpawnTime b) { return a.time.CompareTo(b.time); });
		return times.ToArray();
	}

	/** How far the wave timeline has run, 0 at the level start and 1 at the last spawn. */
	public float CurrentWaveProgress()
	{
		if (waveEndTime <= 0)
			return 1.0f;
		return Mathf.Clamp((Time.timeSinceLevelLoad - levelStartTime) / waveEndTime, 0.0f, 1.0f);
	}

	/** Pushes the end of the waves back, e.g. while a tutorial step holds the game. */
	public void IncreaseWaveDuration(float seconds)
	{
		waveEndTime += seconds;
	}

	public void SetCustomWaveEndTime(float endTime)
	{
		waveEndTime = endTime;
	}

	private Wavelet[] Wavelets()
	{
		GameObject timeline = GameObject.Find("Timeline");
		return timeline ? timeline.GetComponentsInChildren<Wavelet>() : new Wavelet[0];
	}

	/** The wave timeline is known once the level's objects are there, before any Start. */
	private void Awake()
	{
		foreach (Wavelet wavelet in Wavelets())
			waveEndTime = Mathf.Max(waveEndTime, wavelet.LastSpawnTime());
	}

	private void Start()
	{
		LevelParameters level = LevelCycle.Instance.CurrentLevel;
		LevelSession.GameMode mode = LevelSession.GameMode.Story;
		if (level.IsArcade())
			mode = LevelSession.GameMode.Arcade;
		else if (level.IsChallenge())
			mode = LevelSession.GameMode.Challenge;

		LevelCycle.Instance.ActiveLevelSession.NewSession(mode);
		foreach (string entry in level.EncyclopediaEntriesSilentOpen)
			Encyclopedia.UnlockCardSilently(entry);
		StatisticsCollector.Instance.LevelStarted();

		levelStartTime = Time.timeSinceLevelLoad;

		EventManager.Send(new InGameStartEvent());
	}

	/** The waves are over once their time has run, every wavelet has spawned and no alien is left. */
	private bool WavesOver()
	{
		if (Time.timeSinceLevelLoad - levelStartTime < waveEndTime)
			return false;
		foreach (Wavelet wavelet in Wavelets())
		{
			if (!wavelet.Finished())
				return false;
		}
		return GameObject.FindGameObjectsWithTag("Alien").Length == 0;
	}

	private void Update()
	{
		if (levelEnded || !WavesOver())
			return;

		foreach (LevelWinCondition condition in winConditions)
		{
			if (!condition.LevelCompleted())
				return;
		}
		EndLevel(true);
	}

	/** Sent by the habitat when it is destroyed. */
	private void LoseGame()
	{
		if (!levelEnded)
			EndLevel(false);
	}

	private void EndLevel(bool levelPassed)
	{
		levelEnded = true;
		LevelSession session = LevelCycle.Instance.ActiveLevelSession;

		if (levelPassed && session.SessionActive)
			LevelCycle.Instance.MarkCurrentLevelPassed();

		session.Victory = levelPassed;
		AudioManager.Instance.PlayLevelEndFanfare(levelPassed);
		StatisticsCollector.Instance.GetLevelStatistics().creditsLeft = session.Money;
		session.EndSession();
		LevelCycle.Instance.GoToPostLevel(levelPassed);
	}
}
