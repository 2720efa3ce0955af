using UnityEngine;
using System.Collections;

public class LevelLoader : MonoBehaviour {
	private WWW www;
	private Object mainMenu;
	private bool show_progress;
	
	/// <summary>
	/// Downloads the bundle (cache version 1), then creates its "MainMenu" object; quits if the
	/// download fails.
	/// </summary>
	IEnumerator Start() {

		show_progress = true;
		
		www = WWW.LoadFromCacheOrDownload("http://assets.example/unitytest/TEST2.unity3d", 1);

		yield return www;
		
		show_progress=false;
		
		if (www.error != null) {
			Application.Quit();
			yield break;
		}
		
		mainMenu = www.assetBundle.Load("MainMenu", typeof(GameObject));
		
		

		Instantiate(mainMenu);
	}

	void OnGUI(){
		if (show_progress) {
			// Progress runs 0 to 1, shown as a whole percent, e.g. 0.457 shows 45.
			GUI.Label (new Rect (0, 0, 300, 300), "Progress: " + Mathf.FloorToInt(www.progress*100));
		}
	}
}
