// The start: plays the engine's part under the stand-in in stubs/. It runs the splash until the main scene
// is loaded, then plays each command read from standard input as a player's input over frames (60 a second).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Game {
	static bool running;

	public static void Main() {
		Launch(Environment.GetEnvironmentVariable("GAME_DATA") ?? "data");
		for (string line; running && (line = Console.ReadLine()) != null;) {
			try {
				Do(line);
			} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
				Console.WriteLine("bad command: " + line + " (" + e.Message + ")");
			}
		}
	}

	// A launch with its saved data and settings in that folder: the splash runs until the main scene is loaded.
	public static void Launch(string dataFolder) {
		EngineHost.Reset();
		Application.persistentDataPath = Path.GetFullPath(dataFolder);
		Application.quitting -= Quit;
		Application.quitting += Quit;
		running = true;
		EngineHost.sceneBuilder = Scenes.Build;
		EngineHost.Load("splash");
		while (EngineHost.scene != "main") EngineHost.Frame();
	}
	static void Quit() => running = false;

	// One command played as input; false once the game has quit.
	public static bool Do(string line) {
		string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float F(int i) => float.Parse(a[i], CultureInfo.InvariantCulture);
		switch (a.FirstOrDefault()) {
		case "move":
			Input.mousePosition = new Vector3(F(1), F(2), 0);
			Frames(1);
			break;
		case "click":
			Input.mousePosition = new Vector3(F(1), F(2), 0);
			Input.SetMouseButton(0, true);
			Frames(1);
			Input.SetMouseButton(0, false);
			Frames(1);
			break;
		case "rdrag":
			Input.SetMouseButton(1, true);
			for (int i = 0; i <= 10; i++) {
				Input.mousePosition = new Vector3(F(1) + (F(3) - F(1)) * i / 10, F(2) + (F(4) - F(2)) * i / 10, 0);
				Frames(1);
			}
			Input.SetMouseButton(1, false);
			Frames(1);
			break;
		case "scroll":
			Input.mouseScrollDelta = new Vector2(0, F(1));
			Frames(1);
			Input.mouseScrollDelta = Vector2.zero;
			break;
		case "key":
			Input.PressKey(Enum.Parse<KeyCode>(a[1]));
			Frames(1);
			break;
		case "send":
			object arg = a.Length < 4 ? null : int.TryParse(a[3], out int n) ? n : string.Join(' ', a.Skip(3));
			GameObject target = Find(a[1]);
			// A UI event reaches public methods only.
			if (!target.GetComponents<MonoBehaviour>().Any(b => b.GetType().GetMethod(a[2]) != null)) throw new ArgumentException("no UI event calls " + a[2]);
			target.SendMessage(a[2], arg);
			Frames(1);
			break;
		case "type":
			Find(a[1]).GetComponent<InputField>().text = string.Join(' ', a.Skip(2));
			Frames(1);
			break;
		case "slide":
			Find(a[1]).GetComponent<Slider>().value = F(2);
			Frames(1);
			break;
		case "wait":
			Frames((int)MathF.Round(F(1) * 60));
			break;
		case "show":
			Show();
			break;
		case "quit":
			running = false;
			break;
		case null:
			break;
		default:
			Console.WriteLine("unknown command: " + a[0]);
			break;
		}
		return running;
	}

	static void Frames(int count) {
		for (int i = 0; i < count && running; i++) EngineHost.Frame();
	}

	// The first active object of that name, looked for under the GUI first.
	static GameObject Find(string name) {
		GameObject g = GameObject.FindGameObjectWithTag("GUI")?.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == name)?.gameObject
			?? EngineHost.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		if (g == null) throw new ArgumentException("no active object named " + name);
		return g;
	}

	// What a player would see, as text.
	static void Show() {
		Camera cam = Camera.main;
		GameObject gui = GameObject.FindGameObjectWithTag("GUI");
		AudioSource music = gui.GetComponent<AudioSource>();
		Console.WriteLine($"camera at {(Vector2)cam.transform.position} zoom {cam.orthographicSize:0.##}, time scale {Time.timeScale:0.##}, grid "
			+ (GameObject.FindGameObjectWithTag("grid") != null ? "on" : "off") + ", music " + (music.isPlaying ? music.clip.name : "off"));
		foreach (Transform t in gui.GetComponentsInChildren<Transform>()) {
			string text = t.GetComponent<Text>()?.text;
			Image image = t.GetComponent<Image>();
			Console.WriteLine(new string(' ', Depth(t) * 2) + t.name + (string.IsNullOrEmpty(text) ? "" : ": " + text.Replace("\n", " / "))
				+ (image == null || image.color.Equals(Color.white) ? "" : " (highlighted)"));
		}
		Transform root = GameObject.FindGameObjectWithTag("root").transform;
		for (int i = 0; i < root.childCount; i++) {
			Transform p = root.GetChild(i);
			Console.WriteLine($"part {p.name} at {(Vector2)p.position} angle {p.eulerAngles.z:0.#} x scale {p.localScale.x} tint {p.GetComponent<SpriteRenderer>().color}");
		}
	}
	static int Depth(Transform t) => t.parent == null ? 0 : 1 + Depth(t.parent);
}
