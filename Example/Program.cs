// Unity's player, for these scenes: builds one, runs it frame by frame in real time on the stand-in
// engine, types the keys read from standard input, and prints what a screen and speakers would show.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		if (args.Length == 0) { Console.Error.WriteLine("usage: Example SCENE [--set Class.field=value ...] [--seconds N]"); return 2; }
		float tail = 4;
		Host.Reset();
		Scenes.Build(args[0]);
		for (int i = 1; i < args.Length; i++)
		{
			if (args[i] == "--set") Set(args[++i]);
			else if (args[i] == "--seconds") tail = float.Parse(args[++i], CultureInfo.InvariantCulture);
		}
		Host.instantiated = go => Console.WriteLine("  + " + go.name + " at " + go.transform.position);
		Host.destroyed = go => Console.WriteLine("  - " + go.name);
		Host.played = (source, clip) => Console.WriteLine("  sound " + (clip == null ? "none" : clip.name) + " at " + source.transform.position
			+ F(" volume {0:0.##} pitch {1:0.##}", source.volume, source.pitch));
		new Runner(ReadInput()).Run(tail);
		return 0;
	}

	// The scene's component of that class gets the value, as the inspector would give it.
	public static void Set(string assignment)
	{
		string[] parts = assignment.Split('=', 2), names = parts[0].Split('.');
		Type type = typeof(Player).Assembly.GetType(names[0]) ?? throw new ArgumentException("no class " + names[0]);
		Component c = Host.Scene().Select(g => g.GetComponent(type)).First(x => x != null);
		var field = type.GetField(names[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? throw new ArgumentException("no field " + parts[0]);
		field.SetValue(c, Convert.ChangeType(parts[1], field.FieldType, CultureInfo.InvariantCulture));
	}

	static BlockingCollection<string> ReadInput()
	{
		var lines = new BlockingCollection<string>();
		new Thread(() => { string l; while ((l = Console.In.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
		return lines;
	}

	public static string F(string format, params object[] values) { return string.Format(CultureInfo.InvariantCulture, format, values); }
}

/// <summary>Runs frames in real time; each input line is one beat of keys, typed just after a step
/// (or every half second in a scene without a StepClock) and released half a beat later.</summary>
public class Runner
{
	readonly BlockingCollection<string> input;
	StepClock clock;
	int lastStep, beat;
	DateTime nextBeat, release;
	string[] held = new string[0];

	public Runner(BlockingCollection<string> input) { this.input = input; }

	public void Run(float tailSeconds)
	{
		DateTime? inputEnded = null;
		while (inputEnded == null || (DateTime.Now - inputEnded.Value).TotalSeconds < tailSeconds)
		{
			Host.RunFrame();
			if (clock == null) clock = Host.Scene().Select(g => g.GetComponent<StepClock>()).FirstOrDefault(c => c != null);
			bool beatNow = clock != null ? clock.steps != lastStep : DateTime.Now >= nextBeat;
			if (held.Length > 0 && DateTime.Now >= release) { foreach (string k in held) Input.Release(Input.Parse(k)); held = new string[0]; }
			if (beatNow)
			{
				lastStep = clock != null ? clock.steps : lastStep;
				beat++;
				TimeSpan length = clock != null ? clock.stepTS : TimeSpan.FromSeconds(0.5);
				nextBeat = DateTime.Now + length;
				Console.WriteLine(Status.Line(beat));
				if (inputEnded == null)
				{
					if (input.TryTake(out string line, Console.IsInputRedirected ? 50 : 0)) Type(line, length);
					else if (input.IsCompleted) inputEnded = DateTime.Now;
				}
			}
			Thread.Sleep(5);
		}
		Status.Summary();
	}

	void Type(string line, TimeSpan beatLength)
	{
		string[] tokens = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < tokens.Length; i++)
		{
			if (tokens[i] == "click") { Input.Click(float.Parse(tokens[i + 1], CultureInfo.InvariantCulture), float.Parse(tokens[i + 2], CultureInfo.InvariantCulture)); i += 2; }
			// The special prefab's button, as a UI button would call it.
			else if (tokens[i] == "special") Host.Scene().Select(g => g.GetComponent<StepSpawner>()).First(s => s != null).SpawnSpecialPrefab();
			else { Input.Press(Input.Parse(tokens[i])); held = held.Append(tokens[i]).ToArray(); }
		}
		release = DateTime.Now + beatLength / 2;
	}
}
