/*
 * Runs an endless arcade mode that never reports the level complete: a coroutine launches a new
 * procedurally planned wave whenever fewer than two wavelets are left on the timeline. Start keeps
 * only the enemies and satellites already seen in the encyclopedia, and writes the satellite list
 * back to the current level. Wave planning reads that enemy list, so it relies on Start having
 * run. PlanWave splits a wave's budget into groups, each with one race and its own path; PlanGroup
 * splits a group into wavelets, and PlanWavelet picks an enemy and a count. Other coroutines pay
 * income and wave rewards, refresh the score label, show a one-time tutorial and spawn asteroids
 * on some waves.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArcadeLogic : MonoBehaviour, LevelWinCondition {
	[SerializeField] private GameObject waveletTemplatePrefab = null;
	/// <summary>
	/// Full pool of candidates; Start copies the ones already seen in the encyclopedia into
	/// enemies, which is the list every planning method reads.
	/// </summary>
	[SerializeField] private ArcadeEnemy[] enemyPrefabs = null;
	[SerializeField] private GameObject waveInfoTextPrefab = null;
	[SerializeField] private TutorialControls arcadeTutorialPrefab = null;
	[SerializeField] private SpriteText scoreText = null;
	[SerializeField] private PathVisualizationParameters gorgPath = null;
	[SerializeField] private PathVisualizationParameters brainriderPath = null;
	[SerializeField] private PathVisualizationParameters sunbotPath = null;
	[SerializeField] private float moneyGenerateInterval = 4.0f;
	[SerializeField] private float moneyGenerateAmount = 10.0f;
	[SerializeField] private GameObject asteroidSpawnerPrefab = null;
	[SerializeField] private int waveRewardMoney = 50;
	[SerializeField] private int waveRewardMoneyIncrease = 5;

	private List<ArcadeEnemy> enemies = new List<ArcadeEnemy>();
	private List<Satellite> satellites = new List<Satellite>();

	/// <summary>
	/// Progress flag that stops the arcade tutorial from showing again once it has been seen.
	/// </summary>
	public static string tutorialKey = "ArcadeTutorialShown";
		
	private MainGameLogic gameLogic;
	private SplineNavigationPath[] paths;
	private GameObject timeline;

	/// <summary>
	/// Wave on which the asteroid spawner next appears; Start sets it to 11, 12 or 13, because the
	/// upper bound of the integer Random.Range is exclusive.
	/// </summary>
	private int nextAsteroidWave = 1;
	private GameObject asteroidSpawner = null;

	/// <summary>
	/// Applies the same encyclopedia filter as Start, but reads enemyPrefabs directly, so it works
	/// before Start has filled the enemies list.
	/// </summary>
	public Alien[] FindEnemyPrefabs() {
		var prefabs = new List<Alien>();

		foreach (var prefab in enemyPrefabs) {
			if (!Encyclopedia.IsNewEntry(prefab.alienPrefab.name)) {
				prefabs.Add(prefab.alienPrefab.GetComponent<Alien>());
			}		
		}

		return prefabs.ToArray();	
	}
	void Start () {
		foreach (var enemy in enemyPrefabs) {
			if (!Encyclopedia.IsNewEntry(enemy.alienPrefab.name)) {
				Debug.Log(enemy.alienPrefab.name+" added to arcade enemy list.");
				enemies.Add(enemy);
			}
		}

		foreach (var satellite in LevelCycle.Instance.CurrentLevel.AvailableSatellites) {
			if (!Encyclopedia.IsNewEntry(satellite.name)) {
				Debug.Log(satellite.name+" added to arcade satellite list.");
				satellites.Add(satellite);
			}
		}
		
		// Sort satellites by their selector order, descending
		satellites.Sort(delegate(Satellite a, Satellite b) {
			return SatelliteSelector.SatelliteOrderNumber(b).CompareTo(SatelliteSelector.SatelliteOrderNumber(a));
		});

		// Overwrites the current level's satellites with the filtered, sorted list, so later
		// readers of the level see only unlocked satellites.
		LevelCycle.Instance.CurrentLevel.AvailableSatellites = satellites.ToArray();
		// The number of build bay slots follows the number of unlocked satellites, kept between 1
		// and 8.
		LevelCycle.Instance.CurrentLevel.AvailableBuildBaySlots = Mathf.Clamp(satellites.Count, 1, 8);

		nextAsteroidWave = Random.Range(11, 14);

		AssertUtility.IsValid(scoreText, gameObject, "scoreText");
		gameLogic = MainGameLogic.FindGameLogic();
		paths = GameObject.Find("Paths").GetComponentsInChildren<SplineNavigationPath>();
		gameLogic.AddWinCondition(this);
		timeline = GameObject.Find("Timeline");
		
		AssertUtility.IsValid(waveletTemplatePrefab, gameObject, "waveletTemplatePrefab");
		
		StartCoroutine(AddWaves());
		StartCoroutine(DestroyCounters());
		StartCoroutine(AddMoney());

		if (!GameProgress.GetBool(tutorialKey, false)) {
			StartCoroutine(ShowArcadeTutorial());
		}
		StartCoroutine(ScoreUpdater());
	}

	void PrintWaves() {
		for (int w = 0; w < 30; w++) {
			int wave = w + 1;
			var groups = PlanWave(wave);
			Debug.Log("Wave: "+wave);
			foreach (GroupInfo group in groups) {
				Debug.Log("    Group:");
				foreach (WaveletInfo wi in group.wavelets) {
					Debug.Log("        "+wi.spawnCount+" x "+wi.enemy.alienPrefab.name+"    "+wi.waveletCost);
				}
			} 
		}
	}

	/// <summary>
	/// One group of wavelets that share a race and a navigation path.
	/// </summary>
	class GroupInfo {
		public Alien.Race race;
		public List<WaveletInfo> wavelets = new List<WaveletInfo>();

		public GroupInfo(Alien.Race race) {
			this.race = race;
		}
	}

	/// <summary>
	/// Planned enemy, count and spawn spacing for one wavelet; waveletCost is count times enemy
	/// cost.
	/// </summary>
	class WaveletInfo {
		public ArcadeEnemy enemy;
		public int spawnCount;
		public float spawnInterval;
		public int waveletCost;
		
		public WaveletInfo(ArcadeEnemy enemy, int spawnCount, float spawnInterval, int waveletCost) {
			this.enemy = enemy;
			this.spawnCount = spawnCount;
			this.spawnInterval = spawnInterval;
			this.waveletCost = waveletCost;
		}
	}

	/// <summary>
	/// Turns a wave number into a budget, then splits that budget into groups, each of at least
	/// minWaveletMoney unless the whole budget is smaller. Example with 5 unlocked enemies at wave
	/// 1: difficulty rises from about 1.08 to 1.10, and the budget is 11 + 6*2 = 23, which stays
	/// one group.
	/// </summary>
	List<GroupInfo> PlanWave(int wave) {
		float difficulty = Mathf.Pow(5.0f * wave, 0.7f) - 2;
		// Fewer unlocked enemies give more laziness, so the steep growth below starts sooner and
		// climbs faster. With 5 enemies, laziness is 5.33 and the threshold is 19.67; with 15
		// enemies, they are 0 and 25.
		float waveMaterial = 1.0f - (enemies.Count / 15.0f);
		float laziness = 8.0f * waveMaterial;
		float distanceToGreed = 25.0f - laziness;
		// The part of difficulty above the threshold is multiplied by (2 + laziness) and added, so
		// late waves grow much faster than the base power curve.
		if (difficulty > distanceToGreed) {
			difficulty += (2.0f + laziness) * (difficulty - distanceToGreed);
		}
		difficulty = difficulty * 1.2f - 0.2f;

		int minWaveletMoney = 30;
		int maxWaveletMoney = 50 + (int)(5 * difficulty);
		
		var allowedEnemies = GetAllowedEnemies(wave);
		var groups = new List<GroupInfo>();
		
		int waveMoney = (int)(10 * difficulty);
		// Adds a bonus that depends on the wave number mod 5. Waves 4, 9, 14 and so on get none,
		// and wave 3 gets 8*4 = 32.
		waveMoney += (wave+5) * ((wave+1) % 5);
		
		// Making the min and max equal splits wave 3 into two halves, as long as each half reaches
		// the minimum; an odd leftover of 0 or 1 goes into the second half.
		if (wave == 3) {
			minWaveletMoney = waveMoney / 2;
			maxWaveletMoney = waveMoney / 2;
		}
		
		// In one wave out of five, every group shares a single random race; otherwise each group
		// draws its race from a random allowed enemy. In both cases the Gorg default is replaced.
		bool raceRandom = Random.Range(0, 5) == 0;
		var race = Alien.Race.Gorg;
		if (raceRandom) {
			int raceIndex = Random.Range(0, allowedEnemies.Count);
			race = allowedEnemies[raceIndex].alienPrefab.GetComponent<Alien>().race;
		}

		while (waveMoney > 0) {
			int waveletMoney = Random.Range(minWaveletMoney, maxWaveletMoney);
			waveletMoney = Mathf.Min(waveletMoney, waveMoney);
			waveMoney -= waveletMoney;
			// A remainder too small to be a piece of its own goes into the current piece, so no
			// later piece falls below the minimum.
			if (waveMoney < minWaveletMoney) {
				waveletMoney += waveMoney;
				waveMoney = 0;
			}

			int enemyIndex = Random.Range(0, allowedEnemies.Count);
			if (!raceRandom) {
				race = allowedEnemies[enemyIndex].alienPrefab.GetComponent<Alien>().race;
			}

			GroupInfo group = PlanGroup(wave, race, difficulty, waveletMoney, allowedEnemies);
			groups.Add(group);
		}

		return groups;
	}
	
	/// <summary>
	/// Splits a group budget into wavelets in the same way as PlanWave, using limits that grow with
	/// difficulty, then puts the money the wavelets left unspent into extra spawns.
	/// </summary>
	GroupInfo PlanGroup(int wave, Alien.Race race, float difficulty, int money, List<ArcadeEnemy> allowedEnemies) {
		int origMoney = money;
		GroupInfo groupInfo = new GroupInfo(race);
		
		int minMoney = 10 + (int)difficulty;
		int maxMoney = 20 + (int)(2.0f * difficulty);

		var enemyTypes = new List<ArcadeEnemy>();
		int lostMoney = 0;
		
		while (money > 0) {
			int moneyLimit = Random.Range(minMoney, maxMoney);
			moneyLimit = Mathf.Min(moneyLimit, money);
			money -= moneyLimit;
			if (money < minMoney) {
				moneyLimit += money;
				money = 0;
			}

			// Enemy choices are limited to the group's race and to enemies costing no more than
			// the whole group budget, and they avoid types already used in this group.
			var allowedEnemiesForWavelet = GetAllowedEnemies(wave, race, origMoney, enemyTypes);
			WaveletInfo wavelet = PlanWavelet(moneyLimit, allowedEnemiesForWavelet);
			
			// This can be negative when a wavelet costs more than its limit, for example when the
			// count was raised to 1 or capped.
			lostMoney += moneyLimit - wavelet.waveletCost;
			
			enemyTypes.Add(wavelet.enemy);
			groupInfo.wavelets.Add(wavelet);
		}
		
		//Add lost money to the most expensive enemy type
		WaveletInfo maxToughnessWavelet = null;
		int maxToughness = -1;
		// Finds the wavelet whose enemy costs the most; on equal costs the first one wins, because
		// the test is strictly greater.
		foreach(WaveletInfo wavelet in groupInfo.wavelets) {
			if (wavelet.enemy.cost > maxToughness) {
				maxToughness = wavelet.enemy.cost;
				maxToughnessWavelet = wavelet;
			}
		}
		// Integer division truncates toward zero: 25 left over with a cost of 10 adds 2 spawns,
		// and a negative total removes spawns.
		maxToughnessWavelet.spawnCount += lostMoney / maxToughnessWavelet.enemy.cost;
		
		return groupInfo;
	}

	/// <summary>
	/// Picks a random allowed enemy and buys as many as the money covers, but at least one; spawn
	/// spacing gets shorter for larger counts.
	/// </summary>
	WaveletInfo PlanWavelet(int money, List<ArcadeEnemy> allowedEnemies) {
		int enemyIndex = Random.Range(0, allowedEnemies.Count);
		int enemyCount = Mathf.FloorToInt((float)money / (float)allowedEnemies[enemyIndex].cost);
		if (enemyCount < 1) {
			enemyCount = 1;
		}
		// Counts above 18 are replaced by 14 to 17, because Random.Range(-4, 0) returns -4 to -1.
		if (enemyCount > 18) {
			enemyCount = 18 + Random.Range(-4, 0);
		}

		int waveletCost = enemyCount * allowedEnemies[enemyIndex].cost;

		float spawnInterval = allowedEnemies[enemyIndex].spawnInterval;

		// Above five enemies the base interval is divided by count/5, with a floor of a quarter of
		// the base. Example: 10 enemies with a base of 2.0 s gives 1.0 s.
		if (enemyCount > 5) {
			spawnInterval /= enemyCount / 5.0f;
			float minInterval = 0.25f * allowedEnemies[enemyIndex].spawnInterval;
			if (spawnInterval < minInterval) {
				spawnInterval = minInterval;
			}
		}

		return new WaveletInfo(allowedEnemies[enemyIndex], enemyCount, spawnInterval, waveletCost);
	}

	private IEnumerator AddMoney() {
		while (true) {
			yield return new WaitForSeconds(moneyGenerateInterval);
			LevelCycle.Instance.ActiveLevelSession.ChangeMoney(moneyGenerateAmount);
		}
	}	

	/// <summary>
	/// Pays the reward in chunks of waveRewardMoney every 0.1 s; for example, 60 with a chunk of 50
	/// pays 50 and then 10.
	/// </summary>
	private IEnumerator AddWaveReward(int reward) {
		int rewardLeft = reward;
		while (rewardLeft > 0) {
			yield return new WaitForSeconds(0.1f);
			int change = Mathf.Min(waveRewardMoney, rewardLeft);
			LevelCycle.Instance.ActiveLevelSession.ChangeMoney(change);
			rewardLeft -= change;
		}
	}	

	/// <summary>
	/// Every 0.3 s the localized label is resolved again into scoreText, and the current score is
	/// appended to it.
	/// </summary>
	private IEnumerator ScoreUpdater() {
		while (true) {
			yield return new WaitForSeconds(0.3f);
			Localizer.Instance.Resolve("arcade_score", ref scoreText);
			scoreText.Text += " "+StatisticsCollector.Instance.GetLevelStatistics().score.ToString();
		}
	}	

	/// <summary>
	/// Waits a second before creating the tutorial and another before showing its notes, then sets
	/// the flag so later sessions skip it.
	/// </summary>
	private IEnumerator ShowArcadeTutorial() {
		yield return new WaitForSeconds(1.0f);
		var tutorial = (TutorialControls)GameObject.Instantiate(arcadeTutorialPrefab);
		yield return new WaitForSeconds(1.0f);
		tutorial.ShowTutorialNotes();
		GameProgress.SetBool(tutorialKey, true);
	}		

	/// <summary>
	/// Removes the Meter object at once and the WaveCounter object half a second later.
	/// </summary>
	private IEnumerator DestroyCounters() {
		GameObject.Destroy(GameObject.Find("Meter"));
		yield return new WaitForSeconds(0.5f);
		GameObject.Destroy(GameObject.Find("WaveCounter"));
	}	

	/// <summary>
	/// Always false, so winning the level never comes from this condition.
	/// </summary>
	public bool LevelCompleted () {
		return false;
	}
	
	/// <summary>
	/// Finished wavelets are only scheduled for destruction 0.1 s later, so they are still counted
	/// in this poll and are gone by the next one.
	/// </summary>
	private int CalculateActiveWavelets() {
		Wavelet[] wavelets = timeline.GetComponentsInChildren<Wavelet>();
		RemoveInactiveWavelets(wavelets);
		return wavelets.Length;
	}

	private void RemoveInactiveWavelets(Wavelet[] wavelets) {
		foreach (Wavelet wavelet in wavelets) {
			if (wavelet.Finished())
			{
				Debug.Log("wavelet: "+wavelet.name+" spawning complete!");
				Destroy(wavelet.gameObject, 0.1f);
			}
		}
	}

	/// <summary>
	/// Enemies unlocked on or before the given wave, regardless of race or cost.
	/// </summary>
	private List<ArcadeEnemy> GetAllowedEnemies(int wave) {
		var allowedEnemies = new List<ArcadeEnemy>();

		foreach (var enemy in enemies) {
			if (enemy.wave <= wave) {
				allowedEnemies.Add(enemy);
			}
		}		
		return allowedEnemies;
	}
	
	private List<ArcadeEnemy> GetAllowedEnemies(int wave, Alien.Race race, int maxCost, List<ArcadeEnemy> usedEnemies) {
		var allowedEnemies = new List<ArcadeEnemy>();

		foreach (var enemy in enemies) {
			if (enemy.wave <= wave && enemy.alienPrefab.GetComponent<Alien>().race == race && enemy.cost <= maxCost && !usedEnemies.Contains(enemy)) {
				allowedEnemies.Add(enemy);
			}
		}		
		// If every matching type has already been used in the group, repeats are allowed, so the
		// list is empty only when no enemy matches the wave, race and cost.
		if (allowedEnemies.Count == 0) {
			foreach (var enemy in enemies) {
				if (enemy.wave <= wave && enemy.alienPrefab.GetComponent<Alien>().race == race && enemy.cost <= maxCost) {
					allowedEnemies.Add(enemy);
				}
			}
		}

		return allowedEnemies;
	}
	
	private List<ArcadeEnemy> GetAllowedEnemies(int wave, Alien.Race race, int maxCost) {
		var allowedEnemies = new List<ArcadeEnemy>();

		foreach (var enemy in enemies) {
			if (enemy.wave <= wave && enemy.alienPrefab.GetComponent<Alien>().race == race && enemy.cost <= maxCost) {
				allowedEnemies.Add(enemy);
			}
		}		

		return allowedEnemies;
	}	
	
	/// <summary>
	/// Toughness is the cost divided by 10 with integer division; for example, a cost of 45 counts
	/// as 4.
	/// </summary>
	private ArcadeEnemy[] FilterByToughness(int maxToughness) {
		var filteredEnemies = new List<ArcadeEnemy>();
		foreach (var enemy in enemies) {
			if (enemy.cost / 10 <= maxToughness) {
				filteredEnemies.Add(enemy);
			}
		}
		return filteredEnemies.ToArray();
	}

	void SetRandomEnemyWave(int waveToughness, Wavelet wavelet) { 
		ArcadeEnemy[] possibleEnemies = FilterByToughness(waveToughness);
		Debug.Log("Possible enemies for this wave ("+possibleEnemies.Length+"):");
		foreach (var enemy in possibleEnemies) {
			Debug.Log(enemy.alienPrefab.name);
		}
		int index = Random.Range(0, possibleEnemies.Length-1);
		// The count is the number of enemies that toughness*10 can pay for; for example, toughness
		// 3 and cost 10 give 3.
		int count = Mathf.FloorToInt(waveToughness*10.0f / possibleEnemies[index].cost);
		Debug.Log("Selected enemy: "+possibleEnemies[index].alienPrefab.name+" spawncount: "+count);
		wavelet.alienPrefab = possibleEnemies[index].alienPrefab;
		wavelet.NumberOfAliensToSpawn = count;
		wavelet.DelayBetweenSpawns = 2;
	}

	/// <summary>
	/// Starts after one second, then polls once a second; a new wave starts only when fewer than
	/// two wavelets are active.
	/// </summary>
	private IEnumerator AddWaves() {
		yield return new WaitForSeconds(1.0f);
		int waveCounter = 0;
		LevelCycle levelCycle = LevelCycle.Instance;
		while (true) {
			yield return new WaitForSeconds(1.0f);
			int waveletCount = CalculateActiveWavelets();
			if (waveletCount < 2) {
				waveCounter++;

				// The first wave pays no reward; wave n pays waveRewardMoney +
				// (n-1)*waveRewardMoneyIncrease, which is 55 at wave 2 with the defaults.
				if (waveCounter > 1) {
					StartCoroutine(AddWaveReward(waveRewardMoney + (waveCounter-1) * waveRewardMoneyIncrease));
				}

				// From wave 26 on, every new wave multiplies the alien bounty by 0.95, so the
				// reductions stack.
				if (waveCounter > 25) {
					float bountyFactor = gameLogic.GetIngameLevel().AlienBountyFactor;
					gameLogic.GetIngameLevel().AlienBountyFactor = 0.95f * bountyFactor;
				}

				HandleAsteroids(waveCounter);

				var usedPaths = new List<NavigationPath>();
				
				List<GroupInfo> wavePaths = PlanWave(waveCounter);
				foreach (GroupInfo wavePath in wavePaths) {
					NavigationPath path = SelectRandomPath(usedPaths);
					usedPaths.Add(path);
					path.gameObject.GetComponent<PathVisualizer>().SetVisualizationParameters(GetPathVisualizationParameters(wavePath.race));
				
					// Within a group the wavelets run one after another: each starts when the
					// previous one's count times interval has passed, so 6 enemies at 0.5 s puts
					// the next wavelet at 3.0 s.
					float spawnTime = 0.0f;
					foreach(WaveletInfo wavelet in wavePath.wavelets) {
						GameObject waveletClone = (GameObject)Instantiate(waveletTemplatePrefab);
						waveletClone.transform.parent = timeline.transform;
						var waveletComponent = waveletClone.GetComponent<Wavelet>();
						waveletComponent.navigationPath = path;
						SetRandomEnemyWave(waveCounter, waveletComponent);
						waveletComponent.alienPrefab = wavelet.enemy.alienPrefab;
						waveletComponent.SpawnTimeFromWormholeStart = spawnTime;
						waveletComponent.NumberOfAliensToSpawn = wavelet.spawnCount;
						waveletComponent.DelayBetweenSpawns = wavelet.spawnInterval;
						spawnTime += wavelet.spawnCount * wavelet.spawnInterval;
						waveletComponent.SendMessage("LaunchWavelet");
					}
				}

				GameObject waveInfoClone = (GameObject)Instantiate(waveInfoTextPrefab);
				var waveText = waveInfoClone.GetComponentInChildren<SpriteText>();
				Localizer.Instance.Resolve("arcade_wave", ref waveText);
				waveText.Text += " "+waveCounter.ToString();

				levelCycle.ActiveLevelSession.ArcadeWaveCount = waveCounter;

				if (waveCounter == 3) {
					EventManager.Send<AchievementEvent>(new AchievementEvent("bring_them"));
				}
				if (waveCounter == 25) {
					EventManager.Send<AchievementEvent>(new AchievementEvent("arcadeologist"));
				}
				if (waveCounter == 50) {
					EventManager.Send<AchievementEvent>(new AchievementEvent("master_of_the_universe"));
				}

			}
		}
	}

	PathVisualizationParameters GetPathVisualizationParameters (Alien.Race race) {
		switch(race) {
		case Alien.Race.Gorg:
			return gorgPath;
		case Alien.Race.Brain:
			return brainriderPath;
		case Alien.Race.Sundroid:
			return sunbotPath;
		}
		return gorgPath;
	}

	/// <summary>
	/// Tries random picks until it finds an unused path. This ends because at least one path is
	/// unused while fewer are used than exist; once all are used, any path can repeat.
	/// </summary>
	private NavigationPath SelectRandomPath(List<NavigationPath> usedPaths) {
		if (usedPaths.Count < paths.Length) {
			while (true) {
				int index = UnityEngine.Random.Range(0, paths.Length);
				var path = paths[index];
				if (!usedPaths.Contains(path)) {
					return path;
				}
			}
		}
		else {
			int index = UnityEngine.Random.Range(0, paths.Length);
			return paths[index];
		}
	}

	/// <summary>
	/// Called on every new wave: the previous spawner is removed, so asteroids last only during the
	/// chosen wave.
	/// </summary>
	private void HandleAsteroids(int wave) {
		//remove old spawner (if exists)
		if (asteroidSpawner) {
			Destroy(asteroidSpawner);
		}
		if (wave == nextAsteroidWave) {
			asteroidSpawner = (GameObject)Instantiate(asteroidSpawnerPrefab);
			// The interval shortens as waves go on; for example, wave 12 gives 60/22, about 2.73
			// s, and from wave 50 the 1 s floor applies.
			float interval = Mathf.Clamp(60.0f / (wave + 10), 1.0f, 5.0f);
			asteroidSpawner.GetComponent<AsteroidSpawner>().SetSpawnInterval(interval);
			// The next asteroid wave comes 5 to 7 waves later.
			nextAsteroidWave = wave + Random.Range(5, 8);
		}

	}
}
