using UnityEngine;
using System.Collections;

public class HazardSpawner : MonoBehaviour {
	#region members

	[SerializeField] private GameObject hazardPrefab = null;
	/// <summary>
	/// Radius of sphere where hazards will be spawned.
	/// </summary>
	[SerializeField] private float spawnRadius = 20.0f;

	/// <summary>
	/// Interval (in seconds) between spawned hazards.
	/// </summary>
	[SerializeField] private float spawnInterval = 1.0f;
	
	[SerializeField] private SpawnAreaType spawnAreaType = SpawnAreaType.OnSphere;
	private enum SpawnAreaType { OnSphere, InsideSphere, OnCircle, InsideCircle }
	
	bool spawnActive = true;
	#endregion

	// Use this for initialization
	void Start () {
		AssertUtility.IsValid(hazardPrefab, gameObject, "hazardPrefab");
		StartCoroutine(SpawnHazards());
	}
	
	void OnDestroy() {
		spawnActive = false;
	}
	
	/// <summary>
	/// The spawn interval is read again on each pass, so changes made while running take effect on
	/// the next spawn.
	/// </summary>
	IEnumerator SpawnHazards() {
		while (spawnActive) {
			yield return new WaitForSeconds(spawnInterval);
			Vector3 spawnPosition = Vector3.zero;
			
			//Fully spherical spawn area
			if (spawnAreaType == SpawnAreaType.OnSphere) {
				spawnPosition = Random.onUnitSphere * spawnRadius;
			//Full sphere volume
			} else if (spawnAreaType == SpawnAreaType.InsideSphere) {
				spawnPosition = Random.insideUnitSphere * spawnRadius;				
			//Circle on X and Z plane
			} else if (spawnAreaType == SpawnAreaType.OnCircle) {
				float angle = Random.Range(0, Mathf.PI*2);
				// And here we know  the x and z component of the desired spawn position
				spawnPosition = new Vector3(spawnRadius * Mathf.Cos(angle), 0.0f, spawnRadius * Mathf.Sin(angle));		
			//Circle area stretched on X and Z plane	
			} else if (spawnAreaType == SpawnAreaType.InsideCircle) {
				Vector2 unitCirclePosition = Random.insideUnitCircle * spawnRadius;				
				spawnPosition = new Vector3(unitCirclePosition.x, 0.0f, unitCirclePosition.y);
			}
		
			//only spawn at or above the X and Z plane
			if (spawnPosition.y >= 0.0f) {							
				Instantiate(hazardPrefab, spawnPosition, Quaternion.identity);
			}
		}
	}
}
