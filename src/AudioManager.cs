using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The manager survives scene loads. It tracks the running music sources and the instantiated loops
/// so it can update their volumes and pause or resume them together.
/// </summary>
public class AudioManager : MonoBehaviour {
	public enum AudioLayer {
		Music,
		SoundEffects
	}
	
	[SerializeField] AudioSource victoryFanfare;
	[SerializeField] AudioSource defeatFanfare;

	// If false, sound effects are disabled
	private bool playAudioEffects = true;
	// If false, music is disabled
	private bool playMusic = true;
	//list of all running music sources. There can be simultaneous music tracks
	private List<AudioSource> musicSources = new List<AudioSource>();
	
	//
	// Volume settings
	//
	private float soundVolume = .5f;
	private float musicVolume = .5f;
	
	// Volume setting for music is DynamicMusicVolume
	private float dynamicMusicVolume = .5f;
	
	// Volume setting for sound effects (not for music) is DynamicSoundVolume
	private float dynamicSoundVolume = .5f;
	
	// Dynamically changed extra volume factor for music, used for example upon level start / end
	private float extraMusicVolumeFactor = 1;
	
	/// <summary>
	/// An audioloop in progress gameobject list, used for all audiomanager handled loops
	/// </summary>
	private List<GameObject> activeLoops = new List<GameObject>();
	
	/// <summary>
	/// A database of sources that have been played, and time stamps of those plays
	/// </summary>
	private Dictionary<AudioSource, float> lastPlayTime = new Dictionary<AudioSource, float>();
	
	/// <summary> Enforces a real time minimum between plays of the same sound
	/// </summary>
	public bool CheckTimeThreshold(AudioSource source)
	{
		// Each source may play at most once per 0.1 s of real time. A call inside that window
		// returns false and does not refresh the timestamp. For example, plays at 1.00, 1.05 and
		// 1.11 give true, false and true. The first time a source is seen, it always passes and is
		// recorded.
		if (lastPlayTime.ContainsKey(source))
		{
			float currentTime = Time.realtimeSinceStartup;
			
			if(lastPlayTime[source] < currentTime - 0.1f)
			{
				lastPlayTime[source] = currentTime;
				return true;
			}

			return false;
		}
		
		lastPlayTime[source] = Time.realtimeSinceStartup;
		return true;
	}
	
	/// <summary>
	/// Plays the loop. Loop needs to have a AudioSourceLoop script. Path example: Prefabs/SFX/Enemies/DroneA/droneAdeathray_audiosourceloop!
	/// </summary>
	/// <param name="effectSource">
	/// The audioloop prefab
	/// </param>
	public void PlayLoop(AudioSourceLoop effectSource) {
		if (playAudioEffects && effectSource) {
			effectSource.Play();
		}
	}
	
	/// <summary>
	/// Plays the loop.
	/// </summary>
	/// <param name="effectSourcePrefab">
	/// The effect source prefab.
	/// </param>
	/// <param name="parent">
	/// A <see cref="GameObject"/> parent 
	/// </param>
	public AudioSource PlayLoop(AudioSource effectSourcePrefab, GameObject parent) {
		// The prefab is instantiated under the parent, so parent must not be null. A prefab that
		// is not a loop only triggers an assert; it still plays.
		if (playAudioEffects && effectSourcePrefab) {
			AssertUtility.Check(effectSourcePrefab.loop, "PlayLoop: " + effectSourcePrefab.name + " is not a loop");
			
			GameObject source = Instantiate(effectSourcePrefab.gameObject) as GameObject;
			
			source.transform.parent = parent.transform;
			source.audio.Play();
			
			// Destroyed loop objects are pruned here before adding, so the list does not grow
			// without limit from loops that were destroyed elsewhere.
			activeLoops.RemoveAll(IsDestroyed);
			activeLoops.Add(source);
			
			
			return source.audio;
		}
		return null;
	}
	
	public void PlayLevelEndFanfare(bool victory){
		if( victory ){
			// The first argument is how long music stays silent before fading back in, so a
			// victory keeps music quiet for 5 s and a defeat for 3 s. Both fades take 1.34 s.
			FadeOutInMusic(5f, 1.34f, 1.34f);
			PlayOneShotEffect(victoryFanfare);
		} else {
			FadeOutInMusic(3f, 1.34f, 1.34f);
			PlayOneShotEffect(defeatFanfare);
		}
	}

