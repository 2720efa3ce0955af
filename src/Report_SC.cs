/*
 * Opens the in-game report overlay in one of four modes: level complete, pause, game over or
 * tutorial. The static SetMode is the only entry point, and it works through the static instance
 * and the sprite fields, which Report_SM fills in its INIT state, so that state must run before
 * SetMode is called. SetMode stops gameplay and rumble, fades in GUI_Report and shows or hides
 * sprites and buttons for the mode. It then schedules one of the Delayed* methods on a tween and
 * forces Report_SM into UNLOCK_CONFIRM or PRE_SHOW, which handle input from there.
 */
using System;
using UnityEngine;
using Drakkar;


public class Report_SC : State_Controller
{

	/// <summary>
	/// Button state indices for SetState. Report_SM puts Next, Retry and Exit into Button_Disable
	/// in PRE_SHOW and UNLOCK_CONFIRM, and back into Button_Enable in SHOW.
	/// </summary>
	public const int Button_Enable = 0;
	public const int Button_Disable = 2;

	/// <summary>
	/// Played by Report_SM.Give_Money when bonus coins are credited.
	/// </summary>
	public SoundFX Cash;
	
	/// <summary>
	/// Every s_Report_* sprite stays null until Report_SM's INIT enter handler looks it up by name
	/// in the DrakkarGUI component; SetMode uses them unchecked.
	/// </summary>
	internal Sprite s_Report_Title;
	internal Sprite s_Report_Next;
	internal Sprite s_Report_Exit;
	internal Sprite s_Report_Retry;
	internal Sprite s_Report_Store;
	internal Sprite s_Report_Polaroid;
	internal Sprite s_Report_PostIt;
	internal Sprite s_Report_Multipliers;
	internal Sprite s_Report_SubTotals;
	internal Sprite s_Report_Total;
	internal Sprite s_Report_Coin;
	internal Sprite s_Report_TotalLine;
	internal Sprite s_Report_Resume;
	internal Sprite s_Report_Paused;
	internal Sprite s_Report_Rosette;
	internal Sprite s_Report_Stickers;
	internal Sprite s_Report_ShowTutorial;
	internal Sprite s_Report_NewItem;
	internal Sprite s_Report_MoreCoin;
	
	internal DrakkarGUI gui;
	/// <summary>
	/// Mode from the last SetMode call; Report_SM reads it to choose which buttons work and what
	/// Next does.
	/// </summary>
	internal REPORT_MODE report_mode;
	/// <summary>
	/// Only LEVEL_COMPLETE assigns this in SetMode; other modes read the value left from before,
	/// which Report_SM sets to false on Exit, Retry and Next. True sends the state machine to
	/// UNLOCK_CONFIRM instead of PRE_SHOW.
	/// </summary>
	internal bool unlock;
	/// <summary>
	/// Set once Give_Money has credited coins, so the calls from UNLOCK_CONFIRM and SHOW add them
	/// at most once per SetMode.
	/// </summary>
	internal bool giveMoney;
	
	/// <summary>
	/// True from SetMode until Report_SM closes the report through Exit, Retry or Next.
	/// </summary>
	static public bool Open;
	
	static public Report_SC instance = null;
	
