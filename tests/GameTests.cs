/*
 * Checks saving, loading and playing a layout, and that parts behave correctly in play. Saves are
 * .con files under the data folder's saves directory, read back here with JsonUtility as a
 * construction whose names list the placed parts. Play also writes temp/temp.con, which the next
 * launch restores.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class GameTests {
	/// <summary>
	/// Reads the part names stored in a save file; a file that is not valid JSON makes JsonUtility
	/// throw ArgumentException.
	/// </summary>
	static string[] Saved(string file) => JsonUtility.FromJson<construction>(File.ReadAllText(file)).names;

	[Fact]
	public void SaveWritesTheLayoutAsksBeforeOverwritingAndOffersANameForAnEmptyOne() {
		string folder = Launch(), file = Path.Combine(folder, "saves", "first.con");
		Place("810 420");
		Do("send GUI SaveButton", "type input first", "send GUI SaveInputEnded");
		Assert.Equal(new[] { "block" }, Saved(file));
		Place("700 350");
		// Saving again under an existing name opens the overwrite question, and cancelling keeps
		// the one-part file.
		Do("send GUI SaveButton", "type input first", "send GUI SaveInputEnded");
		Assert.True(Gui("save_dialog/save_overwrite").activeSelf);
		Do("send GUI SaveCansel");
		Assert.Single(Saved(file));
		Do("send GUI SaveButton", "type input first", "send GUI SaveInputEnded", "send GUI SaveOverwriteFile");
		Assert.Equal(2, Saved(file).Length);
		// An empty name makes the dialog ask again. A second empty one offers a generated name,
		// def followed by one to four digits, and accepting it saves under that name.
		Do("send GUI SaveButton", "type input", "send GUI SaveInputEnded", "send GUI SaveEnterNewName");
		Assert.True(Gui("save_dialog/save_input").activeSelf);
		Do("send GUI SaveInputEnded");
		string name = Text("save_dialog/save_name_empty/Panel/name_f/name");
		Assert.Matches("^def[0-9]{1,4}$", name);
		Do("send GUI SaveRandomName");
		Assert.True(File.Exists(Path.Combine(folder, "saves", name + ".con")));
		Assert.Equal("constructor", Editor.state);
		// Only the part after the slash is used, so a/b is saved as b.con.
		Do("send GUI SaveButton", "type input a/b", "send GUI SaveInputEnded");
		Assert.True(File.Exists(Path.Combine(folder, "saves", "b.con")));
		Assert.Equal("constructor", Editor.state);
	}

	[Fact]
	public void LoadListsSavesLoadsOneDeletesOneAndAnUnreadableOneLeavesTheFieldEmpty() {
		string folder = Launch();
		Do("send GUI LoadButton");
		Assert.True(Gui("load_dialog/saves_empty").activeSelf);
		Do("send GUI LoadListEmptyOk");
		Place("810 420");
		Do("send GUI SaveButton", "type input a", "send GUI SaveInputEnded", "send GUI DeleteModeButton", "send GUI DeleteAllQ", "send GUI DeleteAllYes");
		File.WriteAllText(Path.Combine(folder, "saves", "bad.con"), "{\"names\":[");
		Do("send GUI LoadButton");
		Assert.Equal("a", Gui("load_dialog/load_list/load_scroll/buttons").transform.GetChild(0).GetComponentsInChildren<Text>()[0].text);
		Do("send a Click");
		Assert.Equal("block", Assert.Single(Parts()).name);
		// Loading the truncated file clears the field and leaves the editor in constructor state.
		Do("send GUI LoadButton", "send bad Click");
		Assert.Empty(Parts());
		Assert.Equal("constructor", Editor.state);
		Do("send GUI LoadButton", "send a DeleteLoad", "send GUI LoadCansel");
		Assert.False(File.Exists(Path.Combine(folder, "saves", "a.con")));
		Assert.Equal(0, Gui("load_dialog/load_list/load_scroll/buttons").transform.childCount);
	}

	[Fact]
	public void PlaySavesTheLayoutAndRunsAtTheSliderSpeedStopReturnsAndTheNextLaunchRestoresIt() {
		string folder = Launch();
		Place("810 420");
		Do("send GUI Play");
		Assert.True(File.Exists(Path.Combine(folder, "temp", "temp.con")));
		Assert.True(Gui("game_gui").activeSelf);
		// The slider sets Time.timeScale directly, and Stop puts it back to 1.
		Do("slide time_scale 2");
		Assert.Equal(2, Time.timeScale);
		Do("send GUI Stop");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Gui("game_gui").activeSelf);
		Assert.Equal("constructor", Editor.state);
		Launch(folder);
		// The relaunch rebuilds the last played layout from temp/temp.con.
		Near(new Vector2(2.2f, 1.4f), Assert.Single(Parts()).position);
	}

	[Fact]
	public void ABallRidesAConveyorAlongItsRightAxisAndGoesBackOnStop() {
		Launch();
		Pick(2, "conveer");
		Place("700 350");
		Pick(3, "ball");
		Place("700 350");
		Transform conveyor = Parts()[0], ball = Parts()[1];
		Do("send GUI Play", "wait 0.5");
		// Half a second moves the ball, now a dynamic body, 1 to 1.4 units along +x from the
		// shared origin.
		Assert.InRange(ball.position.x, 1f, 1.4f);
		Assert.Equal(RigidbodyType2D.Dynamic, ball.GetComponent<Rigidbody2D>().bodyType);
		Assert.True(conveyor.Find("lenta").GetComponent<MeshRenderer>().material.mainTextureOffset.x > 0);
		Assert.True(conveyor.Find("gear").eulerAngles.z > 0);
		// Stop puts the ball back at its start and makes it static again.
		Do("send GUI Stop");
		Near(Vector2.zero, ball.position);
		Assert.Equal(RigidbodyType2D.Static, ball.GetComponent<Rigidbody2D>().bodyType);
		// A click at (775,350), 1.5 units right of centre, selects the conveyor, and once flipped
		// it carries the ball along -x.
		Do("send GUI SelectEditButton", "click 775 350", "send GUI EditFlipObject", "send GUI SetObject", "send GUI Play", "wait 0.5");
		Assert.InRange(ball.position.x, -1.4f, -1f);
	}

	[Fact]
	public void AFanPushesUpAndATeleportHoldsABallThenSendsItOutOfTheOtherPortal() {
		Launch();
		Pick(2, "fun");
		Place("700 350");
		Do("send teleport OnClick");
		Place("700 100");
		Pick(3, "ball");
		Place("700 350", "550 100");
		// The fan and the ball above it are at the origin, the teleport is at (0,-5) and the ball
		// to be sent is at (-3,-5).
		Transform teleport = Parts()[1], fanned = Parts()[2], ball = Parts()[3];
		Do("send GUI Play", "wait 0.3");
		Assert.True(fanned.position.y > 0.1f);
		// After 0.3 s the fan has lifted the first ball, and the teleport holds the second one,
		// static, where it was placed.
		Near(new Vector2(-3, -5), ball.position);
		Assert.Equal(RigidbodyType2D.Static, ball.GetComponent<Rigidbody2D>().bodyType);
		Do("wait 0.3");
		// Another 0.3 s sends the ball out near x 3.2 at 2 units a second along x, with the entry
		// collider off until it comes back within two seconds.
		Assert.Equal(3.2f, ball.position.x, 0.1f);
		Near(new Vector2(2, 0), ball.GetComponent<Rigidbody2D>().velocity);
		Assert.False(teleport.Find("in1").GetComponent<Collider2D>().enabled);
		Do("wait 2");
		Assert.True(teleport.Find("in1").GetComponent<Collider2D>().enabled);
	}
}
