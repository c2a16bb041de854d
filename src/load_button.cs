/*
 * Sends load and delete requests to the GUI-tagged object by message, passing this object's name;
 * delete also destroys this button.
 */
using UnityEngine;

public class load_button : MonoBehaviour {
	GameObject main_gui;
	void Awake(){
		main_gui = GameObject.FindGameObjectWithTag("GUI");
	}
	public void Click(){
		main_gui.SendMessage("TryLoad", name, SendMessageOptions.DontRequireReceiver);
	}
	public void DeleteLoad(){
		main_gui.SendMessage("DeleteSave", name, SendMessageOptions.DontRequireReceiver);
		Destroy(gameObject);
 	}
}
