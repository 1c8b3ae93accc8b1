using UnityEngine;
using System.Collections.Generic;
using System;

public class BasicPlayerCamera : MonoBehaviour
{
	StepClock sc;
	LevelCube lc;
	GameObject bcdGO;
	public Vector3 cameraOffset;
	Vector3 originalCameraOffset;
	Vector3 lastCameraOffset;
	GameObject playerGO;
	Vector3 lastPlayerPos;
	Vector3 targetPos;
	DateTime shiftStartTime;
	DateTime nextStepTime;
	List<GameObject> obscuredBeamGOs;
	public string cameraState;
	bool lookDown = true;

	// Use this for initialization
	void Start ()
	{
		sc = GameObject.FindGameObjectWithTag ("StepClock").GetComponent<StepClock>();
		lc = GameObject.FindGameObjectWithTag ("LevelCube").GetComponent<LevelCube>();
		bcdGO = GameObject.FindGameObjectWithTag ("BasicCubeDisplay");
		originalCameraOffset = cameraOffset;
		lastCameraOffset = cameraOffset;
		obscuredBeamGOs = new List<GameObject> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (playerGO == null) {
			FindPlayerGO ();
			if (cameraState.Equals ("shifting to spawn")) {
				ShiftToSpawn ();
			}
			return;
		} 
		TrackPlayerGO();
		if (sc.stepFrame) {
			OnStep();
		}
	}

	void OnStep(){
		if (playerGO != null) {
			ObscureVerticleBeams();
		}
	}

	/// <summary>
	/// Used when the camera is static, and the player has been lost. 
	/// The camera will ease towards the spawn, finish the shift and transition to the "static" state
	/// </summary>
	public void EnterShiftToSpawnState(){
		cameraState = "shifting to spawn";
	}
	void ShiftToSpawn(){
		GameObject startGO = GameObject.FindGameObjectWithTag ("Start");
		float b = sc.getBeatCoefficent ();
		if (b >= 1f) {
			b = 1f;
			cameraState = "static";
		}
		Vector3 newCamPos = Vector3.Lerp (lastPlayerPos + cameraOffset, startGO.transform.position + originalCameraOffset, b);
		Vector3 newWatchPos = Vector3.Lerp (lastPlayerPos, startGO.transform.position, b);
		this.transform.position = newCamPos;
		this.transform.LookAt (newWatchPos, Vector3.up);
	}

	/// <summary>
	/// ObscVerticalBeams attempts to locate vertical beams that should be obscured due to player position, 
	/// and it obscures the obscuredBeams
	/// </summary>
	void ObscureVerticleBeams(){
		// Grab all the beams connected to BCD
		List<GameObject> beamList = new List<GameObject>();
		// Loop for number of children
		for (int i = 0; i < bcdGO.transform.childCount;i++){
			GameObject bcdChild = bcdGO.transform.GetChild(i).gameObject;
			BuildingLine bl = bcdChild.GetComponent<BuildingLine>();
			Vector3 dir = (bl.pointV3s[0] - bl.pointV3s[1]);
			dir = V3Plus.MakeV3Absolute(dir);
			dir = Vector3.Normalize(dir);
			// We only care about verticle beams
			if (dir.Equals(Vector3.up)){
				beamList.Add(bcdChild);
			}
		}
		// The three points that will obscure beams if one of the beam points meets with it, or the place at which the player was before the last step (the clipping one)
		List<Vector3> beamPointsInFront = new List<Vector3>();
		int unitsLookingDown = 4;
		Vector3 theClippingOne = new Vector3(playerGO.transform.position.x,playerGO.transform.position.y,playerGO.transform.position.z - lc.zSegmentLength);
		if (theClippingOne.z >= 0){
			beamPointsInFront.Add(theClippingOne);
		}
		for (int i = 0; i < unitsLookingDown; i++) {
			Vector3 pointInFront = new Vector3(playerGO.transform.position.x,playerGO.transform.position.y,playerGO.transform.position.z + (lc.zSegmentLength * i));
			beamPointsInFront.Add(pointInFront);
		}
		// Obscure beams
		for (int i = 0; i < beamList.Count; i++) {
			for (int j = 0; j < beamPointsInFront.Count;j++){
				bool obs = beamPointsInFront[j] == beamList[i].GetComponent<BuildingLine>().pointV3s[0];
				if (obs){
					beamList[i].GetComponent<LineRenderer>().enabled = false;
					obscuredBeamGOs.Add(beamList[i]);
				}
			}
		}
		for (int i = 0; i < obscuredBeamGOs.Count; i++) {
			bool needToUnobscure = false;
			for (int j = 0; j < beamPointsInFront.Count; j++) {
				if (obscuredBeamGOs[i].GetComponent<BuildingLine>().pointV3s[0] == beamPointsInFront[j]){
					needToUnobscure = true;
					break;
				}
			}
			if (!needToUnobscure){
				obscuredBeamGOs[i].GetComponent<LineRenderer>().enabled = true;
			}
		}
	}

