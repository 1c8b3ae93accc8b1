/*
 * Draws a sphere of particles around this object and redraws it on every clock step. Start picks
 * sphereParticles random unit directions and gives each one, at random, to pss[0] or pss[1]. Each
 * step, OnStep emits one particle per direction at a radius chosen by the current state. Other
 * scripts switch the state through EnterCollapseState, EnterExpandState or SetPermenantState.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spawn_PFX_2 : MonoBehaviour {
	StepClock sc;
	public ParticleSystem[] pss;
	ParticleSystem ps;
	public float sphereRadius = 25f;
	string state = "static";
	List<Vector3> spherePoints;
	List<int[]> pointToPSIndexList;
	public int sphereParticles;
	bool testSphereEmission = true;
	public int shiftSteps = 3;
	int shifts;

	// Use this for initialization
	void Start () {
		sc = GameObject.FindGameObjectWithTag ("StepClock").GetComponent<StepClock> ();
		spherePoints = FillSpherePoints (sphereParticles, sphereRadius);
		pointToPSIndexList = FillPointsToPSIndexList (sphereParticles);
	} 
	
	// Update is called once per frame
	void Update () {
		if (sc.stepFrame) {
			OnStep ();
		}
	}

	void OnStep () {
		if (state.Equals("static")){
			EmitParticles(sphereRadius);
		}
		if (state.Equals ("collapsing")) {
			shifts++;
			// Collapse shrinks in equal shares: radius 25 over 3 steps gives 16.7, 8.3 and 0, then
			// the state returns to "static", so the full sphere is emitted again from the next
			// step.
			float sphereRadiusTarget =  sphereRadius - (sphereRadius * ( (float)shifts/ (float)shiftSteps ) );
			EmitParticles (sphereRadiusTarget);
			if (shifts == shiftSteps) {
				state = "static";
				shifts = 0;
			}
		}
		if (state.Equals ("expanding")) {
			shifts++;
			// With the same numbers, expansion grows through 8.3, 16.7 and 25, then moves to the
			// empty state, in which nothing is emitted.
			float sphereRadiusTarget =  0 + (sphereRadius * ( (float)shifts/ (float)shiftSteps ) );
			EmitParticles (sphereRadiusTarget);
			if (shifts == shiftSteps) {
				state = string.Empty;
				shifts = 0;
			}
		}
		if (state.Equals("permenant")){
			EmitPermenantParticles(sphereRadius);
			state = string.Empty;
		}
	}

	public void SetPermenantState () {
		state = "permenant";
	}

	void EmitPermenantParticles (float givenSphereRadius) {
		// This is just going to be an emit almost forever particle system
		for (int i = 0; i < spherePoints.Count; i++) {
			ParticleSystem ps = pss [pointToPSIndexList [i] [1]];
			// A lifetime of float.MaxValue keeps these particles alive indefinitely, and the
			// caller clears the state so they are emitted only once.
			ps.Emit (spherePoints [i] * givenSphereRadius + this.transform.position, Vector3.zero, ps.startSize, float.MaxValue, ps.startColor);
		}
	}

	void EmitParticles (float givenSphereRadius) {

		// Particles live for exactly one step length, so each step's emission takes over from the
		// last one.
		float stepTSInS = (float)sc.stepTS.TotalMilliseconds / 1000;
		for (int i = 0; i < spherePoints.Count; i++) {
			int[] curPointToPSIndex = pointToPSIndexList [i];
			ParticleSystem ps = pss [curPointToPSIndex [1]];
			float psStartSize = ps.startSize;
			Color psStartColor = ps.startColor;
			ps.Emit (spherePoints [i] * givenSphereRadius + this.transform.position, Vector3.zero, psStartSize, stepTSInS, psStartColor);
		}
	}

	public void EnterExpandState (int givenStepsToExpand) {
		shiftSteps = givenStepsToExpand;
		state = "expanding";
	}

	public void EnterCollapseState (int givenStepsToCollapse) {
		shiftSteps = givenStepsToCollapse;
		state = "collapsing";
	}

	List<Vector3> FillSpherePoints (int givenPoints, float givenSphereRadius) {
		List<Vector3> spherePoints = new List<Vector3> ();
		for (int i = 0; i < givenPoints; i++) {
			Vector3 spherePoint = Random.onUnitSphere;
			spherePoints.Add (spherePoint);
		}
		return spherePoints;
	}

	List<int[]> FillPointsToPSIndexList (int givenPoints) { 
		List<int[]> returnList = new List<int[]>();
		for (int i = 0; i < givenPoints; i++) {
			int[] arrayInList = new int[2];
			if (Random.value < 0.5f) {
				arrayInList [0] = i;
				arrayInList [1] = 0;
			} else {
				arrayInList [0] = i;
				arrayInList [1] = 1;
			}

			returnList.Add (arrayInList);
		}
		return returnList;
	}
}
