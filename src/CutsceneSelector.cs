/*
 * Logs the current level's incoming cutscene value when the object wakes.
 */
using UnityEngine;

public class CutsceneSelector : MonoBehaviour {

	void Awake () {
        Debug.Log("cutscene n ame" + LevelCycle.Instance.CurrentLevel.CutsceneIn);
        

	}
	
}
