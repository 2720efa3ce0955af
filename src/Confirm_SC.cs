/*
 * Keeps a yes/no dialog's state in static fields so that Show and ShowAlert work without an
 * instance: they store the owner and the message to send on yes, set alert to 0 or 2, and fade the
 * dialog in.
 */
using UnityEngine;
using Drakkar;

public class Confirm_SC : State_Controller {
	
	public SoundFX Button;
	public SoundFX Back;
	
	internal static Drakkar.Sprite s_Text=null;
	internal static Drakkar.Sprite s_Yes=null;
	internal static Drakkar.Sprite s_No=null;
	
	internal static DrakkarGUI confirmGUI;
	
	internal static State_Controller parent;
	
	internal static string Yes_MSG;
	
	internal static int alert=0;
	
	internal AudioManager Audio;
	
	
	
	public static void Show(string text,State_Controller owner, string YesMSG) {
		
		Yes_MSG=YesMSG;
		parent = owner;
		alert=0;
		confirmGUI.FadeIn(0.2f);
		s_Text.SetText(text);
		
	}
	
	public static void ShowAlert(string text,State_Controller owner, string YesMSG) {
		
		Yes_MSG=YesMSG;
		parent = owner;
		alert=2;
		confirmGUI.FadeIn(0.2f);
		s_Text.SetText(text);
		
	}
	
	void OnEnable() {
		Reset();
	}
	
}
