/*
 * Runs a 2D construction editor in which the string `state` ("constructor", "edit", "delete_mode",
 * "select_for_edit", "save_input", "load" or "game") decides what Update does with mouse clicks
 * and touches, and the UI button handlers switch it. Awake resolves the child UI by path, builds
 * one palette button per prefab in all_objs and reloads the temp save when it exists. Every placed
 * object is parented under the object tagged "root", and save and load write each object's name,
 * position, z angle and x scale as JSON in .con files under Application.persistentDataPath. Play
 * saves to the temp folder before messaging the placed objects, Stop messages them back, and the
 * helper object "asist" gets a numbered GetHelp message on most actions.
 */
using UnityEngine;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Awake finds its children by fixed names (constructor, edit_gui, delete_gui, save_dialog,
/// load_dialog, game_gui, quit, config and others). If any of them is missing, `.gameObject` on the
/// null result of Find throws.
/// </summary>
public class constructor : MonoBehaviour {
	/// <summary>
	/// Each prefab must carry obj_info, because CreateButons reads category, name_index and ico
	/// from it. The prefab name is the key everywhere: palette buttons take that name, ChangeObj
	/// matches button names against it, and LoadConstruction matches saved names against it.
	/// </summary>
	public GameObject[] all_objs;
	[HideInInspector]
	public string state = "start";
	/// <summary>
	/// The prefab that CreateObject clones. ChangeObj sets it, and CreateButons preselects the
	/// first palette entry.
	/// </summary>
	GameObject obj_for_creation;
	/// <summary>
	/// The parent of every placed object. ClearLevel, SaveConstruction, Play and Stop act on its
	/// children.
	/// </summary>
	GameObject root_obj;
	public GameObject change_button_prefab;
	GameObject constructor_root;
	GameObject edit_gui;
	RectTransform edit_move_button;
	RectTransform edit_rotate_button;
	RectTransform edit_apply_button;
	RectTransform edit_remove_button;
	GameObject change_buttons_root;
	GameObject temp_select_button;
	/// <summary>
	/// The default Image colour of the button prefab, read in CreateButons. ChangeObj puts it back
	/// on the button that loses the selection.
	/// </summary>
	Color button_color;
	public Color selected_color;
	GameObject delete_gui;
	GameObject delete_mode;
	GameObject delete_all_q;
	public GameObject select_for_edit;
	public GameObject object_for_edit;
	/// <summary>
	/// Screen-space vectors from the edited object's screen position to the pointer: one taken when
	/// rotation starts, the other taken every frame.
	/// </summary>
	Vector2 rot_start_vec;
	Vector2 rot_loop_vec;
	float saved_angle;
	bool rotate_obj = false;
	bool move_object = false;
	Vector3 saved_pos;
	Vector3 cursor_pos_in_world;
	/// <summary>
	/// World offset from the pointer to the object at grab time, kept so the object keeps its
	/// relative place under the pointer instead of jumping to it.
	/// </summary>
	Vector3 moved_offset;
	Vector2 edit_obj_bounds;
	GameObject save_dialog_root;
	GameObject save_input;
	InputField save_input_field;
	string save_name;
	GameObject save_name_empty;
	Text save_name_empty_text;
	GameObject overwrite_window;
	/// <summary>
	/// Both folder names are relative to Application.persistentDataPath, and every path is built by
	/// joining them with "/".
	/// </summary>
	public string save_folder_name = "saves";
	public string save_temp_folder = "temp";
	public GameObject load_button;
	GameObject load_dialog_root;
	GameObject load_list;
	GameObject load_buttons;
	GameObject saves_empty;
	GameObject game_gui_root;
	Slider time_slider;
	/// <summary>
	/// Tap tracking on Android, shared by the create, delete and select branches of Update. It is
	/// set on Began and cleared when the touch moves or lies over UI, so only a touch that stays in
	/// place counts as a tap.
	/// </summary>
	bool can_build;
	/// <summary>
	/// The order of steps matters: categories_roots and loc must be set before CreateButons, asist
	/// before CheckSesion, and root_obj before CheckTempAwalable, which loads objects into it.
	/// CreateButons also leaves state at "constructor".
	/// </summary>
	void Awake () {
		constructor_root = transform.Find ("constructor").gameObject;
		edit_gui = transform.Find ("edit_gui").gameObject;
		edit_move_button = edit_gui.transform.Find ("move_button").GetComponent<RectTransform> ();
		edit_rotate_button = edit_gui.transform.Find ("rotate_button").GetComponent<RectTransform> ();
		edit_apply_button = edit_gui.transform.Find ("apply").GetComponent<RectTransform> ();
		edit_remove_button = edit_gui.transform.Find ("remove").GetComponent<RectTransform> ();
		change_buttons_root = constructor_root.transform.Find ("objs_buttons").gameObject;
		buttons_animation = change_buttons_root.GetComponent<Animation> ();
		// The index into this array is the obj_info.category value used in CreateButons. Index 0
		// holds the category chooser itself.
		categories_roots [0] = change_buttons_root.transform.Find ("categories/buttons").gameObject;
		categories_roots [1] = change_buttons_root.transform.Find ("blocks/buttons").gameObject;
		categories_roots [2] = change_buttons_root.transform.Find ("mechs/buttons").gameObject;
		categories_roots [3] = change_buttons_root.transform.Find ("balls/buttons").gameObject;
		categories_roots [4] = change_buttons_root.transform.Find ("extras/buttons").gameObject;
		close_category_button = change_buttons_root.transform.Find ("close").gameObject;
		scroll = change_buttons_root.transform.Find ("scroll").gameObject;
		delete_gui = transform.Find ("delete_gui").gameObject;
		delete_mode = delete_gui.transform.Find ("delete_mode").gameObject;
		delete_all_q = delete_gui.transform.Find ("del_all_q").gameObject;
		select_for_edit = transform.Find ("select_for_edit").gameObject;
		save_dialog_root = transform.Find ("save_dialog").gameObject;
		save_input = save_dialog_root.transform.Find ("save_input").gameObject;
		save_input_field = save_input.transform.Find ("Panel/input").GetComponent<InputField> ();
		save_name_empty = save_dialog_root.transform.Find ("save_name_empty").gameObject;
		save_name_empty_text = save_name_empty.transform.Find ("Panel/name_f/name").GetComponent<Text> ();
		overwrite_window = save_dialog_root.transform.Find ("save_overwrite").gameObject;
		load_dialog_root = transform.Find ("load_dialog").gameObject;
		load_list = load_dialog_root.transform.Find ("load_list").gameObject;
		load_buttons = load_list.transform.Find ("load_scroll/buttons").gameObject;
		saves_empty = load_dialog_root.transform.Find ("saves_empty").gameObject;
		game_gui_root = transform.Find ("game_gui").gameObject;
		time_slider = game_gui_root.transform.Find ("panel/time_scale").GetComponent<Slider> ();
		quit_q = transform.Find ("quit").gameObject;
		extras_button = change_buttons_root.transform.Find ("categories/buttons/extras").gameObject;
		pay_thanks = transform.Find ("pay_thanks").gameObject;
		// The localizator is optional. Without it, palette buttons show the prefab name.
		GameObject loc_g = GameObject.FindGameObjectWithTag ("localization");
		if (loc_g != null) {
			this.loc = loc_g.GetComponent<localizator> ();
		}
		asist = transform.Find("asist").gameObject;

		grid_obj = GameObject.FindGameObjectWithTag ("grid");
		// The grid starts hidden, which matches enable_grid starting false.
		grid_obj.SetActive (false);

		asist.SendMessage ("GetHelp", 0, SendMessageOptions.DontRequireReceiver);
		CheckSesion ();
		billing = GameObject.FindGameObjectWithTag ("billing");
		ads = GameObject.FindGameObjectWithTag ("ads");	
		config_obj = transform.Find ("config").gameObject;
		shade_transform = config_obj.transform.Find ("shade").GetComponent<RectTransform>();
		mus = GetComponent<music> ();
		music_button_lock = shade_transform.Find ("music/lock").gameObject;
		root_obj = GameObject.FindGameObjectWithTag("root");
		SetMusicInd ();
		CheckExtras ();
		CreateButons ();
		CheckTempAwalable ();
	}
	/// <summary>
	/// Counts launches in PlayerPrefs. A missing key reads as 0, so the first run stores 1, and
	/// from the fifth run on SayPay is sent on every launch.
	/// </summary>
	private void CheckSesion(){
		PlayerPrefs.SetInt ("Sesion", PlayerPrefs.GetInt("Sesion") + 1);
		if (PlayerPrefs.GetInt ("Sesion") >= 5) {
			asist.SendMessage ("SayPay", SendMessageOptions.DontRequireReceiver);
		}
	}
	/// <summary>
	/// Restores the layout that Play last wrote to the temp folder, so the construction comes back
	/// after a restart.
	/// </summary>
	private void CheckTempAwalable(){
		if (File.Exists (Application.persistentDataPath + "/" + save_temp_folder + "/temp.con")) {
			LoadConstruction ("temp", save_temp_folder);
		}
	}
	/// <summary>
	/// Forwards the SKU string as a TrueBay message to the object tagged "billing". With
	/// DontRequireReceiver, nothing happens when no component handles the message.
	/// </summary>
	public void Bay(string sku){
		billing.SendMessage ("TrueBay", sku, SendMessageOptions.DontRequireReceiver);
	}
    /// <summary>
    /// A missing "Music" key also reads as 0, so the lock icon shows unless a non-zero value has
    /// been stored.
    /// </summary>
    private void SetMusicInd(){
		if (PlayerPrefs.GetInt ("Music") == 0){
			music_button_lock.SetActive (true);
		}
	}
	/// <summary>
	/// Toggles playback based on mus.is_play. The lock icon is visible exactly while music is
	/// stopped.
	/// </summary>
	public void SwichMusic(){
		if (mus.is_play) {
			mus.StopMusic ();
			music_button_lock.SetActive (true);
		} else {
			mus.PlayMusic ();
			music_button_lock.SetActive (false);
		}
	}
	/// <summary>
	/// Slides the config shade between anchored y 16 and y -16, and shade_open records which
	/// position it is in.
	/// </summary>
	public void OpenShade(){
		if (!shade_open) {
			shade_open = true;
			shade_transform.anchoredPosition = new Vector2 (0.0f, 16.0f);
		} else {
			shade_open = false;
			shade_transform.anchoredPosition = new Vector2 (0.0f, -16.0f);
		}
	}
	GameObject asist;
	GameObject[] categories_roots = new GameObject[5];
	public float max_build_delta = 0.2f;
	GameObject grid_obj;
	bool enable_grid;
	Vector3 moved_value;
	float moved_angle;
	float angle_snaping = 5.0f;
	GameObject config_obj;
	RectTransform shade_transform;
	bool shade_open;
	GameObject billing;
	GameObject ads;
	music mus;
	GameObject music_button_lock;
	public void QuitYes(){
		Application.Quit ();
	}
	public void QuitNo(){
		quit_q.SetActive (false);
	}
	/// <summary>
	/// Only the presence of the "Ex" key matters here, not its value.
	/// </summary>
	void CheckExtras(){
		if (PlayerPrefs.HasKey ("Ex")) {
			extras_button.SetActive (true);
		}
	}
    /// <summary>
    /// Shows the extras category and stores "Ex", so CheckExtras shows it again on later launches.
    /// </summary>
    void UnlockExrtas(){
		extras_button.SetActive (true);

		PlayerPrefs.SetInt ("Ex", 1);
		pay_thanks.SetActive (true);
	}
	void Update () {
		// Escape toggles the quit question in every state, including during play.
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (quit_q.activeInHierarchy) {
				quit_q.SetActive (false);
			} else {
				quit_q.SetActive (true);
			}

		}
		if (state == "constructor") {
			// In the editor or the Windows player, a single left click that is not over UI places
			// the selected prefab.
			if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer) {
				if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject () && Input.GetMouseButtonDown (0)) {
					CreateObject (Camera.main.ScreenToWorldPoint (Input.mousePosition));
				}
			}
			// On Android an object is placed on a Stationary or Ended touch phase, but only if the
			// touch began without moving or passing over UI. CreateObject switches state to "edit"
			// at once, so the edit branch below also runs in this same frame and no second object
			// is placed.
			if (Application.platform == RuntimePlatform.Android && Input.touchCount > 0) {
				if (Input.GetTouch (0).phase == TouchPhase.Began) {
					can_build = true;
				}
				if (Input.GetTouch (0).phase == TouchPhase.Moved) {
					can_build = false;
				}
				if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject (Input.GetTouch (0).fingerId)) {
					can_build = false;
				}
				if (can_build) {
					if (Input.GetTouch (0).phase == TouchPhase.Stationary || Input.GetTouch (0).phase == TouchPhase.Ended) {
						CreateObject (Camera.main.ScreenToWorldPoint (Input.mousePosition));
					}
				}
			}

		}
		// Every frame, the rotate and move buttons follow the edited object. The rotate_obj and
		// move_object flags are set by EditDoRotate and EditDoMove and cleared by their End
		// counterparts.
		if (state == "edit") {
			MoveEditButtons (object_for_edit);
			if (rotate_obj) {
				if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer) {
					rot_loop_vec = (Input.mousePosition - Camera.main.WorldToScreenPoint (object_for_edit.transform.position));
				}
				if (Application.platform == RuntimePlatform.Android && Input.touchCount == 1) {
					rot_loop_vec = (new Vector3 (Input.GetTouch (0).position.x, Input.GetTouch (0).position.y, 0.0f) - Camera.main.WorldToScreenPoint (object_for_edit.transform.position));
				}
				// Grid snapping rounds to multiples of angle_snaping. For example, saved 30 plus a
				// drag of 47 gives 77, and 77/5 = 15.4 rounds to 15, so the result is 75 degrees.
				if (enable_grid) {
					moved_angle = saved_angle + FindAngle ();
					moved_angle /= angle_snaping;
					moved_angle = Mathf.Round (moved_angle);
					moved_angle *= angle_snaping;
				} else {
					moved_angle = saved_angle + FindAngle ();
				}
				// Only z is written, so any x or y rotation on the object is reset to 0.
				object_for_edit.transform.eulerAngles = new Vector3 (0.0f, 0.0f, moved_angle);

			}
			if (move_object) {
				if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer) {
					cursor_pos_in_world = Camera.main.ScreenToWorldPoint (Input.mousePosition);
				}
				if (Application.platform == RuntimePlatform.Android && Input.touchCount == 1) {
					cursor_pos_in_world = Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position);
				}
				moved_value = cursor_pos_in_world + moved_offset;
				// With the grid on, position snaps to whole world units, so (2.6, -1.4) becomes
				// (3, -1).
				if (enable_grid) {
					moved_value.x = Mathf.Round (moved_value.x);
					moved_value.y = Mathf.Round (moved_value.y);
				}
                object_for_edit.transform.position = moved_value;
			}
		}
		// OverlapPoint finds a collider under the pointer, and the object removed is its nearest
		// ancestor carrying obj_info, so a multi-part object is deleted as a whole.
		if (state == "delete_mode") {
			if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer) {
				if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject () && Input.GetMouseButtonDown (0)) {
					Collider2D col = Physics2D.OverlapPoint (Camera.main.ScreenToWorldPoint (Input.mousePosition));
					if (col != null) {
						GameObject o = col.GetComponentInParent<obj_info> ().gameObject;
						if (o != null) {
							DeleteObject (o);
						}
					}
				}
			}
			if (Application.platform == RuntimePlatform.Android && Input.touchCount > 0) {
				if (Input.GetTouch (0).phase == TouchPhase.Began) {
					can_build = true;
				}
				if (Input.GetTouch (0).phase == TouchPhase.Moved) {
					can_build = false;
				}
				if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject (Input.GetTouch (0).fingerId)) {
					can_build = false;
				}
				if (can_build) {
					if (Input.GetTouch (0).phase == TouchPhase.Stationary || Input.GetTouch (0).phase == TouchPhase.Ended) {
						// Clearing the flag makes one tap delete one object. Without it, every
						// following Stationary frame of the same touch would delete again, because
						// state stays "delete_mode".
						can_build = false;
						Collider2D col = Physics2D.OverlapPoint (Camera.main.ScreenToWorldPoint (Input.mousePosition));
						if (col != null) {
							GameObject o = col.GetComponentInParent<obj_info> ().gameObject;
							if (o != null) {
								DeleteObject (o);
							}
						}
					}
				}

			}
		}
		// Picking works as in delete mode, but the hit object enters edit mode, and
		// SetObjectForEdit changes state so later frames stop picking.
		if (state == "select_for_edit") {
			if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer) {
				if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject () && Input.GetMouseButtonDown (0)) {
					Collider2D col = Physics2D.OverlapPoint (Camera.main.ScreenToWorldPoint (Input.mousePosition));
					if (col != null) {
						GameObject o = col.GetComponentInParent<obj_info> ().gameObject;
						if (o != null) {
							SetObjectForEdit (o);
						}
					}
				}
			}
			if (Application.platform == RuntimePlatform.Android && Input.touchCount > 0) {
				if (Input.GetTouch (0).phase == TouchPhase.Began) {
					can_build = true;
				}
				if (Input.GetTouch (0).phase == TouchPhase.Moved) {
					can_build = false;
				}
				if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject (Input.GetTouch (0).fingerId)) {
					can_build = false;
				}
				if (can_build) {
					if (Input.GetTouch (0).phase == TouchPhase.Stationary || Input.GetTouch (0).phase == TouchPhase.Ended) {
						Collider2D col = Physics2D.OverlapPoint (Camera.main.ScreenToWorldPoint (Input.mousePosition));
						if (col != null) {
							GameObject o = col.GetComponentInParent<obj_info> ().gameObject;
							if (o != null) {
								SetObjectForEdit (o);
							}
						}
					}

				}
			}

		}
	}
	/// <summary>
	/// The flag drives snapping in CreateObject and in edit-mode moves and rotations, and the grid
	/// object only shows it visually.
	/// </summary>
	public void EnableGrid(){
		if (enable_grid) {
			enable_grid = false;
			grid_obj.SetActive (false);
		} else {
			grid_obj.SetActive (true);
			enable_grid = true;
		}
	}
	/// <summary>
	/// The layout is saved to temp before the game starts, and that file is what CheckTempAwalable
	/// restores at the next launch. StartGame goes only to direct children of root, while
	/// GameStart(true) is broadcast through the whole hierarchy. The grid is hidden but enable_grid
	/// is kept, so Stop can show it again.
	/// </summary>
	public void Play(){
		SaveConstruction ("temp", save_temp_folder);
		for (int i = 0; i < root_obj.transform.childCount; i++) {
			root_obj.transform.GetChild (i).SendMessage ("StartGame", SendMessageOptions.DontRequireReceiver);
		}
		root_obj.BroadcastMessage ("GameStart", true, SendMessageOptions.DontRequireReceiver);
		if (enable_grid) {
			grid_obj.SetActive (false);
		}
		asist.SendMessage ("GetHelp", 9, SendMessageOptions.DontRequireReceiver);
		constructor_root.SetActive (false);
		game_gui_root.SetActive (true);
		state = "game";
	}
	/// <summary>
	/// Resetting the slider to 1 and applying it through TimeChange returns the editor to normal
	/// speed whatever speed the game used.
	/// </summary>
	public void Stop(){
		time_slider.value = 1.0f;
		TimeChange ();
		for (int i = 0; i < root_obj.transform.childCount; i++) {
			root_obj.transform.GetChild (i).SendMessage ("StopGame", SendMessageOptions.DontRequireReceiver);
		}
		root_obj.BroadcastMessage ("GameStart", false, SendMessageOptions.DontRequireReceiver);
		if (enable_grid) {
			grid_obj.SetActive (true);
		}
		if (ads != null) {
			ads.SendMessage ("ShowADS", SendMessageOptions.DontRequireReceiver);
		}
		constructor_root.SetActive (true);
		game_gui_root.SetActive (false);
		state = "constructor";
	}
	/// <summary>
	/// The slider value becomes Time.timeScale directly, so a value of 0 freezes time-based
	/// updates.
	/// </summary>
	public void TimeChange(){
		Time.timeScale = time_slider.value;
	}

	int cur_category = 0;
	Animation buttons_animation;
	GameObject close_category_button;
	GameObject scroll;
	GameObject extras_button;
	GameObject pay_thanks;
	GameObject quit_q;
	/// <summary>
	/// Only stores the index and plays the button animation. InitCategory reads cur_category to
	/// decide which panel to show.
	/// </summary>
	public void ChangeCategory(int c){
		cur_category = c;
		buttons_animation.Play ();
	}
	localizator loc;
	/// <summary>
	/// Category 0 is the chooser, shown without the close button or scroll. For any other category,
	/// the parent of that category's buttons root is activated and every other root's parent is
	/// hidden.
	/// </summary>
	public void InitCategory(){
				
		if (cur_category == 0) {
			close_category_button.SetActive (false);
			scroll.SetActive (false);
		} else {
			
			close_category_button.SetActive (true);
			scroll.SetActive (true);
		}
		for (int a = 0; a < categories_roots.Length; a++) {
			if (a == cur_category) {
				categories_roots [a].transform.parent.gameObject.SetActive (true);
			} else {
				categories_roots [a].transform.parent.gameObject.SetActive (false);
			}
		}
	}
	/// <summary>
	/// Restores the previous button's colour and highlights the new one, then scans prefabs for one
	/// with the same name. If several match, the last one wins. If none matches, obj_for_creation
	/// stays unchanged.
	/// </summary>
	public void ChangeObj(GameObject g){
		if (temp_select_button != null) {
			temp_select_button.GetComponent<Image> ().color = button_color;
		}
		temp_select_button = g;
		g.GetComponent<Image> ().color = selected_color;
		for (int i = 0; i < all_objs.Length; i++) {
			if (all_objs [i].name == g.name) {
				obj_for_creation = all_objs [i];
			}
		}
	}
	/// <summary>
	/// z is zeroed because the converted screen point carries the camera's depth. The clone is
	/// renamed because Instantiate appends "(Clone)", and saved names must match prefab names for
	/// LoadConstruction. The new object goes straight into edit mode.
	/// </summary>
	void CreateObject(Vector3 pos){
		asist.SendMessage ("GetHelp", 4, SendMessageOptions.DontRequireReceiver);
		pos.z = 0.0f;
		if (enable_grid) {
			pos.x = Mathf.Round (pos.x);
			pos.y = Mathf.Round (pos.y);
		}
		GameObject obj = Instantiate (obj_for_creation, pos, Quaternion.identity);
		obj.name = obj_for_creation.name;
		obj.transform.parent = root_obj.transform;
		SetObjectForEdit (obj);
	}
	public void DeleteModeButton(){
		asist.SendMessage ("GetHelp", 6, SendMessageOptions.DontRequireReceiver);
		constructor_root.SetActive (false);
		delete_gui.SetActive (true);
		state = "delete_mode";
	}
	/// <summary>
	/// Destroy is deferred to the end of the frame.
	/// </summary>
	void DeleteObject(GameObject o){
		Destroy (o);
	}
	public void DeleteModeCansel(){
		constructor_root.SetActive (true);
		delete_gui.SetActive (false);
        state = "constructor";
	}
	/// <summary>
	/// Hides the delete-mode panel while the confirm-all question is open. DeleteAllNo restores the
	/// panel, and DeleteAllYes clears the level and returns to the constructor.
	/// </summary>
	public void DeleteAllQ(){
		delete_all_q.SetActive (true);
		delete_mode.SetActive (false);
	}
	public void DeleteAllYes(){
        ClearLevel ();
		delete_gui.SetActive (false);
		delete_all_q.SetActive (false);
		delete_mode.SetActive (true);
		constructor_root.SetActive (true);
		state = "constructor";
	}
	public void DeleteAllNo(){
		delete_all_q.SetActive (false);
		delete_mode.SetActive (true);
	}

	public void SelectEditButton(){
		asist.SendMessage ("GetHelp", 5, SendMessageOptions.DontRequireReceiver);
		constructor_root.SetActive (false);
		select_for_edit.SetActive (true);
		state = "select_for_edit";
	}
	public void SelectCansel(){
		constructor_root.SetActive (true);
		select_for_edit.SetActive (false);
		state = "constructor";
	}
	/// <summary>
	/// Places the rotate button 3 world units along the object's local right and the move button 1
	/// unit along its local down, so both turn with the object. For example, at 90 degrees local
	/// right points up, so the rotate button sits above the object. Screen points are converted
	/// into edit_gui local space with a null camera, and each button is pushed out by half its
	/// width along the same direction.
	/// </summary>
	void MoveEditButtons(GameObject obj){
		Vector3 pos_r = obj.transform.position + obj.transform.right * 3.0f;
		Vector3 rot_screen_pos = Camera.main.WorldToScreenPoint (pos_r);
		Vector2 rot_pos = Vector2.zero;
		RectTransformUtility.ScreenPointToLocalPointInRectangle (edit_gui.GetComponent<RectTransform>(), new Vector2(rot_screen_pos.x, rot_screen_pos.y), null, out rot_pos);
		edit_rotate_button.anchoredPosition = rot_pos + new Vector2 (obj.transform.right.x, obj.transform.right.y) * edit_rotate_button.sizeDelta.x / 2;
		Vector3 pos_m = obj.transform.position + obj.transform.TransformDirection(Vector3.down) * 1.0f;
		Vector3 move_screen_pos = Camera.main.WorldToScreenPoint (pos_m);
		Vector2 move_pos = Vector2.zero;
		RectTransformUtility.ScreenPointToLocalPointInRectangle (edit_gui.GetComponent<RectTransform>(), new Vector2(move_screen_pos.x, move_screen_pos.y), null, out move_pos);
		edit_move_button.anchoredPosition = move_pos + new Vector2 (obj.transform.TransformDirection(Vector3.down).x, obj.transform.TransformDirection(Vector3.down).y) * edit_move_button.sizeDelta.x / 2;
	}
	/// <summary>
	/// Mirrors the object by the sign of x scale. Scale is set to exactly ±1, so any other scale
	/// values are replaced.
	/// </summary>
	public void EditFlipObject(){
		if (object_for_edit.transform.localScale.x > 0) {
			object_for_edit.transform.localScale = new Vector3 (-1.0f, 1.0f, 1.0f);
		} else {
			object_for_edit.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		}
	}
	/// <summary>
	/// Removes the object being edited and returns to constructor mode. can_build is cleared so the
	/// current touch does not place a new object.
	/// </summary>
	public void EditCteateDestroy(){
		state = "constructor";
		can_build = false;
		Destroy (object_for_edit);
		edit_gui.SetActive (false);
		constructor_root.SetActive (true);

	}
	/// <summary>
	/// Every SpriteRenderer under the object is tinted blue as a selection mark. SetObject later
	/// sets them all to white.
	/// </summary>
	void SetObjectForEdit(GameObject o){
		state = "edit";
		object_for_edit = o;
		SpriteRenderer[] rends = object_for_edit.GetComponentsInChildren<SpriteRenderer> ();
		foreach (SpriteRenderer rend in rends) {
			rend.color = Color.blue;
		}
		edit_gui.SetActive (true);
		select_for_edit.SetActive (false);
		constructor_root.SetActive (false);
	}
	/// <summary>
	/// Records the starting pointer vector and the object's current z angle, so the Update rotation
	/// works relative to the grab.
	/// </summary>
	public void EditDoRotate(){
		if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer) {
			rot_start_vec = (Input.mousePosition - Camera.main.WorldToScreenPoint (object_for_edit.transform.position));
		}
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			rot_start_vec = (new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0.0f) - Camera.main.WorldToScreenPoint (object_for_edit.transform.position));
		}
		saved_angle = object_for_edit.transform.eulerAngles.z;
		moved_angle = saved_angle;
		rotate_obj = true;
	}
	public void EditEndRotate(){
		rotate_obj = false;
	}
	/// <summary>
	/// Takes the signed angle from the start vector to the current one as atan2 of the z of their
	/// cross product over their dot product, then maps it to 0–360. Start (1,0) to current (0,1)
	/// gives 90, and to (0,-1) gives -90, which becomes 270. Normalising only one vector does not
	/// change the angle because atan2 depends on the ratio.
	/// </summary>
	float FindAngle(){
		float ang = Mathf.Atan2 (Vector3.Dot (Vector3.forward, Vector3.Cross(rot_start_vec , rot_loop_vec.normalized)), Vector3.Dot (rot_start_vec, rot_loop_vec.normalized)) * Mathf.Rad2Deg;
		if (ang < 0) {
			ang = 360 - Mathf.Abs (ang);
		}
		return ang;
	}

	/// <summary>
	/// Stores the object-minus-pointer offset so Update can add it back to each new pointer
	/// position.
	/// </summary>
	public void EditDoMove(){
		if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer) {
			moved_offset = object_for_edit.transform.position - Camera.main.ScreenToWorldPoint (Input.mousePosition);
		}
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			moved_offset = object_for_edit.transform.position - Camera.main.ScreenToWorldPoint (Input.GetTouch (0).position);
		}
		move_object = true;
	}
	/// <summary>
	/// Resets the offset and stops the move. The object stays where it was last placed.
	/// </summary>
	public void EditEndMove(){
		cursor_pos_in_world = Vector3.zero;
		moved_offset = Vector3.zero;
		move_object = false;

	}
	/// <summary>
	/// Commits the edit: colours go back to white, the selection is dropped and state returns to
	/// "constructor".
	/// </summary>
	public void SetObject(){
		SpriteRenderer[] rends = object_for_edit.GetComponentsInChildren<SpriteRenderer> ();
		foreach (SpriteRenderer rend in rends) {
			rend.color = Color.white;
		}
		object_for_edit = null;
		edit_gui.SetActive (false);
		constructor_root.SetActive (true);
		state = "constructor";
		can_build = false;
	}
	/// <summary>
	/// Builds one palette button per prefab under the buttons root of its obj_info.category.
	/// localScale is reset after SetParent, which keeps world transform by default. The label comes
	/// from loc.objs_lang at name_index when a localizator exists. The first prefab is preselected
	/// through ChangeObj.
	/// </summary>
	void CreateButons(){
		for (int i = 0; i < all_objs.Length; i++) {
			GameObject b = Instantiate (change_button_prefab);
			button_color = b.GetComponent<Image> ().color;
			obj_info info = all_objs [i].GetComponent<obj_info> ();
			b.name = info.gameObject.name;
			b.transform.SetParent (categories_roots [info.category].transform);
			b.transform.localScale = Vector3.one;
			if (loc != null) {
				b.transform.Find ("name").GetComponent<Text> ().text = loc.objs_lang [info.name_index];
			} else {
				b.transform.Find ("name").GetComponent<Text> ().text = b.name;
			}

			b.transform.Find ("ico").GetComponent<Image> ().sprite = info.ico;
			if (i == 0) {
				ChangeObj (b);
			}
		}
		state = "constructor";
	}
	/// <summary>
	/// Opens the name prompt. SaveInputEnded handles the entered text.
	/// </summary>
	public void SaveButton(){
		asist.SendMessage ("GetHelp", 7, SendMessageOptions.DontRequireReceiver);
		state = "save_input";
		constructor_root.SetActive (false);
		save_dialog_root.SetActive (true);
		save_input.SetActive (true);
	}
	/// <summary>
	/// An empty name produces a generated one and shows it for confirmation. Otherwise
	/// Path.GetFileName strips directory parts, so "a/b" becomes "b".
	/// </summary>
	public void SaveInputEnded(){
		save_input.SetActive (false);
		if (save_input_field.text == string.Empty) {
			save_name = GenName ();
			save_name_empty.SetActive (true);
			save_name_empty_text.text = save_name;
		} else {
			save_name = Path.GetFileName (save_input_field.text);
			SaveCheckNameAlready ();
		}
	}
	/// <summary>
	/// Goes back to the name prompt instead of using the generated name.
	/// </summary>
	public void SaveEnterNewName(){
		save_name_empty.SetActive (false);
		SaveButton ();
	}
	public void SaveRandomName(){
		save_name_empty.SetActive (false);
		SaveCheckNameAlready ();
	}
	/// <summary>
	/// Random.Range with integers excludes its maximum, so names run from "def0" to "def9998".
	/// </summary>
	string GenName(){
		return "def" + Random.Range (0, 9999);
	}
	/// <summary>
	/// When the file already exists, the overwrite dialog stays open until SaveOverwriteFile or
	/// SaveCansel runs. Otherwise the file is written and the dialog closes.
	/// </summary>
	void SaveCheckNameAlready(){
		if (File.Exists (Application.persistentDataPath + "/" + save_folder_name + "/" + save_name + ".con")) {
			overwrite_window.SetActive (true);
		} else {
			SaveConstruction (save_name, save_folder_name);
			save_dialog_root.SetActive (false);

			state = "constructor";
			constructor_root.SetActive (true);
		}
	}
	public void SaveCansel(){
		overwrite_window.SetActive (false);
		save_dialog_root.SetActive (false);
		state = "constructor";
		constructor_root.SetActive (true);
	}
	public void SaveOverwriteFile(){
		overwrite_window.SetActive (false);
		SaveConstruction (save_name, save_folder_name);
		save_dialog_root.SetActive (false);
		state = "constructor";
		constructor_root.SetActive (true);
	}
	public void LoadButton(){
		asist.SendMessage ("GetHelp", 8, SendMessageOptions.DontRequireReceiver);
		state = "load";
		constructor_root.SetActive (false);
		load_dialog_root.SetActive (true);
		LoadGetList ();
	}
	/// <summary>
	/// Makes sure the saves folder exists, then adds one button per .con file, named with the file
	/// name without extension, which is the form TryLoad and DeleteSave take. Whether the list or
	/// the empty notice shows depends on the count of all files in the folder.
	/// </summary>
	void LoadGetList(){
		if (!Directory.Exists (Application.persistentDataPath + "/" + save_folder_name)) {
			Directory.CreateDirectory (Application.persistentDataPath + "/" + save_folder_name);
		}
		DirectoryInfo dir = new DirectoryInfo (Application.persistentDataPath + "/" + save_folder_name + "/");
		FileInfo[] info = dir.GetFiles();
		foreach (FileInfo f in info) {
			if (f.Extension == ".con") {
				GameObject newFile = Instantiate (load_button);
				newFile.transform.parent = load_buttons.transform;
				newFile.transform.localScale = Vector3.one;
				newFile.name = Path.GetFileNameWithoutExtension (f.Name);
				newFile.transform.Find ("name").GetComponent<Text> ().text = Path.GetFileNameWithoutExtension (f.Name);
			}
		}
		if (info.Length > 0) {
			load_list.SetActive (true);
		} else {
			saves_empty.SetActive (true);
		}
	}

	/// <summary>
	/// Clearing the list first keeps the next LoadGetList from stacking duplicate buttons.
	/// </summary>
	void TryLoad(string n){
        LoadClearList ();
        LoadConstruction (n, save_folder_name);
        load_list.SetActive (false);
        load_dialog_root.SetActive (false);
        constructor_root.SetActive (true);
        state = "constructor";        
    }
	public void LoadCansel(){
        LoadClearList ();
		load_list.SetActive (false);
		load_dialog_root.SetActive (false);
        constructor_root.SetActive (true);
        state = "constructor";
    }
	public void LoadListEmptyOk(){
		saves_empty.SetActive (false);
		load_dialog_root.SetActive (false);
		constructor_root.SetActive (true);
		state = "constructor";
	}
	/// <summary>
	/// Runs from the last child down to index 0. Because Destroy is deferred, childCount does not
	/// change during the loop.
	/// </summary>
	void LoadClearList(){
		for (int i = load_buttons.transform.childCount - 1; i > -1 ; i--) {
			Destroy (load_buttons.transform.GetChild (i).gameObject);
		}
	}

	/// <summary>
	/// Builds parallel arrays in which index i describes one obj_info found anywhere under root,
	/// with its world x/y position, z angle and x scale. The JSON overwrites any existing file of
	/// that name.
	/// </summary>
	void SaveConstruction(string file_name, string folder){
		if (!Directory.Exists (Application.persistentDataPath + "/" + folder)) {
			Directory.CreateDirectory (Application.persistentDataPath + "/" + folder);
		}
		obj_info[] infos = root_obj.GetComponentsInChildren<obj_info> ();
		construction con = new construction ();
		con.names = new string[infos.Length];
		con.x_pos = new float[infos.Length];
		con.y_pos = new float[infos.Length];
		con.z_angle = new float[infos.Length];
		con.x_scale = new float[infos.Length];
		for (int i = 0; i < infos.Length; i++) {
			con.names [i] = infos [i].name;
			con.x_pos [i] = infos [i].transform.position.x;
			con.y_pos [i] = infos [i].transform.position.y;
			con.z_angle [i] = infos [i].transform.eulerAngles.z;
			con.x_scale [i] = infos [i].transform.localScale.x;
		}
		string json = JsonUtility.ToJson (con);
		File.WriteAllText (Application.persistentDataPath + "/" + folder + "/" + file_name + ".con", json);
	}
	/// <summary>
	/// The level is cleared before the file is parsed, so a file that fails to parse still leaves
	/// the scene empty. After a caught ArgumentException, con keeps null arrays and the method
	/// returns. Each saved name is matched against every prefab, and all arrays are indexed by the
	/// position in names.
	/// </summary>
	void LoadConstruction(string file_name, string folder){
		if (!Directory.Exists (Application.persistentDataPath + "/" + folder)) {
			Directory.CreateDirectory (Application.persistentDataPath + "/" + folder);
		}
        if (File.Exists (Application.persistentDataPath + "/" + folder + "/" + file_name + ".con")) {
			ClearLevel ();
			construction con = new construction ();
			try {
				con = JsonUtility.FromJson<construction> (File.ReadAllText (Application.persistentDataPath + "/" + folder + "/" + file_name + ".con"));
			} catch (System.ArgumentException) {
			}
			if (con == null || con.names == null) {
				return;
			}
			for (int i = 0; i < con.names.Length; i++) {
				for (int j = 0; j < all_objs.Length; j++) {
					if (con.names [i] == all_objs [j].name) {
						LoadObject (all_objs [j], new Vector3 (con.x_pos [i], con.y_pos [i], 0.0f), con.z_angle [i], con.x_scale [i]);
					}
				}
			}

		}
	}
	/// <summary>
	/// Takes the file name without extension, as stored on the load buttons. The load list is not
	/// rebuilt here.
	/// </summary>
	public void DeleteSave(string n){
		if (File.Exists (Application.persistentDataPath + "/" + save_folder_name + "/" + n + ".con")) {
			File.Delete (Application.persistentDataPath + "/" + save_folder_name + "/" + n + ".con");
		}
	}

	/// <summary>
	/// Restores x scale from the save, which carries the flip, and sets y and z scale to 1.
	/// </summary>
	void LoadObject(GameObject o, Vector3 p, float a, float f){
		GameObject obj = Instantiate (o, p, Quaternion.Euler (0.0f, 0.0f, a));
		obj.name = o.name;
		obj.transform.parent = root_obj.transform;
		obj.transform.localScale = new Vector3 (f, 1.0f, 1.0f);
	}
	/// <summary>
	/// Iterates in reverse. Destroy is deferred, so the old objects remain until the end of the
	/// frame.
	/// </summary>
	void ClearLevel(){
		for (int i = root_obj.transform.childCount - 1; i > -1 ; i--) {
			Destroy (root_obj.transform.GetChild (i).gameObject);
		}
	}
}
