/*
 * Carries a ball between two portal ends. On trigger entry the ball is frozen at the nearer end
 * and an animation plays. Teleportate then moves it to the other end, relaunches it, and reenables
 * both triggers two seconds later.
 */
using UnityEngine;
using System.Collections;

public class teleport : MonoBehaviour {

	Animation anim;
	Transform in1;
	Transform in2;
	Collider2D in1_col;
	Collider2D in2_col;
	Transform dostination;
	Rigidbody2D t_body;
	/// <summary>
	/// Blocks new entries from the moment a ball is caught until the delay after release ends.
	/// </summary>
	bool can = true;

	// Use this for initialization
	void Awake () {

		anim = GetComponent<Animation> ();
		in1 = transform.Find ("in1");
		in2 = transform.Find ("in2");
		// Only a trigger collider is kept; if there are several, the last one wins.
		Collider2D[] cols= in1.GetComponents<Collider2D>();
		foreach (Collider2D cl in cols) {
			if (cl.isTrigger) in1_col = cl;
		}
		Collider2D[] cols2= in2.GetComponents<Collider2D>();
		foreach (Collider2D cl in cols2) {
			if (cl.isTrigger) in2_col = cl;
		}


	}

	void OnTriggerEnter2D(Collider2D col){

		if (can && col.GetComponent<ball> () != null) {
			can = false;
			t_body = col.GetComponent<Rigidbody2D> ();
			// Static keeps physics from moving the ball during the animation.
			t_body.bodyType = RigidbodyType2D.Static;
			t_body.velocity = Vector3.zero;
			t_body.angularVelocity = 0;
			in1_col.enabled = false;
			in2_col.enabled = false;

			// Within 2 units of in1 means it entered there, so it exits at in2.
			if (Vector3.Distance (col.transform.position, in1.position) < 2) {
				dostination = in2;
				t_body.position = in1.position;
				anim.clip = anim.GetClip ("teleport");
				anim.Play ();
			}
			if (Vector3.Distance (col.transform.position, in2.position) < 2) {
				dostination = in1;
				t_body.position = in2.position;
				anim.clip = anim.GetClip ("teleport2");
				anim.Play ();
			}


		}



	}

	public void Teleportate () {
		t_body.position = dostination.position;
		t_body.bodyType = RigidbodyType2D.Dynamic;
		// Launches the ball along the destination's negative right axis at speed 2.
		t_body.velocity = -dostination.right * 2;
		anim.Stop ();
		StartCoroutine (WaitForCan ());
	}

	IEnumerator WaitForCan () {
		yield return new WaitForSeconds (2);
		in1_col.enabled = true;
		in2_col.enabled = true;
		can = true;
	}


}
