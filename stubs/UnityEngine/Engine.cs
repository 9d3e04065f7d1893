// Stand-in for the game engine's player loop and its static services (Time, Application, scene
// loading, Input, Resources, PlayerPrefs, Random, Debug, Screen). The host calls Engine.Frame for
// each frame and builds each scene through Engine.BuildScene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Advertisements;

namespace UnityEngine {
	public static class Engine {
		class Timer {
			public MonoBehaviour Owner;
			public string Method;
			public float Due;
			public float Repeat;
		}

		class Routine {
			public MonoBehaviour Owner;
			public IEnumerator Steps;
			public string Method;
			public int Frame;
		}

		// The host's hook: builds the named scene's objects and sets their fields.
		public static Action<string> BuildScene;

		const double MaximumDeltaTime = 1.0 / 3;
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static double lastFrame;
		static string sceneToLoad;
		static readonly List<Timer> timers = new List<Timer>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// Clears every static of the engine and of the other stand-ins, for a new game in this process.
		public static void Reset() {
			GameObject.scene.Clear();
			timers.Clear();
			routines.Clear();
			sceneToLoad = null;
			lastFrame = clock.Elapsed.TotalSeconds;
			Time.time = 0f;
			Time.timeScale = 1f;
			Time.frameCount = 0;
			Input.mousePosition = Vector3.zero;
			Input.acceleration = Vector3.zero;
			Input.EndFrame();
			AudioListener.pause = false;
			GUI.labels.Clear();
			Resources.assets.Clear();
			Advertisement.initialized = false;
			AndroidInAppPurchaseManager.Client = new AndroidInAppPurchaseManager();
			AndroidInAppPurchaseManager.ActionBillingSetupFinished = null;
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished = null;
			AndroidInAppPurchaseManager.ActionProductPurchased = null;
			OnlineMapsLocationService.devicePosition = null;
		}

