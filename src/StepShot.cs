using UnityEngine;
using System.Collections.Generic;

public class StepShot : MonoBehaviour
{
	LevelCube lc;
	StepClock sc;
	PlayerSpawner playerSpawner;

	public Vector3[] relativeMovements; // Given by Editor
	public List<Vector3> positions; // Generated
	public List<Vector3> absoluteDirectionVectors; // Real Time

	public GameObject[] fatalCollisionPFX;
	public GameObject[] offCubePFX;
	public GameObject[] movePFX;

	public GameObject iconGO; // Optional, For Warning Icons
	public GameObject warningIconGO; // Optional, For Warning Icons

	int _positionIterator;			// Track Current Index for Shot Movement
	public int PositionIterator{	// Tracks Shot's Distance Traveled
		get{return _positionIterator;}
	}

	void Start ()
	{
		lc = GameObject.FindGameObjectWithTag("LevelCube").GetComponent<LevelCube>();
		sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
		
		positions = lc.PositionsFromTransformAndRelativeMovements(transform, relativeMovements);
		transform.parent = GameObject.Find("Shots Master Parent").transform;

		transform.GetComponentInChildren<ParticleSystem>().renderer.material.renderQueue = 4001;
	}

	void Update ()
	{
		if(playerSpawner == null)
		{
			try{
				playerSpawner = GameObject.FindGameObjectWithTag("Start").GetComponent<PlayerSpawner>();
			}catch(System.NullReferenceException){}
		}

		if(sc.stepFrame)
		{
			OnStep();
		}
	}

	void OnStep()
	{
		StepMove();
	}
	void StepMove()
	{
		if(_positionIterator == positions.Count) // Positions, end of Cube
		{
			OnCubeExit(); // Did Last Move, Disappear!!!
			return;
		}
		if(playerSpawner != null && V3Plus.AlmostEqual(positions[_positionIterator], playerSpawner.spawnPos.position, 0.1f)) // Reached Player Spawn (Start) !!!
		{
			OnCubeExit();
			return;
		}
		transform.position = positions[_positionIterator];

		if(_positionIterator != 0)
		{
			Vector3 lastPosition = positions[_positionIterator-1];
			Vector3 currentPosition = positions[_positionIterator];
			Vector3 direction = currentPosition - lastPosition;
			absoluteDirectionVectors.Add(Vector3.Normalize(direction));
		}

		if(movePFX != null){PFX.InstantiatePFXArrayAtTransform(movePFX, transform);}


		_positionIterator++;
	}
	public void OnFatalCollision()
	{
		PFX.InstantiatePFXArrayAtTransform(fatalCollisionPFX, transform);

		if(iconGO != null) // Turn off Destination Arrow
		{iconGO.GetComponent<ParticleSystem>().renderer.enabled = false;}
		
		gameObject.SetActive(false);
		Destroy(gameObject);
	}
	void OnCubeExit()
	{
		for(int i = 0; i < offCubePFX.Length; i++)
		{
			Instantiate(offCubePFX[i], transform.position, transform.rotation);
		}

		gameObject.SetActive(false); // If Optional Destruction Does Not Happen Immediately...
		Destroy(gameObject);
	}

	// External Methods
	public Vector3 GetLastPosition()
	{
		if(_positionIterator > 1)
		{
			return positions[_positionIterator-2]; // Position That WAS Reachable Last Step, Reachable!
		}
		else if(_positionIterator == 1) // Special Case
		{
			return positions[1];
		}

		return new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
	}
}
