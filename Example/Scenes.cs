// The scenes, built in code as Unity's scene files would hold them. Art is a blank placeholder:
// materials, textures and clips carry a name and nothing else.
using System;
using UnityEngine;

public static class Scenes
{
	public const string DefaultStatsServer = "http://127.0.0.1:8765/";

	/// <summary>
	/// Picks the scene by its exact lower-case name. Any other name throws, and the message lists
	/// the three that exist. Only Level takes a stats server, and Build always passes it the
	/// default.
	/// </summary>
	public static void Build(string scene)
	{
		if (scene == "level") Level(DefaultStatsServer);
		else if (scene == "music") Music();
		else if (scene == "fire") Fire();
		else throw new ArgumentException("no scene called " + scene + " (level, music, fire)");
	}

	/// <summary>
	/// Every scene object is made here, so each gets a tag before it gets a parent; the tag is
	/// Untagged when none is given. A null parent leaves the object at the root.
	/// </summary>
	static GameObject Make(string name, string tag = "Untagged", Transform parent = null)
	{
		var go = new GameObject(name) { tag = tag };
		go.transform.parent = parent;
		return go;
	}

	/// <summary>
	/// A one-shot effect prefab: a particle system set to last two steps, and a timer that removes
	/// the object after one second.
	/// </summary>
	static GameObject Effect(string name)
	{
		GameObject go = Make(name);
		go.AddComponent<ParticleSystem>();
		go.AddComponent<PFX_LifetimeToSteps>().lifeTimeInSteps = 2;
		go.AddComponent<TimedDestroy>().timerSeconds = 1;
		return go;
	}

	/// <summary>
	/// Adds the emitter. When a class is named, it also adds a ColorElement of that class so the
	/// ColorElementManager can colour it; with no class, no ColorElement is added.
	/// </summary>
	static ParticleSystem Particles(GameObject go, string elementClass = null)
	{
		ParticleSystem ps = go.AddComponent<ParticleSystem>();
		if (elementClass != null) go.AddComponent<ColorElement>().elementClass = elementClass;
		return ps;
	}

	/// <summary>
	/// Five colours. Red rises by 40 and green falls by 30 per entry, and red and blue also shift
	/// with the seed; for seed 1, entry 2 is (100, 190, 35, 255).
	/// </summary>
	static Color32[] Palette(int seed)
	{
		var colors = new Color32[5];
		for (int i = 0; i < colors.Length; i++)
			colors[i] = new Color32((byte)(40 * i + seed * 20), (byte)(250 - 30 * i), (byte)(seed * 35), 255);
		return colors;
	}

