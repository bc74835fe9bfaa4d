using UnityEngine;

/**
 * Only used to set the aliens damage factor for this level's module staus.
 */
public class AlienDamageFactor : MonoBehaviour
{
	public float damageFactor = 1.0f;

	private void Start()
	{
		// Runs in Start; the value replaces the level's default of 1, so two of these in a scene
		// leave the last to run.
		MainGameLogic gameLogic = MainGameLogic.FindGameLogic();
		gameLogic.GetIngameLevel().AlienDamageFactor = damageFactor;
	}
}
