/*
 * A win condition, registered in Start, that reports completion once the session's money reaches
 * moneyTarget.
 */
using UnityEngine;

public class MoneyTarget : MonoBehaviour, LevelWinCondition {

	public float moneyTarget = 1000.0f;

	private MainGameLogic gameLogic;

	// Use this for initialization
	void Start () {
		gameLogic = MainGameLogic.FindGameLogic();
		gameLogic.AddWinCondition(this);
	}
	
	public bool LevelCompleted () {
		return LevelCycle.Instance.ActiveLevelSession.Money >= moneyTarget;
	}

}
