/*
 * Produces a beat tick from wall-clock time. On each Update where DateTime.Now has passed
 * nextStepTime, it sets stepFrame, counts the step and schedules the next one a period later;
 * other scripts poll stepFrame in that same frame. lastStepTime takes the tick time on the
 * following frame, and getBeatCoefficent measures the time since it in periods.
 */
using UnityEngine;

public class StepClock : MonoBehaviour
{
	// Public Fields
	public bool stepEnabled = true;
	public bool stepFrame;
	public float bpm = 1;
	public int steps;
	public System.TimeSpan stepTS;

	// Local Fields...
	private System.DateTime nextStepTime;
	private System.DateTime tempLastStepTime;
	private System.DateTime lastStepTime;
	private float lastStepRate;
	private bool setLastStepTimeOnNextFrame;

	// Use this for initialization
	void Start ()
	{
		lastStepRate = bpm;
		// At bpm 120 the period is 1000/(120/60) = 500 ms; stepTS is set only here, though
		// isStepFrame reads bpm on every step.
		stepTS = System.TimeSpan.FromMilliseconds ((1000.0f / (bpm / 60.0f)));
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(stepEnabled)
		{
			stepFrame = isStepFrame ();
			if(stepFrame)
			{
				steps++;
				setLastStepTimeOnNextFrame = true;
			}
			
			if(!stepFrame && setLastStepTimeOnNextFrame)
			{
				this.lastStepTime = tempLastStepTime;
				setLastStepTimeOnNextFrame = false;
			}
		}
	}
	
	bool isStepFrame()
	{
		if(System.DateTime.Now > nextStepTime)
		{
			this.tempLastStepTime = System.DateTime.Now;
			this.nextStepTime = System.DateTime.Now.AddMilliseconds((1000.0f/(bpm/60.0f)));
			return true;
		}
		else
		{
			return false;
		}
	}

	public System.DateTime getNextStepTime()
	{
		return nextStepTime;
	}

	public System.DateTime getLastStepTime()
	{
		return lastStepTime;
	}
	
	public float getBeatCoefficent()
	{
		System.TimeSpan lastBeatTimespan = System.DateTime.Now - this.lastStepTime;
		float returnCoefficient = ((float)lastBeatTimespan.TotalMilliseconds / (float)this.stepTS.TotalMilliseconds);
		return returnCoefficient;
	}
}
