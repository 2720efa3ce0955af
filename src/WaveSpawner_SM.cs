/*
 * Runs one play session of a wave-based spawning game as a state machine, using a WaveSpawner_SC
 * component (held in ws) for the level data, HUD sprites and gameplay counters, and static
 * WaveSpawner_SC fields for state that several classes share. INIT loads the HUD and statistics
 * and requests CHANGE_LEVEL, which moves the camera to the level and, when its timer fires, goes
 * to WAIT_TO_SPAWN or BOSS_LEVEL. WAIT_TO_SPAWN counts down to SPAWN, which decides how many
 * objects to launch, picks each kind with ChooseSpawn and places it with SpawnCuttable. SPAWN goes
 * back to WAIT_TO_SPAWN when the wave is spent, or to CHANGE_LEVEL once the score target is
 * reached. External_Update handles the clock, HUD animation, pause, trap dragging and effect
 * timers, and the menu messages handle exit, retry and continue. Most handlers find the current
 * level as Livello - World*20, so those two values must stay consistent.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Drakkar;
using UnityEngine;
using Random = UnityEngine.Random;

public class WaveSpawner_SM : StateMachine
{
    /// <summary>
    /// Reports NETWORK_MODE.MONO to the StateMachine base class.
    /// </summary>
    public override NETWORK_MODE Get_NetMode()
    {
        return NETWORK_MODE.MONO;
    }

    /// <summary>
    /// State ids are cast to byte when passed to the base class, and NUM_STATES is last so its
    /// value equals the number of states given to Init_StateMachine in Awake.
    /// </summary>
    public new enum STATES : int
    {
        INIT = 0,
        CHANGE_LEVEL,

        NEW_LEVEL,

        SPAWN_BREAD,

        WAIT_TO_SPAWN,

        SPAWN,

        BOSS_LEVEL,

        END_GAME,

        PRE_ENDSTAGE,
        ENDSTAGE,

        NUM_STATES
    }

    /// <summary>
    /// Byte ids for messages registered with Register_Msg in Setup_States.
    /// </summary>
    public enum sm_messaggi : int
    {
        bread_cut = 0,
        update_score = 1,
    }

    /// <summary>
    /// Depth step between objects launched from the same point in one wave: SpawnCuttable pushes
    /// each object spawnPlane times this distance back along the spawn transform's forward axis.
    /// </summary>
    internal const float DistanceBetweenCuttables = 0.55f;
    /// <summary>
    /// State handed to Init_StateMachine in Awake as the starting state.
    /// </summary>
    public STATES InitialState;

    /// <summary>
    /// Set in Init_StateEnter by casting the base class's sc. Every other handler reads it, so INIT
    /// has to run before any other state or message.
    /// </summary>
    WaveSpawner_SC ws;

    //==================================================================================================
    //  INIZIALIZZAZIONE
    //==================================================================================================
    void Awake()
    {
        // The state count and the initial state are both cast to byte, so every STATES value must
        // fit in a byte.
        Init_StateMachine((byte) STATES.NUM_STATES, (byte) InitialState);
    }

    #region FSM Set-Up
    /// <summary>
    /// Binds each state's ENTER, UPDATE, TIMER and EXIT handlers and the named messages. Each
    /// Set_State_Event and Register_State_Msg call applies to the state chosen by the Edit_State
    /// call before it, so that order must be kept.
    /// </summary>
    protected override void Setup_States()
    {
        //=========================================================================================================
        //	MESSAGGI

        Register_Msg((byte) sm_messaggi.update_score, Msg_UpdateScore);

        // External_Update is bound to EXTERNAL_UPDATE rather than to any one state, so its HUD,
        // pause and drag handling does not depend on the current state.
        Set_Event((byte) SM_EVENT.EXTERNAL_UPDATE, External_Update);

        // These string messages come from the report and pause menus: Exit returns to a menu or
        // the finale, Retry reloads the world scene, and Play resumes or moves to the next level.
        Register_Msg("Exit",  MSG_Yes_Exit);
        Register_Msg("Retry", MSG_Yes_Retry);
        Register_Msg("Play",  MSG_Play);

        //	INIT
        Edit_State((byte) STATES.INIT);
        Set_State_Event(SM_STATE_EVENT.ENTER, Init_StateEnter);
        Set_State_Event(SM_STATE_EVENT.EXIT, Init_StateExit);

        // NEW LEVEL 
        Edit_State((byte) STATES.NEW_LEVEL);
        Set_State_Event(SM_STATE_EVENT.ENTER, NewLevel_StateEnter);

        // CHANGE LEVEL 
        Edit_State((byte) STATES.CHANGE_LEVEL);
        Set_State_Event(SM_STATE_EVENT.ENTER, ChangeLevel_StateEnter);
        Set_State_Event(SM_STATE_EVENT.TIMER, ChangeLevel_StateTimer);
        Set_State_Event(SM_STATE_EVENT.EXIT, ChangeLevel_StateExit);

        // WAIT TO SPAWN
        Edit_State((byte) STATES.WAIT_TO_SPAWN);
        Set_State_Event(SM_STATE_EVENT.ENTER, Wait_StateEnter);
        Set_State_Event(SM_STATE_EVENT.UPDATE, Wait_StateUpdate);
        // YesChoice and NO are registered only while editing WAIT_TO_SPAWN here and SPAWN below,
        // so they are bound to those two states.
        Register_State_Msg("YesChoice", SetWeaponChange);
        Register_State_Msg("NO", ResumeChoice);

        // SPAWN MUNNY 
        Edit_State((byte) STATES.SPAWN);
        Set_State_Event(SM_STATE_EVENT.ENTER, Spawn_StateEnter);
        Set_State_Event(SM_STATE_EVENT.UPDATE, Spawn_StateUpdate);
        Register_State_Msg("YesChoice", SetWeaponChange);
        Register_State_Msg("NO", ResumeChoice);

        // END GAME
        Edit_State((byte) STATES.END_GAME);
        Set_State_Event(SM_STATE_EVENT.ENTER, EndGame_StateEnter);
        Set_State_Event(SM_STATE_EVENT.UPDATE, EndGame_StateUpdate);

        // PRE ENDSTAGE
        Edit_State((byte) STATES.PRE_ENDSTAGE);
        Set_State_Event(SM_STATE_EVENT.ENTER, Pre_EndStage_StateEnter);

        // END STAGE 
        Edit_State((byte) STATES.ENDSTAGE);
        Set_State_Event(SM_STATE_EVENT.ENTER, EndStage_StateEnter);

        // BOSS LEVEL 
        Edit_State((byte) STATES.BOSS_LEVEL);
        Set_State_Event(SM_STATE_EVENT.ENTER, BossLevel_StateEnter);
        Set_State_Event(SM_STATE_EVENT.UPDATE, BossLevel_StateUpdate);
    }
    #endregion FSM Set-Up

    //==================================================================================================
    //
    //  MESSAGGI
    //
    //==================================================================================================
    void Msg_UpdateScore()
    {
        // The gold shown is the gold earned this session plus the stored Equip.Gold.
        ws.s_LocalGold.SetText(( WaveSpawner_SC.LocalGold + Equip.Gold ).ToString());

        // On a boss level the target bar shows damage dealt instead of score progress.
        if( WaveSpawner_SC.GetLevel().BossLevel )
        {
            // The cast makes the division floating-point. For example, 30 health left of 100 gives
            // 1 - 0.3 = 0.7 of the bar filled. Clamp01 keeps the bar between 0 and 1 even when
            // health goes below zero.
            ws.targetBar = 1 - Mathf.Clamp01( (float) ws.Boss.currentBossHealth/ws.Boss.BossHealth );
        }
        else
        {
            // Score progress. For example, 250 points against a target of 500 fills half the bar,
            // and any score above the target stays at 1. External_Update eases currentTargetBar
            // toward this value.
            ws.targetBar = Mathf.Clamp01( (float) WaveSpawner_SC.PunteggioLocal/ WaveSpawner_SC.GetLevel().PunteggioTarget );
        }
    }

    //==================================================================================================
    //
    //  STATI
    //
    //==================================================================================================

    //================================================================
    //                          INIT
    //================================================================	

    void Init_StateEnter()
    {
        // Runs once when the scene starts. It sets the horizontal scale, wires ws and the static
        // WaveSpawner_SC fields, gets the HUD sprites, resets the session counters, and requests
        // CHANGE_LEVEL.
        Debug.Log( "WaveSpawner Init" );

        D_DrakkarGUI.Show( "GUI_Loading" );

        // The aspect-ratio checks run in order with no else, so if more than one matched, the last
        // match would set the scale. A ratio that matches none leaves localScale unchanged.
        if( DrakkarVideo.IsAspectRatio( 1.7777778f ) )
        {
            sc._transform.localScale = new Vector3( 1.0f,1.0f,1.0f );
        }

        if( DrakkarVideo.IsAspectRatio( 1.6f ) )
        {
            sc._transform.localScale = new Vector3( 0.91f,1.0f,1.0f );
        }

        if( DrakkarVideo.IsAspectRatio( 1.5f ) )
        {
            sc._transform.localScale = new Vector3( 0.85f,1.0f,1.0f );
        }

        if( DrakkarVideo.IsAspectRatio( 1.33333334f ) )
        {
            sc._transform.localScale = new Vector3( 0.77f,1.0f,1.0f );
        }

        ws                        = (WaveSpawner_SC) sc;
        WaveSpawner_SC.instance   = ws;
        WaveSpawner_SC.World      = ws.world;
        // Keeps Livello at or above World*20, so the level index Livello - World*20 used
        // everywhere is never negative. For example, world 1 with Livello 5 becomes 20, which is
        // index 0.
        WaveSpawner_SC.Livello     =  Mathf.Max( WaveSpawner_SC.Livello, ws.world * 20 );
        
        // Session stats are created once if missing, and LocalStats.Init below clears them every
        // time. GameStats is initialized only when it is first created, so its totals carry over
        // between loads.
        if( WaveSpawner_SC.LocalStats == null )
            WaveSpawner_SC.LocalStats = new Statistics();

        if( WaveSpawner_SC.GameStats == null ){
            WaveSpawner_SC.GameStats = new Statistics();
            WaveSpawner_SC.GameStats.Init();
        }
        // maxLevels copies the length of the Levels array. The level index must stay below it.
        ws.maxLevels = ws.Levels.Length;

        WaveSpawner_SC.LocalStats.Init();

        ws.Characters.Init();

        ws.bonuslist = new LevelBonus[30];

        // Eight audio channels are created, and only channels 1 to 6 are given to automatic
        // allocation.
        ws.Audio = new AudioManager( ws._gameObject,8 );
        ws.Audio.SetAutoChannelRange( 1,6 );

        WaveSpawner_SC.Lower_Limit = ws.LowerLimit.position.y;
        ws.mainCamera        = Camera.mainCamera;      

        #region GUI
        D_DrakkarGUI.SetGUI("GUI_Traps");

        // D_DrakkarGUI.Sprite and SpriteArray look up sprites in the GUI most recently chosen with
        // SetGUI, so each group of lookups must follow its own SetGUI call.
        ws.s_TrapSlots = D_DrakkarGUI.SpriteArray("Slot_1", WaveSpawner_SC.TrapsIconNumber);
        ws.DragTrapBar = D_DrakkarGUI.Sprite("Release Bar");

        ws.s_WeaponSlots = D_DrakkarGUI.SpriteArray("SlotW_1",3);
        ws.s_WeapSelect  = D_DrakkarGUI.Sprite("Select");

        D_DrakkarGUI.SetGUI( "!GUI_Main");

        ws.s_JackScritta = D_DrakkarGUI.Sprite("Jack Scritta");
        ws.s_JackLoot   = D_DrakkarGUI.Sprite("Monete");

        ws.s_LocalGold      = D_DrakkarGUI.Sprite("LocalGold");
        ws.s_Health         = D_DrakkarGUI.Sprite("Health bar");
        ws.s_Time           = D_DrakkarGUI.Sprite("Time");
        ws.s_Target         = D_DrakkarGUI.Sprite("Target bar");

        ws.s_CoinIcon       = D_DrakkarGUI.Sprite("Coin icon");
        ws.s_HealthIcon     = D_DrakkarGUI.Sprite("Health icon");
        ws.s_TimeIcon       = D_DrakkarGUI.Sprite("Time icon");

        ws.s_Pause          = D_DrakkarGUI.Sprite("Pause");

        ws.s_Ammo = D_DrakkarGUI.Sprite("Ammo");

        ws.s_WeaponGradient = D_DrakkarGUI.Sprite("Gradient");

        ws.s_Special_Kills  = D_DrakkarGUI.SpriteArray("Special Kill 00",5);
        ws.s_BalloonsNotice = D_DrakkarGUI.Sprite("Balloons");
        ws.s_Multiplier     = D_DrakkarGUI.Sprite("Multiplier");

        ws.s_Hits           = D_DrakkarGUI.SpriteArray("Hit 00",5);
        ws.s_Combo          = D_DrakkarGUI.Sprite("Combo");
        ws.s_NoAmmo         = D_DrakkarGUI.Sprite("Scarico");
        #endregion GUI

        #region GUI_Report
        D_DrakkarGUI.SetGUI( "GUI_Report" );

        ws.s_Report_Title        = D_DrakkarGUI.Sprite("Title");
        ws.s_Report_Exit         = D_DrakkarGUI.Sprite("Exit");
        ws.s_Report_Next         = D_DrakkarGUI.Sprite("Next");
        ws.s_Report_Retry        = D_DrakkarGUI.Sprite("Retry");
        ws.s_Report_Store        = D_DrakkarGUI.Sprite("Store");

        ws.s_Report_Polaroid     = D_DrakkarGUI.Sprite("Polaroid");
        ws.s_Report_PostIt       = D_DrakkarGUI.Sprite("Post-it");

        ws.s_Report_Multipliers  = D_DrakkarGUI.Sprite("Multipliers");
        ws.s_Report_SubTotals    = D_DrakkarGUI.Sprite("SubTotals");
        ws.s_Report_Coin         = D_DrakkarGUI.Sprite("Coin");
        ws.s_Report_Total        = D_DrakkarGUI.Sprite("Total");
        ws.s_Report_TotalLine    = D_DrakkarGUI.Sprite("Total Line");
        ws.s_Report_Resume       = D_DrakkarGUI.Sprite("Resume");
        #endregion GUI_Report

        // Calling AddPoints, GetDamage and AddGold with zero refreshes their HUD readouts without
        // changing any value.
        ws.AddPoints( 0 );
        ws.GetDamage( 0 );

        ws.currentHealthBar 	= ws.healthBar = 1.0f;

        WaveSpawner_SC.LocalGold = 0;
        ws.AddGold( 0 );

        // Starting clock for the level, scaled by LevelTimeMultiplier. On the Wave == 0 path,
        // ChangeLevel_StateEnter sets Tempo again from the level's Tempo without the multiplier.
        ws.Tempo				= WaveSpawner_SC.GetLevel().Tempo * WaveSpawner_SC.LevelTimeMultiplier;
        ws.GameplayStart        = true;

        ws.mainCamera.enabled	= true;

        ws.Record = false;

        ws.Wave = 0;

        // The alive lists are replaced with new lists, so references from an earlier scene no
        // longer count. ClearAll and the spawn code add to and remove from these lists.
        WaveSpawner_SC.AliveMunny     = new System.Collections.ArrayList(10);
        WaveSpawner_SC.AliveTraps     = new System.Collections.ArrayList(10);
        WaveSpawner_SC.AliveBonuses   = new System.Collections.ArrayList(10);

        ws.newTouchType = Equip.WeaponType;
        // newWeaponIndex takes the slot stored for the currently equipped weapon type, using the
        // Touch_Type value as the slot index.
        ws.newWeaponIndex = Equip.WeaponSlots[ (int) Equip.WeaponType ];

        Trail_Maker.mainCameraTransform.audio.Play();
        // Music plays at full volume when Equip.MusicLoud is set, and at half volume otherwise.
        Trail_Maker.mainCameraTransform.audio.volume = Equip.MusicLoud ? 1.0f:0.5f;

        #region Tempi
        Drakkar.DrakkarTime.Update_GUI_DeltaTime();
        DrakkarTime.SetPause(false);
        #endregion Tempi

        // CHANGE_LEVEL is requested here, but the statements below still run inside this method
        // once Change_State returns.
        Change_State( (byte) STATES.CHANGE_LEVEL );

        Equip.Init();
        // Score starts at zero, and the icon, ammo and report refreshes after it read the Equip
        // state that Equip.Init has just set up.
        WaveSpawner_SC.PunteggioLocal = 0;

        ws.HandleTrapsIcons();
        ws.HandleWeaponsIcons();

        Trail_Maker.instance.UpdateAmmo();
        Trail_Maker.instance.ChangeWeaponIcon();

        Report_SC.Open = false;
    }

    void Init_StateExit()
    {
        // Fades the loading screen out over one second once INIT is left.
        D_DrakkarGUI.FadeOut("GUI_Loading",1);
    }

    //================================================================
    //                          NEW LEVEL
    //================================================================	
    void NewLevel_StateEnter()
    {
        // Reached from CHANGE_LEVEL when a level ends with waves already played. It resets the
        // combo multiplier and its HUD counter before LevelComplete runs.
        ws.currentMultiplier 		= 1;
        ws.MultiplierValue			= 1.0f;
        ws.s_Multiplier.SetEnable(false);

        ws.LevelComplete();
    }

    //================================================================
    //                          Esci dal livello
    //================================================================	
    void MSG_Yes_Exit()
    {
        // If the current level index is below Levels.Length - 1 there is a next level, so the
        // music fades and the game returns to the main menu. For example, with 20 levels, World 1
        // and Livello 38 give index 18, which is below 19. Livello 39 gives index 19 and takes the
        // last-level branch.
        D_DrakkarGUI.FadeIn("GUI_Loading",0.9f);

        if( WaveSpawner_SC.Livello - WaveSpawner_SC.World*20 < ws.Levels.Length -1 )
        {
            Tweener.LerpCallGUI( ws,FadeOutMusic,ToMainMenu,1 );
        }
        else
        {
            // On the last level the highest reached level is recorded. The finale loads only in
            // world 2 and only when the boss has no health left.
            Equip.MaxLevel = Mathf.Max( WaveSpawner_SC.Livello,Equip.MaxLevel );

            if( WaveSpawner_SC.World == 2 && WaveSpawner_SC.instance.Boss.currentBossHealth <= 0 )
            {
                  Tweener.LerpCallGUI( ws,null,ToFinale,1 );
            }
            else
            {
                Tweener.LerpCallGUI( ws,null,ToMainMenu,1 );
            }
        }
    }

    /// <summary>
    /// Callback for the end of the one-second LerpCallGUI fade. It saves progress first, then
    /// clears the session's objects and statics, then unloads unused assets before loading the menu
    /// scene.
    /// </summary>
    private void ToMainMenu( float t )
    {
        Equip.Save_Achievements();
        Equip.Save_Equip();
        Equip.Save_Player();

        ClearAll();

        // AlternateMenu is set to 1 here and to 0 in ToFinale, and MenuManager_SC reads it after
        // the scene loads.
        MenuManager_SC.AlternateMenu = 1;

        GC.Collect();
        Resources.UnloadUnusedAssets();

        Loader.Load("MainMenu");
    }

    /// <summary>
    /// Same save, clear and unload order as ToMainMenu, but it loads the end-of-game scene and sets
    /// AlternateMenu to 0.
    /// </summary>
    void ToFinale( float t )
    {
        Equip.Save_Achievements();
        Equip.Save_Equip();
        Equip.Save_Player();

        ClearAll();

        MenuManager_SC.AlternateMenu = 0;

        GC.Collect();
        Resources.UnloadUnusedAssets();

        Loader.Load("_EndOfGame");
    }

    //================================================================
    //                          Riprova Livello
    //================================================================	
    void MSG_Yes_Retry()
    {
        // The pause is lifted first so the fade and the tween can run while the pause menu is
        // open.
        DrakkarTime.SetPause(false);
        D_DrakkarGUI.FadeIn("GUI_Loading",0.9f);

        // Retrying after a completed level still unlocks the next one: MaxLevel becomes at least
        // Livello + 1.
        if( Report_SC.instance.report_mode == REPORT_MODE.LEVEL_COMPLETE )
        {
            Equip.MaxLevel = Mathf.Max( WaveSpawner_SC.Livello+1,Equip.MaxLevel );
        }

        Tweener.LerpCallGUI(ws, FadeOutMusic, ReloadLevel, 1);
    }

    /// <summary>
    /// Reloads the scene for the current world. A World value other than 0, 1 or 2 matches no case,
    /// so nothing is loaded.
    /// </summary>
    void ReloadLevel( float t )
    {
        ClearAll();

        GC.Collect();
        Resources.UnloadUnusedAssets();

        switch( WaveSpawner_SC.World )
        {
            case 0:
                Loader.Load( "Transylvania" );
                break;

            case 1:
                Loader.Load( "Far East" );
                break;

            case 2:
                Loader.Load( "Fantasy" );
                break;
        }
    }

    //================================================================
    //                          Ingame Music Fade-Out
    //================================================================	

    void FadeOutMusic( float t )
    {
        // Driven by the tween with t going from 0 to 1, so the volume drops from 1 to 0. For
        // example, t = 0.25 gives 0.75.
        Trail_Maker.instance.mainCamera.audio.volume = 1.0f - t;
    }
    void LerpColor( float t )
    {

    }

    //==================================================================================================
    //
    //  NEW - CLEAR ALL
    //
    //==================================================================================================
    public void ClearAll()
    {
        // Tears down the session before a scene change. External coroutines are stopped through
        // the stopCoroutines delegate, live objects are deactivated, the lists and pools are
        // emptied, spawner templates are destroyed and the tutorial queue is cleared.
        DrakkarTime.SetPause(false);

        if( WaveSpawner_SC.stopCoroutines != null )
            WaveSpawner_SC.stopCoroutines();

        // Live objects are stopped and deactivated before the lists are cleared, so none of them
        // keeps running a coroutine after the list drops it.
        for( int i = 0; i < WaveSpawner_SC.AliveMunny.Count; i ++ )
        {
            ((Cuttable)WaveSpawner_SC.AliveMunny[i]).StopAllCoroutines();
            ((Cuttable)WaveSpawner_SC.AliveMunny[i]).gameObject.SetActiveRecursively( false );
        }
        WaveSpawner_SC.AliveMunny.Clear();
        WaveSpawner_SC.AliveTraps.Clear();
        WaveSpawner_SC.AliveBonuses.Clear();

        // The pools are cleared before their Template objects are destroyed.
        foreach( D_MainSpawner.MiniSpawner ms in ws.Characters.MunnyCutPieces ){ ms.Clear(); }
        foreach( D_MainSpawner.MiniSpawner ms in ws.Characters.NonShooters ){ ms.Clear(); }
        foreach( D_MainSpawner.MiniSpawner ms in ws.Characters.Shooters ){ ms.Clear(); }

        for( int i = 0;i < ws.Characters.NonShooters.Length;i++ )
        {
            UnityEngine.Object.Destroy( ws.Characters.NonShooters[i].Template );
        }

        for( int i = 0;i < ws.Characters.Shooters.Length;i++ )
        {
            UnityEngine.Object.Destroy( ws.Characters.Shooters[i].Template );
        }

        for( int i = 0;i < ws.Characters.MunnyCutPieces.Length;i++ )
        {
            UnityEngine.Object.Destroy( ws.Characters.MunnyCutPieces[i].Template );
        }

        Trail_Maker.instance.StopAllCoroutines();
        ws.StopAllCoroutines();
        Tutorial.Coda.Clear();

        ws.Boss.StopAllCoroutines();

        D_MainSpawner.instance.Clear();

        // The delegate is static and would survive the scene load, so it is set to null here to
        // drop handlers from this scene.
        WaveSpawner_SC.stopCoroutines = null;
        Debug.Log( "Clear All" );

    }

    //==================================================================================================
    //
    //  GIOCA
    //
    //==================================================================================================
    void MSG_Play()
    {
        // Play has three meanings. It unpauses if the game is paused. It advances to the next
        // level when one exists. On the last level it goes to the finale in world 2 and to the
        // main menu otherwise, without the boss-health check that MSG_Yes_Exit makes.
        ws.HandleWeaponsIcons();

        if( Drakkar.DrakkarTime.Pause )
        {
            Drakkar.DrakkarTime.SetPause( false );
        }
        else if( WaveSpawner_SC.Livello - WaveSpawner_SC.World*20 < ws.Levels.Length -1 )
        {
            // Wave is set to 0 before CHANGE_LEVEL so that ChangeLevel_StateEnter loads the new
            // level instead of sending the game to NEW_LEVEL.
            ws.Wave = 0;
            WaveSpawner_SC.Livello ++;
            Equip.MaxLevel = Mathf.Max( WaveSpawner_SC.Livello,Equip.MaxLevel );

            Drakkar.D_DrakkarGUI.FadeIn( "!GUI_Main",0.5f );
            Drakkar.D_DrakkarGUI.FadeIn( "GUI_Traps",0.5f );

            Trail_Maker.instance.WeaponCamera.enabled = true;
            ws.GameplayStart = true;

            Change_State( (byte) STATES.CHANGE_LEVEL );
        }
        else
        {
            Equip.MaxLevel = Mathf.Max( WaveSpawner_SC.Livello,Equip.MaxLevel );

            Drakkar.D_DrakkarGUI.FadeIn("GUI_Loading",0.9f);

            if( WaveSpawner_SC.World == 2 )
                Tweener.LerpCallGUI( ws,null,ToFinale,1 );
            else
                Tweener.LerpCallGUI( ws,null,ToMainMenu,1 );
        }
    }
    #region Spawn

    //==================================================================================================
    //
    //  CHANGE LEVEL
    //
    //==================================================================================================
    //================================================================
    //                          CHANGE LEVEL
    //================================================================	
    void ChangeLevel_StateEnter()
    {
        // Gameplay stops while the level changes. Each equipped weapon's visual for slots 0, 2 and
        // 3 is hidden, and Clamp turns an empty slot (-1) into index 0 so the array lookup stays
        // in range.
        ws.GameplayStart = false;

        Trail_Maker.trails_go[Mathf.Clamp(Equip.WeaponSlots[0], 0, 100)].SetActiveRecursively(false);
        Trail_Maker.taps_go  [Mathf.Clamp(Equip.WeaponSlots[2], 0,100 )].SetActiveRecursively(false);
        Trail_Maker.beams_go [Mathf.Clamp(Equip.WeaponSlots[3], 0, 100) ].SetActiveRecursively(false);

        // Every live object is hidden and the list emptied, so the new level starts with no munny
        // on screen.
        foreach( Cuttable c in WaveSpawner_SC.AliveMunny )
        {
            c.gameObject.SetActiveRecursively( false );
        }

        WaveSpawner_SC.AliveMunny.Clear();

        GC.Collect();

        // If waves have been played, the current level has just finished, so the game goes to
        // NEW_LEVEL for the completion flow and does not reload the level here.
        if( ws.Wave != 0 )
        {
            Change_State( (byte) STATES.NEW_LEVEL );
            return;
        }

        // Moves to the level at index Livello - World*20. Tempo is then set from that level and
        // the state timer is set to the camera transition time, which is when
        // ChangeLevel_StateTimer fires.
        ws.MoveToLevel( WaveSpawner_SC.Livello - WaveSpawner_SC.World*20 );

        ws.Tempo = WaveSpawner_SC.GetLevel().Tempo;

        Set_Timer( WaveSpawner_SC.GetLevel().CameraSettings.TransitionTime );

        ws.newWeaponWave = 0;

        if( Trail_Maker.instance.CurrentlySelectedWeapon )
            Trail_Maker.instance.CurrentlySelectedWeapon.SetActiveRecursively(true);

        // The count of Jack appearances is reset only for levels that have any robberies.
        if( WaveSpawner_SC.GetLevel().Jack_Robbery > 0 )
            ws.JackAppears = 0;

        ws.HandleWeaponsIcons();
        Trail_Maker.instance.UpdateAmmo();
    }

    /// <summary>
    /// Runs after the camera transition time. It resets the HUD bars and then goes to BOSS_LEVEL
    /// for boss levels and to WAIT_TO_SPAWN for the rest.
    /// </summary>
    void ChangeLevel_StateTimer()
    {
        ws.ResetLevelBars();
        ws.HandleWeaponsIcons();

        if( !WaveSpawner_SC.GetLevel().BossLevel )
        {
            Change_State( (byte) STATES.WAIT_TO_SPAWN );
        }
        else
        {
            Change_State( (byte) STATES.BOSS_LEVEL );
        }
    }

    /// <summary>
    /// Leaving CHANGE_LEVEL starts the level's wave count and camera time at zero, schedules the
    /// first bonus and shows the level's bonus objects. SetupNewLevel hides the previous level's
    /// bonus objects.
    /// </summary>
    void ChangeLevel_StateExit()
    {
        ws.Wave = 0;
        ws.cameraLevelTime = 0;

        ws.InitializeNextBonusTime();

        foreach( LevelBonus bns in WaveSpawner_SC.GetLevel().Bonuses.Instances )
        {
            bns._gameObject.SetActiveRecursively( true );
        }
    }

    //================================================================
    //                          FINE GIOCO
    //================================================================	

    void EndGame_StateEnter()
    {
        // END_GAME freezes the clock and stops gameplay. Its update waits until no spawned objects
        // are left before going to PRE_ENDSTAGE.
        ws.Tempo				= 0;

        ws.GameplayStart		= false;
    }

    void EndGame_StateUpdate()
    {
        if( WaveSpawner_SC.Spawned <= 0 )
        {
            Change_State( (byte) STATES.PRE_ENDSTAGE );
        }
    }

    //================================================================
    //                          PRE ENDSTAGE
    //================================================================	
    void Pre_EndStage_StateEnter()
    {
        // The fade starts 0.6 s after entering and lasts 0.4 s, so it ends at 1.0 s, when the
        // one-second timer switches to ENDSTAGE.
        Tweener.DelayCall( ws,FadeOut,0.6f );
        Set_Timer_ChangeState( 1,(byte)STATES.ENDSTAGE );
    }

    void FadeOut( float t )
    {
        DrakkarFade.Fade_Out( 0.4f,null,ws );
    }


    //================================================================
    //                          FINE LIVELLO
    //================================================================	
    void EndStage_StateEnter()
    {
        // ENDSTAGE only disables the main camera. Nothing else is set up here.
        ws.mainCamera.enabled = false;
    }

    #endregion Spawn

    //==================================================================================================
    //
    //  Attesa
    //
    //==================================================================================================
    void Wait_StateEnter()
    {
        // Tutorials are offered by equipment. A trap tutorial shows if any of the three trap slots
        // is non-zero. The weapon-change tutorial shows if both slot 0 and slot 2 are filled (not
        // -1). Gun and beam tutorials depend on the weapon type.
        if( Equip.TrapSlots[0] != 0 ||
           Equip.TrapSlots[1] != 0 ||
           Equip.TrapSlots[2] != 0 )
            Tutorial.ShowTutorial( TUTORIALS.TUT_TRAP );

        if( Equip.WeaponSlots[0] != -1 &&
           Equip.WeaponSlots[2] != -1 )
            Tutorial.ShowTutorial( TUTORIALS.TUT_CHANGEWEAPON );

        if( Equip.WeaponType == Touch_Type.TAPHOLD )
            Tutorial.ShowTutorial( TUTORIALS.TUT_GUN );

        if( Equip.WeaponType == Touch_Type.DOUBLE )
            Tutorial.ShowTutorial( TUTORIALS.TUT_BEAM );

        GC.Collect();

        ws.HandleWeaponsIcons();

        ws.GameplayStart = true;
        DrakkarTime.SetPause(false);

        // Level index: for example, Livello 23 in World 1 gives index 3.
        int levelIndex = WaveSpawner_SC.Livello - WaveSpawner_SC.World*20;

        // Time.timeScale is set to the level's Velocita, so the whole level runs at that speed.
        Time.timeScale = ws.Levels[ levelIndex ].Velocita;

        // The wait is AttesaSpawn times Velocita. For example, AttesaSpawn 2 at Velocita 1.5 gives
        // 3. The same value goes both to innerTimer, counted down in Wait_StateUpdate, and to the
        // state timer.
        ws.innerTimer = ws.Levels[levelIndex].AttesaSpawn*ws.Levels[ levelIndex ].Velocita;

        Set_Timer_ChangeState( ws.Levels[levelIndex].AttesaSpawn*ws.Levels[ levelIndex ].Velocita, (byte) STATES.SPAWN );
    }

    void Wait_StateUpdate()
    {
        // While paused nothing counts down, so the wait resumes where it stopped.
        if( DrakkarTime.Pause )
            return;

        if( ws.GameplayStart && WaveSpawner_SC.Spawned <= 0 )
        {
            Change_State( (byte) STATES.WAIT_TO_SPAWN );
        }

        ws.HandleLevelCamera();
        ws.HandleLevelBonuses();

        // innerTimer counts down with DrakkarTime.DeltaTime, and when it reaches zero
        // Force_Change_State goes to SPAWN whether or not the state timer has already fired.
        ws.innerTimer -= DrakkarTime.DeltaTime();

        if( ws.innerTimer <= 0 )
        {
            Force_Change_State( (byte) STATES.SPAWN );
        }
    }

    /// <summary>
    /// Answer to the weapon-choice prompt: automatic weapon switching is turned on and the prompt
    /// is not asked again, then play resumes.
    /// </summary>
    void SetWeaponChange()
    {
        Equip.AutoWeapons = true;
        Equip.AutoWeaponsChoice = false;

        Trail_Maker.instance.AutoWeapons();

        ResumeChoice();
    }

    /// <summary>
    /// Both answers end by lifting the pause that the prompt set.
    /// </summary>
    void ResumeChoice()
    {
        DrakkarTime.SetPause(false);
    }

    //==================================================================================================
    //
    //  SPAWN
    //
    //==================================================================================================

    void Spawn_StateEnter()
    {
        // Wave counts the waves played in this level. ChooseSpawn holds shooters and malus items
        // back until Wave is above 1.
        ws.Wave ++;

        var levelIndex = WaveSpawner_SC.Livello - WaveSpawner_SC.World*20;

        // The number to spawn is a random entry of Quantita. For example, with Quantita {1, 3, 5},
        // each value has a one-in-three chance.
        int choice = ws.Levels[ levelIndex ].Quantita[Random.Range( 0,ws.Levels[levelIndex].Quantita.Length )];
        BeginSpawn( choice );

        // A count of 1 always spawns at once. Counts of 2 or 3 spawn all at once or one after
        // another, with an even chance, since Range(0, 2) returns 0 or 1. Larger counts are always
        // spread out, FrequenzaSpawn seconds apart. A count of 0 or less goes through the 2-to-3
        // branch but spawns nothing, because the loops run Spawned times.
        if( choice == 1 )
        {
            SingleSpawn();
        }
        else if( choice <= 3 )
        {
            if( Random.Range( 0,2 ) == 0 )
            {
                SingleSpawn( );
            }
            else
            {
                MultipleSpawn( ws.Levels[ levelIndex ].FrequenzaSpawn );
            }
        }
        else
        {
            MultipleSpawn( ws.Levels[ levelIndex ].FrequenzaSpawn );
        }
    }

    void Spawn_StateUpdate()
    {
        // The score check comes first, so reaching the target ends the level once the wave is done
        // or nothing is left alive. The change waits until no tutorial is queued or open.
        if( ws.GameplayStart )
        {
            // BASTA ASPETTARE CHE IL PUNTEGGIO E' RAGGIUNTO!! Altrimenti il conto si blocca!
            if( WaveSpawner_SC.PunteggioLocal  >= ws.GetTargetScore() )
            {
                if( WaveSpawner_SC.Spawned <= 0 || WaveSpawner_SC.AliveMunny.Count + WaveSpawner_SC.AliveBonuses.Count <= 0 )
                    if( Tutorial.Coda.Count == 0 && ! Tutorial.TutorialOpen )
                    {
                        // CHANGE_LEVEL with Wave above 0 leads on to NEW_LEVEL for the completion
                        // flow.
                        Change_State( (byte) STATES.CHANGE_LEVEL );
                        return;
                    }
            }

            // With the target not reached, a finished wave goes back to WAIT_TO_SPAWN for the next
            // wave.
            if( WaveSpawner_SC.Spawned <= 0 && ws.GameplayStart )
            {
                Change_State( (byte) STATES.WAIT_TO_SPAWN );
            }
        }

        // The camera and the level bonuses update every frame in SPAWN, even when gameplay is
        // stopped.
        ws.HandleLevelCamera();
        ws.HandleLevelBonuses();
    }

    void BossLevel_StateEnter()
    {
        // Same tutorial checks as Wait_StateEnter, without the weapon-change one.
        if( Equip.TrapSlots[0] != 0 ||
            Equip.TrapSlots[1] != 0 ||
            Equip.TrapSlots[2] != 0 )
            Tutorial.ShowTutorial( TUTORIALS.TUT_TRAP );

        if( Equip.WeaponType == Touch_Type.TAPHOLD )
            Tutorial.ShowTutorial( TUTORIALS.TUT_GUN );

        if( Equip.WeaponType == Touch_Type.DOUBLE )
            Tutorial.ShowTutorial( TUTORIALS.TUT_BEAM );

        GC.Collect();

        ws.GameplayStart = true;
        DrakkarTime.SetPause(false);

        var levelIndex = WaveSpawner_SC.Livello - WaveSpawner_SC.World*20;

        Time.timeScale = ws.Levels[ levelIndex ].Velocita;

        // Boss levels ignore Quantita waves. Wave and Spawned start at zero, and spawns come only
        // from the timer in BossLevel_StateUpdate.
        ws.Wave = 0;
        ws.newWeaponWave = 0;
        WaveSpawner_SC.Spawned = 0;

        SetupBoss();
    }

    void SetupBoss()
    {
        // The boss object is activated before MSG_Intro is sent to it.
        ws.Boss._gameObject.SetActiveRecursively( true );
        ws.Boss.MSG_Intro();
    }

    void BossLevel_StateUpdate()
    {
        // Timer for the boss fight's support spawns, advanced with DrakkarTime.DeltaTime so it
        // stops while paused.
        ws.Boss.bonusSpawnTime += DrakkarTime.DeltaTime();

        if( ws.Boss.bonusSpawnTime >= ws.Boss.BonusSpawnTime )
        {
            // The timer goes back to 0 and is not reduced by the threshold, so any overshoot is
            // lost. For example, with BonusSpawnTime 5, reaching 5.02 spawns one object and
            // restarts from 0.
            ws.Boss.bonusSpawnTime = 0;

            ws.Wave ++;
            // One object per tick, through the same ChooseSpawn path as normal waves, so weapon
            // drops, bonuses and Jack can still appear.
            BeginSpawn( 1 );
            SingleSpawn();
        }
    }

    //==================================================================================================
    //
    //  UPDATE
    //
    //==================================================================================================
    void External_Update()
    {
        // The GUI delta time is refreshed first, and the pause button is drawn only while the game
        // is not paused. Everything below the pause check stops while paused, including the effect
        // timers.
        Drakkar.DrakkarTime.Update_GUI_DeltaTime();

        #region Pausa
        ws.s_Pause.SetEnable( ! Drakkar.DrakkarTime.Pause );
        ws.s_Pause.IsButton   = ! Drakkar.DrakkarTime.Pause;
        #endregion Pausa

        if( Drakkar.DrakkarTime.Pause )
            return;

        if( ws.GameplayStart )
        {
            #region Stop Game in Emergency
            // If nothing counted is alive but Spawned is still positive, Spawned is forced to 0 so
            // that states waiting on Spawned <= 0 can move on. Malus and weapon spawns go into
            // neither list, so they are not counted here.
            if( WaveSpawner_SC.AliveMunny.Count == 0 && WaveSpawner_SC.AliveBonuses.Count == 0 && WaveSpawner_SC.Spawned > 0 )
                WaveSpawner_SC.Spawned = 0;
            #endregion Stop Game in Emergency

            #region Tempo
            if( ws.Tempo > 0 )
            {
                ws.Tempo -= Drakkar.DrakkarTime.DeltaTime();
            }
            else
            {
                ws.Tempo = 0;
            }

            // The label is rewritten only when the whole second changes. For example, Tempo 125.7
            // floors to 125 and shows as 02:05.
            int newSec = Mathf.FloorToInt( ws.Tempo );

            if( newSec != ws.currentSeconds )
            {
                ws.currentSeconds = newSec;

                int mins = ws.currentSeconds/60;
                ws.s_Time.SetText( mins.ToString( "00" ) + ":" + ( ws.currentSeconds - mins*60 ).ToString( "00" ) );
            }
            #endregion Tempo

            #region Icone Status
            // Each icon scale moves 30% of the way back to 1 each frame. For example, a pop to 1.5
            // goes to 1.35 and then 1.245.
            ws.CoinScale   = Mathf.Lerp( ws.CoinScale,1,0.3f );
            ws.s_CoinIcon.SetScale( ws.CoinScale,ws.CoinScale );

            ws.HealthScale = Mathf.Lerp( ws.HealthScale,1,0.3f );
            ws.s_HealthIcon.SetScale( ws.HealthScale,ws.HealthScale );

            ws.TimeScale   = Mathf.Lerp( ws.TimeScale,1,0.3f );
            ws.s_TimeIcon.SetScale( ws.TimeScale,ws.TimeScale );
            #endregion Icone Status

            #region Balloons Notice
            if( Report_SC.Open )
            {
                ws.balloonNoticeAlpha    = 0;
            }

            // balloonNoticeAlpha is used as a fade timer. It falls by the frame time, and Clamp01
            // keeps the sprite fully opaque while it is above 1. For example, a start value of 1.5
            // stays opaque for half a second and then fades over one second.
            if( ws.balloonNoticeAlpha <= 0 )
            {
                ws.s_BalloonsNotice.SetEnable( false );
            }
            else
            {
                ws.balloonNoticeAlpha    -= DrakkarTime.DeltaTime();
                ws.balloonNoticeSize     = Mathf.Lerp( ws.balloonNoticeSize,1,0.1f );

                ws.s_BalloonsNotice.SetColor( new Color( 1,1,1,Mathf.Clamp01( ws.balloonNoticeAlpha ) ) );
                ws.s_BalloonsNotice.SetScale( ws.balloonNoticeSize,ws.balloonNoticeSize );
            }
            #endregion Balloons Notice

            #region Combo notice
            // comboNoticeTime runs from 0 to 1 second. The scale grows from 1 to 1.5. For the
            // first half the color is plain white, and after that the alpha falls linearly, so t =
            // 0.75 gives alpha 0.5. Past 1 second the sprite is hidden.
            if( ws.comboNoticeTime > 1 )
            {
                ws.s_Combo.SetEnable( false );
            }
            else
            {
                float comboScale = 1 + ws.comboNoticeTime*0.5f;
                ws.s_Combo.SetScale( comboScale,comboScale );

                if( ws.comboNoticeTime > 0.5f )
                {
                    ws.s_Combo.SetAlpha( 1 - ( ws.comboNoticeTime - 0.5f )*2 );
                }
                else
                {
                    ws.s_Combo.SetColor( Color.white );
                }

                ws.comboNoticeTime += DrakkarTime.DeltaTime();
            }
            #endregion Combo notice

            #region  Ammo Notice
            // Same timing as the combo notice, tinted red in the first half.
            if( ws.noAmmoNoticeTime > 1 )
            {
                ws.s_NoAmmo.SetEnable( false );
            }
            else
            {
                float ammoScale = 1 + ws.noAmmoNoticeTime*0.5f;
                ws.s_NoAmmo.SetScale( ammoScale,ammoScale );

                if( ws.noAmmoNoticeTime > 0.5f )
                {
                    ws.s_NoAmmo.SetAlpha( 1 - ( ws.noAmmoNoticeTime - 0.5f )*2 );
                }
                else
                {
                    ws.s_NoAmmo.SetColor( Color.red );
                }

                ws.noAmmoNoticeTime += DrakkarTime.DeltaTime();
            }
            #endregion  Ammo Notice

            #region Multiplier
            // MultiplierValue decays continuously, and the shown multiplier is its ceiling. For
            // example, 2.3 shows as 3.
            if( ws.MultiplierValue > 1.0f )
            {
                ws.s_Multiplier.SetEnable( true );

                ws.currentMultiplier = Mathf.CeilToInt( ws.MultiplierValue );

                // Reaching a higher whole multiplier snaps the value to that whole number, pops
                // the label to 1.5 and records the highest multiplier for stats and achievements.
                if( ws.currentMultiplier > ws.oldMultiplier )
                {
                    ws.MultiplierValue = ws.currentMultiplier;
                    ws.MultiplierSize = 1.5f;

                    ws.s_Multiplier.SetText( ws.currentMultiplier.ToString() );

                    WaveSpawner_SC.LocalStats.MaxMultiplier = Mathf.Max( WaveSpawner_SC.LocalStats.MaxMultiplier, ws.currentMultiplier );
                    Equip.CheckMultiplier();
                }

                // Losing one full step resets the combo. A value snapped to 3 decays to just under
                // 3 and still shows 3, but once it reaches 2 the ceiling drops below the old 3 and
                // the value jumps to 1. The next frame then takes the else branch.
                if( ws.currentMultiplier < ws.oldMultiplier )
                {
                    ws.MultiplierValue = 1.0f;
                }

                ws.oldMultiplier = ws.currentMultiplier;

                // The decay is MultiplierDecreaseSpeed per second of game time. The label scale
                // eases back to 1 at 15% of the gap per frame.
                ws.MultiplierValue -= DrakkarTime.DeltaTime()*WaveSpawner_SC.MultiplierDecreaseSpeed;
                ws.MultiplierSize   = Mathf.Lerp( ws.MultiplierSize,1,15.0f*0.01f );

                ws.s_Multiplier.SetScale( ws.MultiplierSize,ws.MultiplierSize );
            }
            else
            {
                ws.s_Multiplier.SetEnable( false );

                ws.MultiplierValue = 1.0f;
                ws.currentMultiplier = 1;
                ws.oldMultiplier = 1;
            }
            #endregion Multiplier

            #region  Barre di stato
            // Both bars move 10% of the remaining gap to their targets each frame, and the targets
            // are set by Msg_UpdateScore and the damage code.
            ws.currentTargetBar 	= Mathf.Lerp( ws.currentTargetBar,ws.targetBar,0.10f );
            ws.s_Target.SetScale( ws.currentTargetBar,1 );

            ws.currentHealthBar		= Mathf.Lerp( ws.currentHealthBar,ws.healthBar,0.10f );
            ws.s_Health.SetScale( ws.currentHealthBar,1 );
            #endregion  Barre di stato
        }

        #region Slot Selezione
        // The sine maps to a 0..1 blend factor between gray and DimmedIcon, giving a pulse of
        // about 0.63 seconds.
        ws.s_WeapSelect.SetColor(
            Color.Lerp(
                Color.gray, 
                WaveSpawner_SC.DimmedIcon, 
                0.5f * (Mathf.Sin(Time.time*10.0f) + 1.0f)) );
        #endregion Slot Selezione

        #region Gestione Pausa
        // Pausing needs no fade running, a tap inside the pause sprite, gameplay in progress and
        // no open tutorial. Since the method returns earlier while paused, this only runs from the
        // unpaused state.
        if( !Drakkar.DrakkarFade.Fading && DrakkarInput.IsInside( ws.s_Pause , 1 ) && ws.GameplayStart && ! Tutorial.TutorialOpen )
        {
            ws.Audio.PlaySound( ws.Suoni.Button );
            Drakkar.DrakkarTime.SetPause( true );
            ws.ShowPause();
        }
        #endregion Gestione Pausa

        #region Gestione Drag&Drop
        if( WaveSpawner_SC.DraggingTraps )
        {
            // When the finger is lifted the drag ends. A trap released over the cancel bar is
            // hidden, and any other release goes through DropTrap, including the case where no
            // trap is set as dragged.
            if( !DrakkarInput.GetTouch() )
            {
                WaveSpawner_SC.DraggingTraps = false;

                if( WaveSpawner_SC.DraggedTrap != null && WaveSpawner_SC.DragCancel )
                {
                    WaveSpawner_SC.DraggedTrap._gameObject.SetActiveRecursively( false );
                }
                else
                {
                    ws.DropTrap();
                }

                WaveSpawner_SC.DraggedTrap = null;
                ws.HandleTrapsIcons();
                ws.HandleWeaponsIcons();
                ws.DragTrapBar.SetState( 0 );
            }
            else
            {
                // While the finger is held, DragCancel records whether it is over the release bar.
                // That bar shows state 2 when a release would cancel and 1 otherwise.
                WaveSpawner_SC.DragCancel = DrakkarInput.IsInside( ws.DragTrapBar,1 );

                if( WaveSpawner_SC.DragCancel )
                {
                    ws.DragTrapBar.SetState( 2 );
                }
                else
                {
                    ws.DragTrapBar.SetState( 1 );
                }

                ws.DragTrap();
            }
        }
        #endregion Gestione Drag&Drop

        #region Gestione Slot Arma
        if( ws.s_WeaponGradient != null )
        {
            float scale = 1 + Mathf.Sin( Time.time*10 )*0.1f;
            ws.s_WeaponGradient.SetScale(scale,scale);
        }
        #endregion

        #region FX timers
        // Effect timers count down with Time.deltaTime, but since the pause check returns earlier
        // they stop while the game is paused.
        if( WaveSpawner_SC.CurrentFX != GAMEFX.NONE )
        {
            WaveSpawner_SC.CurrentFXTime -= Time.deltaTime;

            if( WaveSpawner_SC.CurrentFXTime <= 0 )
            {
                switch( WaveSpawner_SC.CurrentFX )
                {
                    case GAMEFX.FREEZE:
                        // Ending a freeze puts DrakkarTime's time scale back to 1, fades the
                        // freeze overlay and, if a boss exists, sends it Sfreeze.
                        DrakkarTime.TimeScale = 1.0f;
                        ws.Audio.AddSound( ws.Suoni.FreezeOut,0 );

                        D_DrakkarGUI.Table["GUI_Freeze"].FadeOut( 0.7f,true );

                        if( ws.Boss )
                            ws.Boss.Get_Msg( "Sfreeze",ws );

                        break;

                    case GAMEFX.SUPERDAMAGE:
                        ws.Audio.AddSound( ws.Suoni.PoweratorOut,0 );
                        // Ending super damage sets the power multiplier back to 1.
                        WaveSpawner_SC.PowerMultiplier = 1;

                        D_DrakkarGUI.Table["GUI_SuperDamage"].FadeOut( 0.7f,true );
                        break;
                }

                // With the effect cleared, the trap icons are refreshed.
                WaveSpawner_SC.CurrentFX = GAMEFX.NONE;
                ws.HandleTrapsIcons();
            }
        }
        #endregion FX timers

        #region DEBUG
        #region ADD SCORE
        // Keyboard debug shortcuts. Space adds 100 points. C prints the weapon slot ids and also
        // runs the third equipment grant below in the same frame. A and B grant fixed equipment
        // sets.
        if( Input.GetKeyDown(KeyCode.Space))
        {
            ws.AddPoints( 100 );
        }
        #endregion ADD SCORE

        #region PRINT ATTACKS IDS
        if( Input.GetKeyDown(KeyCode.C)){

            foreach( int i in Equip.WeaponSlots )
            Debug.Log( i ); 
        }

        #endregion PRINT ATTACKS IDS

        #region EQUIP LVL1
        if( Input.GetKeyDown(KeyCode.A)){           

            //Taglio
            Equip.CutWeapons[2].unlocked   = true;
            Equip.CutWeapons[2].owned      = true;
            Equip.WeaponSlots[0] = 2;

            //Tap
            Equip.GunWeapons[2].unlocked   = true;
            Equip.GunWeapons[2].owned      = true;
            Equip.GunWeapons[2].ammo = 150;
            Equip.WeaponSlots[2] = 2;

            //Beams
            Equip.BeamWeapons[0].unlocked   = true;
            Equip.BeamWeapons[0].owned      = true;
            Equip.BeamWeapons[0].ammo = 150;
            Equip.WeaponSlots[3] = 0;

            //Traps
            Equip.Tools[0].unlocked   = true;
            Equip.Tools[0].owned    = true;
            Equip.Tools[0].ammo = 20;
            Equip.TrapSlots[0] = 1;
            
            Equip.Tools[1].unlocked   = true;
            Equip.Tools[1].owned      = true;
            Equip.Tools[1].ammo = 20;
            Equip.TrapSlots[1] = 2;
        }
        #endregion EQUIP LVL1

        #region EQUIP LVL2
        if( Input.GetKeyDown(KeyCode.B)){           

            // CUT
            Equip.CutWeapons[3].unlocked   = true;
            Equip.CutWeapons[3].owned      = true;

            Equip.CutWeapons[4].unlocked   = true;
            Equip.CutWeapons[4].owned      = true;

            Equip.WeaponSlots[0] = 3;
            
            // TAP
            Equip.GunWeapons[4].unlocked   = true;
            Equip.GunWeapons[4].owned      = true;
            Equip.GunWeapons[4].ammo = 150;
            Equip.WeaponSlots[2] = 4;
            
            // BEAM
            Equip.BeamWeapons[1].unlocked   = true;
            Equip.BeamWeapons[1].owned      = true;
            Equip.BeamWeapons[1].ammo = 250;
            Equip.WeaponSlots[3] = 1;
            
            //Traps
            Equip.Tools[3].unlocked   = true;
            Equip.Tools[3].owned    = true;
            Equip.Tools[3].ammo = 20;
            Equip.TrapSlots[0] = 3;
            
            Equip.Tools[4].unlocked   = true;
            Equip.Tools[4].owned      = true;
            Equip.Tools[4].ammo = 20;
            Equip.TrapSlots[1] = 4;

            Equip.Tools[5].unlocked   = true;
            Equip.Tools[5].owned      = true;
            Equip.Tools[5].ammo = 20;
            Equip.TrapSlots[2] = 5;
        }
        #endregion EQUIP LVL2

        #region EQUIP LVL3
        if( Input.GetKeyDown(KeyCode.C)){

            // CUT
            Equip.CutWeapons[5].unlocked   = true;
            Equip.CutWeapons[5].owned      = true;

            Equip.CutWeapons[4].unlocked   = true;
            Equip.CutWeapons[4].owned      = true;

            Equip.WeaponSlots[0] = 3;
            // TAP
            Equip.GunWeapons[4].unlocked   = true;
            Equip.GunWeapons[4].owned      = true;
            Equip.GunWeapons[4].ammo       = 150;
            Equip.WeaponSlots[2]           = 4;

            // BEAM
            Equip.BeamWeapons[1].unlocked   = true;
            Equip.BeamWeapons[1].owned      = true;
            Equip.BeamWeapons[1].ammo          = 250;
            Equip.WeaponSlots[3]         = 1;

            //Traps
            Equip.Tools[3].unlocked   = true;
            Equip.Tools[3].owned    = true;
            Equip.Tools[3].ammo = 20;
            Equip.TrapSlots[0] = 3;

            Equip.Tools[4].unlocked   = true;
            Equip.Tools[4].owned      = true;
            Equip.Tools[4].ammo = 20;
            Equip.TrapSlots[1] = 4;

            Equip.Tools[5].unlocked   = true;
            Equip.Tools[5].owned      = true;
            Equip.Tools[5].ammo = 20;
            Equip.TrapSlots[2] = 5;
        }
        #endregion EQUIP LVL3
        #endregion DEBUG

    }

    //==================================================================================================
    //  NEW LEVEL
    //==================================================================================================
    void SetupNewLevel()
    {
        // Hides the bonus objects of the level returned by GetLevel before Livello is incremented,
        // then sets the clock for the next level and changes to CHANGE_LEVEL.
        foreach( LevelBonus bns in WaveSpawner_SC.GetLevel().Bonuses.Instances )
        {
            bns._gameObject.SetActiveRecursively( false );
        }

        WaveSpawner_SC.Livello ++;

        // Ogni nuovo livello, reimposto il numero di jack disponibile così da poter essere spawnato.
        WaveSpawner_SC.GetLevel().JackRobbery = WaveSpawner_SC.GetLevel().Jack_Robbery;

        var levelIndex = WaveSpawner_SC.Livello - WaveSpawner_SC.World*20;

        switch( WaveSpawner_SC.GameMode )
        {
            case GAMEMODES.STORY:
                // Story mode starts each level with a fresh clock. Survival adds the level's time
                // to what is left: for example, 12 s left plus a 60 s level at multiplier 1 gives
                // 72 s.
                ws.Tempo = ws.Levels[ levelIndex ].Tempo * WaveSpawner_SC.LevelTimeMultiplier;
                break;

            case GAMEMODES.SURVIVAL:
                ws.Tempo += ws.Levels[ levelIndex ].Tempo * WaveSpawner_SC.LevelTimeMultiplier;
                break;
        }

        Change_State( (byte) STATES.CHANGE_LEVEL );
    }

    //==================================================================================================
    //  SPAWNS
    //==================================================================================================
    void MultipleSpawn( float time )
    {
        // The coroutine is started on this component, so this object's lifetime bounds it.
        StartCoroutine( DelayedSpawn( time ) );
    }

    /// <summary>
    /// Spawned is read once at the start, so later changes to it do not change how many objects
    /// this coroutine launches. The first object appears at once and each later one follows after
    /// time seconds.
    /// </summary>
    IEnumerator DelayedSpawn( float time )
    {
        int n 				= WaveSpawner_SC.Spawned;
        var levelIndex    = WaveSpawner_SC.Livello - WaveSpawner_SC.World*20;

        for( int i = 0; i < n; i ++ )
        {
            // The spawn point index is drawn from 0 to maxSpawnPoints - 1, and h is a launch
            // height factor between 0 and 1 that SpawnCuttable maps to a range.
            int p 				 = UnityEngine.Random.Range( 0,ws.Levels[ levelIndex ].maxSpawnPoints );
            float h 			 = UnityEngine.Random.value;

            SpawnCuttable( ChooseSpawn(),p,h );

            yield return new WaitForSeconds( time );
        }
    }

    /// <summary>
    /// Starts a wave of n objects. The wave counter is set, the depth layer goes back to 0, and the
    /// level's per-wave bonus and malus limits are refilled from their maximums.
    /// </summary>
    void BeginSpawn( int n )
    {
        WaveSpawner_SC.Spawned = n;
        var levelIndex    = WaveSpawner_SC.Livello - WaveSpawner_SC.World*20;

        ws.spawnPlane         = 0;
        ws.Levels[levelIndex].BonusPerWave  = ws.Levels[levelIndex].MaxBonusPerWave;
        ws.Levels[levelIndex].MalusPerWave  = ws.Levels[levelIndex].MaxMalusPerWave;
    }

    /// <summary>
    /// Picks the kind of the next object. A pending weapon drop comes first. Otherwise every kind
    /// with stock left (and with per-wave budget where one applies) goes into the candidate array,
    /// a Jack robbery can take priority once its score step is reached, and one candidate is chosen
    /// at random and its counters are decremented.
    /// </summary>
    MUNNYSPAWN  ChooseSpawn()
    {
        // Up to seven candidates are added below, so the 13-slot array always has room.
        MUNNYSPAWN[]   spawns           = new MUNNYSPAWN[13];
        var levelIndex                = WaveSpawner_SC.Livello - WaveSpawner_SC.World*20;

        int numSpawns                         = 0;

        if( ws.CanSpawnWeapon() )
        {
            return MUNNYSPAWN.WEAPON;
        }

        // When Rimanenti reports nothing left, the level's counts are refilled with Init, so a
        // long level keeps spawning.
        if( ws.Levels[levelIndex].Rimanenti() <= 0 )
            ws.Levels[levelIndex].Init();

        if( ws.Levels[levelIndex].NShoot > 0 )
        {
            spawns[numSpawns++] = MUNNYSPAWN.NonShooter;
        }

        if( ws.Levels[levelIndex].Bonus_Coin > 0 && ws.Levels[levelIndex].BonusPerWave > 0 )
        {
            spawns[numSpawns++] = MUNNYSPAWN.BONUS_Coin;
        }

        if( ws.Levels[levelIndex].Bonus_Health > 0 && ws.Levels[levelIndex].BonusPerWave > 0 )
        {
            spawns[numSpawns++] = MUNNYSPAWN.BONUS_Health;
        }

        if( ws.Levels[levelIndex].Bonus_Time > 0 && ws.Levels[levelIndex].BonusPerWave > 0 )
        {
            spawns[numSpawns++] = MUNNYSPAWN.BONUS_Time;
        }

        // Shooters and malus items join only from the second wave. A kind whose per-wave budget is
        // used up is still added if nothing else is a candidate, and in that case the level counts
        // are refilled first.
        if( ws.Wave > 1 )
        {
            if( ws.Levels[levelIndex].Shoot > 0 )
            {
                if( ws.Levels[levelIndex].ShootersPerWave > 0 || numSpawns == 0 )
                {
                    if( numSpawns == 0 )
                        ws.Levels[levelIndex].Init();

                    spawns[numSpawns++] = MUNNYSPAWN.Shooter;
                }
            }

            if( ws.Levels[levelIndex].MalusHealth > 0 )
            {
                if( ws.Levels[levelIndex].MalusPerWave > 0 || numSpawns == 0 )
                {
                    if( numSpawns == 0 )
                        ws.Levels[levelIndex].Init();

                    spawns[numSpawns++] = MUNNYSPAWN.MALUS_Health;
                }
            }

            if( ws.Levels[levelIndex].MalusTime > 0 )
            {
                if( ws.Levels[levelIndex].MalusPerWave > 0 || numSpawns == 0 )
                {
                    if( numSpawns == 0 )
                        ws.Levels[levelIndex].Init();

                    spawns[numSpawns++] = MUNNYSPAWN.MALUS_Time;
                }
            }
        }

        if( ws.JackAppears < WaveSpawner_SC.GetLevel().Jack_Robbery )
        {
            // Jack robberies are spread evenly across the score target. For example, a target of
            // 900 with 2 robberies gives steps of 300, so the first is due at 300 and the second
            // at 600. Jack appears only if some gold has been collected.
            ws.NextJackScoreTarget = ( WaveSpawner_SC.GetLevel().PunteggioTarget/( WaveSpawner_SC.GetLevel().Jack_Robbery + 1 ) )*( ws.JackAppears + 1 );

            if( WaveSpawner_SC.PunteggioLocal  >= ws.NextJackScoreTarget && WaveSpawner_SC.LocalGold > 0 )
            {
                ws.JackAppears ++;

                return MUNNYSPAWN.Jack;
            }
        }

        // Random.Range with ints excludes the maximum, so every filled candidate has an equal
        // chance. With no candidates the range is 0..0 and spawns[0] still holds the enum's
        // default value, which matches no case below, so no counter changes.
        int selected = UnityEngine.Random.Range( 0, numSpawns );

        switch( spawns[selected] )
        {
            case MUNNYSPAWN.NonShooter: ws.Levels[levelIndex].NShoot--;
                break;

            case MUNNYSPAWN.Shooter:    
                ws.Levels[levelIndex].Shoot--;
                ws.Levels[levelIndex].ShootersPerWave --;
                break;

            case MUNNYSPAWN.BONUS_Coin:
                ws.Levels[levelIndex].Bonus_Coin--;
                ws.Levels[levelIndex].BonusPerWave --;
                break;

            case MUNNYSPAWN.BONUS_Health:
                ws.Levels[levelIndex].Bonus_Health--;
                ws.Levels[levelIndex].BonusPerWave --;
                break;

            case MUNNYSPAWN.BONUS_Time:
                ws.Levels[levelIndex].Bonus_Time--;
                ws.Levels[levelIndex].BonusPerWave --;
                break;


            case MUNNYSPAWN.MALUS_Health:
                ws.Levels[levelIndex].MalusHealth--;
                ws.Levels[levelIndex].MalusPerWave --;
                break;

            case MUNNYSPAWN.MALUS_Time:
                ws.Levels[levelIndex].MalusTime--;
                ws.Levels[levelIndex].MalusPerWave --;
                break;
        }

        return spawns[selected];
    }

    /// <summary>
    /// Launches all Spawned objects in one frame. The spawnPlane step in SpawnCuttable staggers
    /// their depth.
    /// </summary>
    void SingleSpawn()
    {
        var n = WaveSpawner_SC.Spawned;
        var levelIndex    = WaveSpawner_SC.Livello - WaveSpawner_SC.World*20;

        for( int i = 0; i < n; i ++ )
        {
            int p 				 = UnityEngine.Random.Range( 0,ws.Levels[levelIndex].maxSpawnPoints );
            float h 			 = UnityEngine.Random.value;

            SpawnCuttable( ChooseSpawn(),p,h );
        }
    }

    /// <summary>
    /// Chooses a random character from the level's list of indices for the kind and returns that
    /// index's pool in ws.Characters. Only NonShooter and Shooter are handled, and any other kind
    /// logs an error and returns null.
    /// </summary>
    D_MainSpawner.MiniSpawner SelectCuttable( MUNNYSPAWN o )
    {
        int i = 0;

        switch( o )
        {
            case MUNNYSPAWN.NonShooter:
                i = WaveSpawner_SC.GetLevel().NonShootersList[ Random.Range( 0, WaveSpawner_SC.GetLevel().NonShootersList.Length ) ];
                return ws.Characters.NonShooters[i];

            case MUNNYSPAWN.Shooter:
                i = WaveSpawner_SC.GetLevel().ShootersList[ Random.Range( 0, WaveSpawner_SC.GetLevel().ShootersList.Length ) ];
                return ws.Characters.Shooters[i];
        }

        Debug.LogError( "ERRORE, tipo di MUNNYSPAWN errato!" );
        return null;
    }

    /// <summary>
    /// Redirects a balloon spawn point whose rail is taken. Points 0 to 3 are returned unchanged.
    /// </summary>
    int AllocateRails( int p )
    {
        if( p > 3 && p < 8 )
        {
            // Points 4 and 5 share LinearRails[0], and 6 and 7 share LinearRails[1]. A busy rail
            // moves the spawn to the other rail's pair when that rail is free, or to a random
            // point from 0 to 3 when both are busy. For example, p = 5 with rail 0 busy and rail 1
            // free becomes 6 or 7.
            switch( (p - 4)/2 )
            {
                case 0:
                    if( WaveSpawner_SC.LinearRails[0] )
                    {
                        if( ! WaveSpawner_SC.LinearRails[1] )
                        {
                            p = Random.Range( 6,8 );
                        }
                        else
                        {
                            p = Random.Range( 0,4 );
                        }
                    }
                    break;

                case 1:
                    if( WaveSpawner_SC.LinearRails[1] )
                    {
                        if( ! WaveSpawner_SC.LinearRails[0] )
                        {
                            p = Random.Range( 4,6 );
                        }
                        else
                        {
                            p = Random.Range( 0,4 );
                        }
                    }
                    break;
            }

            return p;
        }

        // Points above 7 index LinearRails[p - 6]. An occupied rail is redirected to a free one
        // according to the checks below; p is left unchanged when none of them applies.
        if( p > 7 && WaveSpawner_SC.LinearRails[p - 6] )
        {
            // A busy point among 8, 9 and 10 tries the other two upper rails first, then the lower
            // rail pairs. For example, p = 9 with LinearRails[3] busy and LinearRails[2] free
            // becomes 8. If every rail is busy, p is left unchanged.
            switch( p - 8 )
            {
                case 0:
                    if( ! WaveSpawner_SC.LinearRails[4] )
                    {
                        p = 10;
                    }
                    else if( ! WaveSpawner_SC.LinearRails[3] )
                    {
                        p = 9;
                    }
                    else if( ! WaveSpawner_SC.LinearRails[0] )
                    {
                        p = Random.Range( 4,6 );
                    }
                    else if( ! WaveSpawner_SC.LinearRails[1] )
                    {
                        p = Random.Range( 6,8 );
                    }
                    break;

                case 1:
                    if( ! WaveSpawner_SC.LinearRails[2] )
                    {
                        p = 8;
                    }
                    else if( ! WaveSpawner_SC.LinearRails[4] )
                    {
                        p = 10;
                    }
                    else if( ! WaveSpawner_SC.LinearRails[0] )
                    {
                        p = Random.Range( 4,6 );
                    }
                    else if( ! WaveSpawner_SC.LinearRails[1] )
                    {
                        p = Random.Range( 6,8 );
                    }
                    break;

                case 2:
                    if( ! WaveSpawner_SC.LinearRails[2] )
                    {
                        p = 8;
                    }
                    else if( ! WaveSpawner_SC.LinearRails[3] )
                    {
                        p = 9;
                    }
                    else if( ! WaveSpawner_SC.LinearRails[0] )
                    {
                        p = Random.Range( 4,6 );
                    }
                    else if( ! WaveSpawner_SC.LinearRails[1] )
                    {
                        p = Random.Range( 6,8 );
                    }
                    break;
            }
        }

        return p;
    }

    /// <summary>
    /// Spawns one object of kind o and places it. Rail-launched kinds go to a cliff point (p below
    /// 4) or a balloon rail, while bonuses are dropped near AirStrikeSpawn. After placement the
    /// object is added to the alive list for its kind and the depth layer advances.
    /// </summary>
    void SpawnCuttable( MUNNYSPAWN o, int p, float h )
    {
        D_MainSpawner.MiniSpawner ms;
        string w;
        GameObject go;

        bool Assigned = false;
        // Cleared so an empty pool leaves nothing to place; an object that removed itself as it
        // woke (a health bonus at full life, a time bonus or malus with no time left) is not
        // placed either.
        ws.cutt = null;

        switch( o )
        {
            case MUNNYSPAWN.NONE:
                return;

            case MUNNYSPAWN.NonShooter:
                ms = SelectCuttable( o );
                go = ms.SpawnFast();

                if( go )
                {
                    ws.cutt = go.GetComponent<Cuttable>();

                    // Only non-shooters go through AllocateRails and can ride balloon rails.
                    // Shooters, malus items, Jack and weapons use p % 4, which always gives a
                    // cliff point.
                    p = AllocateRails( p );

                    Assigned = true;
                    Tutorial.ShowTutorial( TUTORIALS.TUT_SWIPE );
                }
                break;

            case MUNNYSPAWN.Shooter:

                ms = SelectCuttable( o );
                go = ms.SpawnFast();

                if( go )
                {
                    ws.cutt = go.GetComponent<Cuttable>();

                    p %= 4;
                    Assigned = true;

                    Tutorial.ShowTutorial( TUTORIALS.TUT_ATTACK );
                }
                break;

            case MUNNYSPAWN.BONUS_Coin:
                go = D_MainSpawner.instance.Spawn( "Bonus_Coin" );

                if( go )
                {
                    ws.cutt = go.GetComponent<Cuttable>();
                    // Bonuses leave Assigned false, so the else branch below places them on the
                    // air-drop line and not on a spawn point.
                    Assigned = false;

                    Tutorial.ShowTutorial( TUTORIALS.TUT_BONUS );
                }
                break;

            case MUNNYSPAWN.BONUS_Health:
                go = D_MainSpawner.instance.Spawn( "Bonus_Health" );

                if( go )
                {
                    ws.cutt = go.GetComponent<Cuttable>();
                    Assigned = false;

                    Tutorial.ShowTutorial( TUTORIALS.TUT_BONUS );
                }
                break;

            case MUNNYSPAWN.BONUS_Time:
                go = D_MainSpawner.instance.Spawn( "Bonus_Time" );

                if( go )
                {
                    ws.cutt = go.GetComponent<Cuttable>();
                    Assigned = false;

                    Tutorial.ShowTutorial( TUTORIALS.TUT_BONUS );
                }
                break;

            case MUNNYSPAWN.MALUS_Health:
                go = D_MainSpawner.instance.Spawn( "Malus_Health" );

                if( go )
                {
                    ws.cutt = go.GetComponent<Cuttable>();
                    ws.cutt.rotationSpeed = UnityEngine.Random.insideUnitSphere*150;

                    p %= 4;
                    Assigned = true;

                    ws.cutt.Audio.PlayRandomSound( ws.cutt.Sounds.Jump );

                    Tutorial.ShowTutorial( TUTORIALS.TUT_MALUS );
                }
                break;

            case MUNNYSPAWN.MALUS_Time:
                go = D_MainSpawner.instance.Spawn( "Malus_Time" );

                if( go )
                {
                    ws.cutt = go.GetComponent<Cuttable>();
                    ws.cutt.rotationSpeed = UnityEngine.Random.insideUnitSphere*150;

                    p %= 4;
                    Assigned = true;

                    ws.cutt.Audio.PlayRandomSound( ws.cutt.Sounds.Jump );

                    Tutorial.ShowTutorial( TUTORIALS.TUT_MALUS );
                }
                break;

            case MUNNYSPAWN.Jack:
                go = D_MainSpawner.instance.Spawn( "Jack" );

                if( go )
                {
                    ws.cutt = go.GetComponent<Cuttable>();
                    p %= 4;
                    Assigned = true;

                    Tutorial.ShowTutorial( TUTORIALS.TUT_JACK );

                    ws.JackRunning = true;
                    ws.Audio.PlayRandomSound(ws.cutt.Sounds.Attack);
                }
                break;

            case MUNNYSPAWN.WEAPON:
                w = ws.ChooseWeaponSpawn();

                // An empty weapon name means there is nothing to drop, so the method returns
                // before any placement.
                if(  w != String.Empty)
                {
                    ws.cutt = D_MainSpawner.instance.Spawn( w ).GetComponent<Cuttable>();

                    p %= 4;
                    ws.cutt.rotationSpeed = UnityEngine.Random.insideUnitSphere*150;
                    Assigned = true;

                    Tutorial.ShowTutorial( TUTORIALS.TUT_WEAPON );
                }
                else
                {
                    Debug.Log( "Ricarica saltata!" );
                    return;
                }
                break;
        }

        // Nothing is placed if the pool gave no object or the spawned object deactivated itself.
        if( ws.cutt == null || ! ws.cutt.gameObject.active )
            return;

        if( Assigned )
        {
            //---------------------------------------------------------------------
            // APPEARING FROM CLIFFS
            if( p < 4 )
            {
                // Each earlier object in the wave pushes this one DistanceBetweenCuttables further
                // back. For example, spawnPlane 2 puts it 1.1 units behind the point.
                ws.cutt._transform.position = ws.SpawnPoints[p].position - ws.spawnPlane * DistanceBetweenCuttables * ws.SpawnPoints[p].forward;

                ws.v3 = ws.SpawnPoints[p].up;

                // The launch direction is the point's up axis rotated about Z by a random angle
                // within plus or minus SpawnAngle.
                ws.mat.SetTRS( UnityEngine.Vector3.zero, Quaternion.Euler( 0,0,Random.Range( -WaveSpawner_SC.SpawnAngle,WaveSpawner_SC.SpawnAngle ) ),Vector3.one );
                ws.v3 = ws.mat.MultiplyVector( ws.v3 );

                h = Mathf.Lerp( 0.3f,  0.4f, h);
                
                // Dividing by the vertical part of the direction makes the upward speed
                // sqrt(h*0.5) whatever the tilt. For example, h = 0.32 gives 0.4, and with a
                // direction y of 0.8 spinta is 0.5, so the velocity's y is 0.4.
                ws.spinta = Mathf.Sqrt( h*0.5f )/Mathf.Abs( ws.v3.y );
                ws.cutt.InitialVelocity = ( ws.v3*ws.spinta );

                ws.cutt.gravityDriven = true;
                ws.cutt.linearRail = -1;

                // Shooters, malus items and weapons show their marker object.
                if( ws.cutt.Shooter || ws.cutt.Tipo == OBJECT_TYPE.MALUS || ws.cutt.Tipo == OBJECT_TYPE.WEAPON )
                {
                    ws.cutt.MarkerObj.SetActiveRecursively( true );
                }
            }

            //---------------------------------------------------------------------
            // APPEARING FROM HILLS
            else
            {
                // Balloon points start at 4. After subtracting 4, values 0 to 3 are the lower
                // rails and higher values are the upper rails.
                p -= 4;

                Tutorial.ShowTutorial( TUTORIALS.TUT_BALLOON );

                if( p < 4 )
                {
                    // Lower rails jitter the start height by up to 0.1, and upper rails jitter
                    // sideways by up to 0.3.
                    ws.v3 = Vector3.up * Random.Range( -0.1f,0.1f );
                }
                else
                {
                    ws.v3 = Vector3.right * Random.Range( -0.3f,0.3f );
                }

                ws.cutt._transform.position = ws.SpawnRails[p].position + ws.v3 - ws.spawnPlane * DistanceBetweenCuttables * ws.SpawnRails[p].forward;

                ws.v3 = ws.SpawnRails[p].up;

                // Balloon objects are not gravity driven and rise along the rail's up axis at the
                // object's own TimeScale.
                ws.spinta = ws.cutt.TimeScale;

                ws.cutt.InitialVelocity = ( ws.v3*ws.spinta );

                ws.cutt.gravityDriven = false;
                // Range(0, 3) gives 0, 1 or 2, cast to HookSide, and only LEFT, RIGHT and BOTH get
                // a balloon below.
                ws.cutt.balloonHook = (HookSide) (UnityEngine.Random.Range( 0,3 ));

                // The rail is marked busy so AllocateRails moves later spawns. Lower rails 0 to 3
                // map two points per rail (rail p/2), and upper points 4 to 6 map to rails 2 to 4.
                if( p <= 3 )
                {
                    ws.cutt.linearRail = p/2;
                    WaveSpawner_SC.LinearRails[p/2] = true;
                }
                else
                {
                    ws.cutt.linearRail = p - 2;
                    WaveSpawner_SC.LinearRails[p - 2] = true;

                    if( ws.cutt.Tipo != OBJECT_TYPE.MALUS && ws.cutt.Tipo != OBJECT_TYPE.WEAPON )
                    {
                        // Objects on the upper rails spin about Y at a whole-number rate from -100
                        // to 99, except malus items and weapons.
                        ws.cutt.rotationSpeed = UnityEngine.Vector3.up*( Random.Range( -100,100 ) );
                    }
                }

                switch( ws.cutt.balloonHook )
                {
                    case HookSide.LEFT:
                        SpawnBalloonProp( ws.cutt,ws.cutt.BalloonHookLeft );
                        break;

                    case HookSide.RIGHT:
                        SpawnBalloonProp( ws.cutt,ws.cutt.BalloonHookRight );
                        break;

                    case HookSide.BOTH:
                        SpawnBalloonProp( ws.cutt,ws.cutt.BalloonHookBoth );
                        break;
                }
            }
        }
        else
        {
            // A bonus takes its height and depth from a random cliff point. Its X starts at
            // AirStrikeSpawn and is offset up to 1.25 toward BonusSpawnSide. The side's sign flips
            // after each bonus, so successive bonuses fall on opposite sides.
            p = Random.Range( 0,4 );
            ws.v3 = ws.SpawnPoints[p].position;
            ws.v3.x = ws.AirStrikeSpawn.position.x + ws.BonusSpawnSide*Random.Range( 0,1.25f );
            ws.BonusSpawnSide *= -1;
            ws.cutt._transform.position	= ws.v3;

            ws.cutt.InitialVelocity  = UnityEngine.Vector3.zero;
            ws.cutt.gravityDriven    = false;
            ws.cutt.linearRail = -1;
        }

        // Munny and Jack go to AliveMunny with a jump sound and launch animation, and bonuses go
        // to AliveBonuses. Malus items and weapons are added to neither list.
        switch( o )
        {
            case MUNNYSPAWN.NonShooter:
            case MUNNYSPAWN.Shooter:
            case MUNNYSPAWN.Jack:
                ws.cutt.Audio.PlayRandomSound( ws.cutt.Sounds.Jump );
                ws.cutt.PlayLaunchAnim();
                WaveSpawner_SC.AliveMunny.Add( ws.cutt );
                break;

            case MUNNYSPAWN.BONUS_Time:
            case MUNNYSPAWN.BONUS_Health:
            case MUNNYSPAWN.BONUS_Coin:
                WaveSpawner_SC.AliveBonuses.Add( ws.cutt );
                break;
        }

        ws.cutt._renderer.enabled = true;

        // The depth layer cycles 0, 1, 2, 3 and back to 0, so the fifth object in a wave is at the
        // same depth as the first.
        ws.spawnPlane ++;
        ws.spawnPlane = ws.spawnPlane % 4;
    }

    /// <summary>
    /// Takes a balloon from the spawner and links it and the object to each other. The transform in
    /// D_MainSpawner.instance.tr is then parented to the hook with zero local position and
    /// rotation. If no balloon is available, the object gets none.
    /// </summary>
    void SpawnBalloonProp( Cuttable cutt, Transform hook )
    {
        var go = D_MainSpawner.spawn( "Balloon_prop" );

        if( go )
        {
            cutt.balloon = go.GetComponent<BalloonProp>();
            cutt.balloon.Munny = cutt;

            D_MainSpawner.instance.tr.parent = hook;
            D_MainSpawner.instance.tr.localPosition = Vector3.zero;
            D_MainSpawner.instance.tr.localRotation = Quaternion.identity;
        }
    }
}
