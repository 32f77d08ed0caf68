// Stand-in for Unity (not the engine): its value types, time, input, randomness, the prefs file,
// quitting and level loading. Only what the game's scripts and its start program call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static float Distance(Vector2 a, Vector2 b) => ((Vector3)a - b).magnitude;
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	}

	public struct Quaternion
	{
		public static Quaternion identity => new Quaternion();
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1);
	}

	public struct Bounds
	{
		public Vector3 extents;
	}

	public class HideInInspector : Attribute { }

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
		public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
		public static int RoundToInt(float f) => (int)Math.Round(f);
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static void InitState(int seed) => random = new System.Random(seed);
		public static int Range(int min, int max) => random.Next(min, max);
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	// A fixed step: every frame is one physics step of deltaTime seconds.
	public static class Time
	{
		public static float deltaTime = 0.02f;
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	// Answers what the start program set: an axis holds its value, a pressed button is down for
	// the next frame only.
	public static class Input
	{
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static HashSet<string> down = new HashSet<string>(), pressed = new HashSet<string>();
		public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
		public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
		public static void SetAxis(string axisName, float value) => axes[axisName] = value;
		public static void PressButton(string buttonName) => pressed.Add(buttonName);

		internal static void BeginFrame()
		{
			down = pressed;
			pressed = new HashSet<string>();
		}

		internal static void Reset()
		{
			axes.Clear();
			pressed.Clear();
		}
	}

	// Floats kept in a file, one "key=value" a line, so they survive a restart; a key never
	// written reads 0. The file's path is a setting: PLAYERPREFS_PATH, else the working folder.
	public static class PlayerPrefs
	{
		public static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "PlayerPrefs.txt";

		static Dictionary<string, float> Read() => !File.Exists(path) ? new Dictionary<string, float>() :
			File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => float.Parse(p[1]));

		static void Write(Dictionary<string, float> prefs) => File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));

		public static float GetFloat(string key) => Read().GetValueOrDefault(key);

		public static void SetFloat(string key, float value)
		{
			var prefs = Read();
			prefs[key] = value;
			Write(prefs);
		}

		public static void DeleteKey(string key)
		{
			var prefs = Read();
			prefs.Remove(key);
			Write(prefs);
		}

		public static void DeleteAll() => Write(new Dictionary<string, float>());
	}

	public static class Application
	{
		public static bool quitRequested { get; internal set; }
		public static void LoadLevel(string name) => SceneManager.LoadScene(name);
		public static void Quit() => quitRequested = true;
	}
}

namespace UnityEngine.SceneManagement
{
	// Scenes are built by code that the start program registers under the scene's name.
	public static class SceneManager
	{
		public static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		public static string loadedScene { get; private set; }
		static string pending;

		public static void LoadScene(string sceneName) => pending = sceneName;

		// At the end of a frame: every object that DontDestroyOnLoad did not keep goes, then the
		// named scene is built.
		internal static void LoadPending()
		{
			if (pending == null)
				return;
			GameObject.all.Where(g => !g.keep).ToList().ForEach(PlayerLoop.Remove);
			loadedScene = pending;
			pending = null;
			builders[loadedScene]();
		}
	}
}
