using System;
using UnityEngine;

[Serializable]
public partial class FireParticles4 : MonoBehaviour
{
	public GameObject ParticleA;

	public virtual void Update()
    {
		// When the player clicks something, it will -*poof*- spawn particles at the target location.
		// In this case, Fire particles. 
		RaycastHit hit = new RaycastHit();
		Ray mainCameraRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		if(Input.GetMouseButtonDown(0) && Physics.Raycast(mainCameraRay,out hit,200f))
        {
			GameObject ParticleInst = (GameObject)UnityEngine.Object.Instantiate(ParticleA,hit.point, Quaternion.identity);
			UnityEngine.Object.Destroy(ParticleInst,12f);
		}
	}
}