	static public void SetMode(REPORT_MODE mode)
	{
		Open = true;
		WaveSpawner_SC.instance.GameplayStart = false;
		instance.report_mode = mode;
		//Detener los vibradores
		Rumbler.Set_Rumble(0,0);
		Rumbler.RumbleSize = 0;
		Rumbler.RumbleTime = 0;
		// The coin bonus label and giveMoney are reset on each call, so Give_Money can credit a
		// new bonus.
		instance.s_Report_MoreCoin.SetEnable(false);
		instance.giveMoney = false;
		
		D_DrakkarGUI.FadeIn("GUI_Report",0.5f);
		
		switch(mode)
		{
		case REPORT_MODE.LEVEL_COMPLETE:
			// Empties the queue that Restart_Tutorial in Report_SM dequeues from, so no queued
			// tutorial follows a completed level.
			Tutorial.Coda.Clear();
			instance.unlock = WaveSpawner_SC.instance.SomethingToUnlock();
			WaveSpawner_SC.instance.ClearGameFX();
			WaveSpawner_SC.GameStats.Partite++;
			Equip.CheckNumOfPlay();	
			//Apagar vaina
			instance.s_Report_MoreCoin.SetEnable(false);
			instance.s_Report_Paused.SetEnable(false);
			instance.s_Report_TotalLine.SetEnable(true);
			instance.s_Report_Resume.SetEnable(true);
			instance.s_Report_Title.SetEnable(true);			
			// The title number is relative to World: with Livello 23 and World 1 it reads 23 - 20
			// + 1 = 4.
			instance.s_Report_Title.SetText(	DrakkarText.Tables["Report"][0]["<Level>"] + " " + 
												(WaveSpawner_SC.Livello-WaveSpawner_SC.World*20+1) + " " +
												DrakkarText.Tables["Report"][0]["<Complete>"] );
			instance.s_Report_Multipliers.SetEnable(true);
			instance.s_Report_SubTotals.SetEnable(true);
			instance.s_Report_Total.SetEnable(true);
			instance.s_Report_Store.SetEnableButton(true);
			instance.s_Report_Store.SetState(Button_Enable);
			instance.s_Report_Next.SetEnableButton(true);
			instance.s_Report_Retry.SetEnableButton(true);
			instance.s_Report_Exit.SetEnableButton(true);
			instance.s_Report_Rosette.SetEnable(true);
			instance.s_Report_Coin.SetEnable(true);
			instance.s_Report_ShowTutorial.SetEnableButton(false);
			// A Trophy of -1 with nothing to unlock swaps rosette and stickers for a random tip;
			// any other Trophy value becomes the frame of both rosette and stickers.
			if(WaveSpawner_SC.instance.Trophy == -1)
			{
				if(!instance.unlock)
				{
					instance.s_Report_Rosette.SetEnable(false);
					instance.s_Report_Stickers.SetEnable(false);
					instance.s_Report_PostIt.SetEnable(true);
					// The int overload of Random.Range excludes its maximum, so for a non-empty
					// tips line the index runs from 0 to Length - 1.
					instance.s_Report_PostIt.SetText(	DrakkarText.Lines["Tips"][0]
														[UnityEngine.Random.Range(0,DrakkarText.Lines["Tips"][0].Length)]	);					
				}
			}
			else
			{
				instance.s_Report_PostIt.SetEnable(false);
				instance.s_Report_Rosette.SetFrame(WaveSpawner_SC.instance.Trophy);
				instance.s_Report_Stickers.SetEnable(true);
				instance.s_Report_Stickers.SetFrame(WaveSpawner_SC.instance.Trophy);
			}
			instance.s_Report_Polaroid.SetEnable(instance.unlock);
			instance.s_Report_NewItem.SetEnable(instance.unlock);
			// No per-step callback is given, so only DelayedSaveAll runs, when the 0.6 second
			// tween ends.
			Tweener.LerpCallGUI(instance,null,instance.DelayedSaveAll,0.6f);
			
			break;
		case REPORT_MODE.PAUSE:
			// PAUSE, GAME_OVER and TUTORIAL zero GivenCoins, so Give_Money in Report_SM credits a
			// bonus only after a completed level.
			WaveSpawner_SC.instance.GivenCoins = 0;
			instance.s_Report_MoreCoin.SetEnable(false);
			instance.s_Report_Title.SetEnable(true);
			instance.s_Report_Paused.SetEnable(true);
			instance.s_Report_Paused.SetText(DrakkarText.Tables["Report"][0]["<Paused>"]);
			instance.s_Report_Title.SetText(	DrakkarText.Tables["Report"][0]["<Level>"] + " " +
												(WaveSpawner_SC.Livello+1)		);
			instance.s_Report_TotalLine.SetEnable(false);
			instance.s_Report_Resume.SetEnable(false);
			instance.s_Report_Multipliers.SetEnable(false);
			instance.s_Report_SubTotals.SetEnable(false);
			instance.s_Report_Total.SetEnable(false);
			instance.s_Report_Store.SetEnable(true);
			instance.s_Report_Store.SetState(Button_Disable);
			instance.s_Report_Polaroid.SetEnable(false);
			instance.s_Report_NewItem.SetEnable(false);
			instance.s_Report_PostIt.SetEnable(true);
			instance.s_Report_PostIt.SetText(	DrakkarText.Lines["Tips"][0]
												[UnityEngine.Random.Range(0,DrakkarText.Lines["Tips"][0].Length)]	);			
			instance.s_Report_Next.SetEnableButton(true);
			instance.s_Report_Retry.SetEnableButton(true);
			instance.s_Report_Exit.SetEnableButton(true);
			instance.s_Report_Rosette.SetEnable(false);
			instance.s_Report_Stickers.SetEnable(false);
			instance.s_Report_Coin.SetEnable(true);
			instance.s_Report_ShowTutorial.SetEnableButton(false);
			Trail_Maker.WeaponsOff();
			// Trap GUI is faded out here and in TUTORIAL; Report_SM fades it back in when Next is
			// pressed in those two modes.
			D_DrakkarGUI.FadeOut("GUI_Traps", 0.4f, true);
			// Pause saves achievements and equipment but not the player record.
			Tweener.LerpCallGUI(instance,null,instance.DelayedSavePause,0.6f);
			break;
		case REPORT_MODE.GAME_OVER:
			WaveSpawner_SC.instance.GivenCoins = 0;
			instance.s_Report_MoreCoin.SetEnable(false);
			WaveSpawner_SC.instance.ClearGameFX();
			WaveSpawner_SC.GameStats.Partite++;
			Equip.CheckNumOfPlay();
			instance.s_Report_Title.SetEnable(true);
			instance.s_Report_Paused.SetEnable(true);
			instance.s_Report_Paused.SetText(DrakkarText.Tables["Report"][0]["<GameOver>"]);
			instance.s_Report_Title.SetText(	DrakkarText.Tables["Report"][0]["<Level>"] + " " +
												(WaveSpawner_SC.Livello-WaveSpawner_SC.World*20+1)		);
			instance.s_Report_TotalLine.SetEnable(false);
			instance.s_Report_Resume.SetEnable(false);
			instance.s_Report_Multipliers.SetEnable(false);
			instance.s_Report_SubTotals.SetEnable(false);
			instance.s_Report_Total.SetEnable(false);
			instance.s_Report_Store.SetEnableButton(true);
			instance.s_Report_Store.SetState(Button_Enable);
			instance.s_Report_Polaroid.SetEnable(false);
			instance.s_Report_NewItem.SetEnable(false);
			instance.s_Report_PostIt.SetEnable(false);
			// Next starts disabled, and Report_SM's SHOW enter handler turns its button off in
			// GAME_OVER, leaving Store, Retry and Exit.
			instance.s_Report_Next.SetState(Button_Disable);
			instance.s_Report_Next.SetEnableButton(true);
			instance.s_Report_Retry.SetEnableButton(true);
			instance.s_Report_Exit.SetEnableButton(true);
			instance.s_Report_Rosette.SetEnable(false);
			instance.s_Report_Stickers.SetEnable(true);
			instance.s_Report_Stickers.SetFrame(3);
			instance.s_Report_Coin.SetEnable(true);
			instance.s_Report_ShowTutorial.SetEnableButton(false);
			Trail_Maker.WeaponsOff();
			Tweener.LerpCallGUI(instance,null,instance.DelayedSaveAll,0.6f);			
			break;
		case REPORT_MODE.TUTORIAL:
			WaveSpawner_SC.instance.GivenCoins = 0;
			instance.s_Report_MoreCoin.SetEnable(false);
			WaveSpawner_SC.instance.GameplayStart = false;
			DrakkarTime.SetPause(true);
			// DelayedSketchLoad is static, so it is passed without the instance; it shows
			// GUI_TutorialSketch after 0.5 seconds, and Report_SM fades that out when Next is
			// pressed.
			Tweener.LerpCallGUI(instance,null,DelayedSketchLoad,0.5f);
			instance.s_Report_Title.SetEnable(true);
			instance.s_Report_Paused.SetEnable(false);
			instance.s_Report_Title.SetText(DrakkarText.Tables["Tutorials"][Tutorial.currentTutorial]["<title>"]);
			instance.s_Report_TotalLine.SetEnable(false);
			instance.s_Report_Resume.SetEnable(false);
			instance.s_Report_Multipliers.SetEnable(false);
			instance.s_Report_SubTotals.SetEnable(false);
			instance.s_Report_Total.SetEnable(false);
			instance.s_Report_Store.SetEnableButton(false);
			instance.s_Report_Polaroid.SetEnable(false);
			instance.s_Report_NewItem.SetEnable(false);
			instance.s_Report_PostIt.SetEnable(true);
			instance.s_Report_PostIt.SetText(DrakkarText.Tables["Tutorials"][Tutorial.currentTutorial]["<desc>"]);
			instance.s_Report_Next.SetEnableButton(true);
			// In this mode only Next and the ShowTutorial toggle take input; Retry, Exit and Store
			// are off.
			instance.s_Report_Retry.SetEnableButton(false);
			instance.s_Report_Exit.SetEnableButton(false);
			instance.s_Report_Rosette.SetEnable(false);
			instance.s_Report_Stickers.SetEnable(false);
			instance.s_Report_Coin.SetEnable(false);
			instance.s_Report_ShowTutorial.SetEnableButton(true);
			Trail_Maker.WeaponsOff();
			D_DrakkarGUI.FadeOut("GUI_Traps", 0.4f, true);
			Tweener.LerpCallGUI(instance,null,instance.DelayedSaveAchievements,0.6f);
			break;
		}
		if(instance.unlock)
			instance.State_Machine.Force_Change_State((byte)Report_SM.STATES.UNLOCK_CONFIRM);
		else
			instance.State_Machine.Force_Change_State((byte)Report_SM.STATES.PRE_SHOW);
	}
	
