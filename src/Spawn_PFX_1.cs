/*
 * Spins this object about its Y axis at rotationsPerStep full turns per step; e.g. 0.5 rotations
 * with a 500 ms step gives 360 degrees per second.
 */
using UnityEngine;

public class Spawn_PFX_1 : MonoBehaviour {
	StepClock sc;
	public float rotationsPerStep;
	// Use this for initialization
	void Start () {
		sc = GameObject.FindGameObjectWithTag ("StepClock").GetComponent<StepClock> ();
	}
	
	// Update is called once per frame
	void Update () {
		StepRotation ();
	}

	void StepRotation () {
		float degreesPerSecond = (360 * rotationsPerStep) / ((float)sc.stepTS.TotalMilliseconds/1000);
		Vector3 rotAmount = new Vector3 (0, (degreesPerSecond * Time.deltaTime), 0);
		this.transform.Rotate (rotAmount);
	}
}
