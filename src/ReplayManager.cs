using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Records each life's actions and relative movements in PlayerPrefs under the level's name and,
/// with replay on, hands them back in order, one life for each player spawned. The PlayerPrefs
/// int "lifeIterator" counts the recorded lives.
/// </summary>
public class ReplayManager : MonoBehaviour {
	public bool replay;
	int actionsLifeIndex;
	int movementsLifeIndex;

	void Awake () {
		// A recording level starts the count afresh.
		if (!replay) {
			PlayerPrefs.SetInt ("lifeIterator", 0);
		}
	}

	string LifeKey (int givenLife, string givenPart) {
		return "Replay|" + Application.loadedLevelName + "|" + givenLife.ToString () + "|" + givenPart;
	}

	public void SavePlayerActions (List<string> givenActions, List<Vector3> givenRelativeMovements) {
		if (replay) {
			return;
		}
		int life = PlayerPrefs.GetInt ("lifeIterator");
		List<string> movementStrings = new List<string> ();
		foreach (Vector3 v in givenRelativeMovements) {
			movementStrings.Add (string.Format (CultureInfo.InvariantCulture, "{0},{1},{2}", v.x, v.y, v.z));
		}
		PlayerPrefs.SetString (LifeKey (life, "actions"), string.Join ("&", givenActions));
		PlayerPrefs.SetString (LifeKey (life, "movements"), string.Join ("&", movementStrings));
		PlayerPrefs.SetInt ("lifeIterator", life + 1);
	}

	public List<string> GetNextPlayerActions () {
		string saved = SavedLife (ref actionsLifeIndex, "actions");
		if (saved == null) {
			return null;
		}
		return new List<string> (saved.Split (new char[]{'&'}, System.StringSplitOptions.RemoveEmptyEntries));
	}

	public List<Vector3> GetNextPlayerRelativeMovements () {
		string saved = SavedLife (ref movementsLifeIndex, "movements");
		if (saved == null) {
			return null;
		}
		List<Vector3> movements = new List<Vector3> ();
		foreach (string s in saved.Split (new char[]{'&'}, System.StringSplitOptions.RemoveEmptyEntries)) {
			string[] xyz = s.Split (',');
			movements.Add (new Vector3 (float.Parse (xyz[0], CultureInfo.InvariantCulture),
				float.Parse (xyz[1], CultureInfo.InvariantCulture), float.Parse (xyz[2], CultureInfo.InvariantCulture)));
		}
		return movements;
	}

	// The next saved life's part, or null when no life is left.
	string SavedLife (ref int givenLifeIndex, string givenPart) {
		if (givenLifeIndex >= PlayerPrefs.GetInt ("lifeIterator")) {
			return null;
		}
		string saved = PlayerPrefs.GetString (LifeKey (givenLifeIndex, givenPart));
		givenLifeIndex++;
		return saved;
	}
}
