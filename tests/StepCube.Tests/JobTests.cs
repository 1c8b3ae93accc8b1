// One short test for each of the game's jobs, through the scenes that the Example builds.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test loads a fresh scene through Play, which gives it its own PlayerPrefs file and sets the
/// step clock to 600 bpm, so one step lasts 0.1 s; timings below are counted in those steps.
/// </summary>
public class JobTests
{
	/// <summary>
	/// Swaps Host.instantiated for a hook that appends each new object's name to the returned list,
	/// so the list only sees objects created after this call; call it after Play.Level and before
	/// the steps whose spawns are checked.
	/// </summary>
	static List<string> Instantiated()
	{
		var names = new List<string>();
		Host.instantiated = g => names.Add(g.name);
		return names;
	}

	[Fact]
	public void LevelStart_DrawsTheWireframeInItsClassColoursAndSpawnsThePlayerUnderTheCamera()
	{
		Play.Level();
		Play.ToStep(2);
		Play.Frame();
		ColorElementManager cem = Play.Find<ColorElementManager>();
		// The level cube gives 12 boundary lines and 7 interior lines, 19 lines in all, the same
		// count the builder reports elsewhere.
		GameObject[] edges = GameObject.FindGameObjectsWithTag("CubeBoundryLine"), interior = GameObject.FindGameObjectsWithTag("CubeInteriorLine");
		Assert.Equal(12, edges.Length);
		Assert.Equal(7, interior.Length);
		// The cube's extent along x, y and z, indexed by axis number below.
		var limits = new Vector3(4, 2, 2);
		foreach (GameObject line in edges.Concat(interior))
		{
			LineRenderer lr = line.GetComponent<LineRenderer>();
			Vector3 from = lr.positions[0], to = line.GetComponent<BuildingLine>().pointV3s[1], d = to - from;
			// The axis is the first non-zero component of the line's direction; for example, a
			// line from (0,0,0) to (0,2,0) gives axis 1.
			int axis = d.x != 0 ? 0 : d.y != 0 ? 1 : 2;
			// A line must span the whole cube along its axis, and in the positive direction; with
			// the sum check below, the other two components have to cancel.
			Assert.Equal(limits[axis], d[axis]);
			Assert.Equal(limits[axis], d.x + d.y + d.z);
			// Adding a char to a string gives, for example, "YAxisLine" when the axis is 1.
			Assert.Equal("XYZ"[axis] + "AxisLine", line.GetComponent<ColorElement>().elementClass);
			// Both colours are compared as Color32 strings, so small float differences in the
			// renderer colour do not fail the test.
			Assert.Equal(cem.GetColorFromElementClass("XYZ"[axis] + "AxisLine").ToString(), ((Color32)lr.startColor).ToString());
			Assert.Equal(line.tag == "CubeBoundryLine" ? "Boundary Line" : "Interior Line", lr.material.name);
			Assert.InRange(lr.startWidth, 0.5f, 1.25f);
		}
		// Each boundary line is keyed by its start plus ten times its end; for example, (0,0,0) to
		// (4,0,0) gives (40,0,0). Twelve distinct keys means no boundary line is drawn twice.
		Assert.Equal(12, edges.Select(e => e.GetComponent<LineRenderer>().positions[0] + e.GetComponent<BuildingLine>().pointV3s[1] * 10).Distinct().Count());
		Play.Near(Vector3.zero, Play.PlayerPosition);
		// The camera sits at (0,3,-4) from the player at the origin; the death test relies on the
		// same offset.
		Play.Near(new Vector3(0, 3, -4), Camera.main.transform.position);
	}

