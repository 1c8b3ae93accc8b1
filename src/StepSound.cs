/*
 * Keeps its position on the player camera every frame and plays the attached AudioSource on each
 * StepClock step.
 */
using UnityEngine;

public class StepSound : MonoBehaviour 
{
	public StepClock sc;
	public GameObject playerCamera;

	void Start () 
	{
	}
	
	void Update () 
	{
		if(sc.stepFrame)
		{
			OnStep();
		}
		gameObject.transform.position = playerCamera.transform.position;
	}

	void OnStep()
	{
		AudioSource audioSource = gameObject.GetComponent<AudioSource>();
		audioSource.Play();
	}
}
