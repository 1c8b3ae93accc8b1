using UnityEngine;
using System.Collections.Generic;
using CycleClasses;
using System;

public class RateBuilderCubeDisplay : MonoBehaviour {
	public string mode = string.Empty;
	LevelCube lc;
	public float secondsToBuild;
	public Material lineRendererMaterial;
	public List<GameObject> lineGOs;
	int lastLerpIndex;
	Cycler cycler;
	public GameObject buildTrailPFXGO;

	// Use this for initialization
	void Start () {
		lc = GameObject.FindGameObjectWithTag ("LevelCube").GetComponent<LevelCube> ();
		cycler = new Cycler (secondsToBuild);
		lineGOs = OrderLineGOsFromMode ();
	}
	
	// Update is called once per frame
	void Update () {
		int currentLerpIndex = Mathf.RoundToInt(cycler.GetCycleCompletion () * lineGOs.Count);
		float secondsPerLine = secondsToBuild / lineGOs.Count;
		for (int i = lastLerpIndex; i < currentLerpIndex; i++) {
			GameObject lGO = lineGOs[i];
			BuildingLine bl = lGO.GetComponent<BuildingLine>();
			bl.BeginBuilding(TimeSpan.FromSeconds(secondsPerLine));
			lastLerpIndex++;
		}

		// Adjust build effect GO to find cycle building point
		// If build tarilGO attached
		if (buildTrailPFXGO != null) {
			// If completion is recorded
			if (currentLerpIndex > 0) {
				buildTrailPFXGO.transform.position = lineGOs[currentLerpIndex - 1].GetComponent<BuildingLine>().shiftingPoint;
			}
			if (currentLerpIndex == lineGOs.Count) {
				ParticleSystem[] pss = buildTrailPFXGO.GetComponentsInChildren<ParticleSystem>();
				for (int i = 0; i < pss.Length; i++) {
					pss[i].emissionRate = 0.0f;
				}
			}
		}
	}

	List<GameObject> OrderLineGOsFromMode () {
		List<GameObject> allLineGOs = GetLineGOs ();
		if (mode.Equals (string.Empty)) {
			return allLineGOs;
		}
		if (mode.Equals ("ZYX Ascending")) {
			return ZYXAscendingLines(allLineGOs);
		}
		print ("WARNING: RateBuilderCubeDisplay mode string set to a mode that does not exist");
		return allLineGOs;
	}

	List <GameObject> ZYXAscendingLines (List<GameObject> givenLineGOs) {
		// Get LevelCubeDisplay lines
		// BuildingLineGOFromStartPos for every line, use list from gameobjectFinders to set order
		// Apply to BuildingLine list here, create list here
		List<GameObject> newList = new List<GameObject> ();
		// loop for number of z divisions plus 2
		// loop for number of ~ divisions plus 2
		// loop for number of |~ divisions plus 2
		// x axis (for starts) 
		for (int zInc = 0; zInc < lc.axisDivisions.z+2; zInc++) {
			for (int yInc = 0; yInc < lc.axisDivisions.y+2; yInc++) {
				for (int xInc = 0; xInc < lc.axisDivisions.x+2; xInc++) {
					float xPos = lc.xLimits[0] + xInc * lc.xSegmentLength;
					float yPos = lc.yLimits[0] + yInc * lc.ySegmentLength;
					float zPos = lc.zLimits[0] + zInc * lc.zSegmentLength;
					Vector3 curPos = new Vector3(xPos, yPos, zPos);
					GameObject lineGO = BuildingLineGOFromStartPosition(curPos, givenLineGOs);
					if (lineGO != null){
						newList.Add(lineGO);
						xInc--;
					}
				} // 3
			} // 2
		} // 1
		// return sorted list
		return newList;
	}

	GameObject BuildingLineGOFromStartPosition (Vector3 givenPos, List<GameObject> givenGOList)
	{
		// For each lineGO
		for (int i = 0;i<givenGOList.Count;i++) {
			// pointV3s[0]
			Vector3 ptV3 = givenGOList[i].GetComponent<BuildingLine>().pointV3s[0];
			// If givenPos && pointV3s[0] match
			if (ptV3 == givenPos){
				// Return that lineGO
				GameObject lGO = givenGOList[i];
				givenGOList.RemoveAt(i);
				return lGO;
			}
		}
		return null;
	}

	List<GameObject> GetLineGOs () {
		List<GameObject> lineGOs = new List<GameObject> ();
		GameObject[] cbls = GameObject.FindGameObjectsWithTag("CubeBoundryLine");
		for (int i = 0; i < cbls.Length; i++) {
			lineGOs.Add(cbls[i]);
		}
		GameObject[] cils = GameObject.FindGameObjectsWithTag ("CubeInteriorLine");
		for (int i = 0; i < cils.Length; i++) {
			lineGOs.Add(cils[i]);
		}
		return lineGOs;
	}

}
