using UnityEngine;

public class PFX_LifetimeToSteps : MonoBehaviour {
	public int lifeTimeInSteps = 2;
	StepClock sc;
	// Use this for initialization
	void Start () {
		sc = GameObject.FindGameObjectWithTag ("StepClock").GetComponent<StepClock> ();
		ParticleSystem ps = this.gameObject.GetComponent<ParticleSystem>();
		float lifeTimeInSec = (float)sc.stepTS.TotalMilliseconds * lifeTimeInSteps / 1000f;
		ps.startLifetime = lifeTimeInSec;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
