// What a screen would show, as text: one line a beat and a summary at the end of the run.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Status
{
	/// <summary>The components of that type on the scene's active objects.</summary>
	public static IEnumerable<T> All<T>() where T : Component
	{
		// Distinct drops a component reached twice, once from its own object and once from an
		// ancestor, when Scene() lists both objects.
		return Host.Scene().SelectMany(g => g.GetComponentsInChildren<T>()).Distinct();
	}

	public static string Line(int beat)
	{
		var parts = new List<string>();
		StepClock clock = All<StepClock>().FirstOrDefault();
		// Reports steps in the level scene; in other scenes it falls back to the Runner's beat
		// number.
		parts.Add(clock != null ? "step " + clock.steps : "beat " + beat);
		foreach (Player p in All<Player>()) parts.Add("player " + p.transform.position + " " + p.State);
		// Only the level scene has a StepClock. The parts below use First, which throws if no
		// LevelStateManager is found.
		if (clock != null)
		{
			parts.Add("shots [" + string.Join(" ", GameObject.FindGameObjectsWithTag("Shot").Select(s => s.transform.position.ToString())) + "]");
			LevelStateManager lsm = All<LevelStateManager>().First();
			// EndSubState stays empty until the level reaches end, so the slash and sub-state
			// appear only from then on.
			parts.Add("level " + lsm.currentState + (lsm.EndSubState == "" ? "" : "/" + lsm.EndSubState));
			var lines = All<BuildingLine>().ToList();
			// BuildingLines are counted two ways: as shown when their LineRenderer is enabled, and
			// as built when their state is active.
			parts.Add("lines " + lines.Count(l => l.GetComponent<LineRenderer>().enabled) + " on, " + lines.Count(l => l.state == "active") + " built of " + lines.Count);
		}
		if (Camera.main != null) parts.Add("camera " + Camera.main.transform.position);
		foreach (BasicEndCamera c in All<BasicEndCamera>()) parts.Add("end camera " + c.transform.position);
		foreach (MusicInteraction m in All<MusicInteraction>()) parts.Add("floor " + m.theFloor.transform.eulerAngles);
		// GUI.drawn holds the text that OnGUI drew; each piece is quoted here.
		if (GUI.drawn.Count > 0) parts.Add("gui \"" + string.Join("\" \"", GUI.drawn) + "\"");
		return string.Join(" | ", parts);
	}

	public static void Summary()
	{
		System.Console.WriteLine("at the end:");
		foreach (GameObject g in GameObject.FindGameObjectsWithTag("CubeBoundryLine").Concat(GameObject.FindGameObjectsWithTag("CubeInteriorLine")))
		{
			LineRenderer lr = g.GetComponent<LineRenderer>();
			// Prints only the first two positions, and the colour goes through Color32 to show
			// values from 0 to 255.
			System.Console.WriteLine(Program.F("  line {0}: {1} to {2} width {3:0.###} colour {4} material {5}{6}", g.name, lr.positions[0], lr.positions[1],
				lr.startWidth, (Color32)lr.startColor, lr.material.name, lr.enabled ? "" : " (hidden)"));
		}
		foreach (ParticleSystem ps in All<ParticleSystem>())
			System.Console.WriteLine("  particles " + ps.gameObject.name + ": " + ps.particleCount + " live, colour " + (Color32)ps.startColor);
		// Shows the _Tint colour set on the skybox material, or "none" when it was never set.
		foreach (Skybox s in All<Skybox>())
			System.Console.WriteLine("  skybox tint " + (s.material.colors.TryGetValue("_Tint", out Color c) ? ((Color32)c).ToString() : "none"));
	}
}
