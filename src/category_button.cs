/*
 * On click, passes category_index to the GUI-tagged object's ChangeCategory handler, found once in
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;
public class category_button : MonoBehaviour {
	public int category_index;
	GameObject main_gui;

	void Awake() {
		main_gui = GameObject.FindGameObjectWithTag("GUI");
	}

	public void OnClick() {
		main_gui.SendMessage("ChangeCategory", category_index, SendMessageOptions.DontRequireReceiver);
	}
}
