/*
 * Runs the title menu as a state machine. Setup_States attaches enter, timer, update and exit
 * handlers and named messages to each STATES value, and Change_State or timers move between them.
 * FirstBoot caches sprites from each named GUI into the shared MenuManager_SC held in mm, which
 * every handler reads. The normal path goes INIT, then NOTICE on the first run when a notice GUI
 * exists, then INTRO and MAIN; from MAIN the player reaches EXTRAS or LEVEL_SELECT, and LOAD picks
 * a scene from WaveSpawner_SC.World. A positive MenuManager_SC.AlternateMenu sends INIT and NOTICE
 * straight to LEVEL_SELECT, which can detour through LEVEL_SELECT_NOTIFY_WORLD.
 */
using UnityEngine;
using System.Collections;

using Drakkar;

public class MenuManager_SM : StateMachine 
{
	/// <summary>
	/// White with zero alpha, so lerping from it to Color.white fades the second background sprite
	/// in by alpha alone.
	/// </summary>
	Color whiteAlpha = new Color (1,1,1,0);
	/// <summary>
	/// Values are cast to byte for the base machine, and NUM_STATES is passed to Init_StateMachine
	/// as the state count, so it must stay last.
	/// </summary>
	public enum STATES { INIT = 0, NOTICE, INTRO, MAIN, EXTRAS, PLAY_MOVIE, PLAY_MOVIE_MOBILE, LEVEL_SELECT, LEVEL_SELECT_STOREWAIT, LEVEL_SELECT_NOTIFY_WORLD, LOAD, CREDITS, DEFOCUS, NUM_STATES }
	/// <summary>
	/// Public so Unity serializes it per instance; Awake passes it as the starting state.
	/// </summary>
	public STATES InitialState = STATES.INIT;
	
	/// <summary>
	/// Seconds used for short GUI fades and as padding on the INIT and LOAD timers.
	/// </summary>
	private const float EXTRA_TIME = 0.3f;
	
	
	/// <summary>
	/// Assigned only in FirstBoot from sc; every handler dereferences it without a null check.
	/// </summary>
	private MenuManager_SC mm;
	/// <summary>
	/// Two thirds of mm.dofTime, set in Init_StateEnter and read by Intro_StateEnter to extend the
	/// intro timer.
	/// </summary>
	private float titleStartFadeTime = 0;
	/// <summary>
	/// Guards mm.audio.Play so the music starts once, whichever of MAIN or LEVEL_SELECT is entered
	/// first.
	/// </summary>
	private bool musicstart = false;
	/// <summary>
	/// Static, so it keeps its value across reloads of the menu scene and the notice is shown at
	/// most once per process.
	/// </summary>
	static bool _firstRun = true;
	
	//------------------------------------------------
	// Init
	
