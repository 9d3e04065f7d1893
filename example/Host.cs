// The host: does the engine's part for the scripts. It sets the save folder, loads "Splash", runs
// frames in real time and passes the player's commands in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Host {
	/// <summary>
	/// Order matters: Reset clears the statics first, setting the save path reloads PlayerPrefs
	/// from that folder, and the scene hook must be set before the first frame, because LoadScene
	/// only queues "Splash" for Frame to build.
	/// </summary>
	public Host(string saveFolder) {
		Engine.Reset();
		Application.persistentDataPath = Path.GetFullPath(saveFolder);
		Scenes.AddAssets();
		Engine.BuildScene = Scenes.Build;
		SceneManager.LoadScene("Splash");
		// This frame finds no scripts yet; at its end it builds Splash and wakes its scripts,
		// whose Start waits for the next frame.
		Engine.Frame();
	}

	// Runs one command line (a "#" after a space starts a comment); false at "quit".
	public bool Run(string line) {
		// Example: click "Button Start" Press # go loses the comment and yields click, Button
		// Start, Press, with the quoted name kept as one word; a "#" inside a word, as in Label#2,
		// stays.
		List<string> words = Regex.Matches(Regex.Replace(line, "(^|\\s)#.*", ""), "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToList();
		if (words.Count == 0) {
			return true;
		}
		switch (words[0]) {
			case "quit":
				return false;
			case "wait":
				Wait(Number(words[1]));
				break;
			case "click":
				Click(words[1], words[2], words.Count > 3 ? words[3] : null);
				break;
			case "touch":
				// Input.EndFrame clears the press at the end of this frame, so scripts see it for
				// exactly one frame; the position stays.
				Input.Press(new Vector3(Number(words[1]), Number(words[2]), 0f));
				Engine.Frame();
				break;
			case "release":
				Input.Release();
				Engine.Frame();
				break;
			case "key":
				Input.PressKey(Enum.Parse<KeyCode>(words[1]));
				Engine.Frame();
				break;
			case "tilt":
				// No frame is run: the tilt on the x axis holds until changed and is read from the
				// next frame on.
				Input.acceleration = new Vector3(Number(words[1]), 0f, 0f);
				break;
			case "gps":
				// The location service reports a new position in its next Update, once per
				// distinct value.
				OnlineMapsLocationService.devicePosition = new Vector2(Number(words[1]), Number(words[2]));
				break;
			case "marker":
				// The index is the marker's place in the map's list, as show prints it.
				OnlineMapsMarker marker = OnlineMaps.instance.markers[int.Parse(words[1])];
				Catch(() => marker.OnPress(marker));
				Engine.Frame();
				break;
			case "load":
				SceneManager.LoadScene(words[1]);
				Engine.Frame();
				break;
			case "show":
				Console.Write(Show());
				break;
			default:
				Console.Error.WriteLine("unknown command: " + words[0]);
				break;
		}
		return true;
	}

	// Lets the seconds pass in real time, a frame about every 1/60 s.
	public void Wait(double seconds) {
		// The do-while runs at least one frame, even for zero or negative seconds; one second
		// gives about 60 frames, fewer when frames are slow.
		DateTime end = DateTime.Now.AddSeconds(seconds);
		do {
			Engine.Frame();
			Thread.Sleep(16);
		} while (DateTime.Now < end);
	}

	// Presses a button: calls the public method of a component on the active object so named
	// ("NAME#N" for the Nth of that name), then runs one frame.
	void Click(string objectName, string methodName, string argument) {
		Match indexed = Regex.Match(objectName, "^(.*)#(\\d+)$");
		// Example: Button#2 gives name Button and index 1, so the first match is skipped; without
		// a suffix the first match is taken.
		int index = indexed.Success ? int.Parse(indexed.Groups[2].Value) - 1 : 0;
		string name = indexed.Success ? indexed.Groups[1].Value : objectName;
		Component[] components = Object.FindObjectsOfType(typeof(Component)).Cast<Component>().ToArray();
		GameObject found = components.OfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name).Skip(index).FirstOrDefault();
		Component target = components.FirstOrDefault(c => c.gameObject == found && c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public) != null);
		if (!target) {
			Console.Error.WriteLine("no active object \"" + objectName + "\" with a method " + methodName);
			return;
		}
		MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public);
		ParameterInfo[] parameters = method.GetParameters();
		// Only the first parameter gets a value: the argument parsed as int when the parameter is
		// int, else the raw string, null when omitted; a method with more parameters fails in
		// Invoke and the error is printed.
		object[] values = parameters.Length == 0 ? null : new object[] { parameters[0].ParameterType == typeof(int) ? int.Parse(argument) : argument };
		Catch(() => method.Invoke(target, values));
		Engine.Frame();
	}

	/// <summary>
	/// Reflection wraps a script's exception in TargetInvocationException, so the inner one is
	/// printed and the host goes on with the next command.
	/// </summary>
	static void Catch(Action action) {
		try {
			action();
		} catch (Exception e) {
			Console.Error.WriteLine(e is TargetInvocationException ? e.InnerException : e);
		}
	}

	/// <summary>
	/// Invariant culture, so 0.5 parses the same in every locale.
	/// </summary>
	static float Number(string word) {
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	// The scene's name, each active object's text, image, slider and camera, the fade overlay, and
	// the map's markers.
	public string Show() {
		StringBuilder text = new StringBuilder("scene: " + Application.loadedLevelName + "\n");
		foreach (Component component in Object.FindObjectsOfType(typeof(Component)).Cast<Component>()) {
			string shown = null;
			// Line breaks print as " / " and alpha is added only below 1, e.g. alpha 0.5 gives
			// "Label Success: Hi (alpha 0.50)".
			if (component is TextMeshProUGUI label && label.text != "") {
				shown = label.text.Replace("\n", " / ") + (label.color.a < 1f ? string.Format(CultureInfo.InvariantCulture, " (alpha {0:F2})", label.color.a) : "");
			} else if (component is Text plain && plain.text != "") {
				shown = plain.text;
			} else if (component is Slider slider) {
				shown = string.Format(CultureInfo.InvariantCulture, "slider {0:F1}", slider.value);
			} else if (component is Image image && (image.sprite || (image.fillAmount > 0f && image.fillAmount < 1f))) {
				shown = image.sprite ? "image " + (image.sprite.name != "" ? image.sprite.name : image.sprite.texture.name) : string.Format(CultureInfo.InvariantCulture, "fill {0:F2}", image.fillAmount);
			} else if (component is Renderer renderer && renderer.material.mainTexture is WebCamTexture camera) {
				shown = camera.isPlaying ? "device camera streaming" : "device camera stopped";
			}
			if (shown != null) {
				text.AppendLine(component.name + ": " + shown);
			}
		}
		// Frame clears GUI.labels at its start, so these are what OnGUI drew in the last frame; a
		// Texture2D among them is reported as the fade overlay, with the alpha of its pixel (0,0).
		foreach ((Rect position, Texture image) in GUI.labels) {
			if (image is Texture2D overlay) {
				text.AppendLine(string.Format(CultureInfo.InvariantCulture, "screen overlay: alpha {0:F2}", overlay.GetPixel(0, 0).a));
			}
		}
		if (OnlineMaps.instance) {
			List<OnlineMapsMarker> markers = OnlineMaps.instance.markers;
			for (int i = 0; i < markers.Count; i++) {
				text.AppendLine(string.Format(CultureInfo.InvariantCulture, "marker {0}: {1} at {2}", i, markers[i].texture ? markers[i].texture.name : "none", markers[i].position));
			}
		}
		return text.ToString();
	}
}
