/*
 * Keeps targetGO active but turns it off for a single frame every resetEveryRealtimeSeconds of
 * wall-clock time; the following frame turns it back on.
 */
using UnityEngine;
using System;

public class RepeatedEnableDisable : MonoBehaviour {
	public GameObject targetGO;
	public float resetEveryRealtimeSeconds = 1.0f;
	DateTime nextResetTime;

	// Use this for initialization
	void Start () {
		nextResetTime = DateTime.Now.AddMilliseconds (resetEveryRealtimeSeconds * 1000);
	}
	
	// Update is called once per frame
	void Update () {
		if (DateTime.Now > nextResetTime) {
			targetGO.SetActive(false);
			nextResetTime = DateTime.Now.AddMilliseconds (resetEveryRealtimeSeconds * 1000);
			return;
		}
		targetGO.SetActive(true);
	}
}
