/*
 * Shows one-time tutorial hints: Awake picks the text set for the localizator's language, or
 * English when no localization object exists. GetHelp shows hint index only if PlayerPrefs lacks
 * key "Help"+index and then sets that key. Ok hides the panel and chains to the next index when
 * need_next says so.
 */
using UnityEngine;
using UnityEngine.UI;
public class asist : MonoBehaviour {
	localizator loc;
	string[] texts;

	/// <summary>
	/// girl_orientation, need_next and the text arrays are read with the same index, so they must
	/// stay aligned and equal in length.
	/// </summary>
	public bool[] girl_orientation;
	public string[] rus_texts; 
	public string[] en_texts;
	public bool[] need_next;

	int text_index;

	GameObject root_obj;
	Text txt;
	GameObject girl_right;
	GameObject girl_left;
	GameObject girl_finger_down;

	void Awake() {
		root_obj=transform.Find("main").gameObject;
		txt=transform.Find("main/Panel/Text").GetComponent<Text>();
		girl_left=transform.Find("main/girl_left").gameObject;
		girl_right=transform.Find("main/girl_right").gameObject;
		girl_finger_down=transform.Find("main/girl_finger_down").gameObject;
		GameObject loc_obj=GameObject.FindGameObjectWithTag("localization");
		if (loc_obj!=null) {
			loc=loc_obj.GetComponent<localizator>();
			if (loc.lang_tupe=="rus") texts=rus_texts;
			if (loc.lang_tupe=="en") texts=en_texts;
		} else {
			texts=en_texts;
		}
	}

	/// <summary>
	/// Ok reads need_next at the index last shown, so GetHelp or SayPay must have run first.
	/// </summary>
	public void Ok() {
		txt.text=string.Empty;
		girl_left.SetActive(false);
		girl_right.SetActive(false);
		girl_finger_down.SetActive(false);
		root_obj.SetActive(false);
		if (need_next[text_index])
			GetHelp(text_index+1);
	}

	/// <summary>
	/// SayPay always uses hint 10 and the finger-down pose instead of girl_orientation.
	/// </summary>
	void SayPay() {
		if (!PlayerPrefs.HasKey("Help" + 10.ToString())) {
			text_index=10;
			texts[10]=texts[10].Replace("__","\n");
			txt.text=texts[10];
			girl_finger_down.SetActive(true);
			root_obj.SetActive(true);
			PlayerPrefs.SetInt("Help" + 10.ToString(), 1);
		}
	}

	void GetHelp(int index) {
		if (!PlayerPrefs.HasKey("Help" + index.ToString())) {
			text_index=index;
			// The "__"-to-newline replacement is written back into the array, so later displays
			// reuse the converted text.
			texts[index]=texts[index].Replace("__","\n");
			txt.text=texts[index];
			if (!girl_orientation[index]) {
				girl_right.SetActive(true);
			} else {
				girl_left.SetActive(true);
			}
			root_obj.SetActive(true);
			PlayerPrefs.SetInt("Help" + index.ToString(), 1);
		}
	}
}