	private bool IsDestroyed(GameObject obj) {
		return (obj == null);
	}
	
	//Stop an element and destroy its game object
	public void Stop(AudioSource effectSource)
	{
		if (effectSource) {
			
			effectSource.Stop();
			
			activeLoops.Remove(effectSource.gameObject);
			
			Destroy(effectSource.gameObject);
		}
	}
	
	public void EndLoop (AudioSource effectSource)
	{
		if (effectSource) {			
			// The object is destroyed right away, so turning off loop here does not let the clip
			// finish first.
			effectSource.loop = false;
			
			activeLoops.Remove(effectSource.gameObject);
			
			Destroy(effectSource.gameObject);
		}
	}
	
	public void FadeOutLoop (AudioSource effectSource, float time)
	{
		// The fade runs on real time, so it keeps going while game time is paused. A time of zero
		// divides by zero, and Lerp's clamp then snaps the volume to 0.
		StartCoroutine(FadeOutLoopCoroutine(effectSource, effectSource.volume, time));
	}
	
	private IEnumerator FadeOutLoopCoroutine (AudioSource effectSource, float originalVolume, float time)
	{
		// Real time when the fading started
		float startTime = Time.realtimeSinceStartup;
		
		// The loop stops once the volume falls to 0.004 or below, or when the source is destroyed
		// during the fade. Only a source that still exists is stopped at the end.
		while(effectSource != null && effectSource.volume > 0.004f) {

			//time that has passed since the start of fading
			float currentTime = Time.realtimeSinceStartup - startTime;
			
			effectSource.volume = Mathf.Lerp(originalVolume, 0, currentTime/time);

			yield return 0;
		}
		
		if (effectSource != null) {
			effectSource.Stop();
		}
	}
	
	// Only play if source is not already playing
	public void PlayIfSilent(AudioSource effectSource)
	{
		if (playAudioEffects && effectSource && effectSource.isPlaying == false) {
			effectSource.Play();
		}
	}
	
	// One shots are always played, unless sound effects are disabled
	
	public void PlayOneShotEffect (AudioSource effectSource)
	{
		if (playAudioEffects && effectSource) {
			if(CheckTimeThreshold(effectSource))
			{
				effectSource.PlayOneShot(effectSource.clip);
			}
		}
	}
	
	public void PlayOneShotEffect (AudioSource effectSource, float realTimeDelay)
	{
		StartCoroutine(PlayOneShotEffectCoroutine(effectSource, realTimeDelay));
	}
	
	private IEnumerator PlayOneShotEffectCoroutine (AudioSource effectSource, float realTimeDelay)
	{
		// Real time when the delay started
		float startTime = Time.realtimeSinceStartup;

		// The delayed play skips CheckTimeThreshold, so repeats of the same source are not rate
		// limited on this path.
		while(Time.realtimeSinceStartup < startTime + realTimeDelay) {
			yield return 0;
		}
		
		if (playAudioEffects && effectSource) {
			effectSource.PlayOneShot(effectSource.clip);
		}
	}
	
	public void PlayOneShotEffect (AudioSourceCollection effectCollection)
	{
		if (playAudioEffects && effectCollection) {
			AudioSource source = effectCollection.GetRandomSource();
			if (source) {
				PlayOneShotEffect(source);
			}
		}
	}

	
	//Stop the music
	public void StopMusic(AudioSource musicSource)
	{
		if (musicSource) {
			
			musicSource.Stop();
			
			musicSources.Remove(musicSource);
		}
	}
	
	//Fades the music out, in such time that the audio source will have zero volume
	public void FadeOutMusic (AudioSource musicSource, float time)
	{
		if (musicSource) {
			SourceVolumeHandler volumeHandler = GetVolumeHandler(musicSource);
			volumeHandler.FadeOut(time);
		}
	}
	
	public float VolumeChangeSpeed (AudioSource musicSource)
	{
		if (musicSource) {
			SourceVolumeHandler volumeHandler = GetVolumeHandler(musicSource);
			return volumeHandler.VolumeChangeSpeed;
		}
		return 0f;
	}
	
