using UnityEngine;

public class LevelConnectorPipe : MonoBehaviour {
	StepClock sc;
	public float rotationsPerStep;
	public float distancePerStep = 10f;

	// Use this for initialization
	void Start () {
		sc = GameObject.FindGameObjectWithTag ("StepClock").GetComponent<StepClock> ();
	}
	
	// Update is called once per frame
	void Update () {
		RotateLCP ();
		MoveLCP ();
	}

	/// <summary>
	/// Move the level connecter pipe towards the player
	/// </summary>
	void MoveLCP () {
		float stepTSInSeconds = (float)sc.stepTS.TotalMilliseconds / 1000f;
		float velocity = distancePerStep / stepTSInSeconds;
		this.transform.position = new Vector3 (this.transform.position.x, this.transform.position.y, this.transform.position.z + (Time.deltaTime * velocity));
	}

	void RotateLCP () {
		float stepTSInSeconds = (float)sc.stepTS.TotalMilliseconds / 1000f;
		float rotations = rotationsPerStep / stepTSInSeconds;
		float degrees = 360f * rotations;
		Vector3 rotAmount = new Vector3(0,0,degrees*Time.deltaTime);
		this.transform.Rotate (rotAmount);
	}
}
