/*
 * Pans an orthographic camera while the right mouse button is held: each frame the cursor's pixel
 * movement is converted to world units and applied against the drag direction.
 */
using UnityEngine;
public class TouchCamera : MonoBehaviour {
	Camera camera;
	Vector2?[] oldTouchPositions = {
		null,
		null
	};
	Vector2 oldTouchVector;
	float oldTouchDistance;

	void Awake(){
		camera=GetComponent <Camera>();
	}

	void Update() {
		if (Input.GetMouseButtonUp (1)) {
			oldTouchPositions[0] = null;
			oldTouchPositions[1] = null;
		}
		if (Input.GetMouseButton (1)) {
			if (oldTouchPositions[0] == null || oldTouchPositions[1] != null) {
				oldTouchPositions[0] = Input.mousePosition;
				oldTouchPositions[1] = null;
			} else {
				Vector2 newTouchPosition = Input.mousePosition;
				Vector2? vector_touch=(oldTouchPositions[0] - newTouchPosition);
				// Size/pixelHeight*2 is world units per pixel: size 5 at 1000 px gives 0.01, so a
				// 100 px rightward drag moves the camera 1 unit left.
				transform.position += transform.TransformDirection((Vector2)(vector_touch*camera.orthographicSize/camera.pixelHeight*2f));
				oldTouchPositions [0] = newTouchPosition;
			}
		}
	}
}
