// Runs the scenes as the Example does, a frame at a time, for the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	// Nothing listens here: a request is refused at once.
	public const string NoServer = "http://127.0.0.1:9/";
	public static List<string> log = new List<string>();
	public static StepClock clock;

	/// <summary>A new scene with its own PlayerPrefs file (or a given one, for a second run).</summary>
	public static string Load(Action build, string prefs = null)
	{
		Host.Reset();
		log.Clear();
		Host.log = s => { lock (log) log.Add(s); };
		PlayerPrefs.path = prefs ?? Path.Combine(Path.GetTempPath(), "stepcube-tests", Guid.NewGuid() + ".json");
		build();
		clock = Find<StepClock>();
		if (clock != null) clock.bpm = 600;
		return PlayerPrefs.path;
	}

	public static string Level(string stats = NoServer, string prefs = null) { return Load(() => Scenes.Level(stats), prefs); }

	public static T Find<T>() where T : Component { return All<T>().FirstOrDefault(); }
	public static IEnumerable<T> All<T>() where T : Component { return Status.All<T>(); }
	public static GameObject Tagged(string tag) { return GameObject.FindGameObjectWithTag(tag); }

	public static void Frame() { Host.RunFrame(); Thread.Sleep(2); }

	public static void For(double seconds)
	{
		DateTime end = DateTime.Now.AddSeconds(seconds);
		while (DateTime.Now < end) Frame();
	}

	/// <summary>Runs until the clock has made the given step.</summary>
	public static void ToStep(int step)
	{
		do Frame(); while (clock.steps < step);
	}

	/// <summary>One beat of keys, typed as the Example types a line: pressed after the step, released
	/// half a beat later; returns at the next step, when the player acts on them.</summary>
	public static void Beat(params string[] keys)
	{
		int step = clock.steps;
		Frame();
		foreach (string k in keys) Input.Press(Input.Parse(k));
		For(clock.stepTS.TotalSeconds / 2);
		foreach (string k in keys) Input.Release(Input.Parse(k));
		ToStep(step + 1);
	}

	public static Vector3 PlayerPosition { get { return Tagged("Player").transform.position; } }

	public static void Near(Vector3 expected, Vector3 actual, float within = 0.01f)
	{
		Assert.True(Vector3.Distance(expected, actual) < within, "expected " + expected + " but was " + actual);
	}
}
