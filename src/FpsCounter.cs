/*
 * Measures frame times with a Stopwatch and, every updateInterval seconds, writes the rounded
 * frame rate over that interval into the attached GUIText, coloured by speed. A running total of
 * frames and seconds since the last reset backs AverageFps. F4 toggles the text, which starts
 * hidden outside debug builds but can still be shown with the key.
 */
using System.Diagnostics;
using UnityEngine;

/// Update fps counter text. Enable with F4
public class FpsCounter : MonoBehaviour {
    public float updateInterval = 0.5f;

    private float accumTime;
    private int frames;
    private float timeleft;
    private Stopwatch stopWatch = new Stopwatch();

    // For calculating average fps
    private int totalFramesForAverage;
    private float averageFpsAccumTime;

    public float AverageFps() {
        // Total frames divided by total seconds since the last reset, not a mean of the
        // per-interval readings.
        return totalFramesForAverage / averageFpsAccumTime;
    }

    // Use this for initialization
    private void Start() {
        if (!guiText) {
            UnityEngine.Debug.LogError("FpsCounter needs a GUIText component!");
            enabled = false;
            return;
        }
        timeleft = updateInterval;
        ResetAverageFpsCounter();

        stopWatch.Start();

        // Only the text is hidden here; the component keeps measuring, so F4 can bring the display
        // back at once.
        if (!UnityEngine.Debug.isDebugBuild)
            guiText.enabled = false;
    }

    private void ResetAverageFpsCounter() {
        totalFramesForAverage = 0;
        averageFpsAccumTime = 0;
    }

    // Update is called once per frame
    private void Update() {
        if (Input.GetKeyUp(KeyCode.F4)) {
            guiText.enabled = !guiText.enabled;
        }
        // Interval ended - update GUI text and start new interval
        var time = 0.001f * stopWatch.ElapsedMilliseconds;
        timeleft -= time;
        accumTime += time;
        averageFpsAccumTime += time;
        stopWatch.Reset();
        stopWatch.Start();
        ++frames;
        ++totalFramesForAverage;

        if (timeleft <= 0f) {
            float fps = frames / accumTime;
            float fpsRound = Mathf.Round(fps);
            guiText.text = "Fps: " + string.Format("{0:F0}", fpsRound);
            // Example: 14 frames in 0.5 s gives 28 fps, shown yellow; 15 frames gives 30, shown
            // green; 4 frames gives 8, shown red.
            if (fps < 10)
                guiText.material.color = Color.red;
            else if (fps < 30)
                guiText.material.color = Color.yellow;
            else
                guiText.material.color = Color.green;
            timeleft = updateInterval;
            accumTime = 0f;
            frames = 0;
        }
    }
}
