/*
 * Vector3 array helpers: three private transforms (filtering, sampling and shifting) and public
 * static scans for extremes, either across all axes at once or along one axis. The single-axis
 * scans start from float.MaxValue or float.MinValue, so an empty array returns that starting
 * value. V3CubeFunctions builds axis boundary pairs from these scans.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class V3ArrayMath : MonoBehaviour
{
	void Start () {}
	void Update () {}

	/// <summary>
	/// Keeps the low-priority elements that match no high-priority element, in their original
	/// order, so {a,b,a} minus {b} gives {a,a}; duplicates within the low array survive. Vector3 ==
	/// in Unity compares approximately, not bit for bit.
	/// </summary>
	Vector3[] SubtractDuplicateElements(Vector3[] highPriorityArray, Vector3[] lowPriorityArray)
	{
		System.Collections.ArrayList uniqueV3s = new System.Collections.ArrayList();
		
		// For Statements To Compare All Elements
		for(int i = 0; i < lowPriorityArray.Length; i++)
		{
			Vector3 p1 = lowPriorityArray[i];
			bool bInHighPriority = false;
			for(int j = 0; j < highPriorityArray.Length; j++)
			{
				Vector3 p2 = highPriorityArray[j];
				if(p1 == p2) // If duplicate
				{
					bInHighPriority = true;
				}
			}
			if(!bInHighPriority)
			{
				uniqueV3s.Add(p1);
			}
		}
		
		// Forming New Array From Unique Vector3 Values 
		Vector3[] returnV3Array = new Vector3[uniqueV3s.Count];
		for(int i = 0; i < uniqueV3s.Count; i++)
		{
			returnV3Array[i] = (Vector3)uniqueV3s[i];
		}
		
		return returnV3Array;
	}

	/// <summary>
	/// Keeps every sampleRate-th element from index 0 and always the last one: length 10 with rate
	/// 4 gives indices 0, 4, 8 and 9. If the last index already falls on the grid, it is added only
	/// once.
	/// </summary>
	Vector3[] SampleVector3Array(Vector3[] sampledArray, int sampleRate)
	{
		System.Collections.ArrayList sampledPos = new System.Collections.ArrayList();

		int j = 0; // # of Steps
		for(int i = 0; i < sampledArray.Length; i++)
		{
			if(i == sampledArray.Length-1) //  Breaking Because End of Array...
			{
				j = i;
			}
			
			if(i == j)
			{
				sampledPos.Add(sampledArray[i]); 
				j += sampleRate;
			}
		}
		
		Vector3[] returnV3Array = new Vector3[sampledPos.Count];
		for(int i = 0; i < sampledPos.Count; i++)
		{
			Vector3 v3 = (Vector3)sampledPos[i];
			returnV3Array[i] = v3;
		}
		
		return returnV3Array;
	}

	/// <summary>
	/// Returns a new array with shiftV3 added to each element, leaving the input unchanged.
	/// </summary>
	Vector3[] ShiftVector3Array(Vector3[] originalArray, Vector3 shiftV3)
	{
		Vector3[] returnArray = new Vector3[originalArray.Length];

		for(int i = 0; i < originalArray.Length; i++)
		{
			Vector3 newV3 = originalArray[i];
			newV3 += shiftV3;
			returnArray[i] = newV3;
		}
		return returnArray;
	}

	public static Vector3 MinimumPointFromV3Array(Vector3[] givenV3s)
	{
		Vector3 minV3 = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue); // As Big As Possible Yo!!! :D
		
		for(int i = 0; i < givenV3s.Length; i++)
		{
			Vector3 currentV3 = givenV3s[i];
			
			// A point replaces the pick only when it is at or below it on all three axes at once.
			// So {(0,5,0),(5,0,0)} returns (0,5,0), not a per-axis minimum.
			if(	currentV3.x <= minV3.x &&
				currentV3.y <= minV3.y &&
				currentV3.z <= minV3.z)
			{
				minV3 = currentV3;
			}
		}
		
		return minV3;
	}
	public static Vector3 MaximumPointFromV3Array(Vector3[] givenV3s)
	{
		Vector3 maxV3 = new Vector3(float.MinValue, float.MinValue, float.MinValue); // As Small As Possible Yo!!! :D
		
		for(int i = 0; i < givenV3s.Length; i++)
		{
			Vector3 currentV3 = givenV3s[i];

			// The rule mirrors the minimum: a point wins only if none of its coordinates is
			// smaller than the current pick's.
			if(	currentV3.x >= maxV3.x &&
				currentV3.y >= maxV3.y &&
				currentV3.z >= maxV3.z)
			{
				maxV3 = currentV3;
			}
		}
		
		return maxV3;
	}

	public static float MinimumXPointFromV3Array(Vector3[] givenV3s)
	{
		float minX = float.MaxValue; // As Big As Possible Yo!!! :D
		
		for(int i = 0; i < givenV3s.Length; i++)
		{
			Vector3 currentV3 = givenV3s[i];
			
			// A strict comparison means ties keep the earlier value, and only the x coordinate is
			// returned.
			if(currentV3.x < minX)
			{
				minX = currentV3.x;
			}
		}
		
		return minX;
		
	}
	public static float MaximumXPointFromV3Array(Vector3[] givenV3s)
	{
		float maxX = float.MinValue; // As Small As Possible Yo!!! :D
		
		for(int i = 0; i < givenV3s.Length; i++)
		{
			Vector3 currentV3 = givenV3s[i];
			
			if(currentV3.x > maxX)
			{
				maxX = currentV3.x;
			}
		}
		
		return maxX;
	}

	public static float MinimumYPointFromV3Array(Vector3[] givenV3s)
	{
		float minY = float.MaxValue; // As Big As Possible Yo!!! :D
		
		for(int i = 0; i < givenV3s.Length; i++)
		{
			Vector3 currentV3 = givenV3s[i];
			
			if(currentV3.y < minY)
			{
				minY = currentV3.y;
			}
		}
		
		return minY;
	}
	public static float MaximumYPointFromV3Array(Vector3[] givenV3s)
	{
		float maxY = float.MinValue; // As Small As Possible Yo!!! :D
		
		for(int i = 0; i < givenV3s.Length; i++)
		{
			Vector3 currentV3 = givenV3s[i];
			
			if(currentV3.y > maxY)
			{
				maxY = currentV3.y;
			}
		}
		
		return maxY;
	}

	public static float MinimumZPointFromV3Array(Vector3[] givenV3s)
	{
		float minZ = float.MaxValue; // As Big As Possible Yo!!! :D
		
		for(int i = 0; i < givenV3s.Length; i++)
		{
			Vector3 currentV3 = givenV3s[i];
			
			if(currentV3.z < minZ)
			{
				minZ = currentV3.z;
			}
		}
		
		return minZ;
	}
	public static float MaximumZPointFromV3Array(Vector3[] givenV3s)
	{
		float maxZ = float.MinValue; // As Small As Possible Yo!!! :D
		
		for(int i = 0; i < givenV3s.Length; i++)
		{
			Vector3 currentV3 = givenV3s[i];
			
			if(currentV3.z > maxZ)
			{
				maxZ = currentV3.z;
			}
		}
		
		return maxZ;
	}
}
