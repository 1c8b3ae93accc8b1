/*
 * On each clock step it reads the next entry of the looping shotPattern and instantiates
 * shotPrefab at its transform when the entry is true. With relativePositioning it first moves
 * itself to the grid position that LevelCube computes from relativeGridPosition.
 */
using UnityEngine;

public class StepTurret : MonoBehaviour
{
	LevelCube lc;
	StepClock sc;
	public Vector3 relativeGridPosition;
	public GameObject shotPrefab;

	public bool relativePositioning = true;

	public bool[] shotPattern;
	private int shotIndex; // Iterator

	Vector3 orientation;

	void Start ()
	{
		lc = GameObject.FindGameObjectWithTag("LevelCube").GetComponent<LevelCube>();
		sc = GameObject.FindGameObjectWithTag("StepClock").GetComponent<StepClock>();
		orientation = Vector3.Normalize(transform.rotation.eulerAngles);

		if(relativePositioning)
		{
			transform.position = lc.WorldPositionFromRelativeGridPosition(relativeGridPosition);
		}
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
		Fire();
	}
	void Fire()
	{
		bool bFire = shotPattern[shotIndex];
		if(bFire)
		{
			Instantiate(shotPrefab, gameObject.transform.position, gameObject.transform.rotation);
		}
		
		shotIndex++;
		// Wrapping makes the pattern repeat, so {true, false, false} fires on steps 1, 4 and 7.
		if(shotIndex == shotPattern.Length)
		{
			shotIndex = 0;
		}
	}
}
