/*
 * Drives the construction editor end to end: the tests launch the game (the last builds a bare
 * camera after EngineHost.Reset), feed input through Do, Place, Touches or Input and
 * EngineHost.Frame, and then check GUI objects, placed parts, the camera and Editor's static
 * state. In the default view, screen (700,350) is world (0,0) and 50 pixels make one unit, and the
 * positions below follow from that.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Play;

public class EditorTests {
	[Fact]
	public void SplashLoadsTheMainSceneAfterThreeSecondsAndKeepsTheLocalizator() {
		Launch();
		Assert.Equal("main", EngineHost.scene);
		// The upper bound allows for the frame that crosses the three-second mark.
		Assert.InRange(Time.time, 2.99f, 3.05f);
		// The localization object outlives the splash scene, but the loader does not.
		Assert.NotNull(GameObject.FindGameObjectWithTag("localization"));
		Assert.DoesNotContain(EngineHost.objects, g => g.name == "loader");
	}

	[Fact]
	public void LanguageFollowsTheSystemUntilChosenAndRefreshesTexts() {
		Application.systemLanguage = SystemLanguage.Russian;
		string folder = Launch();
		Assert.Equal("Строй", Text("constructor/title"));
		Assert.Equal("Блок", Text("constructor/objs_buttons/blocks/buttons/block/name"));
		// The unknown code de must not undo the choice of en, and Escape opens the quit dialog so
		// that its text is checked too.
		Do("send localization ChangeLang en", "send localization ChangeLang de", "key Escape");
		Assert.Equal("Build", Text("constructor/title"));
		Assert.Equal("Quit the game?", Text("quit/text"));
		// The relaunch runs while the system is still Russian, so English can only come from the
		// saved choice.
		Launch(folder);
		Application.systemLanguage = SystemLanguage.English;
		Assert.Equal("Build", Text("constructor/title"));
		Assert.Equal("Block", Text("constructor/objs_buttons/blocks/buttons/block/name"));
	}

	[Fact]
	public void CategoriesShowTheirPartsAndAPickedPartIsHighlightedAndPlaced() {
		Launch();
		Color selected = new Color(1, 0.8f, 0);
		Assert.Equal(selected, Gui("constructor/objs_buttons/blocks/buttons/block").GetComponent<Image>().color);
		Do("send mechs OnClick", "wait 0.5");
		Assert.True(Gui("constructor/objs_buttons/mechs").activeSelf);
		Assert.False(Gui("constructor/objs_buttons/categories").activeSelf);
		Assert.True(Gui("constructor/objs_buttons/close").activeSelf);
		// Picking fun moves the highlight off block, and close returns to the categories.
		Do("send fun OnClick", "send close OnClick", "wait 0.5");
		Assert.Equal(selected, Gui("constructor/objs_buttons/mechs/buttons/fun").GetComponent<Image>().color);
		Assert.Equal(Color.white, Gui("constructor/objs_buttons/blocks/buttons/block").GetComponent<Image>().color);
		Assert.True(Gui("constructor/objs_buttons/categories").activeSelf);
		Assert.False(Gui("constructor/objs_buttons/close").activeSelf);
		Assert.False(Gui("constructor/objs_buttons/scroll").activeSelf);
		Place("700 350");
		Assert.Equal("fun", Assert.Single(Parts()).name);
	}

	[Fact]
	public void AClickOrATapPlacesButNotOverUiOrOnADrag() {
		Launch();
		EventSystem.current.pointerOverUI = true;
		Do("click 810 420");
		Assert.Empty(Parts());
		EventSystem.current.pointerOverUI = false;
		Do("click 810 420");
		Transform part = Assert.Single(Parts());
		// The point is not snapped: (810-700)/50 = 2.2 and (420-350)/50 = 1.4.
		Near(new Vector2(2.2f, 1.4f), part.position);
		Assert.Equal("edit", Editor.state);
		Assert.Equal(Color.blue, part.GetComponent<SpriteRenderer>().color);
		Do("send GUI SetObject");
		Application.platform = RuntimePlatform.Android;
		// On Android a touch that moves is a drag and places nothing, while a touch that stays
		// still places a part.
		Touches((TouchPhase.Began, 700, 350), (TouchPhase.Moved, 720, 350), (TouchPhase.Ended, 720, 350));
		Assert.Single(Parts());
		Touches((TouchPhase.Began, 700, 350), (TouchPhase.Ended, 700, 350));
		Assert.Equal(2, Parts().Length);
	}

	[Fact]
	public void EditMovesAndRotatesInGridStepsFlipsAppliesAndRemoves() {
		Launch();
		Do("send GUI EnableGrid", "click 810 420");
		Transform part = Parts()[0];
		Near(new Vector2(2, 1), part.position);
		// Only motion between EditDoMove and EditEndMove counts: 60 and 50 pixels add 1.2 and 1,
		// and (3.2,2) snaps to (3,2).
		Do("send GUI EditDoMove", "move 870 470", "send GUI EditEndMove", "move 900 500");
		Near(new Vector2(3, 2), part.position);
		// The part is at screen (850,450), and the button sits 190 pixels to its right.
		Near(new Vector2(1040, 450), ((RectTransform)Gui("edit_gui/rotate_button").transform).anchoredPosition);
		// Around (850,450) the pointer turns from 45° to about 100.6°, some 55.6° in all, which
		// the grid makes 55.
		Do("move 870 470", "send GUI EditDoRotate", "move 835 530", "send GUI EditEndRotate");
		Assert.Equal(55, part.eulerAngles.z, 0.01f);
		Do("send GUI EditFlipObject", "send GUI SetObject");
		Assert.Equal(-1, part.localScale.x);
		Assert.Equal(Color.white, part.GetComponent<SpriteRenderer>().color);
		Assert.Equal("constructor", Editor.state);
		Do("click 600 300", "send GUI EditCteateDestroy");
		Assert.Single(Parts());
		Assert.True(Gui("constructor").activeSelf);
	}

	[Fact]
	public void SelectForEditOpensTheClickedPart() {
		Launch();
		Place("810 420");
		Do("send GUI SelectEditButton", "click 100 100");
		Assert.Equal("select_for_edit", Editor.state);
		Do("click 810 420");
		Assert.Equal("edit", Editor.state);
		Assert.Same(Parts()[0].gameObject, Editor.object_for_edit);
		Do("send GUI SetObject", "send GUI SelectEditButton", "send GUI SelectCansel");
		Assert.Equal("constructor", Editor.state);
		Assert.False(Gui("select_for_edit").activeSelf);
	}

	[Fact]
	public void DeleteModeRemovesTheClickedPartAndDeleteAllAsksFirst() {
		Launch();
		Place("810 420", "500 200", "600 600");
		Do("send GUI DeleteModeButton", "click 810 420");
		Assert.Equal(2, Parts().Length);
		Do("send GUI DeleteAllQ", "send GUI DeleteAllNo");
		Assert.Equal(2, Parts().Length);
		Assert.True(Gui("delete_gui/delete_mode").activeSelf);
		Do("send GUI DeleteAllQ", "send GUI DeleteAllYes");
		Assert.Empty(Parts());
		Assert.Equal("constructor", Editor.state);
		Do("send GUI DeleteModeButton", "send GUI DeleteModeCansel", "click 810 420");
		Assert.Single(Parts());
		Do("send GUI SetObject");
		Place("810 420");
		Do("send GUI DeleteModeButton");
		Application.platform = RuntimePlatform.Android;
		// A touch held still for several frames is not a tap, so the part under it stays.
		Touches((TouchPhase.Began, 810, 420), (TouchPhase.Stationary, 810, 420), (TouchPhase.Stationary, 810, 420), (TouchPhase.Ended, 810, 420));
		Assert.Single(Parts());
	}

	[Fact]
	public void GridShowsAndSnapsOnlyWhileOn() {
		Launch();
		Assert.Null(GameObject.FindGameObjectWithTag("grid"));
		Do("send GUI EnableGrid");
		Place("810 420");
		Assert.NotNull(GameObject.FindGameObjectWithTag("grid"));
		Do("send GUI EnableGrid");
		Place("810 520");
		Assert.Null(GameObject.FindGameObjectWithTag("grid"));
		Near(new Vector2(2, 1), Parts()[0].position);
		// Placed with the grid off, the second part is not snapped: (520-350)/50 = 3.4.
		Near(new Vector2(2.2f, 3.4f), Parts()[1].position);
	}

	[Fact]
	public void CameraPansAndZoomsWithMouseAndFingersWithinItsBounds() {
		Launch();
		Camera cam = Camera.main;
		// Dragging 100 and 50 pixels moves the camera 2 and 1 units the other way, and scrolling 2
		// takes the size from 7 to 5.
		Do("rdrag 700 350 600 300", "scroll 2");
		Near(new Vector2(2, 1), cam.transform.position);
		Assert.Equal(5, cam.orthographicSize);
		// The overshoot stops at the minimum size of 2 and at x = 20.
		Do("scroll 10", "rdrag 700 350 -5000 350");
		Assert.Equal(2, cam.orthographicSize);
		Assert.Equal(20, cam.transform.position.x);
		Application.platform = RuntimePlatform.Android;
		Touches((TouchPhase.Began, 700, 350), (TouchPhase.Moved, 700, 450));
		// At size 2 a pixel is 2*2/700 units, so a finger raised 100 pixels lowers the camera by
		// about 0.57.
		Assert.Equal(1 - 100 * 2 * 2 / 700f, cam.transform.position.y, 0.01f);
		// The fingers close from 100 to 50 pixels apart, and halving the spread doubles the size
		// from 2 to 4.
		Input.touches = new[] { new Touch { phase = TouchPhase.Stationary, position = new Vector2(600, 350) }, new Touch { phase = TouchPhase.Began, position = new Vector2(700, 350) } };
		EngineHost.Frame();
		Input.touches[1] = new Touch { phase = TouchPhase.Moved, position = new Vector2(650, 350) };
		EngineHost.Frame();
		Assert.Equal(4, cam.orthographicSize, 0.01f);
		Input.touches = new Touch[0];
		GameObject other = new GameObject("camera");
		other.transform.position = new Vector3(3, 2, -10);
		other.AddComponent<Camera>().pixelHeight = 700;
		other.AddComponent<camera_control>().max_cam_pos = new Vector2(20, 20);
		EngineHost.Frame();
		Near(new Vector2(3, 2), other.transform.position);
	}

	[Fact]
	public void TouchCameraPansAgainstARightButtonDrag() {
		EngineHost.Reset();
		GameObject g = new GameObject("camera");
		Camera cam = g.AddComponent<Camera>();
		cam.pixelHeight = 1000;
		g.AddComponent<TouchCamera>();
		// The first frame takes the press. Moving 100 and 50 pixels then shifts this
		// 1000-pixel-high camera by 1 and 0.5 units the other way.
		Input.SetMouseButton(1, true);
		Input.mousePosition = new Vector3(500, 500, 0);
		EngineHost.Frame();
		Input.mousePosition = new Vector3(400, 450, 0);
		EngineHost.Frame();
		Near(new Vector2(1, 0.5f), g.transform.position);
	}
}
