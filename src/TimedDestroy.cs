/*
 * Destroys its GameObject on the first frame more than timerSeconds after Start.
 */
using UnityEngine;

public class TimedDestroy : MonoBehaviour
{
	public float timerSeconds;
	public float startTime;

	void Start(){startTime = Time.time;}

	
	void Update ()
	{
		if(Time.time > startTime + timerSeconds)
		{
			Destroy(gameObject);
		}
	}
}
