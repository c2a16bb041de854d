/*
 * Pushes each rigidbody inside its trigger along the object's up direction with a constant force
 * every physics step, and spins the fan child every frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class fun : MonoBehaviour {
    Collider2D coll;
	public float force = 1;
	List<Rigidbody2D> bodies = new List<Rigidbody2D>();
	Transform fan_vis;
	public float fan_anim_speed = 1;
    void Awake()
    {
        //get collider 
        coll = GetComponent<Collider2D>();

        //get visual 
        fan_vis = transform.Find("fan");
    }
	//fixed update
	void FixedUpdate () {
		for(int i = 0; i < bodies.Count; i++){
			// The default force mode applies this over the fixed step, so a heavier body
			// accelerates less.
			bodies[i].AddForce(transform.up * force);
		}
	}

	//update
	void Update () {
		//fan animation
		fan_vis.Rotate(0, 0, fan_anim_speed);
	}
	void OnTriggerEnter2D(Collider2D other){
		if(other.GetComponent<Rigidbody2D>() != null){
			// Duplicates are kept, so a body with two colliders gets double force.
			bodies.Add(other.GetComponent<Rigidbody2D>());
		}
	}
	void OnTriggerExit2D(Collider2D other){
		if(other.GetComponent<Rigidbody2D>() != null){
			bodies.Remove(other.GetComponent<Rigidbody2D>());
		}
	}
}
