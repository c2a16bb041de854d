/*
 * Holds the body static until StartGame records its spawn point and makes it dynamic; StopGame
 * halts it and returns it there.
 */
using UnityEngine;
using UnityEngine.UI;
public class ball : MonoBehaviour {
	Vector3 start_pos;
	Rigidbody2D body;

	void Awake() {
		body=GetComponent<Rigidbody2D>();
	}
	void StartGame() {
		body.bodyType=RigidbodyType2D.Dynamic;
		start_pos=transform.position;
	}
	void StopGame() {
		body.velocity=Vector2.zero;
		body.bodyType=RigidbodyType2D.Static;
		transform.position=start_pos;
		transform.rotation=Quaternion.identity;
	}
}
