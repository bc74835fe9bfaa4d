/*
 * Keeps the leaderboard button unclickable and its label hidden until GameCenter reports that a
 * leaderboard is available. Update checks every frame and only ever turns the button on; nothing
 * here turns it off again.
 */
using UnityEngine;

public class LeaderboardButtonToggle : MonoBehaviour
{
	public void Start() {
		GetComponent<BoxCollider>().enabled = false;
		GetComponentInChildren<SpriteText>().enabled = false;
		GetComponentInChildren<SpriteText>().Hide(true);
	}
	
	public void Update(){
		if (GameCenter.IsLeaderboardAvailable()) {
			GetComponent<BoxCollider>().enabled = true;
			GetComponentInChildren<SpriteText>().enabled = true;
			GetComponentInChildren<SpriteText>().Hide(false);
		}
	}
}
