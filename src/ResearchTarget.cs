/*
 * A win condition, registered in Start, that reports completion once the session's research points
 * reach researchTarget.
 */
using UnityEngine;

public class ResearchTarget : MonoBehaviour, LevelWinCondition {
	
	public float researchTarget = 1000.0f;

	private MainGameLogic gameLogic;

	// Use this for initialization
	void Start () {
		gameLogic = MainGameLogic.FindGameLogic();
		gameLogic.AddWinCondition(this);
	}
	
	public bool LevelCompleted () {
		return LevelCycle.Instance.ActiveLevelSession.ResearchPoints >= researchTarget;
	}

}