	void Awake()
	{
		Init_StateMachine((byte)STATES.NUM_STATES, (byte)InitialState);
	}
	/// <summary>
	/// Edit_State selects the state that the following Set_State_Event and Register_State_Msg calls
	/// attach to, so each call must follow its own Edit_State. Message names are bound per state,
	/// so "Menu_Stop" and "Menu_Resume" reach different handlers depending on the current state.
	/// </summary>
	protected override void Setup_States()
	{
		Set_Event((byte)SM_EVENT.INITIALIZE, FirstBoot);
		Set_Event((byte)SM_EVENT.EXTERNAL_UPDATE, External_Update);
		
		Edit_State((byte)STATES.INIT);
		Set_State_Event(SM_STATE_EVENT.ENTER, Init_StateEnter);
		Set_State_Event(SM_STATE_EVENT.TIMER, Init_StateTimer);
		
		Edit_State((byte)STATES.INTRO);
		Set_State_Event(SM_STATE_EVENT.ENTER, Intro_StateEnter);
		Set_State_Event(SM_STATE_EVENT.TIMER, Intro_StateTimer);
		
		Edit_State((byte)STATES.NOTICE);
		Set_State_Event(SM_STATE_EVENT.ENTER, Notice_StateEnter);
		Set_State_Event(SM_STATE_EVENT.TIMER, Notice_StateTimer);
		Set_State_Event(SM_STATE_EVENT.UPDATE, Notice_StateUpdate);
		Set_State_Event(SM_STATE_EVENT.EXIT, Notice_StateExit);
		
		Edit_State((byte)STATES.MAIN);
		Set_State_Event(SM_STATE_EVENT.ENTER, Main_StateEnter);
		Set_State_Event(SM_STATE_EVENT.UPDATE, Main_StateUpdate);
		// "Quit" is the message name handed to Confirm_SC.Show in Main_StateUpdate; MSG_NO
		// restores the title focus that the same code removes.
		Register_State_Msg("Menu_Stop", MSG_Menu_Stop);
		Register_State_Msg("Quit", MSG_Quit);
		Register_State_Msg("NO", MSG_NO);
		
		Edit_State((byte)STATES.EXTRAS);
		Set_State_Event(SM_STATE_EVENT.ENTER, Extras_StateEnter);
		Set_State_Event(SM_STATE_EVENT.UPDATE, Extras_StateUpdate);
		Register_State_Msg("Menu_Stop", Extras_Menu_Stop);
		Register_State_Msg("Menu_Resume", Extras_Menu_Resume);
		
		Edit_State((byte)STATES.PLAY_MOVIE);
		Set_State_Event(SM_STATE_EVENT.ENTER, PlayMovie_StateEnter);
		Set_State_Event(SM_STATE_EVENT.UPDATE, PlayMovie_StateUpdate);
		
		Edit_State((byte)STATES.PLAY_MOVIE_MOBILE);
		Set_State_Event(SM_STATE_EVENT.ENTER, PlayMovieMobile_StateEnter);
		
		Edit_State((byte)STATES.LEVEL_SELECT);
		Set_State_Event(SM_STATE_EVENT.ENTER, LevelSelect_StateEnter);
		Set_State_Event(SM_STATE_EVENT.UPDATE, LevelSelect_StateUpdate);
		
		Edit_State((byte)STATES.LEVEL_SELECT_STOREWAIT);
		// This state has no enter or update handler, so menu input is ignored until "StoreClosed"
		// arrives.
		Register_State_Msg("StoreClosed", LevelSelect_Wait_For_StoreClosed);
		
		Edit_State((byte)STATES.LEVEL_SELECT_NOTIFY_WORLD);
		Set_State_Event(SM_STATE_EVENT.ENTER, NotifyWorld_StateEnter);
		Register_State_Msg("CloseNotify", NotifyWorld_CloseNotify);
		
		// DEFOCUS only waits for "Menu_Resume", which brings the machine back to MAIN.
		Edit_State((byte)STATES.DEFOCUS);
		Register_State_Msg("Menu_Resume", MSG_Menu_Resume);
		
		Edit_State((byte)STATES.LOAD);
		Set_State_Event(SM_STATE_EVENT.ENTER, Load_StateEnter);
		Set_State_Event(SM_STATE_EVENT.TIMER, Load_StateTimer);
		
		Edit_State((byte)STATES.CREDITS);
		Set_State_Event(SM_STATE_EVENT.ENTER, Credits_StateEnter);
		Set_State_Event(SM_STATE_EVENT.UPDATE, Credits_StateUpdate);
		Register_State_Msg("Menu_Stop", Credits_Menu_Stop);
		Register_State_Msg("Menu_Resume", Credits_Menu_Resume);
	}
	
	void FirstBoot()
	{
		// SetGUI chooses the GUI that the following Sprite lookups search, so each block must keep
		// its SetGUI first; names such as "Back" and "Logo" occur in several GUIs and resolve to
		// different sprites.
		mm = (MenuManager_SC)sc;
		
		//CREDITS
		D_DrakkarGUI.SetGUI("GUI_Credits");
		mm.s_Credits_Back = D_DrakkarGUI.Sprite("Back");
		
		//NOTICE
		D_DrakkarGUI.SetGUI("GUI_Notice");
		mm.s_DrakkarLogo = D_DrakkarGUI.Sprite("Logo");
		
		//TITLE
		D_DrakkarGUI.SetGUI("GUI_Title");
		mm.s_Play = D_DrakkarGUI.Sprite("ButtonPlay");
		mm.s_Extras = D_DrakkarGUI.Sprite("ButtonExtras");
		mm.s_MoreGames = D_DrakkarGUI.Sprite("MoreGames");
		
		//EXTRAS
		D_DrakkarGUI.SetGUI("GUI_Extras");
		mm.s_Extras_Intro = D_DrakkarGUI.Sprite("Intro");
		mm.s_Extras_Credits = D_DrakkarGUI.Sprite("Credits");
		mm.s_Extras_Back = D_DrakkarGUI.Sprite("Back");
		
		//LEVEL SELECT
		D_DrakkarGUI.SetGUI("GUI_LevelSelect");
		mm.s_LevSelect_Back = D_DrakkarGUI.Sprite("Back");
		mm.s_LevSelect_Title = D_DrakkarGUI.Sprite("Level Title");
		mm.s_LevSelect_Notice = D_DrakkarGUI.Sprite("Notice");
		mm.s_LevSelect_Next = D_DrakkarGUI.Sprite("Level_Next");
		mm.s_LevSelect_Prev = D_DrakkarGUI.Sprite("Level_Prev");
		// Twenty level buttons per world, matching the 20-level pages built in
		// RebuildLevelButtons.
		mm.s_LevSelect_Levels = D_DrakkarGUI.SpriteArray("Level0",20);
		mm.s_LevelSelect_Store = D_DrakkarGUI.Sprite("Store");
		
		//PRISATRA LOGO
		D_DrakkarGUI.SetGUI("GUI_PrisaTra");
		mm.s_PrisaTraLogo = D_DrakkarGUI.Sprite("Logo");
		
		//INIT AUDIO
		mm.Audio = new AudioManager(mm._gameObject, 2);
		
		Equip.Init();
		
		PrisaTra.Register_Install(mm);
	}
	
