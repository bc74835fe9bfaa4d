/*
 * Keeps a nested pause state for game time and measures real frame time that keeps running while
 * Time.timeScale is zero. Each Pause(true) pushes the current timeScale on a stack, stops time and
 * halts running sprites and registered animations. Each Pause(false) pops one entry, and only the
 * last one restores them. TutorialPause counts tutorial pauses on top of the same stack, and
 * FastForward and SetDefaultTimeScale pop every pause before setting a new scale.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameTime : MonoBehaviour
{
    static float lastRealTime = 0;
    static float realTimeDelta = 0;
    static bool paused = false;
    private const float fastForwardSpeedPc = 4f;
    private const float fastForwardSpeedMobile = 4f;
    private static float defaultFixedTimestep;

    /// <summary>
    /// One entry per active pause, and its count decides Paused. Example: at scale 1, two pauses
    /// push 1 then 0; the first unpause restores 0 and stays paused, the second restores 1.
    /// </summary>
    static Stack<float> timeScalesBeforePause = new Stack<float>();
    static List<PackedSprite> pausedSprites = new List<PackedSprite>();
    static List<EZAnimation> pausedAnimations = new List<EZAnimation>();
    static List<EZAnimation> animations = new List<EZAnimation>();

    /// <summary>
    /// Number of open tutorial pauses; while it is above zero, AllowControl stays true even though
    /// time is paused.
    /// </summary>
    static int tutorialPause = 0;

    public static float RealTimeDelta
    {
        get
        {
            return realTimeDelta;
        }
    }

    public static bool Paused
    {
        get
        {
            return paused;
        }
    }

    public static bool AllowControl
    {
        get
        {
            return !paused || tutorialPause > 0;
        }
    }

    public static bool TutorialPaused
    {
        get
        {
            return tutorialPause > 0;
        }
    }

    public static void Pause(bool pause)
    {
        if (pause)
        {
            paused = true;
            timeScalesBeforePause.Push(Time.timeScale);

            //Fix for this Unity bug:
            //http://answers.unity3d.com/questions/261703/animations-during-time-zero.html
            //Manifests itself when pausing before letter ops on the first frame
            if (Time.frameCount > 1)
            {
                Time.timeScale = 0;
            }
            else
            {
                // On the first frame timeScale is left unchanged here; LateUpdate sees the flag
                // and starts a coroutine that sets it to zero one frame later.
                setPause = true;
            }
            
            // A nested pause adds to the sprites and animations the outer pauses stopped; all of
            // them resume with the outermost unpause.
            PackedSprite[] sprites = (PackedSprite[])FindObjectsOfType(typeof(PackedSprite));
            foreach (PackedSprite sprite in sprites)
            {
                if (sprite.IsAnimating())
                {
                    sprite.PauseAnim();
                    pausedSprites.Add(sprite);
                }
            }

            foreach (EZAnimation animation in animations)
            {
                if (!animation.Paused)
                {
                    animation.Paused = true;
                    pausedAnimations.Add(animation);
                }
            }
        }
        else
        {
            // With an empty stack an unpause restores normal speed 1.
            float prevTimeScale = 1;
            if (timeScalesBeforePause.Count > 0)
            {
                prevTimeScale = timeScalesBeforePause.Pop();
            }
            paused = timeScalesBeforePause.Count > 0;
            Time.timeScale = prevTimeScale;

            if (!paused)
            {
                foreach (PackedSprite sprite in pausedSprites)
                {
                    // Sprites destroyed while paused compare false and are skipped.
                    if (sprite)
                    {
                        sprite.UnpauseAnim();
                    }
                }
                foreach (EZAnimation animation in pausedAnimations)
                {
                    animation.Paused = false;
                }
                pausedSprites.Clear();
                pausedAnimations.Clear();
            }
        }

        // Listeners get the event on every call, including inner pauses and unpauses that do not
        // change Paused.
        EventManager.Send(new GameTimePausedEvent(pause));
    }

    public static void TutorialPause(bool pause)
    {
        if (pause)
        {
            tutorialPause++;
        }
        else if (tutorialPause > 0)
        {
            tutorialPause--;
        }

        // Goes through the same pause stack, so a tutorial pause also stops time and needs a
        // matching TutorialPause(false) to close it.
        Pause(pause);
    }

    public static void FastForward()
    {
        // Every nested pause is removed before the timeScale is overwritten.
        while (paused)
        {
            Pause(false);
        }
		
		if(ComputerInfo.Instance.IsMobile(ComputerInfo.Instance.TargetPlatform()))
		{
			Time.timeScale = fastForwardSpeedMobile;
			Time.fixedDeltaTime = 2f * defaultFixedTimestep; //Will chop frame times of objects moving with MovementBehaviours so they wont go off path
		}
		else
		{
			Time.timeScale = fastForwardSpeedPc;
		}
    }

    public static void SetDefaultTimeScale()
    {
        while (paused)
        {
            Pause(false);
        }
        // Also clears open tutorial pauses, which FastForward leaves untouched.
        tutorialPause = 0;

        Time.timeScale = 1;
		Time.fixedDeltaTime = defaultFixedTimestep;
    }

    public static void AddAnimation(EZAnimation animation)
    {
        animations.Add(animation);
    }

    void Awake()
    {
        // Stored before any speed change so SetDefaultTimeScale can restore it and FastForward can
        // double it.
        defaultFixedTimestep = Time.fixedDeltaTime;
    }

	void Start ()
	{
		// Sets the real-time reference so the first RealTimeDelta covers one frame, not the whole
		// time since startup.
		lastRealTime = Time.realtimeSinceStartup;
	}

    void LateUpdate()
    {
        float realTime = Time.realtimeSinceStartup;
        // Based on realtimeSinceStartup, so it measures wall-clock time even when timeScale is
        // zero or fast-forwarded.
        realTimeDelta = realTime - lastRealTime;
        lastRealTime = realTime;

        if (setPause)
        {
            StartCoroutine(SetTimeScaleCoroutine(0f));
            setPause = false;
        }
    }

    static bool setPause = false;
    
    System.Collections.IEnumerator SetTimeScaleCoroutine(float scale)
    {
        yield return 0;
        Time.timeScale = scale;
    }

}
