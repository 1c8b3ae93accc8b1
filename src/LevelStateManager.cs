using UnityEngine;
using System;

/// <summary>
/// Holds the level's state. When it becomes "end", the end sub-state runs "rotating" for
/// endStateRotationSeconds, then "zooming" for EndStateZoomSeconds, then "done".
/// </summary>
public class LevelStateManager : MonoBehaviour {
	public string currentState = "playing";
	public float endStateRotationSeconds = 5f;
	[SerializeField] float endStateZoomSeconds = 3f;
	string endSubState = string.Empty;
	DateTime endStartTime;
	ReplayManager rm;
	StatisticsHandler sh;

	public float EndStateZoomSeconds {
		get { return endStateZoomSeconds; }
	}

	public string EndSubState {
		get { return endSubState; }
	}

	void Start () {
		rm = GameObject.FindGameObjectWithTag ("ReplayManager").GetComponent<ReplayManager> ();
		sh = GameObject.FindGameObjectWithTag ("StatisticsHandler").GetComponent<StatisticsHandler> ();
	}

	void Update () {
		if (!currentState.Equals ("end")) {
			return;
		}
		if (endSubState.Equals (string.Empty)) {
			endSubState = "rotating";
			endStartTime = DateTime.Now;
			// A replay plays back a level that was already counted.
			if (!rm.replay) {
				sh.SubmitEndLevelStats ();
			}
			// The level is over: the player stops acting while the end camera runs.
			GameObject playerGO = GameObject.FindGameObjectWithTag ("Player");
			if (playerGO != null) {
				playerGO.GetComponent<Player> ().enabled = false;
			}
		}
		float endSeconds = (float)(DateTime.Now - endStartTime).TotalSeconds;
		if (endSeconds >= endStateRotationSeconds + endStateZoomSeconds) {
			endSubState = "done";
		} else if (endSeconds >= endStateRotationSeconds) {
			endSubState = "zooming";
		}
	}
}
