// Stand-in for the game engine, which is not on these machines and is not rebuilt: input, time, the
// platform, saved settings, JSON and scene loading. The host (the example or a test) sets what a device would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public enum KeyCode { Escape, Q }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum RuntimePlatform { WindowsPlayer, Android, IPhonePlayer }
	public enum SystemLanguage { English, Russian, Unknown }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
		public int fingerId;
	}

	// The host sets the state; button downs and ups and keys last one frame.
	public static class Input {
		public static Vector3 mousePosition;
		public static Vector2 mouseScrollDelta;
		public static Touch[] touches = new Touch[0];
		static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		static KeyCode? key;

		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];
		public static bool GetMouseButton(int button) => held[button];
		public static bool GetMouseButtonDown(int button) => down[button];
		public static bool GetMouseButtonUp(int button) => up[button];
		public static bool GetKeyDown(KeyCode k) => key == k;

		public static void SetMouseButton(int button, bool pressed) {
			if (held[button] == pressed) return;
			held[button] = pressed;
			(pressed ? down : up)[button] = true;
		}
		public static void PressKey(KeyCode k) => key = k;
		internal static void EndFrame() {
			Array.Clear(down);
			Array.Clear(up);
			key = null;
		}
		internal static void Reset() {
			EndFrame();
			Array.Clear(held);
			touches = new Touch[0];
			mousePosition = Vector3.zero;
			mouseScrollDelta = Vector2.zero;
		}
	}

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float fixedDeltaTime => 0.02f;
	}

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.WindowsPlayer;
		public static bool isEditor => false;
		public static string persistentDataPath = ".";
		public static SystemLanguage systemLanguage = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch {
			"ru" => SystemLanguage.Russian,
			"en" => SystemLanguage.English,
			_ => SystemLanguage.Unknown
		};
		public static event Action quitting;
		public static void Quit() => quitting?.Invoke();
	}

	// Kept in a file in persistentDataPath, so settings last from one launch to the next.
	public static class PlayerPrefs {
		static Dictionary<string, string> prefs;
		static string file;

		static Dictionary<string, string> Prefs {
			get {
				string f = Path.Combine(Application.persistentDataPath, "prefs.json");
				if (f != file) {
					file = f;
					prefs = File.Exists(f) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(f)) : new Dictionary<string, string>();
				}
				return prefs;
			}
		}
		static void Set(string key, string value) {
			Prefs[key] = value;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(file, JsonSerializer.Serialize(prefs));
		}
		public static bool HasKey(string key) => Prefs.ContainsKey(key);
		public static int GetInt(string key) => Prefs.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0;
		public static void SetInt(string key, int value) => Set(key, value.ToString());
		public static string GetString(string key) => Prefs.TryGetValue(key, out string v) ? v : "";
		public static void SetString(string key, string value) => Set(key, value);
	}

	// Public fields of a serializable class; malformed text throws ArgumentException, as the engine's does.
	public static class JsonUtility {
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
		public static T FromJson<T>(string json) {
			try {
				return JsonSerializer.Deserialize<T>(json, options);
			} catch (JsonException e) {
				throw new ArgumentException("JSON parse error: " + e.Message, e);
			}
		}
	}

	// No renderer here: the file written is a blank image.
	public static class ScreenCapture {
		public static void CaptureScreenshot(string filename, int superSize) {
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), Convert.FromBase64String(
				"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII="));
		}
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
		public static void LogException(Exception exception) => Console.WriteLine(exception);
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// Loaded at the end of the frame: what is not kept is destroyed, then the host builds the scene.
		public static void LoadScene(string sceneName) => EngineHost.sceneToLoad = sceneName;
	}
}

namespace UnityEngine.EventSystems {
	public class EventSystem {
		public static EventSystem current = new EventSystem();
		// Whether the pointer is over UI, as the host says.
		public bool pointerOverUI;
		public bool IsPointerOverGameObject() => pointerOverUI;
		public bool IsPointerOverGameObject(int pointerId) => pointerOverUI;
	}
}