	//------------------------------------------------
	// State init
	void Init_StateEnter()
	{
		// Unpauses time and hides or resets every menu GUI that exists, since this state can be
		// re-entered with GUIs left visible by an earlier visit.
		DrakkarTime.SetPause(false);
		
		if(mm.backgroundGUI)
		{
			mm.backgroundGUI.Hide();
		}
		
		if(mm.mainLogoGUI)
		{
			mm.mainLogoGUI.FadeOut(0);
		}
		
		if(mm.commonButtonsGUI != null)
		{
    		mm.commonButtonsGUI.Hide();
		}
		
		if(mm.noticeGUI != null)
		{
			mm.noticeGUI.Hide();
		}
		
		// Example: dofTime 3 gives 2, the moment TitleFadeIn_Start is scheduled by
		// DepthOfField_Start.
		titleStartFadeTime = mm.dofTime / 3 *2; //put the fade title event when the depth of field is at 2/3 of its execution
		
		D_DrakkarGUI.Show("GUI_Loading");
		// The loading overlay fades over EXTRA_TIME, and the timer below fires as that fade ends.
		D_DrakkarGUI.FadeOut("GUI_Loading",EXTRA_TIME);
		
		Set_Timer(EXTRA_TIME);
		
	}
	
	void Init_StateTimer()
	{
		// On the first run with a notice GUI, NOTICE is entered even when AlternateMenu is set;
		// NOTICE then checks AlternateMenu itself when it ends.
		if(_firstRun && mm.noticeGUI != null)
		{
			_firstRun = false;
			Change_State((byte)STATES.NOTICE);
			return;
		}
		if(MenuManager_SC.AlternateMenu > 0)
		{
			Change_State((byte)STATES.LEVEL_SELECT);
		}
		else
		{
			Change_State((byte)STATES.INTRO);
		}
	}
	
	//------------------------------------------------
	// State notice
	
	void Notice_StateEnter()
	{
		// Started on mm so that mm.StopAllCoroutines in Notice_StateUpdate can cancel it.
		mm.StartCoroutine(PlayPrisaTraVideo());
	}
	
	
	IEnumerator PlayPrisaTraLogo()
	{
		UnityEngine.Debug.Log("PrisaTraLogo");
		mm.canskipintro = false;
		D_DrakkarGUI.FadeIn("GUI_PrisaTra",0.5f);
		Tweener.LerpCall(mm,GrowPrisaTraLogo,null,3);
		yield return new WaitForSeconds(2);
		D_DrakkarGUI.FadeOut("GUI_PrisaTra",1);
		yield return new WaitForSeconds(2);
		// Stops all coroutines on mm before starting the next logo, so a touch skip in
		// GrowPrisaTraLogo and this path do not both run it.
		mm.StopAllCoroutines();
		mm.StartCoroutine(PlayDrakkarDevLogo());

	}
	
	IEnumerator PlayDrakkarDevLogo()
	{
		UnityEngine.Debug.Log("DrakkarDevLogo");
		D_DrakkarGUI.FadeIn("GUI_Notice",0.6f);
		Tweener.LerpCallGUI(mm,MoveInDrakkarLogo,null,(mm.noticeWaitTimer+0.5f),mm.noticeAnim);
		yield return new WaitForSeconds(0.5f);
		mm.canskipintro = true;
		_waitForTouch = mm.noticeWaitTimer;
		mm.noticeGUI.Show();
		D_DrakkarGUI.FadeOut("GUI_Loading",mm.sceneFadeTime);
		Set_Timer(mm.noticeWaitTimer);
		
		yield return null;

	}
	
	void GrowPrisaTraLogo(float t)
	{
		mm.s_PrisaTraLogo.SetScale(1 + t*0.2f, 1 + t*0.2f);

			
		if(DrakkarInput.GetTouch())
		{
			D_DrakkarGUI.Hide("GUI_PrisaTra");
			mm.StopAllCoroutines();
			mm.StartCoroutine(PlayDrakkarDevLogo());
		}
	}
	
	
	
