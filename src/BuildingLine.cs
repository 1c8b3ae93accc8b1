/*
 * Grows one LineRenderer segment from its first point to its second over a timed cycle. A builder
 * first calls SetupBuildingLine, which stores the endpoints, fetches the renderer and collapses
 * the line, then BeginBuilding, which shows it and starts a Cycler. Update then drives Build each
 * frame until completion reaches 1 and the state becomes "active".
 */
using UnityEngine;
using System;
using CycleClasses;

public class BuildingLine : MonoBehaviour {
	LineRenderer lr;
	public Vector3[] pointV3s;
	public string state;
	public Vector3 shiftingPoint;
	public Cycler buildCycler;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (state.Equals ("ready")) {
			
		}
		if (state.Equals("building")){
			Build();
		}
		if (state.Equals("active")){
		}
		if (state.Equals ("destroying")) {
		}
	}
	
	void Build () {
		float completion = buildCycler.GetCycleCompletion ();
		float x = pointV3s [0].x + (pointV3s [1].x - pointV3s [0].x) * completion;
		float y = pointV3s [0].y + (pointV3s [1].y - pointV3s [0].y) * completion;
		float z = pointV3s [0].z + (pointV3s [1].z - pointV3s [0].z) * completion;
		// shiftingPoint is public so other scripts, such as a build-trail effect, can follow the
		// growing tip.
		shiftingPoint = new Vector3 (x, y, z);
		lr.SetPosition (1, shiftingPoint);
		if (completion >= 1) {
			state = "active";
		}
	}

	public void SetupBuildingLine (Vector3[] givenPointV3s){
		pointV3s = givenPointV3s;
		lr = this.gameObject.GetComponent<LineRenderer> ();
		// The end vertex is set to the start point, so the line has zero length until building
		// moves it.
		lr.SetPosition (1, pointV3s[0]);
		lr.enabled = false;
		state = "ready";
	}

	public void BeginBuilding (TimeSpan buildTS) {
		lr.enabled = true;
		buildCycler = new Cycler ((float)buildTS.TotalSeconds);
		state = "building";
	}
}
