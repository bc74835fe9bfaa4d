/*
 * Keeps the continue button only when the post-level flow can move on, and hands the click to
 * LevelCycle.
 */
using UnityEngine;

public class ContinueButtonControls : MonoBehaviour {

    private void Start() {

        // Because && binds tighter than ||, the button is destroyed when the next level is closed,
        // when the last level was lost, or in Arcade mode.
        if (!LevelCycle.Instance.IsNextLevelOpen() ||
            LevelCycle.Instance.IsLastLevel() && !LevelCycle.Instance.ActiveLevelSession.Victory ||
            LevelCycle.Instance.ActiveLevelSession.CurrentGameMode == LevelSession.GameMode.Arcade) {
            Destroy(gameObject);
        }
    }

    private void ProceedFromPostLevel() {
        LevelCycle.Instance.AdvanceFromPostLevel();
    }
}
