/*
 * Finale screen: clears the new-world flag, fades out the loading GUI and fills two text sprites
 * from the MainMenu text table. Touching the Back sprite plays a click, fades music volume out
 * over a one-second lerp, shows the loading GUI, and then resets the alternate menu and loads the
 * main menu through Loader.
 */
using UnityEngine;
using Drakkar;

public class Finale_Manager : MonoBehaviour {
	
	public AudioClip ButtonSound;
	
	void Start () {
		MenuManager_SC.NewWorld = false;
		Drakkar.D_DrakkarGUI.FadeOut("GUI_Loading", 1, true);
		Drakkar.D_DrakkarGUI.MainGUI.GetSprite("You have...").SetText(Drakkar.DrakkarText.Tables["MainMenu"][0]["<prevented>"]);
		Drakkar.D_DrakkarGUI.MainGUI.GetSprite("They will...").SetText(Drakkar.DrakkarText.Tables["MainMenu"][0]["<comeback>"]);
	}
	
	// Update is called once per frame
	void Update () {
		Drakkar.DrakkarTime.Update_GUI_DeltaTime();

		if(DrakkarInput.IsInside(Drakkar.D_DrakkarGUI.MainGUI.GetSprite("Back"), 1, 0)) {
			audio.PlayOneShot(ButtonSound);
			Tweener.LerpCallGUI(this,FadeOutMusic,ToMainMenu,1,null);
			Drakkar.D_DrakkarGUI.FadeIn("GUI_Loading", 1);
			
		}
	}
	
	void FadeOutMusic(float t)
	{
		audio.volume=1f-t;
	}
	
	void ToMainMenu(float t){
			MenuManager_SC.AlternateMenu = 0;
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
			Loader.Load("MainMenu");
	
	}
}
