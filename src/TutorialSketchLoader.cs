/*
 * Awake clears Tutorial.Name; each later enable with a non-empty name unloads unused assets and
 * shows Tutorials/<name> as the sketch texture.
 */
using Drakkar;


public class TutorialSketchLoader : UnityEngine.MonoBehaviour {


	
	void Awake () {
		
		Tutorial.Name = string.Empty;

	}

	
	void OnEnable () {
		
		if ( Tutorial.Name == null || Tutorial.Name == string.Empty ) return;
		
		UnityEngine.Resources.UnloadUnusedAssets();

		D_DrakkarGUI.SetTexture( "GUI_TutorialSketch", UnityEngine.Resources.Load("Tutorials/" + Tutorial.Name) as UnityEngine.Texture2D );
		
	}

}
