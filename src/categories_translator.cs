/*
 * Sends InitCategory to the components on the root object; a missing receiver raises no error.
 */
using UnityEngine;
using UnityEngine.UI;
public class categories_translator : MonoBehaviour {
	public void SetCategory() {
		transform.root.SendMessage("InitCategory", SendMessageOptions.DontRequireReceiver);
	}
}
