/*
 * Runs the report overlay once Report_SC.SetMode has configured it. INIT caches the Report_SC,
 * publishes it as Report_SC.instance and looks up every sprite by name. SetMode then forces either
 * UNLOCK_CONFIRM, which credits coins and waits for the alert's "Yes" before opening the store or
 * SHOW, or PRE_SHOW, which keeps Next, Retry and Exit disabled for 1.5 seconds before SHOW. SHOW
 * polls taps each frame: Store enters SHOW_STORE until "StoreClosed", Exit and Retry open a
 * confirm and wait in GET_MSGS, and Next closes the report and parks in NULLAFACENZA, while
 * "Menu_Stop" moves to DEFOCUSED until "Menu_Resume".
 */
using UnityEngine;
using Drakkar;




public class Report_SM : StateMachine
{
	
	/// <summary>
	/// Only states given handlers in Setup_States react to anything; CHANGE and NULLAFACENZA get
	/// none, so NULLAFACENZA ignores input once the report has closed.
	/// </summary>
	public enum STATES {
		INIT,
		CHANGE,
		//************
		PRE_SHOW,
		SHOW,
		GET_MSGS,
		SHOW_STORE,
		UNLOCK_CONFIRM,
		//****
		NULLAFACENZA,
		//****
		DEFOCUSED,
		//************
		NUM_STATES
	}
	
	// Use this for initialization
	void Awake () {
		
		Init_StateMachine((byte)STATES.NUM_STATES,(byte)InitialState);
	}

	#region Setup Stati
	public STATES InitialState;
	/// <summary>
	/// Set in INIT; every other handler dereferences it.
	/// </summary>
	private Report_SC rc;
	
	/// <summary>
	/// Each Edit_State call selects the state that the following Set_State_Event and
	/// Register_State_Msg calls attach to.
	/// </summary>
	protected override void Setup_States()
	{	
		Edit_State((byte)STATES.INIT);
		Set_State_Event(SM_STATE_EVENT.ENTER,Init_StateEnter);
		
		Edit_State((byte)STATES.PRE_SHOW);
		Set_State_Event(SM_STATE_EVENT.ENTER,PreShow_StateEnter);
		
		Edit_State((byte)STATES.SHOW);
		Register_State_Msg("Menu_Stop",MSG_Menu_Stop);
		Set_State_Event(SM_STATE_EVENT.ENTER,Show_StateEnter);
		Set_State_Event(SM_STATE_EVENT.UPDATE,Show_StateUpdate);
		
		Edit_State((byte)STATES.GET_MSGS);
		Register_State_Msg("Yes_Exit",MSG_Yes_Exit);
		Register_State_Msg("Yes_Retry",MSG_Yes_Retry);
		Register_State_Msg("NO",MSG_No);
		
		Edit_State((byte)STATES.SHOW_STORE);
		Register_State_Msg("StoreClosed",ShowStore_StoreClosed);
		Set_State_Event(SM_STATE_EVENT.ENTER,ShowStore_StateEnter);
		
		Edit_State((byte)STATES.DEFOCUSED);
		Register_State_Msg("Menu_Resume",Defocused_Menu_Resume);
		
		Edit_State((byte)STATES.UNLOCK_CONFIRM);
		Set_State_Event(SM_STATE_EVENT.ENTER,UnlockConfirm_StateEnter);
		Register_State_Msg("Yes",UnlockConfirm_Yes);
	}
	
	void Init_StateEnter()
	{
		Debug.Log("Report Init");
		// The string names must match sprites in this object's DrakkarGUI.
		rc = sc as Report_SC;
		// SetMode works only through this static reference.
		Report_SC.instance = rc;
		Report_SC.Open = false;
		rc.gui = GetComponent<DrakkarGUI>();
		rc.s_Report_Title = rc.gui.GetSprite("Title");
		rc.s_Report_Exit = rc.gui.GetSprite("Exit");
		rc.s_Report_Next = rc.gui.GetSprite("Next");
		rc.s_Report_Retry = rc.gui.GetSprite("Retry");
		rc.s_Report_Store = rc.gui.GetSprite("Store");
		rc.s_Report_Polaroid = rc.gui.GetSprite("Polaroid");
		rc.s_Report_PostIt = rc.gui.GetSprite("Post-it");
		rc.s_Report_Multipliers = rc.gui.GetSprite("Multipliers");
		rc.s_Report_SubTotals = rc.gui.GetSprite("SubTotals");
		rc.s_Report_Coin = rc.gui.GetSprite("Coin");
		rc.s_Report_Total = rc.gui.GetSprite("Total");
		rc.s_Report_TotalLine = rc.gui.GetSprite("Total Line");
		rc.s_Report_Resume = rc.gui.GetSprite("Resume");
		rc.s_Report_Paused = rc.gui.GetSprite("Paused");
		rc.s_Report_Rosette = rc.gui.GetSprite("Rosette");
		rc.s_Report_Stickers = rc.gui.GetSprite("Stickers");
		rc.s_Report_ShowTutorial = rc.gui.GetSprite("Show Tutorial");
		rc.s_Report_NewItem = rc.gui.GetSprite("NewItem");
		rc.s_Report_MoreCoin = rc.gui.GetSprite("+Coins!");
	}
	
