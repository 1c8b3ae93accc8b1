/*
 * Draws a preview segment from the player to the cell it will enter next. It reads the Player on
 * its parent object and shows the line only outside replay, while the player's state is "live",
 * its step action is "move" and the next position lies inside the level cube. In every other case
 * the renderer is disabled.
 */
using UnityEngine;
using System;

public class NextDirectionLine : MonoBehaviour {
	GameObject playerGO;
	public Player player;
	ReplayManager rm;
	LevelCube lc;
	LineRenderer lr;
	// Use this for initialization
	void Start () {
		playerGO = this.transform.parent.gameObject;
		player = playerGO.GetComponent<Player> ();
		rm = GameObject.FindGameObjectWithTag ("ReplayManager").GetComponent<ReplayManager> ();
		lc = GameObject.FindGameObjectWithTag ("LevelCube").GetComponent<LevelCube> ();
		lr = this.gameObject.GetComponent<LineRenderer> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (!rm.replay) {
			if (player.State.Equals("live")){
				if (player.StepAction.Equals ("move")) {
					Vector3 nextPos = lc.NextPosition (playerGO.transform.position, player.RelativeDirection);
					if (lc.isPointInCube (nextPos)) {
						lr.enabled = true;
						lr.SetPosition (0, playerGO.transform.position);
						lr.SetPosition (1, nextPos);
					} else {
						lr.enabled = false;
					}
				}
				else {
					lr.enabled = false;
				}
			} else {
				lr.enabled = false;
			}
		} else {
			lr.enabled = false;
		}
	}
}
