/*
 * Spawns copies of a prefab on a coroutine at random points on or inside a sphere or flat circle
 * around the world origin, adding a navigator component to each by class name. The wait between
 * spawns moves from startInterval to endInterval over endTime seconds since level load, and the
 * loop ends at endTime or on destroy.
 */
using System;
using System.Collections;
using UnityEngine;

public class AlienSpawner : MonoBehaviour
{
	[SerializeField]
	private GameObject hazardPrefab;
	public enum NavigatorType { DirectAttackNavigator }

	[SerializeField]
	private NavigatorType type;
	private string navigatorName;

	private enum SpawnAreaType { OnSphere, InsideSphere, OnCircle, InsideCircle }
	[SerializeField]
	private SpawnAreaType spawnAreaType = SpawnAreaType.OnCircle;
	[SerializeField]
	private float spawnRadius = 20.0f;
	[SerializeField]
	private float startInterval = 1.0f;
	[SerializeField]
	private float endInterval = 1.0f;
	[SerializeField]
	private float endTime = 30.0f;

	private bool spawnActive = true;

	private void Start()
	{
		// The enum member's name doubles as the component class name, so each member must match a
		// class.
		navigatorName = type.ToString();
		AssertUtility.Check(Type.GetType(navigatorName) != null, navigatorName + " class not found");

		AssertUtility.IsValid(hazardPrefab, gameObject, "hazardPrefab");
		StartCoroutine(SpawnHazards());
	}

	private void OnDestroy()
	{
		spawnActive = false;
	}

	IEnumerator SpawnHazards()
	{
		while(spawnActive)
		{
			// Lerp clamps progress to 0..1: with intervals 2 and 1 and endTime 30, the wait at 15
			// s is 1.5 s.
			float progress = Time.timeSinceLevelLoad / endTime;
			float interval = Mathf.Lerp(startInterval, endInterval, progress);

			yield return new WaitForSeconds(interval);

			Vector3 spawnPosition = Vector3.zero;
			switch (spawnAreaType)
			{
				case SpawnAreaType.OnSphere:
					spawnPosition = UnityEngine.Random.onUnitSphere * spawnRadius;
					break;
				case SpawnAreaType.InsideSphere:
					spawnPosition = UnityEngine.Random.insideUnitSphere * spawnRadius;
					break;
				case SpawnAreaType.OnCircle:
					float angle = UnityEngine.Random.Range(0.0f, 2.0f * Mathf.PI);
					spawnPosition = new Vector3(spawnRadius * Mathf.Cos(angle), 0.0f, spawnRadius * Mathf.Sin(angle));
					break;
				case SpawnAreaType.InsideCircle:
					Vector2 unitCirclePosition = UnityEngine.Random.insideUnitCircle * spawnRadius;
					spawnPosition = new Vector3(unitCirclePosition.x, 0.0f, unitCirclePosition.y);
					break;
			}

			// Only the sphere modes give negative y; those draws, about half, spawn nothing.
			if (spawnPosition.y >= 0.0f)
			{
				GameObject alien = (GameObject)Instantiate(hazardPrefab, spawnPosition, Quaternion.identity);
				alien.AddComponent(navigatorName);
			}

			if (Time.timeSinceLevelLoad >= endTime)
			{
				break;
			}
		}
	}
}
