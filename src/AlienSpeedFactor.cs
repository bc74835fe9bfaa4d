using UnityEngine;

/**
 * Only used to set the aliens common speed factor for this level's module staus.
 */
public class AlienSpeedFactor : MonoBehaviour
{
	private MainGameLogic gameLogic;
	public float speedFactor = 1.0f;

	private void Start()
	{
		// The stored reference is only used here; the factor is applied once in Start.
		gameLogic = MainGameLogic.FindGameLogic();
		gameLogic.GetIngameLevel().AlienSpeedFactor = speedFactor;
	}
}