	[Fact]
	public void BuildingTheCube_GrowsLineAfterLineAndStopsTheTrailAtTheEnd()
	{
		Play.Level();
		RateBuilderCubeDisplay builder = Play.Find<RateBuilderCubeDisplay>();
		// Build time is shortened to 1 s, so 0.5 s lands mid-build and 1.2 s lands after it.
		builder.secondsToBuild = 1;
		Play.For(0.5);
		int built = Play.All<BuildingLine>().Count(l => l.state == "active");
		// The bounds are loose so that frame timing cannot fail the count.
		Assert.InRange(built, 5, 45);
		// First throws if no line is growing, so this also requires that one line is mid-growth at
		// 0.5 s.
		BuildingLine growing = Play.All<BuildingLine>().First(l => l.state == "building");
		Vector3 tip = growing.GetComponent<LineRenderer>().positions[1];
		Assert.True(Vector3.Distance(growing.pointV3s[0], tip) <= Vector3.Distance(growing.pointV3s[0], growing.pointV3s[1]));
		// Lines still waiting their turn must keep their renderer off.
		Assert.Equal(0, Play.All<BuildingLine>().Count(l => l.state == "ready" && l.GetComponent<LineRenderer>().enabled));
		Play.For(0.7);
		Assert.All(Play.All<BuildingLine>(), l => { Assert.Equal("active", l.state); Play.Near(l.pointV3s[1], l.GetComponent<LineRenderer>().positions[1]); });
		Play.Near(builder.lineGOs.Last().GetComponent<BuildingLine>().pointV3s[1], builder.buildTrailPFXGO.transform.position);
		// When the build ends, the trail effect is parked at the last line's end and its emission
		// is set to zero.
		Assert.Equal(0f, builder.buildTrailPFXGO.GetComponent<ParticleSystem>().emissionRate);
	}

	[Fact]
	public void TheBeat_StepsAtTheBpmFlashesTheLinesAndPlaysAStepSound()
	{
		Play.Level();
		Play.ToStep(3);
		DateTime start = DateTime.Now;
		Play.ToStep(8);
		// Steps 3 to 8 are five steps of 0.1 s, so about 500 ms; the range allows for frame
		// granularity.
		Assert.InRange((DateTime.Now - start).TotalMilliseconds, 450, 620);
		LineRenderer edge = GameObject.FindGameObjectWithTag("CubeBoundryLine").GetComponent<LineRenderer>();
		Play.Frame();
		// The frame after a step, lines are flashed wide, and within 0.08 s, less than one step,
		// they shrink back.
		Assert.True(edge.startWidth > 1.1f, "flashed width " + edge.startWidth);
		Play.For(0.08);
		Assert.True(edge.startWidth < 0.7f, "shrunk width " + edge.startWidth);
		AudioSource sound = GameObject.Find("StepSound").GetComponent<AudioSource>();
		int played = sound.played.Count;
		Play.ToStep(10);
		// Two more steps must give exactly two more step sounds.
		Assert.Equal(played + 2, sound.played.Count);
		Play.Near(Camera.main.transform.position, sound.played.Last().position);
	}

	[Fact]
	public void Moving_StepsOnTheNextBeatStaysInTheCubeAndShowsThePendingMove()
	{
		Play.Level();
		// A turret pattern of one false never fires, so no shot can end this walk.
		Play.Find<StepTurret>().shotPattern = new[] { false };
		List<string> spawned = Instantiated();
		Play.ToStep(2);
		// "a" would leave the cube at x = -1, so the player stays at the origin.
		Play.Beat("a");
		Play.Near(Vector3.zero, Play.PlayerPosition);
		Play.Beat("d");
		Play.Near(new Vector3(1, 0, 0), Play.PlayerPosition);
		Assert.Contains("Correct Move PFX(Clone)", spawned);

		Play.Frame();
		// The arrow is held for half a step between beats, so the move is only pending when the
		// line is checked.
		Input.Press(KeyCode.UpArrow);
		Play.For(0.05);
		Input.Release(KeyCode.UpArrow);
		Play.Frame();
		LineRenderer next = Play.Find<NextDirectionLine>().GetComponent<LineRenderer>();
		Assert.True(next.enabled);
		// The pending-move line runs from the player's cell to the target cell one unit up.
		Play.Near(new Vector3(1, 0, 0), next.positions[0]);
		Play.Near(new Vector3(1, 1, 0), next.positions[1]);
		Play.Near(new Vector3(1, 0, 0), Play.PlayerPosition);
		// The pending move is applied on the next step.
		Play.ToStep(Play.clock.steps + 1);
		Play.Near(new Vector3(1, 1, 0), Play.PlayerPosition);
		Play.Beat("w");
		Play.Beat("s");
		Play.Beat("down");
		// "w" then "s" undo each other along z and "down" undoes the earlier up move, leaving
		// (1,0,0).
		Play.Near(new Vector3(1, 0, 0), Play.PlayerPosition);
	}

