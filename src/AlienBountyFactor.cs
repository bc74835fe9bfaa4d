using UnityEngine;

/**
 * Only used to set the aliens bounty factor for this level's module staus.
 */
public class AlienBountyFactor : MonoBehaviour
{
	public float bountyFactor = 1.0f;

	private void Start()
	{
		// Runs in Start so the IngameLevel from the scene exists; the value replaces the level's
		// default of 1.
		MainGameLogic gameLogic = MainGameLogic.FindGameLogic();
		gameLogic.GetIngameLevel().AlienBountyFactor = bountyFactor;
	}
}
