// Stand-in for Unity's engine, written for this project: time, input, preferences, rendering,
// sound, GUI, physics and web requests, each with only what the scripts call. Nothing is drawn or
// heard: each part keeps what it was given so that the host can print it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		static System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		/// <summary>
		/// timeScale is stored but never applied, so time and deltaTime stay in real seconds; Unity
		/// scales both by it.
		/// </summary>
		public static float timeScale = 1;

		internal static void Restart() { clock.Restart(); time = deltaTime = 0; timeScale = 1; }
		internal static void Tick()
		{
			float now = (float)clock.Elapsed.TotalSeconds;
			deltaTime = now - time;
			time = now;
		}
	}

	public enum KeyCode { None, A, D, E, S, W, Tab, UpArrow, DownArrow, LeftArrow, RightArrow, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Alpha0 }

	// Fed by the host for each frame: Press and Click hold for the frame they are given in.
	public static class Input
	{
		static HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static bool mouseDown;
		public static Vector3 mousePosition;

		public static void Press(KeyCode k) { down.Add(k); held.Add(k); }
		public static void Release(KeyCode k) { if (held.Remove(k)) up.Add(k); }
		public static void Click(float x, float y) { mousePosition = new Vector3(x, y, 0); mouseDown = true; }
		internal static void EndFrame() { down.Clear(); up.Clear(); mouseDown = false; }
		internal static void Clear() { EndFrame(); held.Clear(); }

		/// <summary>A key's name as Unity gives it ("1", "up", "a") or as the KeyCode is called.</summary>
		public static KeyCode Parse(string name)
		{
			if (name.Length == 1 && char.IsDigit(name[0])) return (KeyCode)Enum.Parse(typeof(KeyCode), "Alpha" + name);
			if (new[] { "up", "down", "left", "right" }.Contains(name.ToLowerInvariant())) name += "Arrow";
			return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
		}

		public static bool GetKeyDown(KeyCode k) { return down.Contains(k); }
		public static bool GetKeyDown(string name) { return GetKeyDown(Parse(name)); }
		public static bool GetKeyUp(KeyCode k) { return up.Contains(k); }
		public static bool GetKey(KeyCode k) { return held.Contains(k); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

		// The axes the project names, from their keys.
		public static float GetAxis(string axis)
		{
			// Gives -1, 0 or 1 at once from held keys, and 0 for an unknown axis name. Unity
			// smooths keyboard axes and throws for an axis that is not set up.
			switch (axis)
			{
				case "XAxisMovement": return Axis(KeyCode.D, KeyCode.A);
				case "YAxisMovement": return Axis(KeyCode.UpArrow, KeyCode.DownArrow);
				case "ZAxisMovement": return Axis(KeyCode.W, KeyCode.S);
				default: return 0;
			}
		}
		static float Axis(KeyCode plus, KeyCode minus) { return (GetKey(plus) ? 1 : 0) - (GetKey(minus) ? 1 : 0); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 800 by 600 and writable, where Unity reports the real window size, read-only.
		/// </summary>
		public static int width = 800;
		public static int height = 600;
	}

	public static class Application
	{
		public static string loadedLevelName = "";
	}

	// Kept in a JSON file, so that a later run sees what an earlier one saved.
	public static class PlayerPrefs
	{
		class Store { public Dictionary<string, string> strings { get; set; } = new(); public Dictionary<string, int> ints { get; set; } = new(); }
		static Store store;
		static string _path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "StepCube", "PlayerPrefs.json");

		public static string path { get { return _path; } set { _path = value; store = null; } }

		static Store Data
		{
			get
			{
				if (store == null)
					store = File.Exists(_path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(_path)) : new Store();
				return store;
			}
		}
		static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
			File.WriteAllText(_path, JsonSerializer.Serialize(Data));
		}

		public static string GetString(string key) { return Data.strings.TryGetValue(key, out string v) ? v : ""; }
		/// <summary>
		/// Each set writes the file at once, whereas Unity keeps changes in memory until Save is
		/// called or the application quits.
		/// </summary>
		public static void SetString(string key, string value) { Data.strings[key] = value; Save(); }
		public static int GetInt(string key) { return Data.ints.TryGetValue(key, out int v) ? v : 0; }
		public static void SetInt(string key, int value) { Data.ints[key] = value; Save(); }
	}

	public class Material : Object
	{
		public int renderQueue = 2000;
		public Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material(string name) { this.name = name; }
		public void SetColor(string property, Color color) { colors[property] = color; }
	}

	public class Texture : Object { }

	public class Renderer : Component
	{
		public bool enabled = true;
		Material _material;
		public Material material { get { return _material ?? (_material = new Material(gameObject.name)); } set { _material = value; } }
	}

	public class LineRenderer : Renderer
	{
		public List<Vector3> positions = new List<Vector3> { Vector3.zero, Vector3.zero };
		public float startWidth = 1, endWidth = 1;
		public Color startColor = Color.white, endColor = Color.white;
		public bool castShadows = true, receiveShadows = true;

		public void SetPosition(int index, Vector3 position)
		{
			while (positions.Count <= index) positions.Add(Vector3.zero);
			positions[index] = position;
		}
		public void SetVertexCount(int count)
		{
			while (positions.Count < count) positions.Add(Vector3.zero);
			positions.RemoveRange(count, positions.Count - count);
		}
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class ParticleSystemRenderer : Renderer { }

	public struct Particle
	{
		public Vector3 position, velocity;
		public float size, lifetime, born;
		public Color32 color;
	}

	// Emitted particles are kept until their lifetime ends; there is no automatic emission.
	public class ParticleSystem : Component
	{
		/// <summary>
		/// emissionRate is never read, and particles never move by their velocity. Unity emits at
		/// that rate while playing and moves its particles.
		/// </summary>
		public float startSize = 1, startLifetime = 5, emissionRate = 10;
		public Color startColor = Color.white;
		public List<Particle> particles = new List<Particle>();

		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color32 color)
		{
			particles.RemoveAll(p => p.born + p.lifetime < Time.time);
			particles.Add(new Particle { position = position, velocity = velocity, size = size, lifetime = lifetime, born = Time.time, color = color });
		}
		public Particle[] live { get { return particles.Where(p => p.born + p.lifetime >= Time.time).ToArray(); } }
		public int particleCount { get { return live.Length; } }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main
		{
			get
			{
				foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera"))
					if (g.GetComponent<Camera>() is Camera c && c.enabled) return c;
				return null;
			}
		}

		// Screen pixels from the bottom left, through a perspective camera.
		public Ray ScreenPointToRay(Vector3 screen)
		{
			float h = (float)Math.Tan(fieldOfView * Math.PI / 360), aspect = (float)Screen.width / Screen.height;
			var local = new Vector3((2 * screen.x / Screen.width - 1) * h * aspect, (2 * screen.y / Screen.height - 1) * h, 1);
			return new Ray(transform.position, transform.rotation * local);
		}
	}

	public class Skybox : Behaviour
	{
		public Material material;
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public struct PlayedSound
	{
		public AudioClip clip;
		public float volume, pitch;
		public Vector3 position;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public List<PlayedSound> played = new List<PlayedSound>();

		public void Play() { Record(clip, volume); }
		public void PlayOneShot(AudioClip oneShot) { Record(oneShot, volume); }
		public void PlayOneShot(AudioClip oneShot, float volumeScale) { Record(oneShot, volume * volumeScale); }
		void Record(AudioClip c, float v)
		{
			played.Add(new PlayedSound { clip = c, volume = v, pitch = pitch, position = transform.position });
			Host.played?.Invoke(this, c);
		}
	}

	public class GUIStyle { }

	public class GUISkin : Object
	{
		public GUIStyle window = new GUIStyle(), label = new GUIStyle();
	}

	public class GUIContent
	{
		public Texture image;

		public GUIContent(Texture image) { this.image = image; }
	}

	// Keeps the text that the last frame's OnGUI drew.
	public static class GUI
	{
		public static GUISkin skin;
		public static List<string> drawn = new List<string>();

		public static void Box(Rect position, string text) { drawn.Add(text); }
		public static void Box(Rect position, Texture image, GUIStyle style) { }
		public static void Label(Rect position, string text, GUIStyle style) { drawn.Add(text); }
	}

	public class BoxCollider : Component
	{
		public Vector3 center = Vector3.zero, size = Vector3.one;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
	}

	public static class Physics
	{
		// Against the scene's box colliders, as boxes aligned with the world's axes.
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit { distance = float.MaxValue };
			foreach (GameObject g in Host.Scene())
				foreach (BoxCollider b in g.components.OfType<BoxCollider>())
				{
					// Ignores the object's rotation and scale, which Unity applies to a
					// BoxCollider. A ray whose origin is inside the box also hits at distance 0
					// here, where Unity reports no hit.
					Vector3 min = b.transform.position + b.center - b.size / 2, max = min + b.size;
					float near = 0, far = maxDistance;
					for (int i = 0; i < 3 && near <= far; i++)
					{
						if (Math.Abs(ray.direction[i]) < 1e-7f) { if (ray.origin[i] < min[i] || ray.origin[i] > max[i]) near = far + 1; continue; }
						float t1 = (min[i] - ray.origin[i]) / ray.direction[i], t2 = (max[i] - ray.origin[i]) / ray.direction[i];
						near = Math.Max(near, Math.Min(t1, t2));
						far = Math.Min(far, Math.Max(t1, t2));
					}
					if (near <= far && near < hit.distance) hit = new RaycastHit { distance = near, point = ray.origin + ray.direction * near };
				}
			return hit.distance != float.MaxValue;
		}
	}

	// A real HTTP GET, done in the background; a coroutine that yields it waits until it is done.
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task request;

		public WWW(string url) { request = Get(url); }
		static async Task Get(string url)
		{
			using HttpResponseMessage response = await client.GetAsync(url);
			if (!response.IsSuccessStatusCode) throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
		}

		public bool isDone { get { return request.IsCompleted; } }
		public string error { get { return !isDone ? null : request.IsCompletedSuccessfully ? null : request.Exception.GetBaseException().Message; } }
	}
}