	/// <summary>
	/// Forces LandscapeLeft, plays the logo movie, which input can cancel, and 0.5 s later shows
	/// the notice. The logo tween lasts noticeWaitTimer + 0.5 s, while both the touch window and
	/// the state timer use noticeWaitTimer. Touch skipping still depends on mm.canskipintro, which
	/// this coroutine leaves unchanged.
	/// </summary>
	IEnumerator PlayPrisaTraVideo()
	{
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		iPhoneUtils.PlayMovie("prisaTra_Logo.mp4", Color.black, iPhoneMovieControlMode.CancelOnInput);
		yield return new WaitForSeconds(0.5f);

		D_DrakkarGUI.FadeIn("GUI_Notice",0.6f);
		Tweener.LerpCallGUI(mm,MoveInDrakkarLogo,null,(mm.noticeWaitTimer+0.5f),mm.noticeAnim);
		_waitForTouch = mm.noticeWaitTimer;
		mm.noticeGUI.Show();
		D_DrakkarGUI.FadeOut("GUI_Loading",mm.sceneFadeTime);
		Set_Timer(mm.noticeWaitTimer);
	}
	
	/// <summary>
	/// Countdown in seconds during which a touch skips the notice; reloaded from
	/// mm.noticeWaitTimer.
	/// </summary>
	float _waitForTouch = 3;
	/// <summary>
	/// A touch inside the window stops the notice coroutines, zeroes the window and the state
	/// timer, hides both notice GUIs and calls Notice_StateTimer directly, so a skip leaves by the
	/// same route as a timeout. Zeroing the window stops later touches from firing again.
	/// </summary>
	void Notice_StateUpdate()
	{
		if(!mm.canskipintro) return;
		_waitForTouch -= UnityEngine.Time.deltaTime;
		if(DrakkarInput.GetTouch() && _waitForTouch > 0)
		{
			mm.StopAllCoroutines();
			_waitForTouch = 0;
			Set_Timer(0);
			D_DrakkarGUI.Hide("GUI_PrisaTra");
			D_DrakkarGUI.Hide("GUI_Notice");
			Notice_StateTimer();
		}
	}
	
	/// <summary>
	/// Example: with sceneFadeTime 1 and AlternateMenu 0, INTRO is entered 1 s later, leaving time
	/// for the fade.
	/// </summary>
	void Notice_StateTimer()
	{
		if(MenuManager_SC.AlternateMenu > 0)
		{
			Change_State((byte)STATES.LEVEL_SELECT);
		}
		else
		{
    		Set_Timer_ChangeState(mm.sceneFadeTime,(byte)STATES.INTRO);
		}
	}
	
	/// <summary>
	/// Runs on both the timeout and the skip exits.
	/// </summary>
	void Notice_StateExit()
	{
		mm.noticeGUI.Hide();
	}
	
	
	void FadeInDrakkarLogo(float t)
	{
		mm.s_DrakkarLogo.SetColor(Color.Lerp(Color.black,Color.gray,t));
	}
	
	/// <summary>
	/// t runs from 0 to 1: the scale goes from 1 to 1.3 (1.15 at t = 0.5) and the colour from dark
	/// grey to Color.gray.
	/// </summary>
	void MoveInDrakkarLogo(float t)
	{
		mm.s_DrakkarLogo.SetScale(1 + t*0.3f, 1 + t*0.3f);
		mm.s_DrakkarLogo.SetColor(Color.Lerp(new Color(0.2f,0.2f,0.2f,1),Color.gray,t));
	}
	//------------------------------------------------
	// State intro
	void Intro_StateEnter()
	{
		// Only sprite 0 shows at first; DepthOfField_Start later blends sprite 1 over it once the
		// scene fade has finished.
		mm.backgroundGUI.Sprites[0].SetEnable(true);
		mm.backgroundGUI.Sprites[1].SetEnable(false);
		
		mm.backgroundGUI.Show();
		
		DrakkarFade.Fade_In(mm.sceneFadeTime, null, mm);
		Tweener.DelayCall(mm.backgroundGUI, DepthOfField_Start, mm.sceneFadeTime);
		
		// Adds whatever part of the title fade outlasts the depth of field. Example: dofTime 3 and
		// titleStartFadeTime 2 leave 1 s; titleFadeTime 1.5 gives 0.5, so MAIN starts after
		// sceneFadeTime + 3.5.
		float extra_title_time = (mm.titleFadeTime > mm.dofTime - titleStartFadeTime)?  mm.titleFadeTime - (mm.dofTime - titleStartFadeTime) : 0;
		Set_Timer(mm.sceneFadeTime + mm.dofTime + extra_title_time);//wait for fade out to start Depth of field
	}
	
	/// <summary>
	/// Sprite 1 fades from transparent to white over dofTime on top of sprite 0, then
	/// DepthOfField_End disables sprite 0. The title fade is scheduled at the same two-thirds point
	/// that Init_StateEnter stored.
	/// </summary>
	void DepthOfField_Start(float time) //t: 0...1
	{
		mm.backgroundGUI.Sprites[0].SetEnable(true);
		mm.backgroundGUI.Sprites[1].SetEnable(true);
		
		mm.backgroundGUI.Sprites[1].SetColor(whiteAlpha);
		Tweener.LerpCall(mm,DepthOfField_Update,DepthOfField_End,mm.dofTime);
		Tweener.DelayCall(mm,TitleFadeIn_Start, mm.dofTime / 3*2);//put the fade title event when the depth of field is at 2/3 of its execution
	}
	void DepthOfField_Update(float time)
	{
		mm.backgroundGUI.Sprites[1].SetColor(Color.Lerp(whiteAlpha,Color.white,time));
	}
	
