/*
 * Given a cube's vertex list, it returns the edge that runs along one axis from the minimum
 * corner. Element 0 is the all-axes minimum point, and element 1 repeats it with that axis
 * replaced by the largest coordinate found on that axis.
 */
using UnityEngine;

[System.Serializable]
public class V3CubeFunctions : MonoBehaviour
{
	void Start () {}
	void Update () {}

	public static Vector3[] CubeXAxisMinBoundriesFromCubeVertices(Vector3[] givenVertices)
	{
		Vector3[] returnedV3s = new Vector3[2];
		
		returnedV3s[0] = V3ArrayMath.MinimumPointFromV3Array(givenVertices);
		// For an axis-aligned unit cube at the origin, this gives (0,0,0) and (1,0,0).
		returnedV3s[1] = new Vector3( V3ArrayMath.MaximumXPointFromV3Array(givenVertices), returnedV3s[0].y, returnedV3s[0].z);
		
		return returnedV3s;
	}
	public static Vector3[] CubeYAxisMinBoundriesFromCubeVertices(Vector3[] givenVertices)
	{
		Vector3[] returnedV3s = new Vector3[2];
		
		returnedV3s[0] = V3ArrayMath.MinimumPointFromV3Array(givenVertices);
		returnedV3s[1] = new Vector3( returnedV3s[0].x , V3ArrayMath.MaximumYPointFromV3Array(givenVertices), returnedV3s[0].z);
		
		return returnedV3s;
	}
	public static Vector3[] CubeZAxisMinBoundriesFromCubeVertices(Vector3[] givenVertices)
	{
		Vector3[] returnedV3s = new Vector3[2];
		
		returnedV3s[0] = V3ArrayMath.MinimumPointFromV3Array(givenVertices);
		returnedV3s[1] = new Vector3( returnedV3s[0].x , returnedV3s[0].y, V3ArrayMath.MaximumZPointFromV3Array(givenVertices));
		
		return returnedV3s;
	}
}
