/*
 * Spawns one copy of each prefab in the array at the given transform's position and rotation, in
 * array order.
 */
using UnityEngine;

[System.Serializable]
public class PFX : MonoBehaviour
{
	void Start (){}
	void Update (){}

	public static void InstantiatePFXArrayAtTransform(GameObject[] givenPFXPrefabs, Transform givenTransform)
	{
		for(int i = 0; i < givenPFXPrefabs.Length; i++)
		{
			Instantiate(givenPFXPrefabs[i], givenTransform.position, givenTransform.rotation);
		}
	}
}