	void DepthOfField_End(float time)
	{
		mm.backgroundGUI.Sprites[0].SetEnable(false);
		mm.backgroundGUI.Sprites[1].SetColor(Color.white);
	}
	
	void TitleFadeIn_Start(float time)
	{
		mm.mainLogoGUI.FadeIn(mm.titleFadeTime);
		D_DrakkarGUI.FadeIn("GUI_Logo",mm.titleFadeTime);
	}
	
	void Intro_StateTimer()
	{
		Change_State((byte)STATES.MAIN);
		// The menu bar appears only once the intro has ended and MAIN has been entered.
		MenuBar_SC.Show(sc);
	}
	
	//------------------------------------------------
	// State main
	
	void Main_StateEnter()
	{
		if(!musicstart)
		{
			mm.audio.Play();
			musicstart = true;
		}
		D_DrakkarGUI.Table["GUI_Title"].Focus = true;
	}
	
	/// <summary>
	/// Each button is polled every frame; a hit plays the click sound and either changes state or
	/// opens a view.
	/// </summary>
	void Main_StateUpdate()
	{
		bool no_internet = Application.internetReachability == NetworkReachability.NotReachable;
		if(DrakkarInput.IsInside(mm.s_Play,1,0))
		{
			mm.Audio.PlaySound(mm.ButtonSound);
			Change_State((byte)STATES.LEVEL_SELECT);
		}
		if(DrakkarInput.IsInside(mm.s_Extras,1,0))
		{
			mm.Audio.PlaySound(mm.ButtonSound);
			
			D_DrakkarGUI.FadeOut("GUI_Title",EXTRA_TIME);
			Change_State((byte)STATES.EXTRAS);
		}
		
		// More Games reacts only while the network is reachable; otherwise its sprite is set to
		// the disabled state on every frame.
		if(!no_internet && DrakkarInput.IsInside(mm.s_MoreGames,1,0))
		{
			mm.Audio.PlaySound(mm.ButtonSound);
			PlatformUtilities.ShowWebView("http://www.moregames.example/more_games_android.php?app=MOP&pla=AND&sc=GAM");
		}
		if(no_internet)
		{
			mm.s_MoreGames.SetState(Report_SC.Button_Disable);
		}
		
		// The back key opens a quit confirmation and takes focus from the title GUI, so its
		// buttons stay inert until "NO" restores focus or "Quit" exits.
		if(DrakkarInput.GetBack())
		{
			mm.Audio.PlaySound(mm.BackSound);
			Confirm_SC.Show(DrakkarText.Tables["MainMenu"][0]["<quit>"],mm,"Quit");
			D_DrakkarGUI.Table["GUI_Title"].Focus = false;
		}
	}
	
	
	void MSG_Quit()
	{
		Application.Quit();
	}
	
	
	void MSG_NO()
	{
		D_DrakkarGUI.Table["GUI_Title"].Focus = true;
	}
	
	//------------------------------------------------
	// State extras
	
	void MSG_Menu_Stop(){
		// Leaves MAIN for DEFOCUS, which waits for "Menu_Resume".
		Change_State((byte)STATES.DEFOCUS);
	}
	
	void Extras_StateEnter()
	{
		D_DrakkarGUI.FadeIn("GUI_Extras",EXTRA_TIME);
		D_DrakkarGUI.Table["GUI_Extras"].Focus = true;
	}
	
	/// <summary>
	/// Intro goes to the mobile movie state, Credits to CREDITS, and the Back button or back key
	/// returns to MAIN with the title faded back in.
	/// </summary>
	void Extras_StateUpdate()
	{
		if(DrakkarInput.IsInside(mm.s_Extras_Intro,1,0))
		{
			mm.Audio.PlaySound(mm.ButtonSound);
			Change_State((byte)STATES.PLAY_MOVIE_MOBILE);
		}
		if(DrakkarInput.IsInside(mm.s_Extras_Credits,1,0))
		{
			mm.Audio.PlaySound(mm.ButtonSound);
			
			D_DrakkarGUI.FadeOut("GUI_Extras",EXTRA_TIME);
			Change_State((byte)STATES.CREDITS);
		}
		if(DrakkarInput.IsInside(mm.s_Extras_Back,1,0) || DrakkarInput.GetBack())
		{
			mm.Audio.PlaySound(mm.ButtonSound);
			D_DrakkarGUI.FadeOut("GUI_Extras",EXTRA_TIME);
			D_DrakkarGUI.FadeIn("GUI_Title",EXTRA_TIME);
			Change_State((byte)STATES.MAIN);
		}
	}
	
