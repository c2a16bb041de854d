/*
 * On click, sends its own GameObject to the GUI-tagged object's ChangeObj handler.
 */
using UnityEngine;
using UnityEngine.UI;
public class cange_button : MonoBehaviour {
	GameObject main_gui;

	void Awake() {
		main_gui = GameObject.FindGameObjectWithTag("GUI");
	}

	public void OnClick() {
		main_gui.SendMessage("ChangeObj",gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
