/*
 * Runs the intro scene: any key or touch skips to the main menu behind the waiting screen, and
 * otherwise the cut scene loads after 2.1 seconds.
 */
using UnityEngine;

public class IntroLoader : MonoBehaviour
{
	private bool loadTestCycle;
	
#region MonoBehaviour

	private void Update()
	{
		if (loadTestCycle)
        {
			Application.LoadLevel("TestCycle");
		}

        // Touches are counted on their own, since touchCount covers touch screens.
        if (Input.anyKey || (Input.touchCount > 0))
        {
            WaitingScreen.Instance.Show();
            Application.LoadLevel("MainMenu");
		}

        // intro playing for 2.1 sec, then skipping
        if (2.1f < Time.timeSinceLevelLoad)
        {
            Application.LoadLevel("CutSceneIntro");
        }

    }
	
#endregion MonoBehaviour
}