	void PreShow_StateEnter()
	{
		WaveSpawner_SC.instance.s_Ammo.SetEnable(false);
		WaveSpawner_SC.instance.s_BalloonsNotice.SetEnable(false);
		rc.s_Report_Next.SetState(Report_SC.Button_Disable);
		rc.s_Report_Retry.SetState(Report_SC.Button_Disable);
		rc.s_Report_Exit.SetState(Report_SC.Button_Disable);
		// SHOW's enter handler puts the buttons back into Button_Enable when this 1.5 second timer
		// fires.
		Set_Timer_ChangeState(1.5f,(byte)STATES.SHOW);
	}
	
	void UnlockConfirm_StateEnter()
	{
		// Coins are credited here as well as in SHOW; giveMoney keeps the second call from adding
		// them again.
		Give_Money();
		rc.s_Report_Next.SetState(Report_SC.Button_Disable);
		rc.s_Report_Retry.SetState(Report_SC.Button_Disable);
		rc.s_Report_Exit.SetState(Report_SC.Button_Disable);
		// The alert answers with the "Yes" message registered for this state.
		Confirm_SC.ShowAlert(DrakkarText.Tables["Report"][0]["<Unlocked>"],rc,"Yes");
		WaveSpawner_SC.instance.s_Ammo.SetEnable(false);
		WaveSpawner_SC.instance.s_BalloonsNotice.SetEnable(false);
	}
	
	void UnlockConfirm_Yes()
	{
		// The first time, with the market achievement not yet earned, the player is sent to the store to
		// see the new item.
		if(!Equip.Achievements[(int)ACHIEVEMENTS.market])
		{
			Change_State((byte)STATES.SHOW_STORE);			
		} else {
			Change_State((byte)STATES.SHOW);
		}
	}
	
	void Show_StateEnter()
	{
		MenuBar_SC.Show(rc);
		WaveSpawner_SC.instance.s_Ammo.SetEnable(false);
		WaveSpawner_SC.instance.s_BalloonsNotice.SetEnable(false);
		rc.s_Report_Next.SetState(Report_SC.Button_Enable);
		// In tutorial mode Retry and Exit stay off; in game over Next is turned off below.
		if(rc.report_mode != REPORT_MODE.TUTORIAL)
		{
			rc.s_Report_Retry.SetState(Report_SC.Button_Enable);
			rc.s_Report_Exit.SetState(Report_SC.Button_Enable);
		} else {
			rc.s_Report_Retry.SetEnableButton(false);
			rc.s_Report_Exit.SetEnableButton(false);
		}
		if(rc.report_mode == REPORT_MODE.GAME_OVER)
		{
			rc.s_Report_Next.SetEnableButton(false);
		}
		Give_Money();
	}
	
	/// <summary>
	/// Example: GivenCoins 30 and Gold 100 show "+30" at the coin sprite, set Gold to 130 and
	/// GivenCoins to 0; a later call does nothing because giveMoney is set and GivenCoins is 0.
	/// </summary>
	void Give_Money()
	{
		if(!rc.giveMoney && (WaveSpawner_SC.instance.GivenCoins > 0))
		{
			rc.giveMoney = true;
			rc.s_Report_MoreCoin.SetEnable(true);
			rc.s_Report_MoreCoin.SetPosition(rc.s_Report_Coin);
			rc.s_Report_MoreCoin.SetText("+"+WaveSpawner_SC.instance.GivenCoins.ToString());
			// MoveCoinBonus runs on each tween step and HideCoinBonus when the one second tween
			// ends.
			Tweener.LerpCall(WaveSpawner_SC.instance,MoveCoinBonus,HideCoinBonus,1f);
			WaveSpawner_SC.instance.Audio.PlaySound(rc.Cash);
			Equip.Gold += WaveSpawner_SC.instance.GivenCoins;
			WaveSpawner_SC.instance.GivenCoins = 0;
			rc.s_Report_Coin.SetText(Equip.Gold.ToString());
			Equip.Achi_CheckMoney();
		}
	}
	