		// Runs one frame: Awake, Start, Update, due invokes, coroutines, OnGUI, then a pending scene load.
		public static void Frame() {
			double now = clock.Elapsed.TotalSeconds;
			Time.deltaTime = (float)Math.Min(now - lastFrame, MaximumDeltaTime) * Time.timeScale;
			lastFrame = now;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			GUI.labels.Clear();

			Awaken();
			foreach (MonoBehaviour behaviour in Live()) {
				if (!behaviour.started && Runs(behaviour)) {
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			}
			foreach (MonoBehaviour behaviour in Live()) {
				if (behaviour.started && Runs(behaviour)) {
					Call(behaviour, "Update");
				}
			}
			foreach (Timer timer in timers.ToList()) {
				if (!timer.Owner) {
					timers.Remove(timer);
				} else if (timer.Due <= Time.time) {
					if (timer.Repeat > 0f) {
						timer.Due += timer.Repeat;
					} else {
						timers.Remove(timer);
					}
					Call(timer.Owner, timer.Method);
				}
			}
			foreach (Routine routine in routines.ToList()) {
				// Whatever a coroutine yields is ignored here: each live routine advances one step
				// per frame, so a WaitForSeconds or a nested coroutine resumes on the next frame,
				// where Unity would wait.
				if (routine.Frame != Time.frameCount && (!Runs(routine.Owner) || !Step(routine))) {
					routines.Remove(routine);
				}
			}
			foreach (MonoBehaviour behaviour in Live()) {
				if (behaviour.started && Runs(behaviour)) {
					Call(behaviour, "OnGUI");
				}
			}
			Input.EndFrame();

			if (sceneToLoad != null) {
				string name = sceneToLoad;
				sceneToLoad = null;
				foreach (GameObject root in GameObject.scene.Where(g => g.transform.parent == null && !g.kept).ToList()) {
					Object.Destroy(root);
				}
				Application.loadedLevelName = name;
				BuildScene(name);
				Awaken();
			}
		}

		internal static void LoadScene(string name) {
			sceneToLoad = name;
		}

		/// <summary>
		/// Awake runs at the start of Frame and after a scene is built, not at creation as in
		/// Unity, so an object made between frames wakes on the next Frame call.
		/// </summary>
		internal static void Awaken() {
			foreach (MonoBehaviour behaviour in Live()) {
				if (!behaviour.awoken && behaviour) {
					behaviour.awoken = true;
					Call(behaviour, "Awake");
				}
			}
		}

		static List<MonoBehaviour> Live() {
			return GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
		}

		static bool Runs(MonoBehaviour behaviour) {
			return behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat) {
			timers.Add(new Timer { Owner = owner, Method = method, Due = Time.time + time, Repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method) {
			timers.RemoveAll(timer => timer.Owner == owner && timer.Method == method);
		}

		// A coroutine runs at once up to its first yield, then one step a frame.
		internal static void AddCoroutine(MonoBehaviour owner, IEnumerator steps, string method) {
			Routine routine = new Routine { Owner = owner, Steps = steps, Method = method, Frame = Time.frameCount };
			if (Step(routine)) {
				routines.Add(routine);
			}
		}

		internal static void StopCoroutine(MonoBehaviour owner, string method) {
			routines.RemoveAll(routine => routine.Owner == owner && routine.Method == method);
		}

		static bool Step(Routine routine) {
			try {
				return routine.Steps.MoveNext();
			} catch (Exception e) {
				Console.Error.WriteLine(e);
				return false;
			}
		}

		// Calls a script's parameterless method by name; an exception is written to standard error
		// and the frame goes on, as in the engine.
		internal static object Call(MonoBehaviour target, string name) {
			(Type, string) key = (target.GetType(), name);
			if (!methods.TryGetValue(key, out MethodInfo method)) {
				for (Type type = key.Item1; method == null && type != null; type = type.BaseType) {
					method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				}
				methods[key] = method;
			}
			if (method == null) {
				return null;
			}
			try {
				return method.Invoke(target, null);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine(e.InnerException);
				return null;
			}
		}
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1f;
	}

	public static class Application {
		static string dataPath;

		// Set by the host: the save folder.
		public static string persistentDataPath {
			get { return dataPath; }
			set {
				dataPath = value;
				PlayerPrefs.Load();
			}
		}

		public static string loadedLevelName { get; internal set; }

		public static void LoadLevel(string name) {
			Engine.LoadScene(name);
		}
	}

	public enum KeyCode { None, S, Alpha1, Alpha2, Escape }

	public static class Input {
		public static Vector3 mousePosition;
		public static Vector3 acceleration;
		static bool buttonDown;
		static bool buttonUp;
		static KeyCode keyDown;

		public static bool GetMouseButtonDown(int button) {
			// Only button 0 is ever pressed here; Unity also reports buttons 1 and 2.
			return button == 0 && buttonDown;
		}

		public static bool GetMouseButtonUp(int button) {
			return button == 0 && buttonUp;
		}

		public static bool GetKeyDown(KeyCode key) {
			// Only one key can be down per frame here, unlike Unity.
			return key != KeyCode.None && key == keyDown;
		}

		// The host's touches and keys, each seen for the next frame.
		public static void Press(Vector3 position) {
			mousePosition = position;
			buttonDown = true;
		}

		public static void Release() {
			buttonUp = true;
		}

		public static void PressKey(KeyCode key) {
			keyDown = key;
		}

		internal static void EndFrame() {
			buttonDown = buttonUp = false;
			keyDown = KeyCode.None;
		}
	}

	public static class Resources {
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path) {
			return assets.TryGetValue(path, out Object asset) ? asset : null;
		}

		// The host's asset table. A prefab is no scene object: only its copies live.
		public static void Add(string path, Object asset) {
			assets[path] = asset;
			if (asset is GameObject prefab) {
				Detach(prefab.transform);
			}
		}

		static void Detach(Transform part) {
			GameObject.scene.Remove(part.gameObject);
			foreach (Transform child in part.children) {
				Detach(child);
			}
		}
	}

	// Kept in a file in the save folder, written on each change.
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		static string FilePath {
			get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
		}

		internal static void Load() {
			values.Clear();
			if (!File.Exists(FilePath)) {
				return;
			}
			foreach (string line in File.ReadAllLines(FilePath)) {
				string[] parts = line.Split('\t', 3);
				if (parts[0] == "i") {
					values[parts[1]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
				} else if (parts[0] == "f") {
					values[parts[1]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
				} else {
					values[parts[1]] = parts[2];
				}
			}
		}

		static void Save() {
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, values.Select(pair => (pair.Value is int ? "i" : pair.Value is float ? "f" : "s") + "\t" + pair.Key + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture)));
		}

		static void Set(string key, object value) {
			values[key] = value;
			Save();
		}

		public static int GetInt(string key) {
			return values.TryGetValue(key, out object value) && value is int number ? number : 0;
		}

		public static float GetFloat(string key) {
			return values.TryGetValue(key, out object value) && value is float number ? number : 0f;
		}

		public static string GetString(string key) {
			return values.TryGetValue(key, out object value) && value is string text ? text : "";
		}

		public static void SetInt(string key, int value) {
			Set(key, value);
		}

		public static void SetFloat(string key, float value) {
			Set(key, value);
		}

		public static void SetString(string key, string value) {
			Set(key, value);
		}

		public static void DeleteAll() {
			values.Clear();
			Save();
		}
	}

	public static class Random {
		static System.Random random = new System.Random();

		public static void InitState(int seed) {
			random = new System.Random(seed);
		}

		// Excludes max; a max below min gives a value in (max, min].
		public static int Range(int min, int max) {
			if (max == min) {
				return min;
			}
			return max > min ? random.Next(min, max) : random.Next(max + 1, min + 1);
		}

		// Includes both ends.
		public static float Range(float min, float max) {
			return min + (max - min) * (random.Next(0, 1000001) / 1000000f);
		}
	}

	public static class Debug {
		public static void Log(object message) {
			// Writes to standard output; Unity writes to its log.
			Console.WriteLine(message);
		}
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 800 by 600 here; in Unity the screen size follows the display.
		/// </summary>
		public static int width = 800;
		public static int height = 600;
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		public static void LoadScene(string sceneName) {
			Engine.LoadScene(sceneName);
		}
	}
}
