// The start plays the engine's part: it builds the scenes in code, with the objects, names, tags,
// components and Inspector values that the scripts look up. Each script is added after what its Awake
// looks up, and constructor last; the stand-in wakes them in that order once the scene is built.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes {
	/// <summary>
	/// Any name but "splash" builds the main scene, while EngineHost.scene still keeps the name
	/// that was asked for.
	/// </summary>
	public static void Build(string name) {
		if (name == "splash") Splash();
		else MainScene();
	}

	static void Splash() {
		localizator loc = new GameObject("localization") { tag = "localization" }.AddComponent<localizator>();
		loc.auto = true;
		// Both lists hold five entries in the same order, and the Label ids used in the main
		// scene, 0 to 4, point into them; for example id 0 on constructor/title pairs with
		// "Build".
		loc.en = new[] { "Build", "Name the layout", "No saves yet", "Quit the game?", "Thank you!" };
		loc.rus = new[] { "Строй", "Назовите постройку", "Сохранений нет", "Выйти из игры?", "Спасибо!" };
		// The part names follow the nameIndex values given to Part below (block 0, conveer 1, fun
		// 2, teleport 3, ball 4, cannon 5), which is also the order of constructor.all_objs.
		loc.en_objs = new[] { "Block", "Conveyor", "Fan", "Teleport", "Ball", "Cannon" };
		loc.rus_objs = new[] { "Блок", "Конвейер", "Вентилятор", "Телепорт", "Мяч", "Пушка" };
		// Launch keeps running frames until the scene is named "main", and this is the only place
		// the splash names that scene.
		new GameObject("loader").AddComponent<init_loader>().lev_name = "main";
	}

	static void MainScene() {
		GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
		cam.transform.position = new Vector3(0, 0, -10);
		Camera c = cam.AddComponent<Camera>();
		// With size 7 over 700 pixels, one pixel is 2 * 7 / 700 = 0.02 world units, so the 1400 by
		// 700 screen spans x -14 to 14 and y -7 to 7 around the camera; a click at pixel (1050,
		// 350) lands at world (7, 0).
		c.orthographicSize = 7;
		c.pixelWidth = 1400;
		c.pixelHeight = 700;
		camera_control cc = cam.AddComponent<camera_control>();
		cc.max_cam_pos = new Vector2(20, 20);
		cc.min_cam_pos = new Vector2(-20, -20);
		cam.AddComponent<screehoter>();
		// Show reports the grid as on while an active object tagged grid exists, which at the
		// start is this one.
		new GameObject("grid") { tag = "grid" };
		// Show lists this object's direct children as the placed parts and reads each one's
		// SpriteRenderer colour, so every child placed here needs one; Part adds it to each
		// prefab.
		new GameObject("root") { tag = "root" };
		new GameObject("billing") { tag = "billing" }.AddComponent<billing>();
		new GameObject("ads") { tag = "ads" }.AddComponent<ads_manager>();

		// Prefabs, kept as assets are: under an inactive holder, never awake, found by no search.
		GameObject assets = new GameObject("assets");
		// The holder goes inactive before any part is added, so the Load wake pass skips these
		// scripts and child and tag searches find none of them. Only instantiated copies, which
		// are active at their own root, wake.
		assets.SetActive(false);
		// The category argument matches the category_index of the buttons made below: 1 blocks, 2
		// mechs (conveyor, fan, teleport), 3 balls, 4 extras (cannon).
		GameObject block = Box(Part(assets, "block", 1, 0), 2, 0.5f);
		GameObject conv = Box(Part(assets, "conveer", 2, 1), 4, 1, true);
		Child(conv, "lenta", 0, 0).AddComponent<MeshRenderer>();
		Child(conv, "gear", -1.5f, 0).AddComponent<SpriteRenderer>();
		Child(conv, "gear", 1.5f, 0).AddComponent<SpriteRenderer>();
		conv.AddComponent<conveer>().speed = 0.05f;
		GameObject fan = Box(Part(assets, "fun", 2, 2), 2, 4, true);
		Child(fan, "fan", 0, 0).AddComponent<SpriteRenderer>();
		fan.AddComponent<fun>().force = 5;
		GameObject tel = Part(assets, "teleport", 2, 3);
		// GetComponentInParent finds this static body for in1 and in2, so the physics step treats
		// both gates as triggers of a body that never moves and never takes them as the moving
		// side of a pair.
		tel.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
		Box(Child(tel, "in1", -3, 0), 1, 1, true).AddComponent<SpriteRenderer>();
		Box(Child(tel, "in2", 3, 0), 1, 1, true).AddComponent<SpriteRenderer>().transform.eulerAngles = new Vector3(0, 0, 180);
		Animation ta = tel.AddComponent<Animation>();
		// These are two separate clips, because AddClip writes the new name onto the clip itself;
		// one clip added twice would end up named teleport2 in both entries. Each sends
		// Teleportate at 0.5 s, which is also its length.
		ta.AddClip(Clip("Teleportate", 0.5f), "teleport");
		ta.AddClip(Clip("Teleportate", 0.5f), "teleport2");
		tel.AddComponent<teleport>();
		GameObject b = Box(Part(assets, "ball", 3, 4), 0.5f, 0.5f);
		b.tag = "ball";
		// A static ball is not moved by the physics step, and with its box not a trigger it forms
		// no trigger pair while it stays static.
		b.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
		b.AddComponent<ball>();
		GameObject can = Box(Part(assets, "cannon", 4, 5), 1, 1);
		can.AddComponent<Animator>();
		can.AddComponent<AudioSource>().clip = new AudioClip { name = "shot", length = 1 };
		GameObject barrel = Child(can, "barrel", 0, 0);
		// This Collider is the 3D kind, which the 2D physics step never looks at.
		barrel.AddComponent<Collider>();
		barrel.AddComponent<cannon>();
		// The button prefabs share the inactive holder, so their scripts stay asleep until a copy
		// is instantiated; each name child holds the label text.
		GameObject partButton = Ui(assets, "part_button");
		partButton.AddComponent<Image>();
		partButton.AddComponent<cange_button>();
		Ui(partButton, "name").AddComponent<Text>();
		Ui(partButton, "ico").AddComponent<Image>();
		GameObject loadButton = Ui(assets, "load_button");
		loadButton.AddComponent<load_button>();
		Ui(loadButton, "name").AddComponent<Text>();

		// The GUI tag is how Game.Find and Show reach this tree, and Find only searches its active
		// branches.
		GameObject gui = new GameObject("GUI", typeof(RectTransform)) { tag = "GUI" };
		Label(gui, "constructor/title", 0);
		GameObject panel = Ui(gui, "constructor/objs_buttons");
		Animation pa = panel.AddComponent<Animation>();
		// The same clip is both the default that Play starts and the one stored as switch; it
		// sends SetCategory at 0.25 s and then ends.
		pa.AddClip(pa.clip = Clip("SetCategory", 0.25f), "switch");
		panel.AddComponent<categories_translator>();
		string[] categories = { "categories", "blocks", "mechs", "balls", "extras" };
		// For each category its buttons holder is made first, then the panel itself is left active
		// only for categories (i = 0). Buttons for i 1 to 4 sit under categories/buttons with
		// category_index i, so the blocks button gets 1, and the extras one is inactive because i
		// < 4 fails.
		for (int i = 0; i < categories.Length; i++) {
			Ui(panel, categories[i] + "/buttons");
			Ui(panel, categories[i], i == 0);
			if (i > 0) Ui(panel, "categories/buttons/" + categories[i], i < 4).AddComponent<category_button>().category_index = i;
		}
		// The close button starts inactive, and its category_button keeps whatever category_index
		// the script starts with.
		Ui(panel, "close", false).AddComponent<category_button>();
		foreach (string n in new[] { "move_button", "rotate_button", "apply", "remove" })
			((RectTransform)Ui(gui, "edit_gui/" + n).transform).sizeDelta = new Vector2(80, 80);
		Ui(gui, "delete_gui/delete_mode");
		Label(gui, "save_dialog/save_input/Panel/title", 1);
		Ui(gui, "save_dialog/save_input/Panel/input").AddComponent<InputField>();
		Ui(gui, "save_dialog/save_name_empty/Panel/name_f/name").AddComponent<Text>();
		Ui(gui, "load_dialog/load_list/load_scroll/buttons");
		Label(gui, "load_dialog/saves_empty/text", 2);
		Slider slider = Ui(gui, "game_gui/panel/time_scale").AddComponent<Slider>();
		slider.value = 1;
		// The value is set to 1 before this listener is attached, so building sends no TimeChange.
		// After that, any change, such as from Game's slide command, sends TimeChange to the GUI's
		// scripts, while setting the same value again sends nothing.
		slider.onValueChanged = v => gui.SendMessage("TimeChange");
		Label(gui, "quit/text", 3);
		Label(gui, "pay_thanks/text", 4);
		((RectTransform)Ui(gui, "config/shade").transform).anchoredPosition = new Vector2(0, -16);
		Ui(gui, "asist/main/Panel/Text").AddComponent<Text>();
		// Each path is made if missing and left inactive; Find skips inactive branches, so
		// commands reach these panels only while they are active.
		foreach (string n in new[] { "constructor/objs_buttons/scroll", "edit_gui", "delete_gui/del_all_q", "delete_gui", "select_for_edit",
			"save_dialog/save_input", "save_dialog/save_name_empty", "save_dialog/save_overwrite", "save_dialog", "load_dialog/load_list",
			"load_dialog/saves_empty", "load_dialog", "game_gui", "quit", "pay_thanks", "config/shade/music/lock",
			"asist/main/girl_left", "asist/main/girl_right", "asist/main/girl_finger_down", "asist/main" })
			Ui(gui, n, false);
		asist help = Ui(gui, "asist").AddComponent<asist>();
		help.en_texts = new[] { "Welcome! Build a way for the balls to roll.", "Pick a category of parts below.",
			"Pick a part, then click the field to place it.", "Turn the grid on to snap parts to whole units.",
			"Move, turn or flip the part, then apply it.", "Click a part to edit it.", "Click a part to remove it.",
			"Type a name for your layout.", "Pick a layout to load.", "Watch the balls roll! Press Stop to build on.",
			"Like the game?__Get the extras!" };
		help.rus_texts = new[] { "Добро пожаловать! Постройте путь для мячей.", "Выберите категорию деталей внизу.",
			"Выберите деталь и нажмите на поле, чтобы поставить её.", "Включите сетку, чтобы детали вставали ровно.",
			"Двигайте, вращайте или отражайте деталь, затем примените.", "Нажмите на деталь, чтобы изменить её.",
			"Нажмите на деталь, чтобы удалить её.", "Введите имя постройки.", "Выберите постройку для загрузки.",
			"Смотрите, как катятся мячи! Нажмите Стоп, чтобы строить дальше.", "Нравится игра?__Откройте дополнения!" };
		// The flags are true at odd indices for girl_orientation and for the first three for
		// need_next, eleven each to line up with the eleven texts: entry 1 gives true and true,
		// entry 5 true and false.
		help.girl_orientation = Enumerable.Range(0, 11).Select(i => i % 2 == 1).ToArray();
		help.need_next = Enumerable.Range(0, 11).Select(i => i < 3).ToArray();

		// The AudioSource goes on before music, and Show reads it on the GUI to print the playing
		// clip's name.
		gui.AddComponent<AudioSource>();
		music m = gui.AddComponent<music>();
		m.start_music = new AudioClip { name = "intro", length = 2 };
		m.loop_music = new AudioClip { name = "loop", length = 30 };
		constructor k = gui.AddComponent<constructor>();
		// Entry i of all_objs carries name_index i in its obj_info.
		k.all_objs = new[] { block, conv, fan, tel, b, can };
		k.change_button_prefab = partButton;
		k.load_button = loadButton;
		// Show prints an Image coloured anything but white as highlighted, so this colour has to
		// differ from white to show as selected.
		k.selected_color = new Color(1, 0.8f, 0);
	}

	/// <summary>
	/// The position is set in world terms after parenting, as the parent's position plus (x, y);
	/// every prefab sits at the origin, so in1 is at (-3, 0).
	/// </summary>
	static GameObject Child(GameObject parent, string name, float x, float y) {
		GameObject g = new GameObject(name);
		g.transform.SetParent(parent.transform);
		g.transform.position = parent.transform.position + new Vector3(x, y, 0);
		return g;
	}
	/// <summary>
	/// Every part gets obj_info with its category and name index, a blank icon sprite, and the
	/// SpriteRenderer whose colour Show prints.
	/// </summary>
	static GameObject Part(GameObject assets, string name, int category, int nameIndex) {
		GameObject g = Child(assets, name, 0, 0);
		obj_info info = g.AddComponent<obj_info>();
		info.category = category;
		info.name_index = nameIndex;
		info.ico = new Sprite();
		g.AddComponent<SpriteRenderer>();
		return g;
	}
	static GameObject Box(GameObject g, float width, float height, bool trigger = false) {
		BoxCollider2D box = g.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
		return g;
	}
	/// <summary>
	/// The clip's length is its latest event time, so with one event the animation stops as soon as
	/// that event has been sent.
	/// </summary>
	static AnimationClip Clip(string function, float time) {
		AnimationClip clip = new AnimationClip();
		clip.AddEvent(new AnimationEvent { functionName = function, time = time });
		return clip;
	}
	// The UI object at that path under root, made where missing.
	static GameObject Ui(GameObject root, string path, bool active = true) {
		// The path is walked one name at a time, and each missing step is made with a
		// RectTransform. Only the last object gets the active flag, and steps made on the way stay
		// active; for example Ui(panel, "categories/buttons/blocks") makes categories and buttons
		// first if they are missing.
		Transform t = root.transform;
		foreach (string n in path.Split('/')) {
			Transform c = t.Find(n);
			if (c == null) {
				c = new GameObject(n, typeof(RectTransform)).transform;
				c.SetParent(t);
			}
			t = c;
		}
		t.gameObject.SetActive(active);
		return t.gameObject;
	}
	/// <summary>
	/// The id indexes the localizator's five text entries, and Show prints the Text added here.
	/// </summary>
	static void Label(GameObject root, string path, int id) {
		GameObject g = Ui(root, path);
		g.AddComponent<Text>();
		g.AddComponent<get_my_text>().my_id = id;
	}
}
