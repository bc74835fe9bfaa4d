/*
 * Loads levels either synchronously behind a waiting screen or asynchronously while driving that
 * screen's progress bar. One instance survives level changes and is reachable through Instance.
 * Its GameObject stays inactive until a load starts, because Update only has work during a load.
 * LoadLevelAsync sets the async field that Update watches, and once it clears, Update fills the
 * bar and deactivates the object again.
 */
using UnityEngine;

/// <summary>
/// a level loader
/// </summary>
public class Loader : MonoBehaviour
{
	private static Loader instance = null;
    private const float ProgressBarStep = 1;
    private AsyncOperation async = null; // When assigned, load is in progress.
	private float currentProgress;

	public static Loader Instance
	{
		get
		{
            // Only logs an error; the possibly null instance is still returned.
            if (!instance)
            {
                AssertUtility.Error("Loader instance is not valid. Loader is probably missing from the scene.");
            }
            return instance;
        }
	}

    public void LoadLevelBlocking(string levelFileName)
    {
		WaitingScreen.Instance.Show();
        Application.LoadLevel(levelFileName);
    }

    public void LoadLevelBackground(string levelFileName)
    {
        if (!Application.isLoadingLevel)
        {
            gameObject.active = true;
            StartCoroutine(LoadLevelAsync(levelFileName));
        }
    }

    public void LoadLevel(string levelFileName)
	{
		if(!Application.isLoadingLevel)
		{
			currentProgress = 0;
			WaitingScreen.Instance.Show();
            // The object is activated first because a coroutine cannot start on an inactive
            // GameObject.
            gameObject.active = true;
            StartCoroutine(LoadLevelAsync(levelFileName));
		}
	}

	void Awake()
	{
        DontDestroyOnLoad(this);
		if(instance != null)
		{
			AssertUtility.Error("You can have only one Loader in the scene!");
		}
		else
		{
			instance = this;
		}
        gameObject.active = false;
	}
	
	void Update()
    {        
        if (async != null)
        {
            if (!async.isDone)
            {                
                // Loops the bar instead of showing real progress: at one unit per second it
                // reaches 0.6 after 0.6 s and drops back to 0 just after passing 1.
                currentProgress += ProgressBarStep * Time.deltaTime;
                if(currentProgress > 1)
                {
                    currentProgress = 0;
                }
                WaitingScreen.Instance.UpdateProgressBar(currentProgress);                
            }
            else
            {
                WaitingScreen.Instance.UpdateProgressBar(1);
            }            
        }
        else
        {
            WaitingScreen.Instance.UpdateProgressBar(1);
            gameObject.active = false;
        }        
    }

    System.Collections.IEnumerator LoadLevelAsync(string levelFileName)
    {        
        // Assigned before the first yield, so the next Update already sees a load in progress and
        // does not deactivate the object.
        async = Application.LoadLevelAsync(levelFileName);

        yield return async;

        async = null;
    }
}