	/// <summary>A small level: a 4x2x2 cube, Start at its corner, End on the top far side,
	/// and a turret whose shots cross the way at z = 1, y = 0.</summary>
	public static void Level(string statsServer)
	{
		// Set first, because ReplayManager keys its saved lives by this name and StatisticsHandler
		// sends it as level_id.
		Application.loadedLevelName = "level";
		StepClock clock = Make("StepClock", "StepClock").AddComponent<StepClock>();
		clock.bpm = 120;

		LevelCube lc = Make("LevelCube", "LevelCube").AddComponent<LevelCube>();
		lc.axisSizes = new Vector3(4, 2, 2);
		lc.axisDivisions = new Vector3(3, 1, 1);

		// Seven palettes, seeds 0 to 6; the ColorElementManager starts with the same colours as
		// palette 0.
		PaletteSerializer palettes = Make("PaletteSerializer", "PaletteSerializer").AddComponent<PaletteSerializer>();
		palettes.paletteColors0 = Palette(0); palettes.paletteColors1 = Palette(1); palettes.paletteColors2 = Palette(2);
		palettes.paletteColors3 = Palette(3); palettes.paletteColors4 = Palette(4); palettes.paletteColors5 = Palette(5);
		palettes.paletteColors6 = Palette(6);

		ColorElementManager cem = Make("ColorElementManager", "ColorElementManager").AddComponent<ColorElementManager>();
		cem.paletteArray = Palette(0);
		// Each ColorElement made in this scene names one of these classes: the Particles, Player,
		// Shot and End emitters below, and the camera's Skybox.
		cem.elementClasses = new[] { "XAxisLine", "YAxisLine", "ZAxisLine", "Player", "Shot", "Skybox", "End", "Particles" };
		cem.manualElementClassAssignments = new[] { "Skybox,0" };

		// These tags are needed: LevelStateManager and StatisticsHandler find the ReplayManager,
		// and LevelStateManager also finds the StatisticsHandler, with FindGameObjectWithTag in
		// Start. Replay is left false, so Awake resets lifeIterator to 0.
		Make("ReplayManager", "ReplayManager").AddComponent<ReplayManager>();
		Make("LevelStateManager", "LevelStateManager").AddComponent<LevelStateManager>();
		StatisticsHandler stats = Make("StatisticsHandler", "StatisticsHandler").AddComponent<StatisticsHandler>();
		// The query parameters are appended straight onto these bases, so each one ends in a
		// question mark.
		stats.endLevelStatsURL = statsServer + "levelstats.php?";
		stats.endLifeStatsURL = statsServer + "lifestats.php?";
		// With this set, and submitTestEndLevelStats left at its default of true,
		// StatisticsHandler.Start sends one test request of each kind and prints both URLs.
		stats.submitTestEndLifeStats = true;
		// Writes this run's start time into PlayerPrefs instead of reading an earlier one back.
		stats.setSessionStart = true;

		GameObject display = Make("BasicCubeDisplay", "BasicCubeDisplay");
		BasicCubeDisplay bcd = display.AddComponent<BasicCubeDisplay>();
		bcd.lc = lc;
		bcd.boundryLineMaterial = new Material("Boundary Line");
		bcd.interiorLineMaterial = new Material("Interior Line");
		// Boundary lines are twice as wide as interior ones; Status.Summary prints each line's
		// width and material name.
		bcd.boundryLineSize = 0.5f;
		bcd.interiorLineSize = 0.25f;
		RateBuilderCubeDisplay builder = display.AddComponent<RateBuilderCubeDisplay>();
		builder.secondsToBuild = 2;
		builder.buildTrailPFXGO = Make("Build Trail");
		Particles(builder.buildTrailPFXGO, "Particles");

		// Prefabs: out of the scene until instantiated.
		Host.prefabMode = true;
		GameObject player = Make("Player", "Player");
		Player p = player.AddComponent<Player>();
		p.correctMovePFX = new[] { Effect("Correct Move PFX") };
		p.deathPFX = new[] { Effect("Death PFX") };
		p.deathAC = new AudioClip("death");
		// The child objects carry the player's look: Body is coloured by the Player class, and
		// Next_Direction holds a LineRenderer for NextDirectionLine.
		Particles(Make("Body", parent: player.transform), "Player");
		GameObject next = Make("Next_Direction", parent: player.transform);
		next.AddComponent<LineRenderer>();
		next.AddComponent<NextDirectionLine>();

		GameObject shot = Make("Shot", "Shot");
		StepShot ss = shot.AddComponent<StepShot>();
		// The shot moves one unit forward per move. The turret below is turned 270 degrees about
		// y, which points its forward along -x, so this runs from the turret at x = 4 back across
		// the cube.
		ss.relativeMovements = new[] { Vector3.forward };
		ss.offCubePFX = new[] { Effect("Off Cube PFX") };
		ss.fatalCollisionPFX = new[] { Effect("Shot Hit PFX") };
		Particles(Make("Body", parent: shot.transform), "Shot");
		// One child serves as both the icon and the warning icon.
		ss.iconGO = ss.warningIconGO = Make("Warning Icon", parent: shot.transform);
		Particles(ss.iconGO);
		ss.iconGO.AddComponent<Warning_Icon>();
		StepLineTrail trail = Make("Trail", parent: shot.transform).AddComponent<StepLineTrail>();
		trail.stepsToTrail = 2;
		trail.trailSize = 1;
		trail.lrMaterial = new Material("Trail");

		GameObject marker = Make("Beat Marker");
		marker.AddComponent<TimedDestroy>().timerSeconds = 1;
		GameObject special = Make("Special Button");
		Spawn_PFX_2 specialSphere = SpawnSphere(special);
		Host.prefabMode = false;

		GameObject start = Make("Start", "Start");
		start.AddComponent<GridPlacer>();
		// PlayerSpawner gets the player prefab made above; the spawn ring and spawn sphere are
		// children of Start.
		start.AddComponent<PlayerSpawner>().playerPrefab = player;
		Make("Spawn Ring", parent: start.transform).AddComponent<Spawn_PFX_1>().rotationsPerStep = 0.25f;
		SpawnSphere(Make("Spawn Sphere", parent: start.transform));

		GameObject end = Make("End", "End");
		end.AddComponent<GridPlacer>().relativePosition = new Vector3(2, 2, 2);
		Particles(end, "End");

		GameObject turret = Make("Turret", "Turret");
		turret.transform.eulerAngles = new Vector3(0, 270, 0);
		StepTurret st = turret.AddComponent<StepTurret>();
		// Just past the cube's far x edge (its size on x is 4), on the row z = 1, y = 0.
		st.relativeGridPosition = new Vector3(4, 0, 1);
		st.shotPrefab = shot;
		st.shotPattern = new[] { true, false, false, false };
		Make("Shots Master Parent");

		// Tagged MainCamera, which is how Camera.main, and through it Status's camera part, finds
		// this object.
		GameObject cam = Make("Main Camera", "MainCamera");
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioSource>();
		cam.AddComponent<BasicPlayerCamera>().cameraOffset = new Vector3(0, 3, -4);
		cam.AddComponent<Skybox>().material = new Material("Skybox");
		cam.AddComponent<ColorElement>().elementClass = "Skybox";

		// The end camera has no tag, so Camera.main never returns it; Status prints its position
		// separately.
		GameObject endCam = Make("End Camera");
		endCam.AddComponent<Camera>();
		BasicEndCamera bec = endCam.AddComponent<BasicEndCamera>();
		bec.zoomEndRelativePosition = new Vector3(2, 3, -2);
		bec.zoomDestinationRelativePosition = new Vector3(2, 1, 1);
		bec.endParticlesToEmit = 10;

		HelperText help = Make("HelperText").AddComponent<HelperText>();
		help.guiSkin = new GUISkin();
		help.displayTime = 4;
		help.typeTime = 1;

		// StepSound is handed the clock and the camera directly rather than looking them up.
		GameObject sound = Make("StepSound");
		sound.AddComponent<AudioSource>().clip = new AudioClip("step");
		StepSound stepSound = sound.AddComponent<StepSound>();
		stepSound.sc = clock;
		stepSound.playerCamera = cam;

		GameObject beats = Make("Beat Particles");
		beats.transform.position = new Vector3(2, 3, 1);
		Particles(beats, "Particles");
		PFX_SpawnEveryXBeats every = beats.AddComponent<PFX_SpawnEveryXBeats>();
		every.spawnEveryXBeats = 2;
		every.spawnOnFirstBeat = true;

		// The Runner's "special" input token finds this StepSpawner in the scene and calls its
		// SpawnSpecialPrefab.
		StepSpawner spawner = Make("StepSpawner").AddComponent<StepSpawner>();
		spawner.transform.position = new Vector3(2, -2, 1);
		spawner.stepsBetweenSpawns = 4;
		spawner.spawnedPrefab = marker;
		spawner.specialSpawnedPrefab = special;

		LevelConnectorPipe pipe = Make("Level Connector Pipe").AddComponent<LevelConnectorPipe>();
		pipe.rotationsPerStep = 0.5f;
		pipe.distancePerStep = 1;
		SpecialLevelConnectorPipe specialPipe = Make("Special Level Connector Pipe").AddComponent<SpecialLevelConnectorPipe>();
		specialPipe.rotationsPerStep = 0.5f;
		specialPipe.distancePerStep = 1;

		RepeatedEnableDisable blink = Make("Blinker").AddComponent<RepeatedEnableDisable>();
		blink.targetGO = Make("Blinking Light");
		blink.resetEveryRealtimeSeconds = 0.5f;

		// The helper scripts hold static calls; their messages are empty.
		GameObject helpers = Make("Helpers");
		// AddComponent(Type) adds each helper class from its Type object.
		foreach (Type helper in new[] { typeof(PFX), typeof(V3Plus), typeof(V3ArrayMath), typeof(V3CubeFunctions), typeof(ColorPlus) })
			helpers.AddComponent(helper);
	}

