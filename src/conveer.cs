/*
 * Moves each rigidbody inside its trigger along the belt's right direction every physics step,
 * while scrolling the lenta texture and spinning the gear children every frame. Trigger enter and
 * exit keep the body list current. Awake collects gear children and, when right is false, negates
 * and doubles all three speeds.
 */
using System.Collections.Generic;
using UnityEngine;
public class conveer : MonoBehaviour
{
    List<Rigidbody2D> bodies = new List<Rigidbody2D>();
    MeshRenderer lenta_render;
    Vector2 texture_offset;
    public Transform[] gears;
    public bool right = true;
    public float speed = 1;
    public float texture_speed = 1;
    public float gear_speed = 1;
    void Awake()
    {
        //get component
        lenta_render = transform.Find("lenta").GetComponent<MeshRenderer>();

        // The array is sized as child count minus one, and each child named gear fills the first
        // empty slot in child order.
        gears = new Transform[transform.childCount - 1];
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name == "gear")
            {
                for (int u = 0; u < gears.Length; u++)
                {
                    if (gears[u] == null)
                    {
                        gears[u] = transform.GetChild(i);
                        break;
                    }
                }
            }
        }

        if (!right)
        {
            // Reversal also doubles the size, so a speed of 1 becomes -2.
            speed = -speed * 2;
            texture_speed = -texture_speed * 2;
            gear_speed = -gear_speed * 2;
        }
    }


    void FixedUpdate()
    {
        for (int i = 0; i < bodies.Count; i++)
        {
            // The step moves a body by speed times local x scale along transform.right, so a scale
            // of -1 also reverses the push.
            bodies[i].MovePosition(bodies[i].position + new Vector2(transform.right.x, transform.right.y) * speed * transform.localScale.x);
        }
    }
    void Update()
    {
        //texture anim
        texture_offset.x += texture_speed * Time.deltaTime;
        lenta_render.material.mainTextureOffset = texture_offset;

        for (int i = 0; i < gears.Length; i++)
        {
            // Rotation is in degrees per frame, not scaled by deltaTime.
            gears[i].Rotate(0, 0, gear_speed);
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        Rigidbody2D body = coll.GetComponent<Rigidbody2D>();
        if (body != null)
        {
            // A body with two colliders in the trigger is added twice and moves twice as far per
            // step until both leave.
            bodies.Add(body);
        }
    }
    void OnTriggerExit2D(Collider2D coll)
    {
        Rigidbody2D body = coll.GetComponent<Rigidbody2D>();
        if (body != null)
        {
            bodies.Remove(body);
        }
    }
}
