/*
 * Emits one particle at this object's position on a rhythm of clock steps, using the particle
 * system's own start size, lifetime and colour.
 */
using UnityEngine;

public class PFX_SpawnEveryXBeats : MonoBehaviour {
	public int spawnEveryXBeats = 1;
	public int startDelayInBeats;
	StepClock sc;
	ParticleSystem ps;
	public int beatCounter;
	bool delayedStart = true;
	public bool spawnOnFirstBeat;

	// Use this for initialization
	void Start () {
		sc = GameObject.FindGameObjectWithTag ("StepClock").GetComponent<StepClock> ();
		ps = this.gameObject.GetComponent<ParticleSystem> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (sc.stepFrame) {
			OnStep();
		}
	}

	void OnStep () {
		// E.g. startDelayInBeats 2 and spawnEveryXBeats 3: steps 1 and 2 run the delay and reset
		// the counter, so emission falls on steps 5, 8, 11 and so on. spawnOnFirstBeat adds a
		// single emission on the first step, even during the delay.
		beatCounter++;
		// If delayedStart and beatCounter meets startDelayInBeats
		if (delayedStart && beatCounter >= startDelayInBeats) {
			delayedStart = false;
			beatCounter = 0;
		}

		if (spawnOnFirstBeat) {
			SpawnPFX();
			spawnOnFirstBeat = false;
		}

		if (!delayedStart && beatCounter == spawnEveryXBeats) {
			SpawnPFX();
			beatCounter = 0;
		}
	}

	void SpawnPFX () {
		float startSize = ps.startSize;
		float lifetime = ps.startLifetime;
		Color32 color = ps.startColor;
		ps.Emit (this.transform.position, Vector3.zero, startSize, lifetime, color);
	}
}
