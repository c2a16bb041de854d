using UnityEngine;
using UnityEngine.Advertisements;
/// <summary>
/// Shows an ad through the ad service when the game is stopped.
/// </summary>
public class ads_manager : MonoBehaviour {
	void ShowADS() {
		Advertisement.Show();
	}
}
