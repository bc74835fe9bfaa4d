/*
 * Fades one audio source's own volume between 0 and 1 at a rate per real second, advanced by
 * AudioManagerUpdate, then multiplies it by AudioManager's DynamicMusicVolume. FadeIn and FadeOut
 * set the rate from the remaining distance, so volume 0.4 with FadeIn(2.5) gives 0.24 per second.
 * Reaching 0 stops the music through AudioManager.
 */
using UnityEngine;

public class SourceVolumeHandler : MonoBehaviour
{
	private float volume = 0.0f;
	private float volumeChangeSpeed = 0.0f;
	
	public float VolumeChangeSpeed
	{
		get { return volumeChangeSpeed; }
	}
	
	public void AudioManagerUpdate()
	{
		if (volumeChangeSpeed != 0.0f)
			UpdateVolume();

		SetFinalVolume();
	}

	private void UpdateVolume()
	{
		if (volumeChangeSpeed < 0.0f)
		{
			volume += volumeChangeSpeed*GameTime.RealTimeDelta;
			if (volume <= 0.0f)
			{
				volume = 0.0f;
				volumeChangeSpeed = 0.0f;
                AudioManager.Instance.StopMusic(audio);
			}
		}
		else if (volumeChangeSpeed > 0.0f)
		{
			volume += volumeChangeSpeed*GameTime.RealTimeDelta;
			if (volume >= 1.0f)			
			{
				volume = 1.0f;
				volumeChangeSpeed = 0.0f;
			}
		}
	}
	
	public void SetLocalVolume(float volume)
	{
		this.volume = volume;
		SetFinalVolume();
	}
	
	/// <summary>
	/// A time of zero or less jumps straight to full volume, and FadeOut likewise jumps straight to
	/// silence.
	/// </summary>
	public void FadeIn(float time)
	{
		if (time > 0.0f)
			volumeChangeSpeed = (1.0f-volume)/time;
		else
		{
			volumeChangeSpeed = 0.0f;
			volume = 1.0f;
		}		
	}
	
	public void FadeOut(float time)
	{
		if (time > 0.0f)
			volumeChangeSpeed = -volume/time;
		else
		{
			volumeChangeSpeed = 0.0f;
			volume = 0.0f;
		}
	}
	
	private void SetFinalVolume()
	{
		audio.volume = volume*AudioManager.Instance.DynamicMusicVolume;
	}
}