	void FlipCameraYOffset () {
		if (playerGO.transform.position.y == lc.axisSizes.y && cameraOffset.y < 0) {
			cameraOffset.y = cameraOffset.y * -1;
		}
		if (playerGO.transform.position.y == 0 && cameraOffset.y > 0) {
			cameraOffset.y = 10.0f;
		}
	}

	/// <summary>
	/// Move the camera and look at to follow player's trail
	/// </summary>
	void TrackPlayerGO(){
		if (cameraState.Equals ("shifting")) {
			if (DateTime.Now > nextStepTime) {
				cameraState = "static";
				lastPlayerPos = targetPos;
				lastCameraOffset = cameraOffset;
			}
			if (cameraState.Equals ("shifting")) {
				TimeSpan totalShiftingTime = nextStepTime - shiftStartTime;
				TimeSpan currentShiftTime = DateTime.Now - shiftStartTime;
				float shiftCompletion = (float)currentShiftTime.Ticks / (float)totalShiftingTime.Ticks;
				Vector3 curPos = Vector3.Lerp (lastPlayerPos, targetPos, shiftCompletion);
				Vector3 dir = new Vector3 (lastPlayerPos.x - targetPos.x, lastPlayerPos.y - targetPos.y, lastPlayerPos.z - targetPos.z);
				dir = V3Plus.MakeV3Absolute (dir);
				dir = Vector3.Normalize (dir);
				if (dir == Vector3.up) {
					// if coordinate direction is is up/down
					Vector3 di = Vector3.zero;
					if (lastPlayerPos.y > targetPos.y) {
						di.x = originalCameraOffset.x;
						di.y = originalCameraOffset.y * -1;
						di.z = originalCameraOffset.z;
					} else {
						di = originalCameraOffset;
					}
					cameraOffset = Vector3.Lerp (lastCameraOffset, di, shiftCompletion);
				}
				this.transform.position = curPos + cameraOffset;

				this.transform.LookAt (curPos, Vector3.up);
			}
		} 
		if (cameraState.Equals ("static")) {
			if (lastPlayerPos != playerGO.transform.position) {
				cameraState = "shifting";
				nextStepTime = sc.getNextStepTime ();
				shiftStartTime = DateTime.Now;
				targetPos = playerGO.transform.position;
				return;
			}
			this.transform.position = playerGO.transform.position + cameraOffset;
			this.transform.LookAt (playerGO.transform.position, Vector3.up);
		}
	}

	/// <summary>
	/// Find the player GO.
	/// </summary>
	void FindPlayerGO () {
		GameObject playerGO = GameObject.FindGameObjectWithTag ("Player");
		if (playerGO != null) {
			this.playerGO = playerGO;
			this.transform.position = playerGO.transform.position + cameraOffset;
			this.transform.LookAt(playerGO.transform.position, Vector3.up);
			lastPlayerPos = playerGO.transform.position;
			targetPos = this.playerGO.transform.position;
			cameraState = "static";
			cameraOffset = originalCameraOffset;
		}

	}
}
