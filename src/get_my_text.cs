/*
 * Sets its Text to the entry at my_id in the localization object's current lang array on Awake, on
 * each enable, and when GetMyText is broadcast.
 */
using UnityEngine;
using UnityEngine.UI;

public class get_my_text : MonoBehaviour {

    public int my_id;
    GameObject localizator;
    Text txt;
    void Awake()
    {
        GetMyText();
    }
	void GetMyText () {
		// get lang 
		localizator = GameObject.FindGameObjectWithTag("localization");
		txt = GetComponent<Text>();
        if (localizator != null)
        {
            txt.text = localizator.GetComponent<localizator>().lang[my_id];
        }
    }
    void OnEnable()
    {
        GetMyText();
    }
    void Update()
    {

    }
}