	[Fact]
	public void TurretsAndShots_WalkThePathWithTrailAndWarningAndLeaveTheCube()
	{
		Play.Level();
		List<string> spawned = Instantiated();
		Play.ToStep(1);
		Play.Frame();
		GameObject shot = Play.Tagged("Shot");
		// At step 1 the turret's shot appears at (4,0,1).
		Play.Near(new Vector3(4, 0, 1), shot.transform.position);
		ParticleSystem warning = shot.transform.Find("Warning Icon").GetComponent<ParticleSystem>();
		LineRenderer trail = shot.transform.Find("Trail").GetComponent<LineRenderer>();
		// The shot moves one cell toward -x each step: step 2 puts it at x=3, and step 5 puts it
		// at x=0.
		for (int x = 3; x >= 0; x--)
		{
			Play.ToStep(5 - x);
			Play.Frame();
			Play.Near(new Vector3(x, 0, 1), shot.transform.position);
			// The warning icon marks the next cell, x-1; at x=0 there is no next cell, so that
			// check is skipped.
			if (x > 0) Play.Near(new Vector3(x - 1, 0, 1), warning.particles.Last().position);
			// Once x < 2, the trail reaches from the shot's cell back to the cell it just left.
			if (x < 2) { Play.Near(new Vector3(x, 0, 1), trail.positions[0]); Play.Near(new Vector3(x + 1, 0, 1), trail.positions[1]); }
		}
		Play.ToStep(6);
		Play.Frame();
		// Unity's overloaded == makes a destroyed object compare equal to null, so this checks
		// that the shot was removed on leaving the cube.
		Assert.True(shot == null);
		Assert.Contains("Off Cube PFX(Clone)", spawned);
	}

	[Fact]
	public void DeathAndRespawn_PostsTheLifeSavesItCollapsesTheSphereAndEasesTheCameraBack()
	{
		// Reading Stats.Server first is what starts the listener and sets Stats.Url, so this line
		// has to come before Stats.Url is passed to Play.Level.
		Stats.Server.requests.Clear();
		Play.Level(Stats.Url);
		List<string> spawned = Instantiated();
		Play.ToStep(2);
		Play.Beat("w");
		Play.ToStep(6);
		Play.Frame();
		GameObject first = Play.Tagged("Player");
		Assert.Equal("dying", first.GetComponent<Player>().State);
		Assert.Contains("Death PFX(Clone)", spawned);
		string life = Stats.Request("/lifestats.php?", "level_id=level&lives=0&moves=4&");
		// lifeSeconds is parsed with the invariant culture so that a decimal point reads the same
		// on every machine.
		Assert.InRange(float.Parse(life.Split("lifeSeconds=")[1].Split('&')[0], System.Globalization.CultureInfo.InvariantCulture), 0.3f, 0.7f);
		Assert.Equal(1, PlayerPrefs.GetInt("lifeIterator"));
		// The saved actions are the "w" move and then three stays; four actions match moves=4 in
		// the request above.
		Assert.Equal("move&stay&stay&stay", PlayerPrefs.GetString("Replay|level|0|actions"));

		Transform sphere = GameObject.Find("Spawn Sphere").transform;
		ParticleSystem[] pss = sphere.GetComponent<Spawn_PFX_2>().pss;
		var cameraPath = new List<Vector3>();
		var cameraStates = new List<string>();
		float radius = 1;
		// Frames run until a new Player object exists, recording the camera and the tightest
		// particle distance from the sphere's centre in the meantime.
		while (Play.Tagged("Player") == null || Play.Tagged("Player") == first)
		{
			Play.Frame();
			cameraPath.Add(Camera.main.transform.position);
			cameraStates.Add(Camera.main.GetComponent<BasicPlayerCamera>().cameraState);
			foreach (Particle p in pss.SelectMany(s => s.live)) radius = Math.Min(radius, Vector3.Distance(p.position, sphere.position));
		}
		Assert.True(radius < 0.3f, "collapsing radius " + radius);
		Assert.Equal("death", Camera.main.GetComponent<AudioSource>().played.Last().clip.name);
		Play.Near(Vector3.zero, Play.PlayerPosition);
		Assert.Contains("shifting to spawn", cameraStates);
		// The player died at (0,0,1); adding the camera offset (0,3,-4) gives (0,3,-3) as the
		// starting camera position.
		Play.Near(new Vector3(0, 3, -3), cameraPath.First());
		// While easing back to the spawn, the camera only moves between z = -3 and z = -4.
		Assert.All(cameraPath, p => Assert.InRange(p.z, -4.001f, -2.999f));
		Play.Near(new Vector3(0, 3, -4), cameraPath.Last());
	}

