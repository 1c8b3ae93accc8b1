/*
 * Colours this object's particle system, line renderer or camera skybox tint with the palette
 * colour that the scene's ColorElementManager gives its elementClass. The manager is found in
 * Awake and the colour is looked up once in Start. Components the object lacks are skipped.
 */
using UnityEngine;

public class ColorElement : MonoBehaviour {
	ColorElementManager cem;
	public string elementClass;
	public Color32 elementColor;

	// Use this for initialization
	void Awake () {
		cem = GameObject.FindGameObjectWithTag("ColorElementManager").GetComponent<ColorElementManager>();
	}
	void Start () {
		elementColor = cem.GetColorFromElementClass (elementClass);
		ColorObjectBasedOnElementClass ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void ColorObjectBasedOnElementClass () {
		ParticleSystem ps = this.gameObject.GetComponent<ParticleSystem> ();
		if (ps != null) {
			ps.startColor = elementColor;
		}
		LineRenderer lr = this.gameObject.GetComponent<LineRenderer>();
		if (lr != null){
			lr.SetColors(elementColor, elementColor);
		}
		Camera cam = this.gameObject.GetComponent<Camera>();
		if (cam != null){
			Skybox skybox = camera.GetComponent<Skybox>();
			if (skybox != null){
				skybox.material.SetColor("_Tint", elementColor);
			}
		}
	}

}
