/*
 * Parses an SRT resource into timed subtitle screens and shows them one after another on a
 * SpriteText and its shadow copy. ParseSrt must run before RollSubtitles, which resets the clock
 * and lets Update proceed. Update then advances through the screens in file order using scaled
 * frame time.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Reads SRT files in order to display subtitles in the cutscene videos
/// </summary>
public class MovieSubtitler : MonoBehaviour 
{
	private SpriteText subtitleText;
	private SpriteText subtitleTextShadow;
	private SubtitleScreen[] subtitleScreens;
	private float timeFromStart;
	private int subtitleIndex;
	private bool rollSubtitles;

	private struct SubtitleScreen
	{
		public float revealTimeFromStart;
		public float removeTimeFromStart;
		public bool revealed;
		public string text;
	}

	public void RollSubtitles()
	{
		timeFromStart = 0;
		rollSubtitles = true;
	}

	public void ParseSrt(string srtFileName)
    {
		// Matches blocks with CRLF line ends; the text group runs lazily to the next blank line
		// and includes that trailing CRLF pair, so the last block also needs a blank line after
		// it.
		string srtPattern = @"(?<sequence>\d+)\r\n(?<start>\d{2}\:\d{2}\:\d{2},\d{3}) --\> (?<end>\d{2}\:\d{2}\:\d{2},\d{3})\r\n(?<text>[\s\S]*?\r\n\r\n)";
		TextAsset srtfile = (TextAsset)Resources.Load(srtFileName, typeof(TextAsset));
		if (srtfile)
		{
			UnityEngine.Debug.Log("Subtitle asset loaded: " + srtfile.name);
			List<SubtitleScreen> subtitleScreenList = new List<SubtitleScreen>();
			MatchCollection matches = Regex.Matches(srtfile.text, srtPattern);
			foreach (Match match in matches)
			{
				SubtitleScreen subtitleScreen = new SubtitleScreen();
				subtitleScreen.text = match.Groups["text"].Value;
				subtitleScreen.revealTimeFromStart = CountSeconds(match.Groups["start"].Value);
				subtitleScreen.removeTimeFromStart = CountSeconds(match.Groups["end"].Value);
				subtitleScreenList.Add(subtitleScreen);
			}
			subtitleScreens = subtitleScreenList.ToArray();
		}
		else
		{
			UnityEngine.Debug.Log("Subtitle asset failed to load: " + srtFileName);
			// A missing file yields no screens, so Update only advances the clock.
			subtitleScreens = new SubtitleScreen[0];
		}
    }

    private void Start()
	{
        subtitleText = GetComponent<SpriteText>();
		subtitleTextShadow = transform.FindChild("SubtitlesTextShadow").gameObject.GetComponent<SpriteText>();
        AssertUtility.IsValid(subtitleText, gameObject, "subtitleText");
        AssertUtility.IsValid(subtitleTextShadow, gameObject, "subtitleTextShadow");
	}

	private float CountSeconds(string srtTime)
	{
		// Example: 01:02:03,450 splits into 1, 2, 3 and 450, giving 3600 + 120 + 3 + 0.45 =
		// 3723.45 seconds.
		string[] explodedTime = Regex.Split(srtTime, @":|,");

		float hours = (float)Convert.ToDouble(explodedTime[0]);
		float minutes = (float)Convert.ToDouble(explodedTime[1]);
		float seconds = (float)Convert.ToDouble(explodedTime[2]);
		float milliseconds = (float)Convert.ToDouble(explodedTime[3]);
		return (hours * 3600 + minutes * 60 + seconds + milliseconds / 1000.0f);
	}

    private void Update()
    {
		if(rollSubtitles == false)
		{
			return;
		}
		timeFromStart += Time.deltaTime;
		if(subtitleIndex >= subtitleScreens.Length)
		{
			return;
		}
		// Only the screen at subtitleIndex is checked, so screens appear strictly in file order
		// and at most one is removed per frame.
		if(subtitleScreens[subtitleIndex].revealTimeFromStart <= timeFromStart)
		{
			if(!subtitleScreens[subtitleIndex].revealed)
			{
				subtitleText.Text = subtitleScreens[subtitleIndex].text;
				subtitleTextShadow.Text = subtitleText.Text;
				subtitleScreens[subtitleIndex].revealed = true;
			}
			// Clearing the text and advancing the index happen together, so the next screen cannot
			// appear before the current one is removed.
			if(subtitleScreens[subtitleIndex].removeTimeFromStart <= timeFromStart)
			{
				subtitleText.Text = string.Empty;
				subtitleTextShadow.Text = string.Empty;
				subtitleIndex++;
			}
		}
    }
}
