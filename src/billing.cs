using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Asks the store for a purchase and, once it is paid, unlocks the extras on the GUI.
/// </summary>
public class billing : MonoBehaviour {
	void TrueBay(string sku) {
		if (AppStore.Purchase(sku))
			GameObject.FindGameObjectWithTag("GUI").SendMessage("UnlockExrtas");
	}
}
