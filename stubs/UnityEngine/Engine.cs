// Stand-in for the engine's static services and its player loop. Input answers what the host set for
// this frame; Application keeps what was asked of it for the host to read. Engine is not the engine's
// API: it is the loop that the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { Space, Escape, Y, N, V, F1, F2 }

	public static class Input
	{
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static HashSet<string> buttons = new HashSet<string>();
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static bool click;
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static bool GetButton(string name) => buttons.Contains(name);
		public static bool GetMouseButtonDown(int button) => button == 0 && click;
		public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
	}

	public static class Time
	{
		internal static int frames;
		public static float deltaTime => 0.02f;
		public static float time => frames * deltaTime;
		public static float timeSinceLevelLoad => time;
	}

	public static class Application
	{
		public static bool isEditor;
		public static List<string> asked = new List<string>();
		// Quit does nothing in the editor.
		public static void Quit() { if (!isEditor) { asked.Add("quit"); } }
		public static void LoadLevel(string name) { asked.Add("level " + name); }
		public static void LoadLevelAdditive(string name) { asked.Add("level " + name + " (additive)"); }
	}

	public static class Screen { public static bool lockCursor; }
	public static class AudioListener { public static float volume = 1; }

	public static class Random
	{
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Engine
	{
		public class Routine
		{
			public MonoBehaviour owner;
			public string name;
			public IEnumerator steps;
			public float at;
			public bool stopped;
		}

		public static List<GameObject> objects = new List<GameObject>();
		internal static List<Routine> routines = new List<Routine>();

		public static void Clear()
		{
			objects.Clear();
			routines.Clear();
			Application.asked.Clear();
			Input.axes.Clear();
			Time.frames = 0;
		}

		static List<MonoBehaviour> Scripts() => objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

		// Awake of every script, once the house is built.
		public static void Load()
		{
			foreach (MonoBehaviour m in Scripts()) { m.Call("Awake"); }
		}

		// Runs a coroutine to its next yield; a WaitForSeconds resumes it after that much game time.
		internal static void Step(Routine r)
		{
			routines.Remove(r);
			if (r.stopped || !r.steps.MoveNext()) { return; }
			r.at = Time.time + Math.Max((r.steps.Current as WaitForSeconds)?.seconds ?? 0, 0.01f);
			routines.Add(r);
		}

		// One frame of 0.02 s: the host's trigger messages, Update, the coroutines, LateUpdate.
		public static void Frame(Action messages)
		{
			Time.frames++;
			messages();
			foreach (MonoBehaviour m in Scripts()) { if (m.enabled && m.gameObject.activeInHierarchy) { m.Call("Update"); } }
			foreach (Routine r in routines.ToList()) { if (r.stopped || r.at <= Time.time + 0.001f) { Step(r); } }
			foreach (MonoBehaviour m in Scripts()) { if (m.enabled && m.gameObject.activeInHierarchy) { m.Call("LateUpdate"); } }
			Input.keys.Clear();
			Input.buttons.Clear();
			Input.click = false;
		}
	}
}
