using UnityEngine;

/// <summary>
/// One group of aliens: once launched it waits SpawnTimeFromWormholeStart, then spawns
/// NumberOfAliensToSpawn of alienPrefab along navigationPath, DelayBetweenSpawns apart. A wavelet
/// with no aliens to spawn but a prefab places that prefab once as a scene item, removed after
/// SceneItemRemovalTime unless that is 0 or 999 and above.
/// </summary>
public class Wavelet : MonoBehaviour
{
	public GameObject alienPrefab;
	public NavigationPath navigationPath;

	[SerializeField]
	private int numberOfAliensToSpawn = 1;
	[SerializeField]
	private float delayBetweenSpawns = 1.0f;
	[SerializeField]
	private float spawnTimeFromWormholeStart = 0;
	[SerializeField]
	private float sceneItemRemovalTime = 0;

	private bool launched = false;
	private float launchTime = 0;
	private float tutorialDelay = 0;
	private int spawned = 0;
	private bool sceneItemPlaced = false;

	public int NumberOfAliensToSpawn
	{
		get { return numberOfAliensToSpawn; }
		set { numberOfAliensToSpawn = value; }
	}

	public float DelayBetweenSpawns
	{
		set { delayBetweenSpawns = value; }
	}

	public float SpawnTimeFromWormholeStart
	{
		get { return spawnTimeFromWormholeStart; }
		set { spawnTimeFromWormholeStart = value; }
	}

	public float SceneItemRemovalTime
	{
		get { return sceneItemRemovalTime; }
	}

	/** Level time of the first spawn: the wormhole's open time plus this wavelet's own delay. */
	public float StartTime()
	{
		Wormhole wormhole = Wormhole();
		return (wormhole ? wormhole.openTime : 0) + spawnTimeFromWormholeStart + tutorialDelay;
	}

	/** Level time of the last spawn. */
	public float LastSpawnTime()
	{
		return StartTime() + Mathf.Max(numberOfAliensToSpawn - 1, 0) * delayBetweenSpawns;
	}

	public void AddTutorialDelay(float seconds)
	{
		tutorialDelay += seconds;
	}

	/** True once the wavelet has spawned all it sends. */
	public bool Finished()
	{
		if (!launched)
			return false;
		if (numberOfAliensToSpawn == 0 && alienPrefab)
			return sceneItemPlaced;
		return spawned >= numberOfAliensToSpawn;
	}

	/** Spawns the prefab on this wavelet's path at the given path time. */
	public void CustomSpawn(GameObject prefab, float navigationTime)
	{
		Vector3 position = navigationPath ? navigationPath.NavigationPointAt(navigationTime) : transform.position;
		GameObject alien = (GameObject)Instantiate(prefab, position, Quaternion.identity);
		AlienNavigator navigator = alien.GetComponent<AlienNavigator>();
		if (navigator)
		{
			navigator.navigationPath = navigationPath;
			navigator.hostWavelet = this;
			navigator.NavigationTime = navigationTime;
		}
	}

	public void ShowPathPreview()
	{
		if (navigationPath)
		{
			PathVisualizer visualizer = navigationPath.GetComponent<PathVisualizer>();
			if (visualizer)
				visualizer.ShowPath();
		}
	}

	private Wormhole Wormhole()
	{
		for (Transform parent = transform.parent; parent != null; parent = parent.parent)
		{
			Wormhole wormhole = parent.GetComponent<Wormhole>();
			if (wormhole)
				return wormhole;
		}
		return null;
	}

	private void LaunchWavelet()
	{
		launched = true;
		launchTime = Time.time;
	}

	private void Update()
	{
		if (!launched || !alienPrefab)
			return;

		float time = Time.time - launchTime - spawnTimeFromWormholeStart - tutorialDelay;
		if (time < 0)
			return;

		if (numberOfAliensToSpawn == 0 && !sceneItemPlaced)
		{
			sceneItemPlaced = true;
			AnnounceFirstSpawn();
			GameObject item = (GameObject)Instantiate(alienPrefab, transform.position, transform.rotation);
			if (sceneItemRemovalTime > 0 && sceneItemRemovalTime < 999f)
				Destroy(item, sceneItemRemovalTime);
		}

		while (spawned < numberOfAliensToSpawn && time >= spawned * delayBetweenSpawns)
		{
			if (spawned == 0)
				AnnounceFirstSpawn();
			CustomSpawn(alienPrefab, 0);
			spawned++;
		}
	}

	/** A first spawn on a path no other wavelet has used yet is a new enemy path; a boss starts a boss attack. */
	private void AnnounceFirstSpawn()
	{
		bool newPath = navigationPath;
		foreach (Wavelet other in FindObjectsOfType(typeof(Wavelet)))
		{
			if (other != this && other.navigationPath == navigationPath && other.spawned > 0)
				newPath = false;
		}
		if (newPath)
			EventManager.Send(new NewEnemyPathEvent());

		Alien alien = alienPrefab.GetComponent<Alien>();
		if (alien && alien.IsBoss())
			EventManager.Send(new BossAttackEvent());
	}
}