	[Fact]
	public void Winning_EndsTheLevelRotatesAndZoomsTheEndCameraAndPostsTheLevel()
	{
		Stats.Server.requests.Clear();
		Play.Level(Stats.Url);
		// The overrides go in after the level is loaded; that is the order every test here uses.
		Program.Set("LevelStateManager.endStateRotationSeconds=0.4");
		Program.Set("LevelStateManager.endStateZoomSeconds=0.3");
		LevelStateManager lsm = Play.Find<LevelStateManager>();
		Transform endCamera = Play.Find<BasicEndCamera>().transform, end = Play.Tagged("End").transform;
		Play.ToStep(2);
		// From the origin, two ups and two w's reach (0,2,2), one d reaches (1,2,2), and the final
		// d below reaches (2,2,2), the End.
		foreach (string key in new[] { "up", "up", "w", "w", "d" }) Play.Beat(key);
		Assert.Equal("playing", lsm.currentState);
		Play.Beat("d");
		Play.Near(new Vector3(2, 2, 2), Play.PlayerPosition);
		Assert.Equal("end", lsm.currentState);
		Play.Frame();
		Assert.Equal("rotating", lsm.EndSubState);
		// This is the end camera's distance to the End measured in the horizontal plane only,
		// ignoring y.
		Func<float> flat = () => { Vector3 d = endCamera.position - end.position; d.y = 0; return d.magnitude; };
		float radius = flat();
		Vector3 before = endCamera.position;
		Play.For(0.05);
		Assert.Equal("rotating", lsm.EndSubState);
		// During rotation, the horizontal radius stays within 0.01 while the camera itself moves
		// more than a unit.
		Assert.InRange(flat(), radius - 0.01f, radius + 0.01f);
		Assert.True(Vector3.Distance(before, endCamera.position) > 1);
		// 0.05 + 0.45 s passes the 0.4 s rotation, so the camera is now zooming.
		Play.For(0.45);
		Assert.Equal("zooming", lsm.EndSubState);
		before = endCamera.position;
		Play.For(0.1);
		Assert.True(Vector3.Distance(before, endCamera.position) > 0.01f);
		// 0.1 + 0.3 s passes the 0.3 s zoom, so the sequence is done.
		Play.For(0.3);
		Assert.Equal("done", lsm.EndSubState);
		Assert.NotNull(Stats.Request("/levelstats.php?", "level_id=level&lives=0&moves=6"));
	}

	/// <summary>
	/// Records the player's position each frame, adding one only when it differs from the last
	/// entry. Frames without a Player, between lives, are skipped, and a later return to an earlier
	/// cell is recorded again.
	/// </summary>
	static List<Vector3> Moves(Func<bool> until)
	{
		var moves = new List<Vector3>();
		while (!until())
		{
			Play.Frame();
			GameObject p = Play.Tagged("Player");
			if (p != null && (moves.Count == 0 || moves.Last() != p.transform.position)) moves.Add(p.transform.position);
		}
		return moves;
	}

