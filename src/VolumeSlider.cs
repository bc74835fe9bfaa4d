using UnityEngine;

/// <summary>
/// Controls to change amount of sound and music.
/// </summary>
public class VolumeSlider : SliderControls
{
    [SerializeField]
    private AudioManager.AudioLayer audioLayer;

    /// <summary>
    /// Effect shown as demo when the volume slider is used.
    /// </summary>
    [SerializeField]
    private AudioSource testEffect;

    /// <summary>
    /// This is invoked by EzGui when the slider knob has moved.
    /// Saves the new slider setting as user preferences and plays sound demo.
    /// </summary>
    protected override void DoSliderAction()
    {        
        // SliderValue is saved for this slider's own layer, music or sound.
        AudioManager.Instance.SetVolume(SliderValue, audioLayer);
        AudioManager.Instance.SaveVolumes();

        PlayTestEffect();
    }

    /// <summary>
    /// Set knob to the correct value according to the configuration.
    /// </summary>
    protected override void RefreshState()
    {
        // Update the value according to what it is in the configuration.
        if (audioLayer == AudioManager.AudioLayer.Music)
            SetKnobToRatio(AudioManager.Instance.MusicVolume);
        else
            SetKnobToRatio(AudioManager.Instance.SoundVolume);
    }

    /// <summary>
    /// Plays the test effect.
    /// </summary>
    private void PlayTestEffect()
    {
        if (testEffect) 
            AudioManager.Instance.PlayIfSilent(testEffect);
    }
}
