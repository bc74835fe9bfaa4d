using UnityEngine;
using System.Collections;

public class AsteroidSpawner : MonoBehaviour {
	#region members
	[SerializeField] private GameObject hazardPrefab = null;
	/// <summary>
	/// Radius of sphere where hazards will be spawned.
	/// </summary>
	[SerializeField] private float spawnRadius = 20.0f;

	/// <summary>
	/// Radius of the outermost orbit, which the asteroids head towards
	/// </summary>
	private float maxOrbitRadius;

	/// <summary>
	/// Interval (in seconds) between spawned hazards.
	/// </summary>
	[SerializeField] private float spawnInterval = 1.0f;
	
	/// <summary>
	/// This speed is set for newly spawned hazards.
	/// </summary>
	[SerializeField] private float speed = 3.0f;
	
	/// <summary>
	/// Rotation speed is set for newly spawned hazards.
	/// </summary>
	[SerializeField] private float rotationSpeed = 180;

	bool spawnActive = true;
	#endregion

	public void SetSpawnInterval(float time) {
		spawnInterval = time;	
	}

	// Use this for initialization
	void Start () {
		AssertUtility.IsValid(hazardPrefab, gameObject, "hazardPrefab");
		StartCoroutine(SpawnHazards());
		var obj = AssertUtility.CheckedFind("Environment/Orbits", gameObject, "AsteroidSpawner: Required GameObject 'Environments/Orbits' was not found from hierarchy!");
		var orbits = obj.GetComponentsInChildren<OrbitManager>();
		//find the highest radius of orbits, and go over that
		float maxRadius = 0;
		foreach(var orbit in orbits) {
			float radius = orbit.orbitRadius;
			if(radius > maxRadius) {
				maxRadius = radius;
			}
		}
		maxOrbitRadius = maxRadius;
	}
	void OnDestroy() {
		spawnActive = false;
	}
	
	/// <summary>
	/// Asteroids start on a circle of spawnRadius and head to a random point on the far half of the
	/// outermost orbit.
	/// </summary>
	IEnumerator SpawnHazards() {
		while (spawnActive) {
			yield return new WaitForSeconds(spawnInterval);
			float angle = Random.Range(0, Mathf.PI*2);
			// And here we know  the x and z component of the desired spawn position
			Vector3 spawnPosition = new Vector3(spawnRadius * Mathf.Cos(angle), 0.0f, spawnRadius * Mathf.Sin(angle));
		
			var hazard = (GameObject)Instantiate(hazardPrefab, spawnPosition, Random.rotation);
			float targetAngle = angle + Mathf.PI + Random.Range(-Mathf.PI/2, Mathf.PI/2);//rectify angle to opposite angle
			Vector3 targetPosition = new Vector3(maxOrbitRadius * Mathf.Cos(targetAngle), 0.0f, maxOrbitRadius * Mathf.Sin(targetAngle));
			
			var direction = (targetPosition - spawnPosition).normalized;
			hazard.GetComponent<Asteroid>().SetVelocity(speed * direction, rotationSpeed);
		}
	}
}