	void MoveCoinBonus(float t)
	{
		// Raises the label by 0.01 times the tween value t on each step.
		rc.s_Report_MoreCoin.SetPositionY(rc.s_Report_MoreCoin.Position.y+0.01f*t);
	}
	
	void HideCoinBonus(float t)
	{
		rc.s_Report_MoreCoin.SetEnable(false);
	}
	
	/// <summary>
	/// Runs every frame in SHOW; the tap checks are separate ifs, and the ammo and balloon notices
	/// are hidden again each frame.
	/// </summary>
	void Show_StateUpdate()
	{
		WaveSpawner_SC.instance.s_Ammo.SetEnable(false);
		WaveSpawner_SC.instance.s_BalloonsNotice.SetEnable(false);
		
		if(DrakkarInput.IsInside(rc.s_Report_Store,1,0))
		{
			Change_State((byte)STATES.SHOW_STORE);
			WaveSpawner_SC.instance.Audio.PlaySound(WaveSpawner_SC.instance.Suoni.Button);
		}
		if(DrakkarInput.IsInside(rc.s_Report_Exit,1,0))
		{
			// Clearing unlock keeps the next SetMode from reusing it in modes that do not assign
			// it.
			rc.unlock = false;
			Confirm_SC.Show(DrakkarText.Tables["Report"][0]["<Exit>"],rc,"Yes_Exit");
			Change_State((byte)STATES.GET_MSGS);
			WaveSpawner_SC.instance.Audio.PlaySound(WaveSpawner_SC.instance.Suoni.Button);
			Report_SC.Open = false;
		}
		if(DrakkarInput.IsInside(rc.s_Report_Retry,1,0))
		{
			rc.unlock = false;
			Confirm_SC.Show(DrakkarText.Tables["Report"][0]["<Restart>"],rc,"Yes_Retry");
			Change_State((byte)STATES.GET_MSGS);
			WaveSpawner_SC.instance.Audio.PlaySound(WaveSpawner_SC.instance.Suoni.Button);
			Report_SC.Open = false;
		}
		if(DrakkarInput.IsInside(rc.s_Report_Next,1,0))
		{
			rc.unlock = false;
			rc.gui.FadeOut(0.4f, true);
			// SetMode faded out GUI_Traps only in PAUSE and TUTORIAL, so only those modes bring it
			// back.
			if(rc.report_mode == REPORT_MODE.TUTORIAL || rc.report_mode == REPORT_MODE.PAUSE)
			{
				D_DrakkarGUI.FadeIn("GUI_Traps", 0.4f);
			}
			MenuBar_SC.Hide();
			// After "Play" is sent, NULLAFACENZA handles nothing, so further taps on the report
			// are ignored.
			WaveSpawner_SC.instance.Get_Msg("Play",rc);
			Change_State((byte)STATES.NULLAFACENZA);
			// In tutorial mode Open is cleared by DelayClose after 0.4 seconds rather than at
			// once, and a queued tutorial is shown at 0.45 seconds, just after that.
			if(rc.report_mode == REPORT_MODE.TUTORIAL)
			{
				Tweener.DelayCall(WaveSpawner_SC.instance,DelayClose,0.4f);
				D_DrakkarGUI.FadeOut("GUI_TutorialSketch",0.4f,true);
				Tutorial.TutorialOpen = false;
				if(Tutorial.Coda.Count > 0)
					Tweener.DelayCall(WaveSpawner_SC.instance,Restart_Tutorial,0.45f);
			}
			else
				Report_SC.Open = false;
			WaveSpawner_SC.instance.GameplayStart = true;
			WaveSpawner_SC.instance.Audio.PlaySound(WaveSpawner_SC.instance.Suoni.Button);
		}
		if(rc.report_mode == REPORT_MODE.TUTORIAL)
		{
			rc.s_Report_ShowTutorial.SetFrame(Tutorial.TutorialOn?0:1);
			// This toggle uses its own TouchScale and switches once per touch-down.
			if(DrakkarInput.IsInside(rc.s_Report_ShowTutorial,rc.s_Report_ShowTutorial.TouchScale) && DrakkarInput.GetTouchDown())
			{
				Tutorial.TutorialOn = !Tutorial.TutorialOn;
				WaveSpawner_SC.instance.Audio.PlaySound(WaveSpawner_SC.instance.Suoni.Button);
			}
		}
		
	}
	