	/// <summary>
	/// Plays the intro movie in landscape, then returns to EXTRAS after 0.5 s; Extras_StateEnter
	/// fades the extras GUI back in.
	/// </summary>
	IEnumerator PlayIntroVideo()
	{
		Screen.orientation = ScreenOrientation.Landscape;
		iPhoneUtils.PlayMovie("Intro.mp4", Color.black, iPhoneMovieControlMode.CancelOnInput);
		yield return new WaitForSeconds(0.5f);
		Change_State((byte)STATES.EXTRAS);
	}
	
	/// <summary>
	/// Unlike MAIN, EXTRAS stays in place on "Menu_Stop" and only drops the GUI focus until
	/// "Menu_Resume".
	/// </summary>
	void Extras_Menu_Stop()
	{
		D_DrakkarGUI.Table["GUI_Extras"].Focus = false;
	}
	
	void Extras_Menu_Resume()
	{
		D_DrakkarGUI.Table["GUI_Extras"].Focus = true;
	}
	
	//------------------------------------------------
	// State play intro video
	
	void PlayMovieMobile_StateEnter()
	{
		mm.StartCoroutine(PlayIntroVideo());
	}
	
	//------------------------------------------------
	// State credits
	
	void Credits_StateEnter()
	{
		D_DrakkarGUI.FadeIn("GUI_Credits",EXTRA_TIME);
		D_DrakkarGUI.Table["GUI_Credits"].Focus = true;
	}
	
	void Credits_StateUpdate()
	{
		if(DrakkarInput.IsInside(mm.s_Credits_Back,1,0) || DrakkarInput.GetBack())
		{
			mm.Audio.PlaySound(mm.ButtonSound);
			D_DrakkarGUI.FadeOut("GUI_Credits",EXTRA_TIME);
			Change_State((byte)STATES.EXTRAS);
		}
	}
	
	void Credits_Menu_Stop(){
		D_DrakkarGUI.Table["GUI_Credits"].Focus = false;
	}
	
	void Credits_Menu_Resume()
	{
		D_DrakkarGUI.Table["GUI_Credits"].Focus = true;
	}

	//------------------------------------------------
	// State play video
	
	void PlayMovie_StateEnter()
	{
		
		// Fades the music out over 0.5 s, then PauseMusic pauses it.
		Tweener.LerpCallGUI(mm,FadeOutMusic,PauseMusic,0.5f);
	}
	
	void PlayMovie_StateUpdate()
	{
		// On touch release, goes back to EXTRAS, stops the movie GUI's audio and restarts this
		// component's audio at volume 0, rising to 1.
		if(DrakkarInput.GetTouchUp())
		{
			Change_State((byte)STATES.EXTRAS);
			D_DrakkarGUI.Table["GUI_Movie"].audio.Stop();
			audio.Play();
			Tweener.LerpCallGUI(mm,FadeInMusic,null,0.5f);
		}
	}
	
	private void FadeInMusic(float t)
	{
		audio.volume = t;
	}
	
	private void FadeOutMusic(float t)
	{
		audio.volume = 1 - t;
	}
	
	/// <summary>
	/// End callback of the fade-out; t is ignored.
	/// </summary>
	private void PauseMusic(float t)
	{
		audio.Pause();
	}
	//------------------------------------------------
	// State level select
	
	void LevelSelect_StateEnter()
	{
		// A positive AlternateMenu means the menu was loaded on return from a level. The loading
		// overlay fades out, and the flag is cleared so later entries take the normal path.
		if(MenuManager_SC.AlternateMenu > 0)
		{
			D_DrakkarGUI.Show("GUI_Loading");
			D_DrakkarGUI.FadeOut("GUI_Loading",mm.sceneFadeTime);
			
			MenuManager_SC.AlternateMenu = 0;
			if(!musicstart)
			{
				mm.audio.Play();
				musicstart = true;
			}
			// Returning from a level with a new world: the notice replaces the normal level select
			// setup, which runs again when the notice closes. If MaxLevel is already 60 or more no
			// notice is shown and the normal setup runs.
			if(MenuManager_SC.NewWorld)
			{
				MenuManager_SC.NewWorld = false;
				if(Equip.MaxLevel < 60)
				{
    				Change_State((byte)STATES.LEVEL_SELECT_NOTIFY_WORLD);
					return;
				}
			}
			
		}
		
		MenuManager_SC.NewWorld = false;
		
		D_DrakkarGUI.Hide("GUI_Notice");
		D_DrakkarGUI.Hide("GUI_Title");
		D_DrakkarGUI.Hide("GUI_Background");
		
		MenuBar_SC.Hide();
		// The fade-in runs only when the GUI is inactive, so re-entering from the store or the
		// world notice does not restart it.
		if(! D_DrakkarGUI.Table["GUI_LevelSelect"].gameObject.active)
		{
			D_DrakkarGUI.FadeIn("GUI_LevelSelect",0.2f);
		}
		mm.s_LevSelect_Notice.SetText(DrakkarText.Tables["Worlds"][0]["<clicktoselect>"]);
		// The background offset is 0.01 per world; world 2 sits at x = 0.02. Next is enabled for
		// worlds below 2 and Prev above 0, so only worlds 0 to 2 can be reached.
		mm.BackgroundScroller.localPosition = new Vector3(WaveSpawner_SC.World * 0.01f,0,0);
		mm.s_LevSelect_Next.SetEnableButton((WaveSpawner_SC.World < 2));
		mm.s_LevSelect_Prev.SetEnableButton((WaveSpawner_SC.World > 0));
		RebuildLevelButtons();
	}	
	
