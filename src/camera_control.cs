/*
 * Pans and zooms an orthographic camera from touch or right-mouse input. MoveCam stores negated
 * pointer positions in pos and prev_pos, turns their per-frame difference into world units, and
 * adds it to new_pos, which is clamped to min_cam_pos..max_cam_pos before being applied. Zoom
 * scales cam_zoom by pinch ratio or scroll, clamps it and writes orthographicSize. Zoom is skipped
 * while the pointer is over UI.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class camera_control : MonoBehaviour {
	Camera cam;
	float first_dist;
	float cam_zoom=7f;
	public float zoom_speed=1f;
	public float cam_min_zoom=2f;
	public float cam_max_zoom=12f;
	public Vector2 max_cam_pos;
	public Vector2 min_cam_pos;
	public float move_speed=1f;

	/// <summary>
	/// new_pos accumulates the target position separately from the transform, so clamping always
	/// starts from the last clamped value.
	/// </summary>
	Vector3 new_pos;
	Vector3 pos;
	Vector3 prev_pos;
	Vector3 delta_pos;
	Vector3 touch_offset;
	float old_touch_dist;
	float touch_distanse;
	bool can_touch_move=true;

	void Awake () {
		cam=GetComponent<Camera>();
		pos=transform.position;
		prev_pos=pos;
		new_pos = transform.position;
	}

	void Update () {
		MoveCam();
		if (!EventSystem.current.IsPointerOverGameObject())
			Zoom();
	}

	void MoveCam() {
		// mobile move
		if (!Application.isEditor && Input.touchCount == 1) {
			// A touch that begins over UI disables panning until that touch ends or is cancelled.
			if (EventSystem.current.IsPointerOverGameObject(Input.GetTouch (0).fingerId))
				can_touch_move=false;
			if (can_touch_move) {
				if (Input.GetTouch (0).phase == TouchPhase.Began) {
					// Positions are negated so that delta = previous minus current, moving the
					// camera opposite the finger and keeping the scene under it.
					prev_pos = -Input.GetTouch (0).position;
					pos =  -Input.GetTouch (0).position;
				}	
				if (Input.GetTouch (0).phase == TouchPhase.Moved) {
					pos = -Input.GetTouch (0).position;
				}
			}
			if (Input.GetTouch (0).phase == TouchPhase.Ended || Input.GetTouch (0).phase == TouchPhase.Canceled) {
				can_touch_move=true;
			}
		}
		// windows / editor move
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.isEditor) {
			if (Input.GetMouseButtonDown (1)) {
				prev_pos = -Input.mousePosition;
			}
			if (Input.GetMouseButton (1)) {
				pos =  -Input.mousePosition;
			}
		}
		// With no new input pos equals prev_pos, so delta is zero and the camera stays put.
		delta_pos = pos - prev_pos;
		prev_pos = pos;
		new_pos += transform.TransformDirection (new Vector3 (delta_pos.x, delta_pos.y, 0)* cam.orthographicSize / cam.pixelHeight * 2f);

		if (new_pos.x > max_cam_pos.x)
			new_pos.x = max_cam_pos.x;

		if (new_pos.y > max_cam_pos.y)
			new_pos.y = max_cam_pos.y;

		if (new_pos.x < min_cam_pos.x)
			new_pos.x = min_cam_pos.x;

		if (new_pos.y < min_cam_pos.y)
			new_pos.y = min_cam_pos.y;

		transform.position = new_pos;
	}


	void Zoom() {
		// mobile zoom
		if (!Application.isEditor && Input.touchCount == 2) {
			if (Input.GetTouch(1).phase==TouchPhase.Began) {
				touch_distanse=(Input.GetTouch(0).position-Input.GetTouch(1).position).magnitude;
				old_touch_dist=touch_distanse;
			}
			touch_distanse=(Input.GetTouch(0).position-Input.GetTouch(1).position).magnitude;
			// The ratio shrinks the view as fingers spread: from 200 px to 400 px apart, zoom 7
			// becomes 3.5.
			cam_zoom*=old_touch_dist/touch_distanse;
			old_touch_dist=touch_distanse;
		}
		// windows / editor zoom
		if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
			cam_zoom-=Input.mouseScrollDelta.y;			
		if (cam_zoom > cam_max_zoom)
			cam_zoom=cam_max_zoom;
		if (cam_zoom < cam_min_zoom)
			cam_zoom=cam_min_zoom;
		cam.orthographicSize=cam_zoom;
	}
}