	void DelayClose(float t)
	{
		Report_SC.Open = false;
	}
	
	/// <summary>
	/// Menu_Stop is registered only in SHOW, so defocusing applies only while the report takes
	/// input.
	/// </summary>
	void MSG_Menu_Stop()
	{
		Change_State((byte)STATES.DEFOCUSED);
	}
	
	/// <summary>
	/// Example: a completed Livello 5 with MaxLevel 5 gives Max(5 + 1, 5) = 6; after pause or game
	/// over it gives Max(5, 5) = 5, so MaxLevel never drops.
	/// </summary>
	void MSG_Yes_Exit()
	{
		rc.gui.FadeOut(0.4f, true);
		Equip.MaxLevel = Mathf.Max(WaveSpawner_SC.Livello+((rc.report_mode==REPORT_MODE.LEVEL_COMPLETE)?1:0),
									Equip.MaxLevel);
		WaveSpawner_SC.instance.Get_Msg("Exit",rc);
		Report_SC.Open = false;
		WaveSpawner_SC.instance.GameplayStart = true;
		Change_State((byte)STATES.NULLAFACENZA);
	}
	
	void Restart_Tutorial(float t)
	{
		// Scheduled only when Tutorial.Coda had entries; the dequeued value is cast to TUTORIALS.
		Tutorial.ShowTutorial((TUTORIALS)Tutorial.Coda.Dequeue());
	}
	
	void MSG_Yes_Retry()
	{
		rc.gui.FadeOut(0.4f, true);
		WaveSpawner_SC.instance.Get_Msg("Retry",rc);
		Report_SC.Open = false;
		WaveSpawner_SC.instance.GameplayStart = true;
		Change_State((byte)STATES.NULLAFACENZA);
	}
	
	/// <summary>
	/// The confirm's "NO" returns to SHOW, where Exit and Retry can be chosen again.
	/// </summary>
	void MSG_No()
	{
		Change_State((byte)STATES.SHOW);
	}
	
	/// <summary>
	/// Both Trail_Maker cameras and the report camera are off while Store_SC is shown; the
	/// "StoreClosed" handler turns them back on.
	/// </summary>
	void ShowStore_StateEnter()
	{
		Trail_Maker.mainCameraTransform.camera.enabled = false;
		Trail_Maker.instance.orthoCamera.enabled = false;
		rc._camera.enabled = false;
		MenuBar_SC.Hide();
		Store_SC.Show(Report_SC.instance);
	}
	
	void ShowStore_StoreClosed()
	{
		Trail_Maker.mainCameraTransform.camera.enabled = true;
		Trail_Maker.instance.orthoCamera.enabled = true;
		rc._camera.enabled = true;
		rc.s_Report_Coin.SetText(Equip.Gold.ToString());
		// The weapon chosen in the store is handed to the spawner through newWeaponIndex and
		// newTouchType.
		WaveSpawner_SC.instance.newWeaponIndex = Equip.WeaponSlots[(int)Equip.WeaponType];
		WaveSpawner_SC.instance.newTouchType = Equip.WeaponType;
		// An empty weapon is refilled: a TAP or TAPHOLD gun at WeaponSlots[2] with ammo 0 and
		// reload 12 gets 12, and DOUBLE does the same for the beam weapon at WeaponSlots[3].
		switch(Equip.WeaponType)
		{
		case Touch_Type.TAP:
		case Touch_Type.TAPHOLD:
			if(Equip.GunWeapons[Equip.WeaponSlots[2]].ammo == 0)
					Equip.GunWeapons[Equip.WeaponSlots[2]].ammo = Equip.GunWeaponsConfig[Equip.WeaponSlots[2]].reload;
			break;
		case Touch_Type.DOUBLE:
			if(Equip.BeamWeapons[Equip.WeaponSlots[3]].ammo == 0)
					Equip.BeamWeapons[Equip.WeaponSlots[3]].ammo = Equip.BeamWeaponsConfig[Equip.WeaponSlots[3]].reload;
			break;
		}
		MenuBar_SC.Show(rc);
		Change_State((byte)STATES.SHOW);
	}
	
	void Defocused_Menu_Resume()
	{
		Change_State((byte)STATES.SHOW);
	}
	
	#endregion

	
}
