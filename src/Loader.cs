/*
 * Load stores the target in a static field and opens "_Loader". There, Start resets time scale and
 * pause, waits 0.3 seconds and loads the stored scene.
 */
using UnityEngine;
using System.Collections;
using Drakkar;

public class Loader : MonoBehaviour {
	
	public static string MapToLoad;

	void Start () {
		
		Time.timeScale = 1.0f;
		DrakkarTime.SetPause(false);

		if(!string.IsNullOrEmpty(MapToLoad)) {
			StartCoroutine(_load());
		}
	}
	
	public static void Load(string map) {
		MapToLoad = map;
		Application.LoadLevel("_Loader");
	}

	IEnumerator _load() {

		yield return new WaitForSeconds(0.3f);

		Application.LoadLevel(MapToLoad);
		yield return null;

	}
}
