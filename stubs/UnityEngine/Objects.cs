// Stand-in for Unity's engine, written for this project: objects, components, transforms and the
// messages that Unity's player sends to scripts. The Host class at the end is the player's side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Object
	{
		public string name;
		internal bool destroyed;

		internal virtual bool Alive { get { return !destroyed; } }

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || !a.Alive, bNull = (object)b == null || !b.Alive;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override string ToString() { return name; }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			GameObject clone = Host.Clone(source, position, rotation);
			return original is GameObject ? clone : clone.GetComponent(original.GetType());
		}
		public static void Destroy(Object obj) { Destroy(obj, 0); }
		public static void Destroy(Object obj, float seconds) { if ((object)obj != null) Host.destroys.Add((obj, Time.time + seconds)); }
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true, isPrefab;
		public string tag = "Untagged";
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			isPrefab = Host.prefabMode;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			if (!isPrefab) Host.objects.Add(this);
		}

		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal bool InScene { get { return !isPrefab && !destroyed && activeInHierarchy; } }

		/// <summary>
		/// Only Awake is sent on activation here; OnEnable and OnDisable, which Unity sends when
		/// activity or enabled changes, are never sent by this stub.
		/// </summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
			if (InScene) Host.WakeUp(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			Host.SetSerializerDefaults(c, 0);
			components.Add(c);
			if (c is ParticleSystem && GetComponent<ParticleSystemRenderer>() == null) AddComponent<ParticleSystemRenderer>();
			if (InScene) Host.WakeUp(this);
			return c;
		}

		public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		public T GetComponentInChildren<T>() where T : class { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() where T : class
		{
			var found = new List<T>();
			foreach (Component c in components) if (c is T t) found.Add(t);
			foreach (Transform child in transform.children)
				if (child.gameObject.activeSelf) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return found.ToArray();
		}
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public static GameObject Find(string name) { return Host.Scene().FirstOrDefault(g => g.name == name); }
		/// <summary>
		/// A tag that matches no object in the scene gives null in this stub, including a tag that
		/// was never defined, for which Unity throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) { return Host.Scene().FirstOrDefault(g => g.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.Scene().Where(g => g.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		[NonSerialized] public GameObject gameObject;

		internal override bool Alive { get { return !destroyed && gameObject != null && !gameObject.destroyed; } }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : class { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() where T : class { return gameObject.GetComponentsInChildren<T>(); }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Camera camera { get { return GetComponent<Camera>(); } }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;

		public static void print(object message) { Host.Log(message == null ? "Null" : message.ToString()); }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { routine = routine, owner = this };
			// Runs to its first yield at once, as in Unity.
			if (Host.Step(co)) Host.coroutines.Add(co);
			return co;
		}
	}

	// Positions and rotations are kept in world space; a parent moves and turns its children.
	public class Transform : Component
	{
		Vector3 _position;
		Quaternion _rotation = Quaternion.identity;
		Transform _parent;
		internal List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			get { return _position; }
			set { Vector3 d = value - _position; _position = value; foreach (Transform c in children) c.position += d; }
		}
		public Quaternion rotation
		{
			get { return _rotation; }
			set
			{
				Quaternion d = value * Quaternion.Inverse(_rotation);
				_rotation = value;
				foreach (Transform c in children)
				{
					c.position = _position + d * (c.position - _position);
					c.rotation = d * c.rotation;
				}
			}
		}
		public Vector3 eulerAngles { get { return _rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		// Setting the parent keeps the world position, as Unity's does.
		public Transform parent
		{
			get { return _parent; }
			set { if (_parent != null) _parent.children.Remove(this); _parent = value; if (value != null) value.children.Add(this); }
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		/// <summary>
		/// Only a direct child whose name equals the whole string is found, unlike Unity, which
		/// also follows slash-separated paths down the hierarchy.
		/// </summary>
		public Transform Find(string childName) { return children.FirstOrDefault(c => c.gameObject.name == childName); }

		public Vector3 TransformDirection(Vector3 v) { return _rotation * v; }
		public void LookAt(Vector3 target) { LookAt(target, Vector3.up); }
		public void LookAt(Vector3 target, Vector3 up) { if (target != _position) rotation = Quaternion.LookRotation(target - _position, up); }
		public void Rotate(Vector3 eulers) { rotation = _rotation * Quaternion.Euler(eulers); }
		public void Translate(Vector3 v) { position = _position + _rotation * v; }
		public void RotateAround(Vector3 point, Vector3 axis, float degrees)
		{
			Quaternion q = Quaternion.AngleAxis(degrees, axis);
			position = point + q * (_position - point);
			rotation = q * _rotation;
		}
	}

	/// <summary>
	/// The player's side of the stand-in: it runs frames, clones prefabs, defers the messages of a
	/// scene that is being built, and tells the host what was instantiated, destroyed and played.
	/// </summary>
	public static class Host
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<(Object obj, float at)> destroys = new List<(Object, float)>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>While set, new GameObjects are prefabs: out of the scene, with no messages.</summary>
		public static bool prefabMode;
		public static Action<string> log = Console.WriteLine;
		public static Action<GameObject> instantiated, destroyed;
		public static Action<AudioSource, AudioClip> played;
		public static int frameCount;

		public static void Log(string text) { log?.Invoke(text); }

		/// <summary>Empties the scene and starts the clock again, for a new scene.</summary>
		public static void Reset()
		{
			objects.Clear(); destroys.Clear(); coroutines.Clear(); behaviours.Clear();
			Input.Clear(); GUI.drawn.Clear();
			prefabMode = false; frameCount = 0;
			instantiated = destroyed = null; played = null;
			Time.Restart();
		}

		public static IEnumerable<GameObject> Scene() { return objects.Where(g => g.InScene).ToList(); }

		static void Send(MonoBehaviour b, string message)
		{
			Type t = b.GetType();
			if (!messages.TryGetValue((t, message), out MethodInfo m))
			{
				for (Type s = t; m == null && s != typeof(MonoBehaviour); s = s.BaseType)
					m = s.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				messages[(t, message)] = m;
			}
			if (m == null) return;
			try { m.Invoke(b, null); }
			catch (TargetInvocationException e) { Exception x = e.InnerException; Log(x.GetType().FullName + ": " + x.Message + " (in " + t.Name + "." + message + ")"); }
		}

		// Awake for each new behaviour of an active object in the scene; a scene that is being built
		// (before its first frame) gets its Awakes at the first frame, as a loading scene does.
		internal static void WakeUp(GameObject go)
		{
			Remember(go);
			if (frameCount == 0) return;
			foreach (Component c in go.components.ToList())
				if (c is MonoBehaviour b && !b.awoken) { b.awoken = true; Send(b, "Awake"); }
			foreach (Transform child in go.transform.children.ToList())
				if (child.gameObject.InScene) WakeUp(child.gameObject);
		}
		static void Remember(GameObject go)
		{
			foreach (Component c in go.components)
				if (c is MonoBehaviour b && !behaviours.Contains(b)) behaviours.Add(b);
		}

		/// <summary>Runs one frame: Awake of a loaded scene, pending Starts, Update, coroutines, destroys, OnGUI.</summary>
		public static void RunFrame()
		{
			Time.Tick();
			if (frameCount == 0)
			{
				frameCount = 1;
				foreach (GameObject g in objects.ToList()) if (g.InScene) WakeUp(g);
			}
			foreach (MonoBehaviour b in Live())
				if (!b.started) { b.started = true; Send(b, "Start"); }
			foreach (MonoBehaviour b in Live()) if (b.started) Send(b, "Update");
			foreach (Coroutine co in coroutines.ToList())
				if (!co.owner.Alive || !Step(co)) coroutines.Remove(co);
			foreach (var d in destroys.Where(d => d.at <= Time.time).ToList())
			{
				destroys.Remove(d);
				if (d.obj.Alive && d.obj is GameObject go) destroyed?.Invoke(go);
				Kill(d.obj);
			}
			GUI.drawn.Clear();
			foreach (MonoBehaviour b in Live()) if (b.started) Send(b, "OnGUI");
			Input.EndFrame();
			frameCount++;
		}

		static List<MonoBehaviour> Live()
		{
			behaviours.RemoveAll(b => !b.Alive);
			return behaviours.Where(b => b.enabled && b.gameObject.InScene).ToList();
		}

		static void Kill(Object obj)
		{
			if (!obj.Alive) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToList()) Kill(child.gameObject);
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
			}
			else
			{
				obj.destroyed = true;
				((Component)obj).gameObject.components.Remove((Component)obj);
			}
		}

		// Steps a coroutine; a yielded WWW holds it until the request is done.
		internal static bool Step(Coroutine co)
		{
			// Only a yielded WWW holds the coroutine here; any other yielded value resumes it in
			// the next frame, whereas Unity also waits out instructions such as WaitForSeconds.
			if (co.routine.Current is WWW w && !w.isDone) return true;
			try { return co.routine.MoveNext(); }
			catch (Exception x) { Log(x.GetType().FullName + ": " + x.Message + " (in " + co.owner.GetType().Name + " coroutine)"); return false; }
		}

		/// <summary>Unity's defaults for serialized fields left null: "", empty arrays and lists, new [Serializable] objects.</summary>
		internal static void SetSerializerDefaults(object target, int depth)
		{
			foreach (FieldInfo f in Serialized(target.GetType()))
			{
				if (f.GetValue(target) != null) continue;
				Type t = f.FieldType;
				object v = null;
				if (t == typeof(string)) v = "";
				else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
				else if (depth < 7 && IsPlainSerializable(t)) { v = Activator.CreateInstance(t); SetSerializerDefaults(v, depth + 1); }
				if (v != null) f.SetValue(target, v);
			}
		}

		static bool IsPlainSerializable(Type t) { return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null; }

		static IEnumerable<FieldInfo> Serialized(Type t)
		{
			for (; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					// The engine's own components keep their whole state; scripts keep public and [SerializeField] fields.
					bool engine = t.Assembly == typeof(Object).Assembly;
					if ((engine && t != typeof(Object)) || f.IsPublic || f.IsDefined(typeof(SerializeField)))
						yield return f;
				}
		}

		/// <summary>Instantiate: clones the hierarchy with its components' serialized fields.</summary>
		internal static GameObject Clone(GameObject source, Vector3 position, Quaternion rotation)
		{
			bool wasPrefabMode = prefabMode;
			prefabMode = false;
			var map = new Dictionary<object, object>();
			GameObject root = CloneTree(source, null, map);
			prefabMode = wasPrefabMode;
			root.name = source.name + "(Clone)";
			root.transform.position = position;
			root.transform.rotation = rotation;
			foreach (var pair in map)
				if (pair.Key is Component from && !(from is Transform))
					foreach (FieldInfo f in Serialized(from.GetType()))
						f.SetValue(pair.Value, Copy(f.GetValue(from), map, 0));
			instantiated?.Invoke(root);
			if (root.InScene) WakeUp(root);
			return root;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.position = source.transform.position;
			go.transform.rotation = source.transform.rotation;
			go.transform.parent = parent;
			foreach (Component c in source.components)
				if (!(c is Transform))
				{
					var copy = (Component)Activator.CreateInstance(c.GetType());
					copy.gameObject = go;
					copy.name = c.name;
					go.components.Add(copy);
					map[c] = copy;
				}
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static object Copy(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (map.TryGetValue(v, out object mapped)) return mapped;
			if (v is Object) return v;
			if (v is Array a)
			{
				var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth), i);
				return na;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				var nl = (IList)Activator.CreateInstance(v.GetType());
				foreach (object o in list) nl.Add(Copy(o, map, depth));
				return nl;
			}
			if (depth < 7 && IsPlainSerializable(v.GetType()))
			{
				object n = Activator.CreateInstance(v.GetType());
				foreach (FieldInfo f in Serialized(v.GetType())) f.SetValue(n, Copy(f.GetValue(v), map, depth + 1));
				return n;
			}
			return v;
		}
	}
}