	//Fades the music in such time that it will have no dynamic audiomanager and clip volume changes
	public void FadeOutInMusic (float middleDelay, float fadeInTime, float fadeOutTime)
	{
		StartCoroutine(FadeOutInMusicCoroutine(1f, middleDelay, fadeInTime, fadeOutTime));
	}
	
	
	private IEnumerator FadeOutInMusicCoroutine (float originalVolume, float middleDelay, float fadeInTime, float fadeOutTime)
	{
		// Real time when the fading started
		float startTime = Time.realtimeSinceStartup;
		

		// The fade always starts from 1, whatever the current factor is. If a second fade starts
		// while one is still running, both write to the same factor.
		while(extraMusicVolumeFactor > 0f) {

			// Normalized value of how far the fading has progressed
			float progress = (Time.realtimeSinceStartup - startTime)/fadeOutTime;
			
			extraMusicVolumeFactor = Mathf.Lerp(originalVolume, 0, progress);

			yield return 0;
		}
		
		extraMusicVolumeFactor = 0;
		
		startTime = Time.realtimeSinceStartup;
		while(((Time.realtimeSinceStartup - startTime)) < middleDelay) {
			yield return 0;
		}

		
		startTime = Time.realtimeSinceStartup;
		
		while(extraMusicVolumeFactor < originalVolume) {
			
			// Normalized value of how far the fading has progressed
			float progress = (Time.realtimeSinceStartup - startTime)/fadeInTime;
			
			extraMusicVolumeFactor = Mathf.Lerp(0, originalVolume, progress);
			
			yield return 0;
		}

		extraMusicVolumeFactor = originalVolume;
	}
	
	//Plays the music
	public void PlayMusic (AudioSource musicSource)
	{
		if (musicSource && musicSource.isPlaying == false) {

			// Disabled music is still played but muted, so enabling music later can unmute it
			// without restarting the track.
			if (playMusic) {
				musicSource.mute = false;
			} else {
				musicSource.mute = true;
			}
			
			//listener dynamicSoundVolume setting is not wanted for music
			musicSource.ignoreListenerVolume = true;
			
			if (!musicSources.Contains(musicSource)) {
				musicSources.Add(musicSource);
			}
			
			SourceVolumeHandler volumeHandler = GetVolumeHandler(musicSource);
			// The local volume is reset to 1 so that a fade left over from an earlier play does
			// not carry into this one.
			volumeHandler.SetLocalVolume(1f);
			
			musicSource.Play();
		}
	}

	public void PlayMusicWithFadeIn (AudioSource musicSource, float time)
	{
		if (musicSource){
			if (playMusic) {
				musicSource.mute = false;
			} else {
				musicSource.mute = true;
			}
			
			//listener dynamicSoundVolume setting is not wanted for music
			musicSource.ignoreListenerVolume = true;
			
			if (!musicSources.Contains(musicSource)) {
				musicSources.Add(musicSource);
			}
			
			SourceVolumeHandler volumeHandler = GetVolumeHandler(musicSource);
			
			// Only a source that is not already playing restarts at zero volume. One that is
			// already playing fades in from its current local volume.
			if(!musicSource.isPlaying) {
				volumeHandler.SetLocalVolume(0);
				
				musicSource.Play();
			}
			volumeHandler.FadeIn(time);
		}
	}	
	
	public void FadeInMusic (AudioSource musicSource, float time)
	{
		// Only works if the music audio is playing already
		if (musicSource && musicSource.isPlaying && musicSources.Contains(musicSource)) {
			SourceVolumeHandler volumeHandler = GetVolumeHandler(musicSource);
			volumeHandler.FadeIn(time);
		}
	}
	
	public void SetVolume (float volume, AudioLayer audioLayer)
	{
		float clampedVolume = Mathf.Clamp(volume, 0f, 1f);
		
		switch (audioLayer) {

		case AudioLayer.Music:
	
			musicVolume = clampedVolume;
			// The setting is squared to give a perceptual curve. For example, a slider at 0.5
			// gives 0.25 and 0.8 gives 0.64. The raw value is kept for saving.
			dynamicMusicVolume = Mathf.Pow(musicVolume, 2); //make the volume change "dynamic" for better experience
			break;
			
		case AudioLayer.SoundEffects:
		
			soundVolume = clampedVolume;
			dynamicSoundVolume = Mathf.Pow(soundVolume, 2); //make the volume change "dynamic" for better experience
			// Sound effects are scaled through the global listener volume. Music sources set
			// ignoreListenerVolume so they use the music setting instead.
			AudioListener.volume = dynamicSoundVolume;
			break;
		}
	}

