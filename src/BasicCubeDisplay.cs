/*
 * Builds a wireframe box from the assigned LevelCube's limits when the scene starts. It makes
 * twelve edge lines, plus interior lines that cross the box from vertices on its start-side faces.
 * Each line is its own child GameObject with a LineRenderer and three line behaviours that get the
 * same two endpoints. Start creates every line first and then styles each group by finding it
 * again by tag.
 */
using UnityEngine;
using System;

public class BasicCubeDisplay : MonoBehaviour {

	/// <summary>
	/// Every coordinate comes from this component's limit arrays. Index 0 is always used as a
	/// line's start side and index 1 as its end side, so it must be assigned before Start runs.
	/// </summary>
	public LevelCube lc;
	
	public Material boundryLineMaterial;
	/// <summary>
	/// Sets both end widths of every boundary line and is also handed to each line's
	/// FlashingStepLineRenderer as originalSize.
	/// </summary>
	public float boundryLineSize = 1;

	public Material interiorLineMaterial;
	public float interiorLineSize = 1;
	
	public float particleSize;
	
	private ParticleSystem ps;
	
	
	// Use this for initialization
	void Start () {
		
		// Creation must come before the tag searches below. The searches only find lines that
		// already exist and carry their tag, so swapping the order would leave the lines unstyled.
		SetupBoundryLines(this.gameObject);
		SetupInteriorLines(this.gameObject);
		// The tag search covers the whole scene, so any other object with the same tag is also
		// restyled.
		AssignMaterialToLineRenderGOs(boundryLineMaterial, "CubeBoundryLine");
		AssignSizesToLineRenderGOs(boundryLineSize, "CubeBoundryLine");
		AssignMaterialToLineRenderGOs(interiorLineMaterial, "CubeInteriorLine");
		AssignSizesToLineRenderGOs(interiorLineSize, "CubeInteriorLine");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Gives every object with the tag the same start and end width; an object with that tag but no
	/// LineRenderer throws a null reference here.
	/// </summary>
	private void AssignSizesToLineRenderGOs(float givenSize, String givenTag)
	{
		GameObject[] lrGOs = GameObject.FindGameObjectsWithTag(givenTag);
		
		for (int i=0; i<lrGOs.Length; i++)
		{
			LineRenderer lr = lrGOs[i].GetComponent<LineRenderer>();
			lr.SetWidth(givenSize, givenSize);
		}
	}
	
	/// <summary>
	/// Uses the same scene-wide tag search and sets each object's renderer material; with no
	/// matches the loop does nothing.
	/// </summary>
	private void AssignMaterialToLineRenderGOs(Material givenMaterial, String givenTag)
	{
		GameObject[] lrGOs = GameObject.FindGameObjectsWithTag(givenTag);
		
		for (int i=0; i<lrGOs.Length; i++)
			lrGOs[i].renderer.material = givenMaterial;
	}
	
	/// <summary>
	/// For each vertex in lc.boundryVertices that lies inside a start-side face, off its edges, it
	/// draws a line straight across the box to the opposite limit, keeping the other two
	/// coordinates. The comparisons are exact float equality, so a vertex must hold the limit value
	/// exactly.
	/// </summary>
	private void SetupInteriorLines(GameObject givenParent)
	{
		// Per-axis counters that only number the line names, e.g. xLine 0, xLine 1.
		int xIndex = 0;
		int yIndex = 0;
		int zIndex = 0;
		
		// for each boudaryVertex ...
		foreach (Vector3 v in lc.boundryVertices)
		{
			// Think about the X axis:
			if (v.x == lc.xLimits[0])
			{
				if (v.y != lc.yLimits[0] && v.y != lc.yLimits[1])
					if (v.z != lc.zLimits[0] && v.z != lc.zLimits[1])
					{
						// Example: with xLimits {0, 6}, vertex (0, 2, 4) gives a line from (0, 2,
						// 4) to (6, 2, 4).
						MakeInteriorLineGO(givenParent, "xLine " + xIndex, v, 
										new Vector3(lc.xLimits[1], v.y, v.z), "XAxisLine");
						xIndex++;
					}
			}
			
			// Then the Z Axis:
			if (v.z == lc.zLimits[0])
			{
				if (v.x != lc.xLimits[0] && v.x != lc.xLimits[1])
					if (v.y != lc.yLimits[0] && v.y != lc.yLimits[1])
					{
						// Works the same way along Z: with zLimits {0, 8}, vertex (3, 2, 0) spans
						// to (3, 2, 8).
						MakeInteriorLineGO(givenParent, "zLine " + zIndex, v, 
										new Vector3(v.x, v.y, lc.zLimits[1]), "ZAxisLine");
						zIndex++;
					}
			}
			
			// and finally the Y Axis:
			if (v.y == lc.yLimits[0])
			{
				if (v.x != lc.xLimits[0] && v.x != lc.xLimits[1])
					if (v.z != lc.zLimits[0] && v.z != lc.zLimits[1])
					{
						// Along Y, the line runs from the vertex to yLimits[1] at the same x and
						// z.
						MakeInteriorLineGO(givenParent, "yLine " + yIndex, v, 
										new Vector3(v.x, lc.yLimits[1], v.z), "YAxisLine");
						yIndex++;
					}
			}
			
		}
	}
	
	/// <summary>
	/// Makes one interior line as a child of givenParent and tags it so the styling pass in Start
	/// finds it.
	/// </summary>
	private GameObject MakeInteriorLineGO(GameObject givenParent, String givenName, Vector3 givenLineStart, Vector3 givenLineEnd, String givenElementClass)
	{
		GameObject lineGO = new GameObject(givenName);
		lineGO.transform.parent = givenParent.transform;
		lineGO.tag = "CubeInteriorLine";
		
		LineRenderer lr = lineGO.AddComponent<LineRenderer>();
		// A LineRenderer draws in world space by default, so moving the transform below does not
		// shift the drawn segment.
		lr.SetPosition(0, givenLineStart);
		lr.SetPosition(1, givenLineEnd);
		lr.castShadows = false;
		lr.receiveShadows = false;
		
		// Example: (0, 2, 4) to (6, 2, 4) puts the object at (3, 2, 4), so its position marks the
		// centre of its line.
		Vector3 midPoint = new Vector3 (
			(givenLineStart.x + givenLineEnd.x) / 2,
			(givenLineStart.y + givenLineEnd.y) / 2,
			(givenLineStart.z + givenLineEnd.z) / 2
		);
		
		// Setting position after parenting sets the world position, so the parent's transform does
		// not offset it.
		lineGO.transform.position = midPoint;
		
		AssignLineScripts(lineGO, new Vector3[]{givenLineStart, givenLineEnd}, givenElementClass);
		return lineGO;
		
	}
	
	/// <summary>
	/// Adds the three per-line behaviours: the colour element with its axis class, the building
	/// line fed with the same two endpoints given to the LineRenderer, and the flasher with its
	/// base size and boost value.
	/// </summary>
	private void AssignLineScripts(GameObject givenGO, Vector3[] givenLinePoints, String givenElementClass)
	{
		ColorElement ce = givenGO.AddComponent<ColorElement>();
		ce.elementClass = givenElementClass;
		
		BuildingLine bl = givenGO.AddComponent<BuildingLine>();
		bl.SetupBuildingLine(givenLinePoints);
		
		FlashingStepLineRenderer fslr = givenGO.AddComponent<FlashingStepLineRenderer>();
		fslr.originalSize = boundryLineSize;
		fslr.stepFractionToBoost = 2;
		
	}
	
	private void SetupPoints(Vector3[] givenVertices, float givenParticleSize)
	{
		ps = this.gameObject.GetComponent<ParticleSystem>();
		
		Color32 color = Color.white;
		
		for (int i=0; i<givenVertices.Length; i++)
		{
			ps.Emit(givenVertices[i], Vector3.zero, 
					givenParticleSize, 10000f, color);
		}
	}
	
	/// <summary>
	/// Draws the box's twelve edges, each changing a single axis from one corner to the next. Four
	/// run along X (y/z at 0-0, 1-0, 1-1, 0-1), four along Y and four along Z. Each edge repeats
	/// the same steps: child object, boundary tag, endpoints, then the line scripts with its axis
	/// class.
	/// </summary>
	private void SetupBoundryLines (GameObject givenParent) 
	{
		// Line 0
		GameObject lineObject0 = new GameObject("xL y0 z0");
		lineObject0.transform.parent = givenParent.transform;
		lineObject0.tag = "CubeBoundryLine";
		LineRenderer lineRenderer0 = lineObject0.AddComponent<LineRenderer>();
		
		// Each corner takes index 0 or 1 from each limit array; this edge changes only x.
		lineRenderer0.SetPosition(0, 
			new Vector3(lc.xLimits[0], lc.yLimits[0], lc.zLimits[0]));

		lineRenderer0.SetPosition (1, 
			new Vector3(lc.xLimits[1], lc.yLimits[0], lc.zLimits[0]));
		
		AssignLineScripts(lineObject0, 
			new Vector3[]{
				new Vector3(lc.xLimits[0], lc.yLimits[0], lc.zLimits[0]), 
				new Vector3(lc.xLimits[1], lc.yLimits[0], lc.zLimits[0])
			}, "XAxisLine");
		
				
		// Line 1
		GameObject lineObject1 = new GameObject("x0 yL z0");
		lineObject1.transform.parent = givenParent.transform;
		lineObject1.tag = "CubeBoundryLine";
		LineRenderer lineRenderer1 = lineObject1.AddComponent<LineRenderer>();
		
		lineRenderer1.SetPosition(0, 
			new Vector3(lc.xLimits[0], lc.yLimits[0], lc.zLimits[0]));

		lineRenderer1.SetPosition (1, 
			new Vector3(lc.xLimits[0], lc.yLimits[1], lc.zLimits[0]));
		
		AssignLineScripts(lineObject1, 
			new Vector3[]{
				new Vector3(lc.xLimits[0], lc.yLimits[0], lc.zLimits[0]), 
				new Vector3(lc.xLimits[0], lc.yLimits[1], lc.zLimits[0])
			}, "YAxisLine");
		
		// Line 2
		GameObject lineObject2 = new GameObject("x0 y0 zL");
		lineObject2.transform.parent = givenParent.transform;
		lineObject2.tag = "CubeBoundryLine";
		LineRenderer lineRenderer2 = lineObject2.AddComponent<LineRenderer>();
		
		lineRenderer2.SetPosition(0, 
			new Vector3(lc.xLimits[0], lc.yLimits[0], lc.zLimits[0]));

		lineRenderer2.SetPosition (1, 
			new Vector3(lc.xLimits[0], lc.yLimits[0], lc.zLimits[1]));
		
		AssignLineScripts(lineObject2, 
			new Vector3[]{
				new Vector3(lc.xLimits[0], lc.yLimits[0], lc.zLimits[0]), 
				new Vector3(lc.xLimits[0], lc.yLimits[0], lc.zLimits[1])
			}, "ZAxisLine");
		
		// Line 9
		GameObject lineObject9 = new GameObject("xL y1 z0");
		// The edges are not built in the order of their numeric labels. Each object name marks the
		// changing axis with L and gives the limit index held by the other two.
		lineObject9.transform.parent = givenParent.transform;
		lineObject9.tag = "CubeBoundryLine";
		LineRenderer lineRenderer9 = lineObject9.AddComponent<LineRenderer>();
		
		lineRenderer9.SetPosition(0, 
			new Vector3(lc.xLimits[0], lc.yLimits[1], lc.zLimits[0]));

		lineRenderer9.SetPosition (1, 
			new Vector3(lc.xLimits[1], lc.yLimits[1], lc.zLimits[0]));
		
		AssignLineScripts(lineObject9, 
			new Vector3[]{
				new Vector3(lc.xLimits[0], lc.yLimits[1], lc.zLimits[0]), 
				new Vector3(lc.xLimits[1], lc.yLimits[1], lc.zLimits[0])
			}, "XAxisLine");
		
		// Line 3
		GameObject lineObject3 = new GameObject("xL y1 z1");
		lineObject3.transform.parent = givenParent.transform;
		lineObject3.tag = "CubeBoundryLine";
		LineRenderer lineRenderer3 = lineObject3.AddComponent<LineRenderer>();
		
		lineRenderer3.SetPosition(0, 
			new Vector3(lc.xLimits[0], lc.yLimits[1], lc.zLimits[1]));

		lineRenderer3.SetPosition (1, 
			new Vector3(lc.xLimits[1], lc.yLimits[1], lc.zLimits[1]));
		
		AssignLineScripts(lineObject3, 
			new Vector3[]{
				new Vector3(lc.xLimits[0], lc.yLimits[1], lc.zLimits[1]), 
				new Vector3(lc.xLimits[1], lc.yLimits[1], lc.zLimits[1])
			}, "XAxisLine");
		
		// Line 4
		GameObject lineObject4 = new GameObject("xL y0 z1");
		lineObject4.transform.parent = givenParent.transform;
		lineObject4.tag = "CubeBoundryLine";
		LineRenderer lineRenderer4 = lineObject4.AddComponent<LineRenderer>();
		
		lineRenderer4.SetPosition(0, 
			new Vector3(lc.xLimits[0], lc.yLimits[0], lc.zLimits[1]));

		lineRenderer4.SetPosition (1, 
			new Vector3(lc.xLimits[1], lc.yLimits[0], lc.zLimits[1]));
		
		AssignLineScripts(lineObject4, 
			new Vector3[]{
				new Vector3(lc.xLimits[0], lc.yLimits[0], lc.zLimits[1]), 
				new Vector3(lc.xLimits[1], lc.yLimits[0], lc.zLimits[1])
			}, "XAxisLine");
		
		// Line 10
		GameObject lineObject10 = new GameObject("x0 y1 zL");
		lineObject10.transform.parent = givenParent.transform;
		lineObject10.tag = "CubeBoundryLine";
		LineRenderer lineRenderer10 = lineObject10.AddComponent<LineRenderer>();
		
		lineRenderer10.SetPosition(0, 
			new Vector3(lc.xLimits[0], lc.yLimits[1], lc.zLimits[0]));

		lineRenderer10.SetPosition (1, 
			new Vector3(lc.xLimits[0], lc.yLimits[1], lc.zLimits[1]));
		
		AssignLineScripts(lineObject10, 
			new Vector3[]{
				new Vector3(lc.xLimits[0], lc.yLimits[1], lc.zLimits[0]), 
				new Vector3(lc.xLimits[0], lc.yLimits[1], lc.zLimits[1])
			}, "ZAxisLine");
		
		// Line 11
		GameObject lineObject11 = new GameObject("x1 y1 zL");
		lineObject11.transform.parent = givenParent.transform;
		lineObject11.tag = "CubeBoundryLine";
		LineRenderer lineRenderer11 = lineObject11.AddComponent<LineRenderer>();
		
		lineRenderer11.SetPosition(0, 
			new Vector3(lc.xLimits[1], lc.yLimits[1], lc.zLimits[0]));

		lineRenderer11.SetPosition (1, 
			new Vector3(lc.xLimits[1], lc.yLimits[1], lc.zLimits[1]));
		
		AssignLineScripts(lineObject11, 
			new Vector3[]{
				new Vector3(lc.xLimits[1], lc.yLimits[1], lc.zLimits[0]), 
				new Vector3(lc.xLimits[1], lc.yLimits[1], lc.zLimits[1])
			}, "ZAxisLine");
		
		// Line 12
		GameObject lineObject12 = new GameObject("x1 y0 zL");
		lineObject12.transform.parent = givenParent.transform;
		lineObject12.tag = "CubeBoundryLine";
		LineRenderer lineRenderer12 = lineObject12.AddComponent<LineRenderer>();
		
		lineRenderer12.SetPosition(0, 
			new Vector3(lc.xLimits[1], lc.yLimits[0], lc.zLimits[0]));

		lineRenderer12.SetPosition (1, 
			new Vector3(lc.xLimits[1], lc.yLimits[0], lc.zLimits[1]));
		
		AssignLineScripts(lineObject12, 
			new Vector3[]{
				new Vector3(lc.xLimits[1], lc.yLimits[0], lc.zLimits[0]), 
				new Vector3(lc.xLimits[1], lc.yLimits[0], lc.zLimits[1])
			}, "ZAxisLine");
		
		// Line 5
		GameObject lineObject5 = new GameObject("x0 yL z1");
		lineObject5.transform.parent = givenParent.transform;
		lineObject5.tag = "CubeBoundryLine";
		LineRenderer lineRenderer5 = lineObject5.AddComponent<LineRenderer>();
		
		lineRenderer5.SetPosition(0, 
			new Vector3(lc.xLimits[0], lc.yLimits[0], lc.zLimits[1]));

		lineRenderer5.SetPosition (1, 
			new Vector3(lc.xLimits[0], lc.yLimits[1], lc.zLimits[1]));
		
		AssignLineScripts(lineObject5, 
			new Vector3[]{
				new Vector3(lc.xLimits[0], lc.yLimits[0], lc.zLimits[1]), 
				new Vector3(lc.xLimits[0], lc.yLimits[1], lc.zLimits[1])
			}, "YAxisLine");
		
		// Line 6
		GameObject lineObject6 = new GameObject("x1 yL z1");
		lineObject6.transform.parent = givenParent.transform;
		lineObject6.tag = "CubeBoundryLine";
		LineRenderer lineRenderer6 = lineObject6.AddComponent<LineRenderer>();
		
		lineRenderer6.SetPosition(0, 
			new Vector3(lc.xLimits[1], lc.yLimits[0], lc.zLimits[1]));

		lineRenderer6.SetPosition (1, 
			new Vector3(lc.xLimits[1], lc.yLimits[1], lc.zLimits[1]));
		
		AssignLineScripts(lineObject6, 
			new Vector3[]{
				new Vector3(lc.xLimits[1], lc.yLimits[0], lc.zLimits[1]), 
				new Vector3(lc.xLimits[1], lc.yLimits[1], lc.zLimits[1])
			}, "YAxisLine");
		
		// Line 7
		GameObject lineObject7 = new GameObject("x1 yL z0");
		lineObject7.transform.parent = givenParent.transform;
		lineObject7.tag = "CubeBoundryLine";
		LineRenderer lineRenderer7 = lineObject7.AddComponent<LineRenderer>();
		
		lineRenderer7.SetPosition(0, 
			new Vector3(lc.xLimits[1], lc.yLimits[0], lc.zLimits[0]));

		lineRenderer7.SetPosition (1, 
			new Vector3(lc.xLimits[1], lc.yLimits[1], lc.zLimits[0]));
		
		// This last Y edge completes all twelve, so the tag search in Start finds the full box.
		AssignLineScripts(lineObject7, 
			new Vector3[]{
				new Vector3(lc.xLimits[1], lc.yLimits[0], lc.zLimits[0]), 
				new Vector3(lc.xLimits[1], lc.yLimits[1], lc.zLimits[0])
			}, "YAxisLine");
	}
	
	
	
}