	void RebuildLevelButtons()
	{
		// Shows levels World*20 to World*20+19 as buttons 0 to 19. Example: World 1 and MaxLevel
		// 25 unlock buttons 0 to 5 (levels 20 to 25), and buttons 6 to 19 get frame 0 and are not
		// clickable. Only the first 19 buttons get number text.
		int base_level = WaveSpawner_SC.World * 20;
		for(int i = 0 + base_level; i < 20 + base_level; i++)
		{
			int html_pos = i - base_level; //html uses arrays from 0 to 19
			if(i < 19 + base_level){//level num button
				mm.s_LevSelect_Levels[html_pos].SetText((html_pos+1).ToString());
				
			}
			if(i > Equip.MaxLevel)
			{
				mm.s_LevSelect_Levels[html_pos].SetFrame(0);
				mm.s_LevSelect_Levels[html_pos].IsButton = false;
			}
			else
			{
				// The frame shows the trophy: 1 none, 2 gold, 3 silver, 4 bronze.
				switch(Equip.Levels[i].Trophy)
				{
					case TROPHY.NONE:
						mm.s_LevSelect_Levels[html_pos].SetFrame(1);
						break;
					case TROPHY.GOLD:
						mm.s_LevSelect_Levels[html_pos].SetFrame(2);
						break;
					case TROPHY.SILVER:
						mm.s_LevSelect_Levels[html_pos].SetFrame(3);
						break;
					case TROPHY.BRONZE:
						mm.s_LevSelect_Levels[html_pos].SetFrame(4);
									break;
				}
				mm.s_LevSelect_Levels[html_pos].IsButton = true;
			}
			
		}
		mm.s_LevSelect_Title.SetText(DrakkarText.Tables["Worlds"][0][WaveSpawner_SC.levelTags[WaveSpawner_SC.World]]);
	}
	
	void de_fade()
	{
		DrakkarFade.Fade_In(0.2f, null, mm);
	}
	
	/// <summary>
	/// Lerps from the current position on each call, so the scroll eases in rather than moving
	/// linearly.
	/// </summary>
	void scrollBackground(float t)
	{
		mm.BackgroundScroller.localPosition = Vector3.Lerp(mm.BackgroundScroller.localPosition, new Vector3(WaveSpawner_SC.World * 0.01f,0,0),t);
	}
	
	/// <summary>
	/// Runs when the scroll ends: input comes back, and the buttons and arrows are rebuilt for the
	/// new world.
	/// </summary>
	void scrollBackgroundEnd(float t)
	{
		mm.inputActive = true;
		D_DrakkarGUI.FadeIn("GUI_LevelSelect",0.2f);
			
		mm.s_LevSelect_Next.SetEnableButton((WaveSpawner_SC.World < 2));
		mm.s_LevSelect_Prev.SetEnableButton((WaveSpawner_SC.World > 0));
		RebuildLevelButtons();
	}
	
