/*
 * Assigns each element class a colour index into a palette and answers colour lookups for
 * ColorElement objects. Start loads the palette, then builds the assignments either at random
 * (with manual overrides) or from a saved PlayerPrefs slot, and can wipe the saved slots. Each
 * assignment is a "class,index" string, and a saved set joins them with '&' under a key built from
 * the level name, palette index and slot number. Pressing Tab saves the current set once, into the
 * next free slot.
 */
using UnityEngine;
using System;

public class ColorElementManager : MonoBehaviour {
	PaletteSerializer paletteSerializer;
	public int paletteIndex;
	public int paletteAssociationIndex;
	public bool randomPaletteAssociation = true;
	public Color32[] paletteArray;
	public string[] elementClasses;
	public string[] elementClassAssignments;
	public string[] manualElementClassAssignments;
	public bool clearSerialziedElementClassAssignments;
	bool serializedElementClassAssignments;

	// Use this for initialization
	void Awake () {
		paletteSerializer = GameObject.FindGameObjectWithTag ("PaletteSerializer").GetComponent<PaletteSerializer> ();
	}
	void Start () {
		// If the serializer returns null, the palette set in the inspector is kept.
		paletteArray = paletteSerializer.ColorPaletteFromPaletteIterator (paletteIndex) ?? paletteArray;
		if (elementClasses != null) {
			if (randomPaletteAssociation){
				elementClassAssignments = SetElementClassAssignmentsRandomly(paletteArray, elementClasses);
				// Manual overrides apply only in random mode; a loaded set is used as it was
				// saved.
				ManualElementClassAssignmentOverride(manualElementClassAssignments);
			} else {
				elementClassAssignments = SetElementClassAssignmentsFromIndex( paletteAssociationIndex);
			}
		}else {
			print ("Element Classes need to be defined in ColorElementManager");
		}
		// Clearing runs after the assignments are built, so a set loaded from a slot is still used
		// this run even though its slot is then wiped.
		if (clearSerialziedElementClassAssignments) {
			ClearSerializedElementClassAssignments ();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Tab)) {
			// The flag limits saving to one slot per run of this component, however often Tab is
			// pressed.
			if (!serializedElementClassAssignments) {
				serializedElementClassAssignments = true;
				SerializeElementClassAssignments ();
			}
		}
	}

	/// <summary>
	/// Each manual entry replaces, whole, every assignment whose class name (the text before the
	/// comma) equals its own; e.g. "Wall,2" replaces "Wall,0". Entries naming no existing class
	/// change nothing.
	/// </summary>
	void ManualElementClassAssignmentOverride (string[] givenManualElementAssignments) {
		// For each manual element assignment
		for (int i = 0; i < givenManualElementAssignments.Length; i++) {
			string[] singleManualElementAssignment = givenManualElementAssignments [i].Split (new char[]{','});
			// For each element class assignment
			for (int j = 0; j < elementClassAssignments.Length; j++) {
				string[] singleElemClassAssignment = elementClassAssignments [j].Split (new char[]{','});
				// if both assignments match element classes
				if (singleManualElementAssignment [0].Equals (singleElemClassAssignment [0])) {
					// Override the element class assignment with the manual one
					elementClassAssignments [j] = givenManualElementAssignments [i];
				}
			}
		}
	}

	string[] SetElementClassAssignmentsFromIndex (int givenIndex) {
		string paletteAssociationsRoot = "PaletteAssociations|" + Application.loadedLevelName + "|" + paletteIndex.ToString () + "|";
		string paletteAssociationsString = PlayerPrefs.GetString (paletteAssociationsRoot + givenIndex.ToString ());
		print ("loaded paletteAssociationsString from: " + paletteAssociationsRoot + givenIndex.ToString());
		print ("paletteAssociationsString is " + paletteAssociationsString);
		// Splitting on '&' turns the stored string back into the "class,index" entries written by
		// SerializeElementClassAssignments.
		string[] classes = paletteAssociationsString.Split (new char[]{'&'});
		return classes;
	}
	
	void ClearSerializedElementClassAssignments () {
		string paletteAssociationsRoot =  "PaletteAssociations|" + Application.loadedLevelName + "|" + paletteIndex.ToString () + "|";
		// Slots 0, 1, 2 and so on are emptied in turn until an empty one is met, so only the
		// unbroken run of filled slots from 0 is cleared; the counter cap stops the scan after
		// about a thousand slots.
		int checkIndex = 0;
		bool loop = true;
		while (loop) {
			string paletteAssociationsString = PlayerPrefs.GetString (paletteAssociationsRoot+ checkIndex.ToString());
			if (paletteAssociationsString.Equals (string.Empty)) {
				return;
			} else {
				PlayerPrefs.SetString ((paletteAssociationsRoot+ checkIndex.ToString ()), string.Empty);
			}
			checkIndex++;
			if (checkIndex > 1001) {
				print ("WARNING: WHILE LOOP BROKEN IN ClearSerializedElementClassAssignments()");
				print ("paletteAssociationsRoot is " + paletteAssociationsRoot);
				loop = false;
				break;
			}
		}
	}

	void SerializeElementClassAssignments () {
		string paletteAssociationsRoot =  "PaletteAssociations|" + Application.loadedLevelName + "|" + paletteIndex.ToString () + "|";
		int checkIndex = 0;
		bool loop = true;
		while (loop) {
			string paletteAssociationsString = PlayerPrefs.GetString (paletteAssociationsRoot+ checkIndex.ToString());
			// The first slot holding an empty string is taken, and the assignments are joined with
			// '&' and no trailing separator, e.g. "Wall,2&Floor,0".
			if (paletteAssociationsString.Equals (string.Empty)) {
				string writtenString = string.Empty;
				for (int i = 0; i < elementClassAssignments.Length; i++) {
					if (i < elementClassAssignments.Length - 1) {
						writtenString += elementClassAssignments [i] + "&";
					} else {
						writtenString += elementClassAssignments [i];
					}
				}
				print ("writtenString is " + writtenString);
				print ("wrote string to: " + paletteAssociationsRoot + checkIndex.ToString());
				PlayerPrefs.SetString ((paletteAssociationsRoot+ checkIndex.ToString ()), writtenString);
				return;
			} else {
				checkIndex++;
			}
			if (checkIndex > 1000) {
				print ("WARNING: WHILE LOOP BROKEN IN SerializeElementClassAssignments()");
				print ("paletteAssociationsRoot is " + paletteAssociationsRoot);
				loop = false;
				break;
			}
		}
	}

	string[] SetElementClassAssignmentsRandomly (Color32[] givenPaletteArray, string[] givenElementClasses) {
		string[] givenClassAssignments = new string[givenElementClasses.Length];
		for (int i = 0; i < givenElementClasses.Length; i++) {
			// Random.Range over floats includes both ends and is then rounded, so a four-colour
			// palette yields indices 0 to 3.
			int randPaletteIndex = Mathf.RoundToInt(UnityEngine.Random.Range(0f, (float)(givenPaletteArray.Length - 1)));
			string elementClassAssignment = givenElementClasses[i]+","+randPaletteIndex;
			givenClassAssignments[i] = elementClassAssignment;
		}
		return givenClassAssignments;
	}
	
	public Color32 GetColorFromElementClass (string givenElementClass) {
		// The first assignment whose class matches wins, and the text after its comma is parsed as
		// the palette index; unknown classes fall back to white.
		foreach (string s in elementClassAssignments) {
			string[] sArray = s.Split(new char[]{','});
			
			if (sArray[0].Equals(givenElementClass)) {
				int colorIndex = int.Parse(sArray[1]);
				return paletteArray[colorIndex] ;
			}
		}
		print("WARNING: GetColorFromElementClass() did not find a match for: " + givenElementClass);
		print ("Ensure " + givenElementClass + " is listed in ColorElementManager's Element Classes");
		return Color.white;
	}
	
}
