/*
 * Drives the example from tests by replaying its text commands, faking touch input frame by frame,
 * and finding GUI objects and placed parts by tag.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Launches through the example's own start, in a new folder unless one is given, and plays its commands.
static class Play {
	public static string Launch(string folder = null) {
		// A Guid-named temp folder keeps each launch apart from files left by other runs.
		folder ??= Path.Combine(Path.GetTempPath(), "parts-" + Guid.NewGuid());
		Game.Launch(folder);
		return folder;
	}
	public static void Do(params string[] commands) {
		foreach (string c in commands) Game.Do(c);
	}
	public static void Pick(int category, string part) => Do("send GUI ChangeCategory " + category, "wait 0.5", "send " + part + " OnClick");
	public static void Place(params string[] clicks) {
		// Each click is followed by SetObject, so every position places one part.
		foreach (string c in clicks) Do("click " + c, "send GUI SetObject");
	}
	public static void Touches(params (TouchPhase phase, float x, float y)[] steps) {
		foreach ((TouchPhase phase, float x, float y) in steps) {
			// Each step shows one touch and a matching mouse position for exactly one frame.
			Input.touches = new[] { new Touch { phase = phase, position = new Vector2(x, y) } };
			Input.mousePosition = new Vector3(x, y, 0);
			EngineHost.Frame();
		}
		// Cleared afterwards so later frames see no touch.
		Input.touches = new Touch[0];
	}
	public static GameObject Gui(string path) => GameObject.FindGameObjectWithTag("GUI").transform.Find(path).gameObject;
	public static string Text(string path) => Gui(path).GetComponent<Text>().text;
	public static constructor Editor => GameObject.FindGameObjectWithTag("GUI").GetComponent<constructor>();
	public static Transform[] Parts() {
		Transform root = GameObject.FindGameObjectWithTag("root").transform;
		return Enumerable.Range(0, root.childCount).Select(root.GetChild).ToArray();
	}
	public static void Near(Vector2 expected, Vector2 actual) {
		// Each axis is compared within 0.01.
		Assert.Equal(expected.x, actual.x, 0.01f);
		Assert.Equal(expected.y, actual.y, 0.01f);
	}
}
