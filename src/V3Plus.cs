/*
 * Static Vector3 helpers: a per-axis closeness test, and a copy with every component made
 * absolute.
 */
using UnityEngine;

[System.Serializable]
public class V3Plus : MonoBehaviour
{
	void Start (){}
	void Update (){}

	public static bool AlmostEqual(Vector3 v1, Vector3 v2, float precision)
	{
		bool bReturn = true;
		// An axis that differs by exactly precision still passes.
		if(Mathf.Abs(v1.x - v2.x) > precision){bReturn = false;}
		if(Mathf.Abs(v1.y - v2.y) > precision){bReturn = false;}
		if(Mathf.Abs(v1.z - v2.z) > precision){bReturn = false;}

		return bReturn;
	}

	public static Vector3 MakeV3Absolute(Vector3 givenVector3)
	{
		for(int x = 0; x < 3; x++)
		{
			givenVector3[x] = Mathf.Abs(givenVector3[x]);
		}
		return givenVector3;
	}
}