	/// <summary>
	/// Shared by the special-button prefab and the Start object: each gets a Spawn_PFX_2 over two
	/// child particle systems.
	/// </summary>
	static Spawn_PFX_2 SpawnSphere(GameObject go)
	{
		Spawn_PFX_2 sphere = go.AddComponent<Spawn_PFX_2>();
		sphere.pss = new[] { Particles(Make("Sphere A", parent: go.transform)), Particles(Make("Sphere B", parent: go.transform)) };
		sphere.sphereParticles = 12;
		sphere.sphereRadius = 0.5f;
		return sphere;
	}

	/// <summary>A song of three tracks on a floor that the arrow keys turn.</summary>
	public static void Music()
	{
		// The music scene has no StepClock, so the Runner takes an input line every half second.
		Application.loadedLevelName = "music";
		GameObject songGO = Make("Song");
		NSLSong song = songGO.AddComponent<NSLSong>();
		song.tempo = 120;
		song.beatsPerMeasure = 4;
		// Indexed like tracks: NSLSongManager plays each step at the step's volume times
		// trackVolumes[i].
		song.trackVolumes = new[] { 1f, 0.8f, 0.5f };
		string[] names = { "kick", "snare", "hat" };
		song.tracks = new TrackInfo[names.Length];
		for (int t = 0; t < names.Length; t++)
		{
			// Each track's clip is named after its drum, and trackNumber equals the track's index.
			song.tracks[t] = new TrackInfo { audioClip = new AudioClip(names[t]), trackNumber = t, steps = new StepInfo[4] };
			// For example: kick (t 0) fires on steps 0 and 2, snare (t 1) on steps 1 and 3, and
			// hat (t 2) on all four. Pitch climbs 1, 1.25, 1.5, 1.75 across the steps.
			for (int s = 0; s < 4; s++)
				song.tracks[t].steps[s] = new StepInfo { fireBeat = t == 2 || s % 2 == t, pitch = 1 + 0.25f * s };
		}
		MusicInteraction music = Make("MusicInteraction").AddComponent<MusicInteraction>();
		// The manager sits on the song's own object because its Start reads NSLSong with
		// GetComponent. At tempo 120 it plays a step every 60000 / 120 = 500 ms.
		music.songManager = songGO.AddComponent<NSLSongManager>();
		// The floor whose Euler angles Status prints each beat.
		music.theFloor = Make("Floor");
	}

	/// <summary>A camera looking at a box; a click on the box spawns fire particles.</summary>
	public static void Fire()
	{
		Application.loadedLevelName = "fire";
		GameObject cam = Make("Main Camera", "MainCamera");
		cam.AddComponent<Camera>();
		// Ten units from the box on -z, with no rotation given. A click at the screen centre,
		// (400, 300) on the 800 by 600 screen, casts a ray along +z that meets the box's near face
		// at z = -2, eight units away.
		cam.transform.position = new Vector3(0, 1, -10);
		// The box spans -2 to 2 on each axis, and a BoxCollider is the shape Physics.Raycast tests
		// here.
		Make("Box").AddComponent<BoxCollider>().size = new Vector3(4, 4, 4);

		Host.prefabMode = true;
		// The fire particles are a prefab, handed to FireParticles4 as ParticleA.
		GameObject fire = Make("ParticleA");
		fire.AddComponent<ParticleSystem>();
		Host.prefabMode = false;
		Make("Fire Spawner").AddComponent<FireParticles4>().ParticleA = fire;
	}
}
