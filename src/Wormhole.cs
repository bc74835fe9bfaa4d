using UnityEngine;

/// <summary>
/// Opens openTime seconds after the level starts and launches the wavelets under it. Its time only
/// runs while it is enabled, so a disabled wormhole holds its waves back.
/// </summary>
public class Wormhole : MonoBehaviour
{
	public float openTime = 0;

	private float timeRunning = 0;
	private bool opened = false;

	/** The wavelet with a path that spawns first after the wormhole opens. */
	public Wavelet FindFirstWaveletWithPath()
	{
		Wavelet first = null;
		foreach (Wavelet wavelet in GetComponentsInChildren<Wavelet>())
		{
			if (wavelet.navigationPath && (!first || wavelet.SpawnTimeFromWormholeStart < first.SpawnTimeFromWormholeStart))
				first = wavelet;
		}
		return first;
	}

	private void Update()
	{
		if (opened)
			return;

		timeRunning += Time.deltaTime;
		if (timeRunning >= openTime)
		{
			opened = true;
			foreach (Wavelet wavelet in GetComponentsInChildren<Wavelet>())
				wavelet.SendMessage("LaunchWavelet");
		}
	}
}
