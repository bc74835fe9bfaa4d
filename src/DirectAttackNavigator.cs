/*
 * Moves an alien straight at the habitat instead of along a spline. It registers itself with the
 * AlienNavigator in Awake, and inside the kill zone it hands movement back to the navigator, which
 * circles the habitat.
 */
using UnityEngine;

public class DirectAttackNavigator : MonoBehaviour, Navigator {
	private AlienNavigator alienNavigator;
	private Habitat target;
	private IngameLevel ingameLevel;
	private Vector3 targetPosition;

	// Use this for initialization
	void Awake () {
		alienNavigator = GetComponent<AlienNavigator>();
		AssertUtility.Check(alienNavigator, "AlienNavigator component required");
		alienNavigator.SetNavigator(this);

		var gameLogic = MainGameLogic.FindGameLogic();
		target = gameLogic.GetHabitat();
		ingameLevel = gameLogic.GetIngameLevel();
	}
	
	public void Navigate() {
		if (alienNavigator.InKillZone()) {
			alienNavigator.MoveAroundHabitat();
		}
		else {
			// If the habitat is gone, the alien keeps heading for the last known position.
			if (target != null) {
				targetPosition = target.transform.position;
			}
			var direction = (targetPosition - transform.position).normalized;
			// The direction is normalized, so speed per second comes only from the navigator's
			// factors and the level's alien speed factor, whatever the distance.
			transform.Translate(Time.deltaTime * alienNavigator.SpeedFactor * alienNavigator.SpeedOnSpline * ingameLevel.AlienSpeedFactor * direction, Space.World);
			transform.LookAt(targetPosition);
		}
	}
}
