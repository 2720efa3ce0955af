/*
 * Shows the background and credits GUIs, runs a zero-length fade-out, and starts a fade-in one
 * second later. Then it waits for a touch or, when WaitForTouchTime is positive, for that
 * countdown to run out. Either trigger starts a single fade-out, after which it frees memory and
 * loads nextLevelName.
 */
using UnityEngine;
using Drakkar;

public class DemoCredits : MonoBehaviour {
	
	public DrakkarGUI backgroundGUI;
	public DrakkarGUI creditsGUI;
	
	public Texture FadeTexture;
	
	public string nextLevelName 	= "MainMenu";
	public float sceneFadeTime		= 0.5f;

	public float WaitForTouchTime;
	

	float _timer;
	
	bool _alreadyDone;
	
	bool _useTimer;
	
	void Start() {
		if(backgroundGUI != null) backgroundGUI.Show();
		if(creditsGUI != null) creditsGUI.Show();
		
		DrakkarFade.Fade_Out(0f, null, this);
		
		Tweener.DelayCall(this, Start_FadeIn, 1f);
		
		_timer = WaitForTouchTime>0f ? WaitForTouchTime : 0f;
	}
	
	void Start_FadeIn(float t) {
		Debug.Log("FADEIN");
		_useTimer = WaitForTouchTime>0f;
		DrakkarFade.Fade_In(sceneFadeTime, null, this);
	}
	
	void Update() {
		DrakkarTime.Update_GUI_DeltaTime();
		
		// The countdown only ticks after Start_FadeIn has set _useTimer, so the one-second delay
		// before the fade-in is not counted.
		if(_useTimer && _timer>0f) {
			_timer -= Time.deltaTime;
		}
		
		if(!_alreadyDone) {
			if(DrakkarInput.GetTouch() || (_useTimer && _timer<=0f)) {
				_alreadyDone = true;
				_timer = 0f;
				DrakkarFade.Fade_Out(sceneFadeTime, BackToMenu, this);
			}
		}
	}
	void BackToMenu() {
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		Application.LoadLevel(nextLevelName);
	}
	
	void OnGUI() {
		DrakkarFade.OnGUI(FadeTexture);
	}
	
}
