using UnityEngine;

/// <summary>
/// Destroys its object timeOut seconds after it starts, in real time when useRealTime is set, so
/// that it works while the game is paused.
/// </summary>
public class TimedObjectDestructor : MonoBehaviour
{
	public float timeOut = 1.0f;
	public bool useRealTime = false;

	private float startTime;

	private float Now()
	{
		return useRealTime ? Time.realtimeSinceStartup : Time.time;
	}

	private void Start()
	{
		startTime = Now();
	}

	private void Update()
	{
		if (Now() >= startTime + timeOut)
			Destroy(gameObject);
	}
}