	void LevelSelect_StateUpdate()
	{
		// inputActive stays false while the background scrolls between worlds.
		if(!mm.inputActive) return;
		
		if(DrakkarInput.IsInside(mm.s_LevSelect_Back,1,0) || DrakkarInput.GetBack())
		{
			D_DrakkarGUI.FadeOut("GUI_LevelSelect",0.2f);
			D_DrakkarGUI.FadeIn("GUI_Title",0.2f);
			D_DrakkarGUI.FadeIn("GUI_Logo",0.2f);
			D_DrakkarGUI.FadeIn("GUI_Background",0.2f);
			MenuBar_SC.Show(mm);
			DrakkarFade.Fade_Out(0.2f, de_fade, mm);
			Change_State((byte)STATES.MAIN);
			mm.Audio.PlaySound(mm.ButtonSound);
		}
		
		if(DrakkarInput.IsInside(mm.s_LevSelect_Next,1,0))
		{
			mm.inputActive = false;
			// World changes before the tween starts, so scrollBackground already moves toward the
			// new world's offset.
			WaveSpawner_SC.World ++;
			Tweener.LerpCallGUI(mm,scrollBackground,scrollBackgroundEnd,0.5f);
			D_DrakkarGUI.FadeOut("GUI_LevelSelect",0.2f,false);
			mm.Audio.PlaySound(mm.ButtonSound);
		}
		if(DrakkarInput.IsInside(mm.s_LevSelect_Prev,1,0))
		{
			mm.inputActive = false;
			WaveSpawner_SC.World --;
			Tweener.LerpCallGUI(mm,scrollBackground,scrollBackgroundEnd,0.5f);
			D_DrakkarGUI.FadeOut("GUI_LevelSelect",0.2f,false);
			mm.Audio.PlaySound(mm.ButtonSound);
		}
		
		if(DrakkarInput.IsInside(mm.s_LevelSelect_Store,1,0))
		{
			Change_State((byte)STATES.LEVEL_SELECT_STOREWAIT);
			mm.Audio.PlaySound(mm.ButtonSound);
			Store_SC.Show(mm);
		}
		
		for (int i = 0; i < 20; i++)
		{
			//the selected level grows
			if(i == WaveSpawner_SC.Livello - WaveSpawner_SC.World*20)
			{
				mm.s_LevSelect_Levels[i].SetScale(1.2f, 1.2f);
				
				if(DrakkarInput.IsInside(mm.s_LevSelect_Levels[i]))
				{
					mm.s_LevSelect_Levels[i].SetColor(Color.white);
					
					if(DrakkarInput.GetTouchDown())
					{
						mm.Audio.PlaySound(mm.ButtonSound);
						Change_State((byte)STATES.LOAD);
						// Returns at once so nothing else in this frame runs after the state
						// change.
						return;
					}
				}
				else
				{
					mm.s_LevSelect_Levels[i].SetColor(Color.gray);
				}
			}
			else if(DrakkarInput.IsInside(mm.s_LevSelect_Levels[i], 1f, Color.white, Color.gray, 1.2f, 1f))
			{
				mm.s_LevSelect_Notice.SetText(DrakkarText.Tables["Worlds"][0]["<clicktostart>"]);
				WaveSpawner_SC.Livello = i + WaveSpawner_SC.World*20;
				mm.Audio.PlaySound(mm.ButtonSound);
			}
		}
	}
	
	
	/// <summary>
	/// Re-entering LEVEL_SELECT runs its enter handler again and refreshes the page after the store
	/// closes.
	/// </summary>
	void LevelSelect_Wait_For_StoreClosed(){
		Change_State((byte)STATES.LEVEL_SELECT);
	}
	
	void NotifyWorld_StateEnter()
	{
		// Raises MaxLevel to at least the first level of the next world, then moves to that world.
		// Example: MaxLevel 19 in World 0 becomes MaxLevel 20 in World 1.
		Equip.MaxLevel = Mathf.Max(Equip.MaxLevel, (WaveSpawner_SC.World + 1) * 20);
		WaveSpawner_SC.World ++;
		
		Confirm_SC.ShowAlert(DrakkarText.Tables["Worlds"][0]["<unlockedWorld>"], mm, "CloseNotify");
		
		// The new world's page is drawn behind the alert.
		D_DrakkarGUI.Table["GUI_LevelSelect"].Show();
		mm.BackgroundScroller.localPosition = new Vector3(WaveSpawner_SC.World * 0.01f,0,0);
		RebuildLevelButtons();
	}
	
	void NotifyWorld_CloseNotify()
	{
		D_DrakkarGUI.Table["GUI_LevelSelect"].Hide();
		// AlternateMenu is already 0 here, so LEVEL_SELECT takes its normal setup, and the raised
		// MaxLevel is then saved.
		Change_State((byte)STATES.LEVEL_SELECT);
		Equip.Save_Player();
	}
	
	//------------------------------------------------
	// State defocus
	
	void MSG_Menu_Resume()
	{
		Change_State((byte)STATES.MAIN);
	}
	
	//------------------------------------------------
	// State load
	
	void Load_StateEnter()
	{
		Tweener.LerpCallGUI(mm,FadeOutMusic,PauseMusic,0.5f);
		D_DrakkarGUI.FadeIn("GUI_Loading",mm.sceneFadeTime);
		// The timer lets the loading overlay finish fading in before the scene loads.
		Set_Timer(mm.sceneFadeTime + EXTRA_TIME);
	}
	
	void Load_StateTimer()
	{
		// Frees memory and unused assets before loading. Worlds 0 to 2 map to scenes, and any
		// other value loads nothing.
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		switch (WaveSpawner_SC.World)
		{
		case 0:
			Loader.Load("Transylvania");
			break;
		case 1:
			Loader.Load("Far East");
			break;
		case 2:
			Loader.Load("Fantasy");
			break;
		}
	}

	/// <summary>
	/// Runs on the external update event in every state and keeps the GUI delta time current.
	/// </summary>
	void External_Update()
	{
		DrakkarTime.Update_GUI_DeltaTime();
	}
}
