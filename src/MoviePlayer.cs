/*
 * Start picks the video name, goes straight to the next level on mobile or when the video is
 * missing, and otherwise starts the video, its audio and the MovieSubtitler. Update sizes the
 * picture each frame and calls LoadNextLevel when playback ends or a key is pressed.
 */
using UnityEngine;

/// <summary>
/// Plays a cutscene video and loads the next level when it ends or a key is pressed.
/// </summary>
public class MoviePlayer : MonoBehaviour 
{
	[SerializeField]
	private MovieSubtitler subtitler;
	private MovieTexture video;
	private AudioSource videoAudioSource;

	[SerializeField] private string forcedNextLevelName = string.Empty;
	[SerializeField] private string forcedVideoName = string.Empty;

	private string ResolveCutscene()
	{
		string result;

		// A non-empty forcedVideoName overrides the name LevelCycle supplies.
		if(forcedVideoName != string.Empty)
		{
			result = forcedVideoName;
		}
		else
		{
			result = LevelCycle.Instance.ActiveCutsceneName;
		}

		return result;
	}

	private void Start () 
	{
		string cutscene = ResolveCutscene();

		if (ComputerInfo.Instance.IsMobile(ComputerInfo.Instance.TargetPlatform()))
		{
			Debug.Log ("Mobile target platform set, skipping video");
			LoadNextLevel();
			return;
		}

		cutscene = "HiresCutscenes/" + cutscene;
		MovieTexture video = (MovieTexture)Resources.Load(cutscene, typeof(MovieTexture));
		if (video)
		{
            AssertUtility.IsValid(guiTexture, gameObject, "guiTexture");
			guiTexture.texture = video;
			this.video = video;
            videoAudioSource = GetComponent<AudioSource>();
            AssertUtility.IsValid(videoAudioSource, gameObject, "videoAudioSource");
			bool useSubtitles = AudioManager.Instance.Subtitles;
			if (useSubtitles)
            {
                AssertUtility.IsValid(subtitler, gameObject, "subtitler");
				// The subtitle file is looked up under the same resource path with .srt appended.
				subtitler.ParseSrt(cutscene + ".srt");
			}
			if (video)
			{
				videoAudioSource.clip = video.audioClip;
				video.Play();
				videoAudioSource.volume = 1.0f;
				// Raises the listener to twice the louder of the sound and music settings, so 0.4
				// and 0.6 give 1.2; Update and the skip path set it back to the sound volume.
				AudioListener.volume = 2.0f * Mathf.Max(AudioManager.Instance.DynamicSoundVolume, AudioManager.Instance.DynamicMusicVolume);
				videoAudioSource.Play();
				if (useSubtitles)
				{
					subtitler.RollSubtitles();
				}
			}
		}
		else
		{
			AssertUtility.Warning("Failed to play cutscene: " + cutscene);
			LoadNextLevel();
		}
		
	}

	private void LoadNextLevel()
	{
		// Update stops here, so the next level is asked for once while it loads.
		enabled = false;

		// A forced name loads directly, without the Loader's waiting screen or a launch event.
		if(forcedNextLevelName != string.Empty)
		{
			Application.LoadLevel(forcedNextLevelName);
		}
		else if (LevelCycle.Instance.LoadPrelevelAfterCutscene)
		{
			EventManager.Send(new PreLevelLaunchEvent());
			Loader.Instance.LoadLevel(LevelCycle.Instance.preLevelName);
		}
		else
		{
			EventManager.Send(new LevelLaunchEvent());
			Loader.Instance.LoadLevel(LevelCycle.Instance.CurrentLevel.levelFile);
		}
	}

	private void Update () 
	{
		if(video)
		{
			// Shows the video centred at 77.7% of screen height, keeping its aspect. Example: a
			// 1920x1080 screen and a 1280x720 video give a ratio of 1.5, a size of 1491.84 x
			// 839.16 and an offset of (214.08, 120.42).
			float scaleFactor = 0.777f;
			float verticalRatio = (float)Screen.height / (float)video.height;
			float width = video.width * verticalRatio * scaleFactor;
			float height = Screen.height * scaleFactor;
			float x = Screen.width / 2.0f - ((video.width * verticalRatio) / 2.0f * scaleFactor);
			float y = Screen.height / 2.0f - height / 2.0f;
			guiTexture.pixelInset = new Rect(x, y, width, height);
			if (!video.isPlaying)
			{
				AudioListener.volume = AudioManager.Instance.DynamicSoundVolume;
				LoadNextLevel();
				return;
			}
		}

		// Any key skips the cutscene. Without a video Start has already loaded the next level,
		// so this runs only while the video plays.
		if (Input.anyKey)
		{
			videoAudioSource.Stop();
			AudioListener.volume = AudioManager.Instance.DynamicSoundVolume;
			LoadNextLevel();
		}
	}
}