	[Fact]
	public void Replay_PlaysTheSavedLivesBackStepByStep()
	{
		string prefs = Play.Level();
		Play.ToStep(2);
		Play.Beat("w");
		GameObject first = Play.Tagged("Player");
		var recorded = new List<Vector3> { Vector3.zero, new Vector3(0, 0, 1) };
		// Recording runs until the respawned player is live. Skip(1) drops the first entry, the
		// dead player's (0,0,1), which is already in the list.
		recorded.AddRange(Moves(() => Play.Tagged("Player") is GameObject p && p != first && p.GetComponent<Player>().State == "live").Skip(1));
		foreach (string key in new[] { "up", "up", "w", "w", "d", "d" }) { Play.Beat(key); recorded.Add(Play.PlayerPosition); }
		Assert.Equal("end", Play.Find<LevelStateManager>().currentState);

		// Reusing the prefs path keeps the saved lives for the replay run.
		Play.Level(prefs: prefs);
		Program.Set("ReplayManager.replay=true");
		List<Vector3> replayed = Moves(() => Play.Find<LevelStateManager>().currentState == "end");
		// Joining the positions into strings makes the assertion show the whole path when the two
		// runs differ.
		Assert.Equal(string.Join(" ", recorded), string.Join(" ", replayed));
	}

	[Fact]
	public void Statistics_KeepsThePlayerIdAndTheSessionAndPostsToTheServer()
	{
		Stats.Server.requests.Clear();
		Play.Level(Stats.Url);
		Play.ToStep(3);
		// Stats.Request searches every request the server has received, so these are looked for
		// among all traffic up to step 3.
		Assert.NotNull(Stats.Request("GET /levelstats.php?player_id=192.168.1.1&level_id=0&lives=2&moves=10"));
		Assert.NotNull(Stats.Request("GET /lifestats.php?player_id=0&level_id=0&lives=1&moves=1&lifeSeconds=0.5&sessionSeconds=1.3"));
		// SessionStart is parsed round-trip, so its kind is kept when it is compared with the
		// current time.
		DateTime session = DateTime.Parse(PlayerPrefs.GetString("SessionStart"), null, System.Globalization.DateTimeStyles.RoundtripKind);
		Assert.InRange((DateTime.Now - session).TotalSeconds, 0, 5);
		StatisticsHandler sh = Play.Find<StatisticsHandler>();
		sh.SubmitEndLifeStats(1.5f);
		sh.SubmitEndLevelStats();
		string id = PlayerPrefs.GetString("PlayerID");
		Assert.NotEqual("", id);
		Assert.NotNull(Stats.Request("/lifestats.php?player_id=" + id + "&level_id=level&lives=0&moves=", "&lifeSeconds=1.5&"));
		// The level request carries lives=-1.
		Assert.NotNull(Stats.Request("/levelstats.php?player_id=" + id + "&level_id=level&lives=-1&moves="));
	}

	/// <summary>
	/// Uses the colour of the first element of each class; the palette test checks that all
	/// elements of a class share one colour.
	/// </summary>
	static Dictionary<string, string> ColoursByClass()
	{
		return Play.All<ColorElement>().GroupBy(e => e.elementClass).ToDictionary(g => g.Key, g => g.First().elementColor.ToString());
	}