	public void SaveVolumes()
	{
		UserSettings.MusicVolume = musicVolume;
		UserSettings.SoundVolume = soundVolume;
		UserSettings.Save();
	}

	public void LoadVolumes()
	{
		UserSettings.Load();
		 
		musicVolume = UserSettings.MusicVolume;
		soundVolume = UserSettings.SoundVolume;

		SetVolume(musicVolume, AudioLayer.Music);
		SetVolume(soundVolume, AudioLayer.SoundEffects);
	}
	
	private static AudioManager instance = null;
	
	public static AudioManager Instance {
		get {
			if (!instance) {
				AssertUtility.Error("AudioManager instance is not valid. Audiomanager is probably missing from the scene.");
			}
			
			return instance;
		}
	}
	
	public List<AudioSource> MusicSources {
		get {
			return musicSources;
		}
	}	
	
	// Determines if music is to be played
	public bool MusicEnabled {
		get {
			return playMusic;
		}
	}
	
	//determines if sound effects are to be played
	public bool SoundEffectsEnabled {
		get {
			return playAudioEffects;
		}
	}
	
	public float MusicVolume {
		get {
			return musicVolume;
		}
	}
	
	public float SoundVolume {
		get {
			return soundVolume;
		}
		set {
			// This setter changes only the raw value. The squared value and the listener volume
			// stay the same until SetVolume is called.
			soundVolume = value;
		}
	}
	
	public float DynamicMusicVolume {
		get {
			// The music volume includes the temporary fade factor, so it reads 0 while the
			// level-end fanfare is playing.
			return dynamicMusicVolume*extraMusicVolumeFactor;
		}
	}
	
	public float DynamicSoundVolume {
		get {
			return dynamicSoundVolume;
		}
	}

	public bool Subtitles {
		get {
			return UserSettings.Subtitles;
		}
		set {
			UserSettings.Subtitles = value;
		}
	}

	void Awake ()
	{
		// Only the registered manager survives scene loads; a second one removes itself.
		if (instance != null) {
			AssertUtility.Error("You can have only one AudioManager in the scene!");
			Destroy(gameObject);
			return;
		} else {
			instance = this;
		}
		DontDestroyOnLoad(this);

		LoadVolumes();

		EventManager.Connect<GameTimePausedEvent>(ReceiveGameTimePausedEvent);
	}

	void Update ()
	{
		// Sources destroyed with their scene are dropped first. The list is copied because a handler
		// update may call StopMusic, which removes items from musicSources during the loop.
		musicSources.RemoveAll(source => source == null);
		List<AudioSource> defensiveCopy = new List<AudioSource>(musicSources);
		
		foreach (AudioSource source in defensiveCopy) {
			SourceVolumeHandler volumeHandler = GetVolumeHandler(source);
			volumeHandler.AudioManagerUpdate();
		}
	}
	
	//gets or creates new volume handler
	private SourceVolumeHandler GetVolumeHandler (AudioSource source)
	{
		// A handler is added on first use, so every music source gets exactly one per game object.
		SourceVolumeHandler volumeHandler = source.gameObject.GetComponent<SourceVolumeHandler>();
		
		if (volumeHandler) {
			return volumeHandler;
		} else {
			return source.gameObject.AddComponent<SourceVolumeHandler>();
		}
	}
	
	private void PlayOneShotEffect (AudioClip audioClip, Vector3 position)
	{
		if (playAudioEffects) {
			AudioSource.PlayClipAtPoint(audioClip, position);
		}
	}
	
	/// <summary>
	/// Receive a game time event. Pauses or resumes the active loops based on game state
	/// </summary>
	/// <param name='data'>
	/// The data
	/// </param>
	private void ReceiveGameTimePausedEvent(GameTimePausedEvent data)
	{
		// Only loops started through PlayLoop(AudioSource, GameObject) are tracked here. A loop
		// that was paused or stopped before the game paused will be restarted on resume, because
		// it is not playing at that point.
		foreach (GameObject loopObject in activeLoops) {
			if (loopObject != null) {
				if (loopObject.audio.isPlaying && data.pause) {
					loopObject.audio.Pause();
				} else if (!loopObject.audio.isPlaying && !data.pause){
					loopObject.audio.Play();
				}
			}
		}
	}
}
