using UnityEngine;

/**
 * Object that is used in each level
 */
public class IngameLevel : MonoBehaviour
{
	[SerializeField]
	private MainGameLogic gameLogic;

	[SerializeField]
	private GameObject debugElementsPrefab;

	/// <summary>
	/// The factors start at 1, meaning unmodified; modifier components overwrite them in their
	/// Start.
	/// </summary>
	private float alienSpeedFactor = 1.0f;
	/**
	 * Factor by which all alien speeds in this level are multiphed.
	 */
	public float AlienSpeedFactor
	{
		get { return alienSpeedFactor; }
		set { alienSpeedFactor = value; }
	}

	private float alienDamageFactor = 1.0f;
	/**
	 * Factor by which all alien damages in this level are multiphed.
	 */
	public float AlienDamageFactor
	{
		get { return alienDamageFactor; }
		set { alienDamageFactor = value; }
	}

	private float alienBountyFactor = 1.0f;
	/**
	 * Factor by which all alien bounties in this level are multiphed.
	 */
	public float AlienBountyFactor
	{
		get { return alienBountyFactor; }
		set { alienBountyFactor = value; }
	}


	// Lists of dynamic objects, updated by this class at runtime for easy access.
	private GameObject[] aliens = new GameObject[0];
	public GameObject[] Aliens
	{
		get { return aliens; }
	}

	private GameObject[] satellites = new GameObject[0];
	public GameObject[] Satellites
	{
		get { return satellites; }
	}

	private GameObject[] habitats = new GameObject[0];
	public GameObject[] Habitats
	{
		get { return habitats; }
	}

	private GameObject[] satelliteProjectiles = new GameObject[0];
	public GameObject[] SatelliteProjectiles
	{
		get { return satelliteProjectiles; }
	}

	private GameObject[] alienProjectiles = new GameObject[0];
	public GameObject[] AlienProjectiles
	{
		get { return alienProjectiles; }
	}

	private GameObject[] asteroids = new GameObject[0];
	public GameObject[] Asteroids
	{
		get { return asteroids; }
	}

	private void Awake()
	{
		AssertUtility.IsValid(debugElementsPrefab, gameObject, "debugElementsPrefab");
		AssertUtility.IsValid(gameLogic, gameObject, "gameLogic");
		// The serialized gameLogic is a prefab, so each level gets its own instance; renaming it
		// to "GameLogic" gives a fixed name in the hierarchy.
		MainGameLogic gameLogicInstance = (MainGameLogic)Instantiate(this.gameLogic);
		gameLogicInstance.name = "GameLogic";

		GameObject debugElements = (GameObject)Instantiate(debugElementsPrefab);
		debugElements.name = "DebugElemetns";


		// Send level start event.
		LevelStartEvent levelStartEvent = new LevelStartEvent();
		// Sent from Awake, so listeners must already be registered before this object wakes or
		// they miss the level start.
		EventManager.Send(levelStartEvent);
	}

	private void Update()
	{
		// The tag arrays are rebuilt every frame, so they are only current as of this frame's
		// Update and are empty until the first Update runs.
		aliens = GameObject.FindGameObjectsWithTag("Alien");
		satellites = GameObject.FindGameObjectsWithTag("Satellite");
		habitats = GameObject.FindGameObjectsWithTag("Habitat");
		satelliteProjectiles = GameObject.FindGameObjectsWithTag("SatelliteProjectile");
		alienProjectiles = GameObject.FindGameObjectsWithTag("AlienProjectile");
		asteroids = GameObject.FindGameObjectsWithTag("Asteroid");
	}
}
