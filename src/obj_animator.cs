using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settings holder only; Start and Update do nothing with them.
/// </summary>
public class obj_animator : MonoBehaviour
{
    public anim_tupe animation_type;


   

    public float value;
    /// <summary>
    /// Defaults to 1 unless set in the Inspector.
    /// </summary>
    public float speed = 1f ;

    void Start()
    {
    }


    // Update is called once per frame
    void Update()
    {

    }
}
