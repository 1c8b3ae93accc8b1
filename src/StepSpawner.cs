/*
 * Instantiates spawnedPrefab at its own transform every stepsBetweenSpawns clock steps, and on
 * request spawns specialSpawnedPrefab with SetPermenantState called on its Spawn_PFX_2.
 */
using UnityEngine;

public class StepSpawner : MonoBehaviour
{
	StepClock sc;
	
	public int stepsBetweenSpawns = 1;
	int stepCounter;
	
	public GameObject spawnedPrefab;
	public GameObject specialSpawnedPrefab; // NOT IN Step Routine. Special_Spawn_Buttons, etc.


	void Start ()
	{
		sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
	}
	
	void Update ()
	{
		if(sc.stepFrame)
		{
			OnStep();
		}
	}
	void OnStep()
	{
		stepCounter ++;
		// With stepsBetweenSpawns 3, spawns happen on steps 3, 6 and 9; a value of 0 or less never
		// matches after the increment.
		if(stepCounter == stepsBetweenSpawns)
		{
			Instantiate(spawnedPrefab, transform.position, transform.rotation);
			stepCounter = 0;
		}
	}

	public void SpawnSpecialPrefab()
	{
		GameObject go = Instantiate(specialSpawnedPrefab, transform.position, transform.rotation) as GameObject;
		Spawn_PFX_2 spawnedButton = go.GetComponent<Spawn_PFX_2>();
		spawnedButton.SetPermenantState();
	}
}
