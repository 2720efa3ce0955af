/*
 * Runs the dialog that Confirm_SC opens. Awake publishes the DrakkarGUI, and INIT fetches the
 * Dialog, Yes and No sprites and styles the buttons by alert. SHOW then checks both buttons each
 * frame, sends Yes_MSG or "NO" to the stored parent and fades the dialog out.
 */
using UnityEngine;
using Drakkar;

public class Confirm_SM : StateMachine {
	
	public enum STATES : int {
	
		INIT=0,
		SHOW,
		
			NUM_STATES
	};
	
	public STATES InitialState=STATES.INIT;
	
	//variabili di stato riprese dalla State Machine
	Confirm_SC cc;
	
	void Awake () {
		
		// Depth 90 draws this camera after cameras of lower depth, keeping the dialog on top.
		camera.depth=90;
		Confirm_SC.confirmGUI=this.GetComponent<DrakkarGUI>();
		
		Init_StateMachine((byte)STATES.NUM_STATES, (byte)InitialState);
	
	}
	
	protected override void Setup_States() {
		
	Edit_State((byte)STATES.INIT);
		Set_State_Event(SM_STATE_EVENT.ENTER,Init_StateEnter);
		
	//Show
	Edit_State((byte)STATES.SHOW);
		Set_State_Event(SM_STATE_EVENT.ENTER,Show_StateEnter);
		Set_State_Event(SM_STATE_EVENT.UPDATE,Show_StateUpdate);
	}
	
	void Init_StateEnter() {

		Debug.Log("Confirm Init");
		cc=sc as Confirm_SC;
		
		Confirm_SC.s_Text = Confirm_SC.confirmGUI.GetSprite("Dialog");
		Confirm_SC.s_Yes = Confirm_SC.confirmGUI.GetSprite("Yes");
		Confirm_SC.s_No = Confirm_SC.confirmGUI.GetSprite("No");

		Change_State((byte)STATES.SHOW);
		// The value of alert at INIT time picks the sprite state for both buttons.
		Confirm_SC.s_Yes.SetState(Confirm_SC.alert);
		Confirm_SC.s_No.SetState(Confirm_SC.alert);
		cc.Audio=new AudioManager(cc.gameObject,1);
		
	}
	
	void Show_StateEnter() {
		
	}
	
	void Show_StateUpdate() {
		
		if(DrakkarInput.IsInside(Confirm_SC.s_Yes,1+Confirm_SC.alert,Confirm_SC.alert )) {
			
			Confirm_SC.parent.Get_Msg(Confirm_SC.Yes_MSG, sc);
			Confirm_SC.confirmGUI.FadeOut(0.3f,true);
			//Sound
			cc.Audio.PlaySound(cc.Button);
			
		}
		
		if(DrakkarInput.IsInside(Confirm_SC.s_No, Confirm_SC.alert+1,Confirm_SC.alert)) {
			
			Confirm_SC.parent.Get_Msg("NO", sc);
			Confirm_SC.confirmGUI.FadeOut(0.3f,true);
			//Sound
			cc.Audio.PlaySound(cc.Back);
			
		}
		
	}
	
}
