// Stand-in for Unity (not the engine): objects, components and behaviours, and the player loop
// that runs them one frame at a time. Only what the game's scripts and its start program call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;
		internal static List<Object> doomed = new List<Object>();

		static bool Alive(Object o) => (object)o != null && !o.destroyed;

		// A destroyed Object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();

		// Copies the GameObject (or a component's GameObject) with the field values of each of its
		// components, active, at the position; given a component, returns the copy's one of that type.
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			GameObject copy = new GameObject(source.name, source.components.Select(c => (Component)c.MemberwiseClone())) { tag = source.tag };
			copy.transform.position = position;
			return original is GameObject ? copy as T : copy.GetComponent(original.GetType()) as T;
		}

		public static void Destroy(Object obj) => doomed.Add(obj);

		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;

		public static T[] FindObjectsOfType<T>() where T : Component =>
			GameObject.Live().SelectMany(g => g.components.OfType<T>()).ToArray();
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool keep;
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		public GameObject gameObject => this;

		public GameObject(string name) : this(name, new Component[] { new Transform() }) { }

		internal GameObject(string name, IEnumerable<Component> parts)
		{
			this.name = name;
			all.Add(this);
			foreach (Component c in parts)
				Attach(c);
		}

		internal static List<GameObject> Live() => all.Where(g => g.activeSelf && !g.destroyed).ToList();

		Component Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
			if (c is Transform t)
				transform = t;
			return c;
		}

		public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
		public void SetActive(bool value) => activeSelf = value;
		public bool CompareTag(string t) => tag == t;

		internal void Send(string message, object arg)
		{
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
				b.Send(message, arg);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public bool CompareTag(string t) => gameObject.CompareTag(t);
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
	}

	public class MonoBehaviour : Component
	{
		static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		static List<(MonoBehaviour owner, IEnumerator body, float resumeAt, int frame)> routines = new List<(MonoBehaviour, IEnumerator, float, int)>();
		internal bool started;

		// Messages are found by name, private or public, as Unity does.
		internal void Send(string message, object arg = null)
		{
			if (!messages.TryGetValue((GetType(), message), out MethodInfo m))
				messages[(GetType(), message)] = m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arg == null ? null : new[] { arg }, null);
		}

		// Runs to the first yield; null resumes next frame, WaitForSeconds after that much game time.
		public void StartCoroutine(IEnumerator routine) => Resume((this, routine, 0, 0));

		static void Resume((MonoBehaviour owner, IEnumerator body, float, int) r)
		{
			if (r.body.MoveNext())
				routines.Add((r.owner, r.body, Time.time + ((r.body.Current as WaitForSeconds)?.seconds ?? 0), Time.frameCount));
		}

		internal static void RunCoroutines()
		{
			var due = routines.ToList();
			routines.Clear();
			foreach (var r in due.Where(r => r.owner != null))
				if (r.frame < Time.frameCount && Time.time >= r.resumeAt)
					Resume(r);
				else
					routines.Add(r);
		}

		internal static void ClearCoroutines() => routines.Clear();
	}

	// The host's part: one frame of the player loop, and a clean start.
	public static class PlayerLoop
	{
		static List<MonoBehaviour> Behaviours(Func<MonoBehaviour, bool> which) =>
			GameObject.Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(which).ToList();

		public static void RunFrame()
		{
			Time.frameCount++;
			Time.time = Time.frameCount * Time.deltaTime;
			Input.BeginFrame();
			var fresh = Behaviours(b => !b.started);
			fresh.ForEach(b => b.Send("Awake"));
			fresh.ForEach(b => { b.started = true; b.Send("Start"); });
			Behaviours(b => b.started).ForEach(b => b.Send("FixedUpdate"));
			Physics2D.Step();
			Behaviours(b => b.started).ForEach(b => b.Send("Update"));
			MonoBehaviour.RunCoroutines();
			foreach (GameObject g in Object.doomed.OfType<GameObject>())
				Remove(g);
			Object.doomed.Clear();
			SceneManager.LoadPending();
		}

		internal static void Remove(GameObject g)
		{
			g.destroyed = true;
			g.components.ForEach(c => c.destroyed = true);
			GameObject.all.Remove(g);
		}

		// Removes every object, kept ones too, and all coroutines, input and quit requests.
		public static void Reset()
		{
			GameObject.all.ToList().ForEach(Remove);
			MonoBehaviour.ClearCoroutines();
			Object.doomed.Clear();
			Input.Reset();
			Application.quitRequested = false;
			Time.frameCount = 0;
		}
	}
}
