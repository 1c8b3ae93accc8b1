/*
 * Runs the end-of-level camera from the LevelStateManager's end sub-state. It jumps to a start
 * point on the first frame, circles the End object while the sub-state is "rotating", then moves
 * forward while it is "zooming". Start finds its collaborators by tag, converts both grid-relative
 * points to world positions, and emits one burst of rising particles.
 */
using UnityEngine;

public class BasicEndCamera : MonoBehaviour
{
	private GameObject endGO;

	private LevelStateManager lsm;
	
	private LevelCube lc;
	
	public Vector3 zoomEndRelativePosition;
	
	public Vector3 zoomDestinationRelativePosition;
	
	private Vector3 zoomEndPosition;
	
	private Vector3 zoomDestinationPosition;
	
	public float rotationsToComplete = 2;
	
	public int endParticlesToEmit = 50;
	
	public float endParticleUpwardVelocity = 1;
	
	public float endParticleSize = 25;
	
	/// <summary>
	/// Cleared after the first Update, so the jump happens once, after Start has computed
	/// zoomEndPosition.
	/// </summary>
	private bool setEndPosition = true;
	
	// Use this for initialization
	void Start ()
	{
		endGO = GameObject.FindGameObjectWithTag("End");
		lsm = GameObject.FindGameObjectWithTag("LevelStateManager").GetComponent<LevelStateManager>();
		lc = GameObject.FindGameObjectWithTag("LevelCube").GetComponent<LevelCube>();
		
		EmitFloatingParticles();
		zoomEndPosition = lc.WorldPositionFromRelativeGridPosition(zoomEndRelativePosition);
		zoomDestinationPosition = lc.WorldPositionFromRelativeGridPosition(zoomDestinationRelativePosition);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (setEndPosition)
		{
			this.transform.position = zoomEndPosition;
			setEndPosition = false;
		}
		
		if (lsm.EndSubState.Equals("rotating"))
		{
			RotateAroundEnd();	
		}
		
		if (lsm.EndSubState.Equals("zooming"))
		{
			ZoomPastEnd();	
		}
	}
	
	private void RotateAroundEnd()
	{
		this.transform.LookAt(endGO.transform.position);
		
		// Example: 2 rotations over 10 seconds gives 72 degrees per second.
		float degreesPerSecond = (360 / lsm.endStateRotationSeconds) * rotationsToComplete;
		
		this.transform.RotateAround(endGO.transform.position, Vector3.up, 
				degreesPerSecond * Time.deltaTime); 
	}
	
	private void ZoomPastEnd()
	{
		float distanceTotal = Vector3.Distance(zoomDestinationPosition, zoomEndPosition);
		float unitsPerSecond = distanceTotal / lsm.EndStateZoomSeconds;
		
		// Moves along the camera's own forward axis, which the rotating phase left facing the end
		// object. The two zoom points only set the speed: 30 units over 3 seconds is 10 per
		// second.
		this.transform.Translate(Vector3.forward * Time.deltaTime * unitsPerSecond);
	}
	
	private void EmitFloatingParticles()
	{
		ParticleSystem ps = endGO.GetComponentInChildren<ParticleSystem>();
		
		Vector3 velocity = new Vector3(0, endParticleUpwardVelocity, 0);
		
		for (int i=0; i<endParticlesToEmit; i++)
		{
			ps.Emit(endGO.transform.position, velocity, 
				endParticleSize, ps.startLifetime, ps.startColor);	
		}
	}
}
