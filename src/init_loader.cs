/*
 * Waits three seconds after Awake, then loads the scene named by lev_name.
 */
using UnityEngine;
using System.Collections;

public class init_loader : MonoBehaviour {
	public string lev_name;
	void Awake(){
		StartCoroutine(LoadLevel(lev_name));
	}
	IEnumerator LoadLevel(string lev){
		yield return new WaitForSeconds(3);
		UnityEngine.SceneManagement.SceneManager.LoadScene(lev);
	}
}
