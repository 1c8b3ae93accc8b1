// The rules, branches and error paths that the jobs rest on.
using System;
using System.Collections.Generic;
using System.Linq;
using CycleClasses;
using UnityEngine;
using Xunit;

/// <summary>
/// These tests drive single rules through the same Play helpers, including the branches that the
/// job tests do not reach.
/// </summary>
public class RuleTests
{
	[Fact]
	public void LevelCube_VerticesLimitsSegmentsAndBoundaryInteriorSplit()
	{
		Play.Level();
		Play.Frame();
		LevelCube lc = Play.Find<LevelCube>();
		// A 0–4 by 0–2 by 0–2 grid of unit cells has 5 × 3 × 3 = 45 vertices.
		Assert.Equal(45, lc.vertices.Length);
		Assert.Equal(new[] { 0f, 4f }, lc.xLimits);
		Assert.Equal(new[] { 0f, 2f }, lc.zLimits);
		Assert.Equal(new[] { 1f, 1f, 1f }, new[] { lc.xSegmentLength, lc.ySegmentLength, lc.zSegmentLength });
		// Only (5-2) × (3-2) × (3-2) = 3 vertices lie off every face, so 45 - 3 = 42 are boundary
		// vertices.
		Assert.Equal(new[] { new Vector3(1, 1, 1), new Vector3(2, 1, 1), new Vector3(3, 1, 1) }, lc.interiorVertices);
		Assert.Equal(42, lc.boundryVertices.Count);
		Play.Near(new Vector3(3, 2, 1), lc.WorldPositionFromRelativeGridPosition(new Vector3(3, 2, 1)));

		// A cube away from the origin splits its vertices against its own limits.
		Play.Level();
		lc = Play.Find<LevelCube>();
		lc.transform.position = new Vector3(10, 5, -3);
		Play.Frame();
		// Moving the cube by (10,5,-3) shifts (1,1,1) to (11,6,-2), and the split still gives 3
		// and 42.
		Assert.Equal(new[] { new Vector3(11, 6, -2), new Vector3(12, 6, -2), new Vector3(13, 6, -2) }, lc.interiorVertices);
		Assert.Equal(42, lc.boundryVertices.Count);
	}

	[Fact]
	public void LevelCube_RoundsPointsHalfToEvenAndStopsAPathAtTheEdge()
	{
		Play.Level();
		Play.Frame();
		LevelCube lc = Play.Find<LevelCube>();
		// Points are rounded half to even: 4.5 to 4 and -0.5 to 0 stay inside, while 4.6 to 5 and
		// -0.6 to -1 fall outside.
		Assert.True(lc.isPointInCube(new Vector3(4.5f, 2.4f, -0.5f)));
		Assert.False(lc.isPointInCube(new Vector3(4.6f, 0, 0)));
		Assert.False(lc.isPointInCube(new Vector3(0, 0, -0.6f)));
		List<Vector3> path = lc.PositionsFromTransformAndRelativeMovements(Play.Tagged("Turret").transform, new[] { Vector3.forward, new Vector3(0, 1, 0) });
		// The path from the turret ends at the cube's edge after five positions.
		Assert.Equal(5, path.Count);
		Play.Near(new Vector3(3, 0, 1), path[0]);
		Play.Near(new Vector3(3, 1, 1), path[1]);
		Play.Near(new Vector3(1, 2, 1), path[4]);
	}

	[Fact]
	public void Player_AShotCrossingThePlayerKillsIt()
	{
		Play.Level();
		var spawned = new List<string>();
		Host.instantiated = g => spawned.Add(g.name);
		Play.ToStep(2);
		Play.Beat("up");
		Play.Beat("w");
		Assert.Equal("live", Play.Find<Player>().State);
		Play.Beat("d");
		Play.Near(new Vector3(1, 1, 1), Play.PlayerPosition);
		Assert.Equal("dying", Play.Find<Player>().State);
		Assert.Contains("Shot Hit PFX(Clone)", spawned);
	}

