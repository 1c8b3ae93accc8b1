/*
 * Makes a line renderer pulse with the step clock: on each step its width jumps to originalSize
 * times sizeBoost, then shrinks linearly back to originalSize over one step length.
 */
using UnityEngine;
using System;

public class FlashingStepLineRenderer : MonoBehaviour {
	StepClock sc;
	LineRenderer lr;
	GameObject playerGO;
	public float originalSize;
	float originalValue;
	public float currentSize;
	bool playerInRange;
	public float valueBoost = 1.1f;
	public float sizeBoost = 2.5f;
	public float stepFractionToBoost = 0.25f;
	public float maxPlayerDistance = 100f;
	// Use this for initialization
	void Start () {
		sc = GameObject.FindGameObjectWithTag ("StepClock").GetComponent<StepClock> ();
		lr = this.gameObject.GetComponent<LineRenderer> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (sc.stepFrame) {
			OnStep();
		}
		SizeDecay();
	}

	void OnStep () {
		MaxSize ();
	}

	void SizeDecay() {
		if (currentSize >= originalSize) {
			TimeSpan timeSinceLastStep = DateTime.Now - sc.getLastStepTime ();
			float timeSinceLastStepInMs = (float)timeSinceLastStep.TotalMilliseconds;
			float stepLenInMs = (float)sc.stepTS.TotalMilliseconds;
			// completion is the fraction of the current step elapsed, clamped to 1; e.g.
			// originalSize 1 and sizeBoost 2.5 give width 2.5 at the step, 1.75 halfway and 1 from
			// the step's end onward.
			float completion = timeSinceLastStepInMs/stepLenInMs;
			if (completion > 1.0f){
				completion = 1.0f;
			}
			float boostedSize = originalSize * sizeBoost;
			float difference = boostedSize - originalSize;
			currentSize = boostedSize - completion * difference;
		}
		lr.SetWidth(currentSize,currentSize);
	}

	void MaxSize() {
		currentSize = originalSize * sizeBoost;
		lr.SetWidth(currentSize,currentSize);
	}
}
