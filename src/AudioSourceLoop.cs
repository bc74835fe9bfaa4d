/*
 * Plays start, loop and end clips in sequence through a state machine. Play must keep being called
 * to sustain the loop, and UpdateLoop, called regularly, advances the phases.
 */
using UnityEngine;

public class AudioSourceLoop : MonoBehaviour {

	public enum LoopState
	{
		Stopped,
		Starting,
		Looping,
		Ending
	}

	public AudioSource start;
	public AudioSource loop;
	public AudioSource end;

    LoopState state = LoopState.Stopped;

    public LoopState State
    {
        get { return state; }
        set { state = value; }
    }

	float playCallTime;

	public void Play()
	{
		playCallTime = Time.realtimeSinceStartup;

		if(state == LoopState.Stopped)
		{
			state = LoopState.Starting;
			start.Play ();
		}
	}

	public void UpdateLoop()
	{
		if(state == LoopState.Starting)
		{
			if(!start.isPlaying)
			{ 
				loop.Play ();
				state = LoopState.Looping;
			}
		}
		else if(state == LoopState.Looping)
		{
			// Ends the loop after 0.2 real seconds without a Play call, so a last call at 10.0
			// ends it on a check after 10.2.
			if(playCallTime < Time.realtimeSinceStartup - 0.2f)
			{
				state = LoopState.Ending;
				loop.Stop ();
				end.Play ();
			}
		}
		else if(state == LoopState.Ending)
		{
			if(!end.isPlaying)
				state = LoopState.Stopped;
		}
	}
}
