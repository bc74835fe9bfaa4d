/*
 * Destroys this medal at start when the current level is a challenge, unless showInChallengeMode
 * keeps it.
 */
using UnityEngine;

public class ChallengeMedal : MonoBehaviour {
 
    [SerializeField]
    private bool showInChallengeMode = false;
 
    void Start() {
        if (LevelCycle.Instance.CurrentLevel.IsChallenge() && !showInChallengeMode) {
            Destroy(gameObject);
        }
    }
}
