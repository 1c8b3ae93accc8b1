/*
 * Writes seven inspector-set Color32 arrays to PlayerPrefs under keys numbered 0 to 6, and reads
 * any numbered key back. On Start it can first blank numbered keys from 0 up to the first empty
 * one, and then it writes all seven. Each array is stored as its colors' ToString text joined by
 * '&'. Reading splits the text on '&' and parses each piece through ColorPlus.
 */
using UnityEngine;

public class PaletteSerializer : MonoBehaviour 
{
	public bool serializePalette = true;
	public string paletteFolder;

	public Color32[] paletteColors0;
	public Color32[] paletteColors1;
	public Color32[] paletteColors2;
	public Color32[] paletteColors3;
	public Color32[] paletteColors4;
	public Color32[] paletteColors5;
	public Color32[] paletteColors6;

	public bool clearSerializedPalettes;

	void Start () 
	{
		if(clearSerializedPalettes)
		{
			ClearSerializedPalettes();
		}
		if(serializePalette)
		{
			SerializePalettes();
		}
	}
	
	void Update () 
	{
	}

	void ClearSerializedPalettes()
	{
		bool bLooper = true;
		int i = 0;
		while(bLooper)
		{
			string key = "Palettes|" + i.ToString();
			string returnedString = PlayerPrefs.GetString(key);

			// Blanking stops at the first empty key, so keys after a gap are left alone; at most
			// 1001 keys are blanked before the loop gives up.
			if(returnedString.Equals(string.Empty))
			{
				print("Serialized Palettes Cleared: " + i.ToString());
				return;
			}
			PlayerPrefs.SetString(key, string.Empty);
			i++;

			if(i > 1000) // Infinite Loop Break!!!
			{
				print("WARNING LOOP BROKEN MANUALLY IN GetNextPaletteIterator()");
				bLooper = false;
				continue;
			}
		}
	}

	void SerializePalettes()
	{
		SerializePalette(paletteColors0, 0);
		SerializePalette(paletteColors1, 1);
		SerializePalette(paletteColors2, 2);
		SerializePalette(paletteColors3, 3);
		SerializePalette(paletteColors4, 4);
		SerializePalette(paletteColors5, 5);
		SerializePalette(paletteColors6, 6);
	}

	void SerializePalette(Color32[] givenPaletteArray, int givenIndex)
	{
		string key = "Palettes|" + givenIndex;
		string serializedString = string.Empty;

		// An empty array stores an empty string, which the reader treats as no palette and which
		// stops both index scans at that key.
		for(int i = 0; i < givenPaletteArray.Length; i++)
		{
			if(i < givenPaletteArray.Length-1)
			{
				serializedString += givenPaletteArray[i].ToString() + "&";
			}
			else
			{
				serializedString += givenPaletteArray[i].ToString();
			}
		}

		PlayerPrefs.SetString(key, serializedString);
	}

	public Color32[] ColorPaletteFromPaletteIterator(int givenPaletteIterator)
	{
		string key = "Palettes|" + givenPaletteIterator.ToString();
		string returnedString = PlayerPrefs.GetString(key);

		if(!returnedString.Equals(string.Empty))
		{
			string[] c32Strings = returnedString.Split('&');
			Color32[] returnedC32s = new Color32[c32Strings.Length];

			for(int i = 0; i < c32Strings.Length; i++)
			{
				returnedC32s[i] = ColorPlus.ColorFromColor32String(c32Strings[i]);
			}

			return returnedC32s;
		}
		// Missing and blank keys both come back from PlayerPrefs as an empty string and give null
		// here.
		return null;
	}

	/// <summary>
	/// Returns the first index whose key is empty, or 1000 once indices 0 through 1000 are all
	/// filled.
	/// </summary>
	int GetNextPaletteIterator()
	{
		bool bLooper = true;
		int i = 0;
		while(bLooper)
		{
			string key = "Palettes|" + i.ToString();
			string returnedString = PlayerPrefs.GetString(key);

			if(returnedString.Equals(string.Empty))
			{
				return i;
			}
			i++;

			if(i > 1000) // Infinite Loop Break!!!
			{
				print("WARNING LOOP BROKEN MANUALLY IN GetNextPaletteIterator()");
				bLooper = false;
				continue;
			}
		}
		return 1000;
	}
}