	[Fact]
	public void Player_WaitsItsRespawnBeatsWhenAStepIsOverASecond()
	{
		Play.Level();
		// At 50 bpm a step lasts 1.2 s, so the respawn wait of about two steps comes to roughly
		// 2.4 s.
		Play.clock.bpm = 50;
		// The turret is moved so that the "w" move leads the player to death.
		Play.Find<StepTurret>().relativeGridPosition = new Vector3(1, 0, 1);
		Play.ToStep(2);
		Play.Beat("w");
		Player player = Play.Find<Player>();
		Assert.Equal("dying", player.State);
		DateTime death = DateTime.Now;
		while (player != null) Play.Frame();
		Assert.InRange((DateTime.Now - death).TotalSeconds, 2.3, 2.6);
	}

	[Fact]
	public void Player_MovingOntoATurretKillsIt()
	{
		Play.Level();
		Play.Find<StepTurret>().shotPattern = new[] { false };
		Play.ToStep(2);
		foreach (string key in new[] { "d", "d", "d", "d", "w" }) Play.Beat(key);
		// Four d's and a w put the player on the turret's cell.
		Play.Near(Play.Tagged("Turret").transform.position, Play.PlayerPosition);
		Assert.Equal("dying", Play.Find<Player>().State);
	}

	[Fact]
	public void StepShot_GivesItsLastReachablePositionAndLeavesAtTheStart()
	{
		Play.Level();
		Play.Find<StepTurret>().relativeGridPosition = new Vector3(4, 0, 0);
		Play.ToStep(1);
		Play.Frame();
		StepShot shot = Play.Find<StepShot>();
		// Before the shot has moved, GetLastPosition gives float.MaxValue on every axis.
		Assert.Equal(new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), shot.GetLastPosition());
		Play.ToStep(2);
		Play.Near(new Vector3(2, 0, 0), shot.GetLastPosition());
		Play.ToStep(3);
		Play.Near(new Vector3(3, 0, 0), shot.GetLastPosition());
		Play.ToStep(4);
		Play.Near(new Vector3(1, 0, 0), shot.transform.position);
		Play.ToStep(5);
		Play.Frame();
		Assert.True(shot == null);
	}

	[Fact]
	public void ColorElementManager_ClearsSavedAssociationsAndGivesWhiteToAnUnknownClass()
	{
		string prefs = Play.Level();
		Play.ToStep(1);
		Input.Press(KeyCode.Tab);
		Play.Frame();
		Assert.NotEqual("", PlayerPrefs.GetString("PaletteAssociations|level|0|0"));
		// A class with no assignment gets white, and a warning is logged.
		Assert.Equal(Color.white.ToString(), ((Color)Play.Find<ColorElementManager>().GetColorFromElementClass("Unknown")).ToString());
		Assert.Contains("WARNING: GetColorFromElementClass() did not find a match for: Unknown", Play.log);

		Play.Level(prefs: prefs);
		// The clear flag wipes the saved association on the next frame.
		Program.Set("ColorElementManager.clearSerialziedElementClassAssignments=true");
		Play.Frame();
		Assert.Equal("", PlayerPrefs.GetString("PaletteAssociations|level|0|0"));
	}

	[Fact]
	public void ReplayManager_SavesOnlyWhenRecordingCountsTheLivesAndGivesNullWhenNoneIsLeft()
	{
		// Only the level name is set, so the "rules" key holds the saved lives.
		Play.Load(() => Application.loadedLevelName = "rules");
		var moves = new List<Vector3> { new Vector3(1, 0, 0) };
		ReplayManager recorder = new GameObject("Recorder").AddComponent<ReplayManager>();
		Play.Frame();
		recorder.SavePlayerActions(new List<string> { "move", "stay" }, moves);
		recorder.SavePlayerActions(new List<string> { "stay" }, new List<Vector3>());
		// Each save while recording advances lifeIterator, so two saves give 2.
		Assert.Equal(2, PlayerPrefs.GetInt("lifeIterator"));

		// The replay flag is set in prefab mode before instantiation, so the copy starts in replay
		// mode.
		Host.prefabMode = true;
		ReplayManager replaying = new GameObject("Replaying").AddComponent<ReplayManager>();
		replaying.replay = true;
		Host.prefabMode = false;
		ReplayManager player = (ReplayManager)UnityEngine.Object.Instantiate(replaying, Vector3.zero, Quaternion.identity);
		player.SavePlayerActions(new List<string> { "move" }, moves);
		// A save made while replaying is ignored, and lifeIterator stays at 2.
		Assert.Equal(2, PlayerPrefs.GetInt("lifeIterator"));
		Assert.Equal(new[] { "move", "stay" }, player.GetNextPlayerActions());
		Assert.Equal(moves, player.GetNextPlayerRelativeMovements());
		Assert.Equal(new[] { "stay" }, player.GetNextPlayerActions());
		Assert.Empty(player.GetNextPlayerRelativeMovements());
		// Once both lives are read, both getters give null.
		Assert.Null(player.GetNextPlayerActions());
		Assert.Null(player.GetNextPlayerRelativeMovements());
	}

	[Fact]
	public void Player_InAReplayWithNoLifeLeftEndsTheLevel()
	{
		Play.Level();
		Program.Set("ReplayManager.replay=true");
		Play.ToStep(4);
		// With no saved lives to replay, the level ends by step 4 and the player is disabled.
		Assert.Equal("end", Play.Find<LevelStateManager>().currentState);
		Assert.False(Play.Find<Player>().enabled);
		Assert.DoesNotContain(Play.log, l => l.Contains("Exception"));
	}

	[Fact]
	public void StepClock_BeatCoefficientRunsFromZeroToOneWithinAStep()
	{
		Play.Level();
		Play.ToStep(3);
		Play.Frame();
		// Just after a step the coefficient is near 0; 0.06 s into the 0.1 s step it reaches 0.5
		// to 0.95.
		Assert.InRange(Play.clock.getBeatCoefficent(), 0, 0.3f);
		Play.For(0.06);
		Assert.InRange(Play.clock.getBeatCoefficent(), 0.5f, 0.95f);
		Assert.True(Play.clock.getNextStepTime() > DateTime.Now);
	}

	[Fact]
	public void StatisticsHandler_AnUnreachableServerGivesTheErrorPath()
	{
		Play.Level(Play.NoServer);
		// Frames run for up to 300 or until both error lines have been logged.
		for (int i = 0; i < 300 && Play.log.Count(l => l.Contains(" Statistics Error: ")) < 2; i++) Play.Frame();
		Assert.Contains(Play.log, l => l.StartsWith("End Level Statistics Error: "));
		Assert.Contains(Play.log, l => l.StartsWith("End Life Statistics Error: "));
	}

	[Fact]
	public void Cycler_CompletesOverItsSecondsAndHoldsAtOne()
	{
		var cycler = new Cycler(0.2f);
		System.Threading.Thread.Sleep(100);
		// At 0.1 s of a 0.2 s cycle, completion is about 0.5; after the cycle ends it holds at 1,
		// and a zero-second cycler is complete at once.
		Assert.InRange(cycler.GetCycleCompletion(), 0.45f, 0.8f);
		System.Threading.Thread.Sleep(150);
		Assert.Equal(1f, cycler.GetCycleCompletion());
		Assert.Equal(1f, new Cycler(0).GetCycleCompletion());
	}

	[Fact]
	public void NSLSongManager_TheTempoSetsTheStepLength()
	{
		Play.Load(Scenes.Music);
		Play.Find<NSLSong>().tempo = 600;
		var hats = new List<float>();
		Host.played = (s, c) => { if (c.name == "hat") hats.Add(Time.time); };
		Play.For(0.5);
		// At tempo 600 the hats come about 0.1 s apart; doubling the tempo halves the gap.
		Assert.InRange(hats.Zip(hats.Skip(1), (a, b) => b - a).Average(), 0.09f, 0.12f);
		Play.Find<NSLSongManager>().SetTempo(1200);
		Play.For(0.1);
		hats.Clear();
		Play.For(0.5);
		Assert.InRange(hats.Zip(hats.Skip(1), (a, b) => b - a).Average(), 0.045f, 0.065f);
	}

	[Fact]
	public void RateBuilderCubeDisplay_ZYXAscendingOrdersLinesByTheirStartZThenYThenX()
	{
		Play.Level();
		Play.Find<RateBuilderCubeDisplay>().mode = "ZYX Ascending";
		Play.Find<LevelCube>().transform.position = new Vector3(10, 5, -3);
		Play.ToStep(2);
		List<Vector3> starts = Play.Find<RateBuilderCubeDisplay>().lineGOs.Select(l => l.GetComponent<BuildingLine>().pointV3s[0]).ToList();
		Assert.Equal(19, starts.Count);
		// The line starts must already be sorted by z, then y, then x.
		Assert.Equal(starts.OrderBy(v => v.z).ThenBy(v => v.y).ThenBy(v => v.x), starts);
	}
}
