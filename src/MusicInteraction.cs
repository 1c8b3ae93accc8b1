/*
 * Reads the keyboard every frame and passes it on: digit keys toggle tracks on the song manager,
 * Up/Down nudge its tempo, and held Left/Right spin the floor, while OnGUI shows the key help and
 * the current tempo.
 */
using UnityEngine;

public class MusicInteraction : MonoBehaviour
{
	public NSLSongManager songManager;
		
	public GameObject theFloor;
	
	/// <summary>
	/// Kept here and sent whole to SetTempo; it is never read back from the song manager.
	/// </summary>
	private float currentTempo = 120;
	
	void OnGUI()
	{
		GUI.Box (new Rect (40, 40, 300, 25), "Press keys 1 - 8 to mute/unmute tracks");
		
		GUI.Box (new Rect(Screen.width-340, 40, 300, 25), "Press Up/Down keys to change Tempo: " + currentTempo);
		
		GUI.Box (new Rect(40, Screen.height-65, 300, 25), "Press Left/Right keys to Roate the Scene");
	}
	
	void Update()
	{
		// 1 through 8 to mute and unmute tracks
		for (int i=0; i<8; i++)
		{
			if (Input.GetKeyDown((i+1).ToString()))
			{
				songManager.MuteUnmuteTrack(i);
			}
		}
		
		// up and down to change tempo
		if (Input.GetKeyDown(KeyCode.UpArrow) && currentTempo <= 240)
		{
			// One step per key press, so 120 becomes 121. The bound is checked before the step, so
			// the tempo stays between 39 and 241.
			currentTempo += 1;
			songManager.SetTempo(currentTempo);
		}
		if (Input.GetKeyDown(KeyCode.DownArrow) && currentTempo >= 40)
		{
			currentTempo -= 1;
			songManager.SetTempo(currentTempo);
		}
		
		// left and right to rotate scene
		if (Input.GetKey(KeyCode.LeftArrow))
		{
			theFloor.transform.Rotate(Vector3.up * Time.deltaTime * 14);	
		}
		if (Input.GetKey(KeyCode.RightArrow))
		{
			theFloor.transform.Rotate(Vector3.down * Time.deltaTime * 14);	
		}
	}
}
