/*
 * Reads back the text that Color32.ToString writes, taking the four integers between the brackets
 * into a Color32. Start and Update do nothing.
 */
using UnityEngine;

[System.Serializable]
public class ColorPlus : MonoBehaviour
{
	void Start (){}
	void Update (){}

	// Reads back what Color32.ToString() wrote, e.g. "RGBA(255, 128, 0, 255)".
	public static Color32 ColorFromColor32String(string givenString)
	{
		string inner = givenString.Trim();
		inner = inner.Substring(inner.IndexOf('(') + 1).TrimEnd(')');
		string[] parts = inner.Split(',');

		byte[] values = new byte[4];
		for(int i = 0; i < 4; i++)
		{
			values[i] = byte.Parse(parts[i].Trim());
		}
		return new Color32(values[0], values[1], values[2], values[3]);
	}
}