	[Fact]
	public void Palettes_ColourEachClassKeepTheManualOverrideAndLoadASavedAssociation()
	{
		string prefs = Play.Level();
		Play.ToStep(2);
		Play.Frame();
		PaletteSerializer ps = Play.Find<PaletteSerializer>();
		ColorElementManager cem = Play.Find<ColorElementManager>();
		// Palette 3 read back through the serializer must equal the palette held in its field.
		Assert.Equal(string.Join(" ", ps.paletteColors3), string.Join(" ", ps.ColorPaletteFromPaletteIterator(3)));
		Assert.Contains("Skybox,0", cem.elementClassAssignments);
		Assert.Equal(ps.paletteColors0[0].ToString(), ((Color32)Play.Find<Skybox>().material.colors["_Tint"]).ToString());
		foreach (ColorElement e in Play.All<ColorElement>())
		{
			// Assignments are "Class,index" strings; for example, "Skybox,0" gives index 0 into
			// palette 0.
			int index = int.Parse(cem.elementClassAssignments.First(a => a.StartsWith(e.elementClass + ",")).Split(',')[1]);
			Assert.Equal(ps.paletteColors0[index].ToString(), e.elementColor.ToString());
		}
		Dictionary<string, string> first = ColoursByClass();
		// Tab saves the assignments joined with "&" under the level's association key.
		Input.Press(KeyCode.Tab);
		Play.Frame();
		Assert.Equal(string.Join("&", cem.elementClassAssignments), PlayerPrefs.GetString("PaletteAssociations|level|0|0"));

		Play.Level(prefs: prefs);
		// With random association off, the reloaded level takes the saved association, so each
		// class gets the same colour as in the first run.
		Program.Set("ColorElementManager.randomPaletteAssociation=false");
		Play.ToStep(2);
		Play.Frame();
		Assert.Equal(first, ColoursByClass());

		// The random association draws from the saved palette, whatever the inspector holds; a palette
		// never saved is null, and the inspector's palette stays.
		Play.Level();
		// The inspector palette is replaced with 100 colours, yet every index stays within 0 to 4,
		// the size of the saved palette.
		Play.Find<ColorElementManager>().paletteArray = new Color32[100];
		Play.ToStep(2);
		Assert.All(Play.Find<ColorElementManager>().elementClassAssignments, a => Assert.InRange(int.Parse(a.Split(',')[1]), 0, 4));
		Assert.Null(Play.Find<PaletteSerializer>().ColorPaletteFromPaletteIterator(7));
		Play.Level();
		Program.Set("PaletteSerializer.serializePalette=false");
		Play.ToStep(2);
		// With serialization off, the inspector palette is kept at five colours.
		Assert.Equal(5, Play.Find<ColorElementManager>().paletteArray.Length);
		Assert.DoesNotContain(Play.log, l => l.Contains("Exception"));
	}

	[Fact]
	public void HelperText_TypesOutHoldsTypesBackAndGivesWayToTheNext()
	{
		Play.Level();
		HelperText help = Play.Find<HelperText>();
		help.displayTime = 1;
		help.typeTime = 0.3f;
		// Single throws unless exactly one label was drawn this frame.
		Func<string> label = () => GUI.drawn.Single();
		Play.For(0.15);
		// The arguments are reversed from usual, so this checks that the drawn label is a prefix
		// of the welcome string.
		Assert.StartsWith(label(), help.welcomeString);
		Assert.InRange(label().Length, 1, help.welcomeString.Length - 1);
		// At 0.55 s, past the 0.3 s typing time, the whole string shows.
		Play.For(0.4);
		Assert.Equal(help.welcomeString, label());
		// By 0.85 s the text is typing back, so only a shorter prefix remains.
		Play.For(0.3);
		Assert.StartsWith(label(), help.welcomeString);
		Assert.True(label().Length < help.welcomeString.Length);
		Play.For(0.4);
		// At 1.25 s the exit string has taken its place.
		Assert.StartsWith(label(), help.exitString);
	}

