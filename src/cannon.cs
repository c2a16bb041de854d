/*
 * While game is on, a trigger captures any object tagged ball, pins it kinematic at the trigger's
 * position and fires the parent's Shoot animation trigger. ShootEm then waits 0.1 seconds,
 * releases the ball with an impulse along forward and plays the sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class cannon : MonoBehaviour {
	Rigidbody ball;
	public float force=200f;
	bool fire;
	Animator anim;
	AudioSource aud;
	bool game;

	void Awake() {
		anim=transform.parent.GetComponent<Animator>();
		aud=transform.parent.GetComponent<AudioSource>();
	}

	void OnTriggerEnter (Collider other) {
		if (game && other.tag=="ball") {
			this.ball=other.GetComponent<Rigidbody>();
			this.ball.isKinematic=true;
			this.ball.position=transform.position;
			anim.SetTrigger("Shoot");
		}
	}

	void GameStart(bool g) {
		game=g;
	}

	void ShootEm() {
		if (game)
			StartCoroutine(Shoot());
	}

	IEnumerator Shoot () {
		yield return new WaitForSeconds(0.1f);
		// game is rechecked because it may have been switched off during the wait.
		if (game) {
			this.ball.isKinematic=false;
			this.ball.AddForce(transform.forward*force, ForceMode.Impulse);
			aud.Play();
		}
	}
}
