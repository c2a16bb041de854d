/*
 * Saves a screenshot at three times screen size, with a random number in its name, on each frame
 * that Q goes down.
 */
using UnityEngine;
public class screehoter : MonoBehaviour {
	void Update () {
	    if(Input.GetKeyDown(KeyCode.Q)) {
            ScreenCapture.CaptureScreenshot("screen" + UnityEngine.Random.Range(1,999).ToString() + ".png",3);
        }
	}
}