	[Fact]
	public void BeatEffects_SpawnEmitTurnAndDestroyOnTheSteps()
	{
		Play.Level();
		var spawned = new List<string>();
		GameObject offCube = null;
		// Only the first off-cube effect is kept, because its lifetime is checked after later ones
		// may have spawned.
		Host.instantiated = g => { spawned.Add(g.name); if (g.name == "Off Cube PFX(Clone)") offCube = offCube ?? g; };
		var destroyed = new List<string>();
		Host.destroyed = g => destroyed.Add(g.name);
		Play.ToStep(5);
		Play.Frame();
		Assert.Equal(3, GameObject.Find("Beat Particles").GetComponent<ParticleSystem>().particles.Count);
		// Exactly one beat marker was spawned by step 5.
		Assert.Single(spawned, "Beat Marker(Clone)");

		Spawn_PFX_2 sphere = Play.Find<Spawn_PFX_2>();
		ParticleSystem[] pss = sphere.pss;
		// The distinct distances of live particles from the sphere's centre.
		Func<float[]> radii = () => pss.SelectMany(p => p.live).Select(p => Vector3.Distance(p.position, sphere.transform.position)).Distinct().ToArray();
		Assert.Equal(12, pss.Sum(p => p.particleCount));
		Assert.All(radii(), r => Assert.InRange(r, 0.49f, 0.51f));
		// One step after EnterCollapseState(2), the radius is halved from 0.5 to 0.25; the expand
		// state restores it.
		sphere.EnterCollapseState(2);
		Play.ToStep(6); Play.Frame();
		Assert.All(radii(), r => Assert.InRange(r, 0.24f, 0.26f));
		sphere.EnterExpandState(2);
		Play.ToStep(8); Play.Frame();
		Assert.All(radii(), r => Assert.InRange(r, 0.49f, 0.51f));

		Transform ring = GameObject.Find("Spawn Ring").transform;
		float y = ring.eulerAngles.y;
		Play.Frame();
		// This subtracts the expected turn of 900 degrees per second; adding 720 and taking % 360
		// maps the error into 0 to 360. For example, an error of -0.2 gives 359.8, which still
		// passes.
		float turn = (ring.eulerAngles.y - y - 900 * Time.deltaTime + 720) % 360;
		Assert.True(turn < 0.5f || turn > 359.5f, "ring off by " + turn);
		Transform pipe = GameObject.Find("Level Connector Pipe").transform;
		float z = pipe.position.z;
		Play.Frame();
		// The pipe advances 10 units per second along z.
		Assert.InRange(pipe.position.z - z, 10f * Time.deltaTime - 1e-4f, 10f * Time.deltaTime + 1e-4f);

		Play.Find<StepSpawner>().SpawnSpecialPrefab();
		Play.ToStep(Play.clock.steps + 3);
		ParticleSystem[] special = Play.All<Spawn_PFX_2>().Last().pss;
		Assert.Equal(12, special.Sum(p => p.particleCount));
		// The special prefab's particles are given an unbounded lifetime.
		Assert.All(special.SelectMany(p => p.particles), p => Assert.Equal(float.MaxValue, p.lifetime));

		bool blinked = false;
		// Frames run for up to 1.2 s until the blinking light has destroyed itself.
		for (DateTime until = DateTime.Now.AddSeconds(1.2); !blinked && DateTime.Now < until; blinked = GameObject.Find("Blinking Light") == null) Play.Frame();
		Assert.True(blinked);
		Assert.Equal(0.2f, offCube.GetComponent<ParticleSystem>().startLifetime, 3);
		Play.ToStep(18);
		Play.Frame();
		Assert.Contains("Beat Marker(Clone)", destroyed);
		Assert.Contains("Off Cube PFX(Clone)", destroyed);
	}

