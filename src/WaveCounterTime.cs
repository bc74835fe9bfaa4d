/*
 * Passes endTime to the game logic once, at Start, as the custom wave end time.
 */
using UnityEngine;

public class WaveCounterTime : MonoBehaviour {
	public float endTime = 0;

	// Use this for initialization
	void Start () {
		var logic = MainGameLogic.FindGameLogic();
		logic.SetCustomWaveEndTime(endTime);
	}

}