	/// <summary>
	/// Runs after LEVEL_COMPLETE and GAME_OVER. Example: finishing Livello 5 with MaxLevel 5 saves
	/// MaxLevel 6, memory returns to 5, and MSG_Yes_Exit later sets Max(5 + 1, 5) = 6.
	/// </summary>
	internal void DelayedSaveAll(float t)
	{
		// When the level just completed is the highest reached, MaxLevel is raised only for the
		// save and then put back, so the saved data unlocks the next level while the in-memory
		// value stays unchanged until MSG_Yes_Exit raises it. A game over unlocks nothing.
		if(WaveSpawner_SC.Livello == Equip.MaxLevel && report_mode == REPORT_MODE.LEVEL_COMPLETE)
		{
			Equip.MaxLevel++;
			Equip.Save_Player();
			Equip.MaxLevel--;
		}
		else
			Equip.Save_Player();
		Equip.Save_Achievements();
		Equip.Save_Equip();
	}
	
	internal void DelayedSavePause(float t)
	{
		Equip.Save_Achievements();
		Equip.Save_Equip();
	}
	
	internal void DelayedSaveAchievements(float t)
	{
		Equip.Save_Achievements();
	}
	
	static void DelayedSketchLoad(float t)
	{
		D_DrakkarGUI.Show("GUI_TutorialSketch");
	}

	void TipOfTheDay()
	{
	}
}