	[Fact]
	public void Music_MutesTracksChangesTheTempoAndTurnsTheFloor()
	{
		Play.Load(Scenes.Music);
		var sounds = new List<string>();
		Host.played = (s, c) => sounds.Add(c.name);
		Play.Find<NSLSong>().tempo = 600;
		Play.For(0.45);
		Assert.Contains("kick", sounds);
		Assert.Contains("snare", sounds);
		// Key 1 mutes the kick while the hat keeps playing.
		Input.Press(KeyCode.Alpha1);
		Play.Frame();
		Input.Release(KeyCode.Alpha1);
		sounds.Clear();
		Play.For(0.5);
		Assert.DoesNotContain("kick", sounds);
		Assert.Contains("hat", sounds);
		// Up is held for one frame and nudges the tempo, which the label shows; left stays held to
		// turn the floor.
		Input.Press(KeyCode.UpArrow);
		Input.Press(KeyCode.LeftArrow);
		Play.Frame();
		Input.Release(KeyCode.UpArrow);
		float y = Play.Find<MusicInteraction>().theFloor.transform.eulerAngles.y, start = Time.time;
		Play.For(0.3);
		Input.Release(KeyCode.LeftArrow);
		Play.Frame();
		Assert.Contains("Press Up/Down keys to change Tempo: 121", GUI.drawn);
		// The floor turns at about 14 degrees per second while left is held.
		Assert.InRange(Play.Find<MusicInteraction>().theFloor.transform.eulerAngles.y - y, 14 * (Time.time - start) - 0.5f, 14 * (Time.time - start) + 0.5f);
	}

	[Fact]
	public void FireParticles_ClickSpawnsAtTheHitPointGoneAfterTwelveSeconds()
	{
		Play.Load(Scenes.Fire);
		Play.Frame();
		Input.Click(Screen.width / 2, Screen.height / 2);
		Play.Frame();
		GameObject fire = GameObject.Find("ParticleA(Clone)");
		// A click at screen centre spawns the fire where its ray hits, at (0,1,-2).
		Play.Near(new Vector3(0, 1, -2), fire.transform.position);
		Play.For(11.5);
		Assert.True(fire != null);
		Play.For(0.7);
		// The fire lives between 11.5 and 12.2 seconds.
		Assert.True(fire == null);
	}

	[Fact]
	public void VectorHelpers_GiveTheirResults()
	{
		// AlmostEqual compares per component within the tolerance: 0.4 passes and 0.6 fails.
		Assert.True(V3Plus.AlmostEqual(new Vector3(1, 2, 3), new Vector3(1.4f, 2, 2.6f), 0.5f));
		Assert.False(V3Plus.AlmostEqual(new Vector3(1, 2, 3), new Vector3(1, 2.6f, 3), 0.5f));
		Assert.Equal(new Vector3(1, 2, 3), V3Plus.MakeV3Absolute(new Vector3(-1, 2, -3)));
		Vector3[] box = { new Vector3(1, 1, 1), new Vector3(0, 5, 0), new Vector3(3, 2, 4), new Vector3(0, 0, 0), new Vector3(-1, 1, 2) };
		// The result is one of the array's points, not a component-wise minimum, which would be
		// (-1,0,0).
		Assert.Equal(new Vector3(0, 0, 0), V3ArrayMath.MinimumPointFromV3Array(box));
		Assert.Equal(new Vector3(3, 2, 4), V3ArrayMath.MaximumPointFromV3Array(box));
		Vector3[] cube = { new Vector3(1, 0, 1), new Vector3(0, 0, 0), new Vector3(1, 1, 1), new Vector3(0, 1, 0) };
		Assert.Equal(new Vector3(0, 0, 0), V3ArrayMath.MinimumPointFromV3Array(cube));
		Assert.Equal(new Vector3(1, 1, 1), V3ArrayMath.MaximumPointFromV3Array(cube));
		Assert.Equal(-1, V3ArrayMath.MinimumXPointFromV3Array(box));
		Assert.Equal(5, V3ArrayMath.MaximumYPointFromV3Array(box));
		Assert.Equal(0, V3ArrayMath.MinimumZPointFromV3Array(box));
		// Each pair runs from the minimum point to that point moved out to the largest value on
		// one axis: 3 for x, 5 for y and 4 for z.
		Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(3, 0, 0) }, V3CubeFunctions.CubeXAxisMinBoundriesFromCubeVertices(box));
		Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(0, 5, 0) }, V3CubeFunctions.CubeYAxisMinBoundriesFromCubeVertices(box));
		Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(0, 0, 4) }, V3CubeFunctions.CubeZAxisMinBoundriesFromCubeVertices(box));
	}
}
