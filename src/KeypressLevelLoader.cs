/*
 * Loads the named level as soon as any key or touch is seen, or once the level has run longer than
 * timeOutForLoad seconds.
 */
using UnityEngine;

public class KeypressLevelLoader : MonoBehaviour {
	public string levelNameToLoad = string.Empty;
	public float timeOutForLoad = 1;
	
	// Update is called once per frame
	void Update () {
		if (Input.anyKey || Input.touchCount > 0)
		{
			Application.LoadLevel(levelNameToLoad);
		}
		if (timeOutForLoad < Time.timeSinceLevelLoad)
		{
			Application.LoadLevel(levelNameToLoad);
		}

	}
}
