/*
 * Drives the menu bar as a state machine. SHOW polls the bar buttons every frame. OPTIONS and
 * STATS share one board GUI and differ only in which board sprites they enable. ACHIEVEMENTS and
 * CONFIRM_RESET have no update and wait for messages, while FACEBOOK builds a post and drops back
 * to SHOW within its own enter. Every handler goes through mb, which First_Boot sets from sc, so
 * INITIALIZE must run first. Social login and the post dialog use event handlers that are added
 * just before each call and removed together by whichever callback fires.
 */
using UnityEngine;
using Drakkar;

public class MenuBar_SM
    : StateMachine
{
    public enum STATES
    {
        INIT,
        SHOW,

        OPTIONS,
        STATS,
        ACHIEVEMENTS,
        FACEBOOK,

        CONFIRM_RESET,

        /// <summary>
        /// Count sentinel passed to Init_StateMachine, so new states must be added above it.
        /// </summary>
        NUM_STATES
    }

    /// <summary>
    /// Passed to Init_StateMachine as the starting state.
    /// </summary>
    public STATES InitialState;

    /// <summary>
    /// Null until First_Boot runs.
    /// </summary>
    private MenuBar_SC mb;

    void Awake()
    {
        Init_StateMachine((byte)STATES.NUM_STATES, (byte)InitialState);
    }

    protected override void Setup_States()
    {
        Set_Event((byte)SM_EVENT.INITIALIZE, First_Boot);

        Edit_State((byte)MenuBar_SM.STATES.SHOW);
        Set_State_Event(SM_STATE_EVENT.ENTER, Show_StateEnter);
        Set_State_Event(SM_STATE_EVENT.UPDATE, Show_StateUpdate);

        Edit_State((byte)MenuBar_SM.STATES.OPTIONS);
        Set_State_Event(SM_STATE_EVENT.ENTER, Options_StateEnter);
        Set_State_Event(SM_STATE_EVENT.UPDATE, Options_StateUpdate);
        
        Edit_State((byte)MenuBar_SM.STATES.STATS);
        Set_State_Event(SM_STATE_EVENT.ENTER, Stats_StateEnter);
        Set_State_Event(SM_STATE_EVENT.UPDATE, Stats_StateUpdate);

        Edit_State((byte)MenuBar_SM.STATES.ACHIEVEMENTS);
        Set_State_Event(SM_STATE_EVENT.ENTER, Achievements_StateEnter);
        // This state leaves only when the CloseAchievements message arrives.
        Register_State_Msg("CloseAchievements", Achievements_Close);

        // No enter or update here, so the machine waits on the confirm dialog, and both answers
        // return to OPTIONS.
        Edit_State((byte)MenuBar_SM.STATES.CONFIRM_RESET);
        Register_State_Msg("Reset", Reset_Game);
        Register_State_Msg("NO", Reset_NO);

        Edit_State((byte)MenuBar_SM.STATES.FACEBOOK);
        Set_State_Event(SM_STATE_EVENT.ENTER, Facebook_StateEnter);
        Set_State_Event(SM_STATE_EVENT.EXIT, Facebook_StateExit);
    }

    private void First_Boot()
    {
        Debug.Log("Menu Bar Init");

        // The "as" cast yields null if sc is not a MenuBar_SC, and every later handler would then
        // fail on mb.
        mb = sc as MenuBar_SC;

        // Sprites are looked up by name, so these strings must match the names in the bar GUI.
        mb.s_Option = mb.gui.GetSprite("Options");
        mb.s_Stats = mb.gui.GetSprite("Stats");
        mb.s_Info = mb.gui.GetSprite("Info");
        mb.s_Social = mb.gui.GetSprite("Social");
        mb.s_Achievements = mb.gui.GetSprite("Achievements");
        mb.s_MoreGames = mb.gui.GetSprite("MoreGames");

        // Both OPTIONS and STATS use these board sprites and show or hide them on entry.
        mb.s_Board_Back = mb.board.GetSprite("Back");
        mb.s_Board_Title = mb.board.GetSprite("Title");
        mb.s_Board_MusicVolume = mb.board.GetSprite("Music Volume");
        mb.s_Board_Facebook = mb.board.GetSprite("Facebook");
        mb.s_Board_Tutorials = mb.board.GetSprite("Tutorials");
        mb.s_Board_AutoWeapons = mb.board.GetSprite("AutoChange");
        mb.s_Board_Stats = mb.board.GetSprite("Stats");
        mb.s_Board_Values = mb.board.GetSprite("Values");
        mb.s_Board_Reset = mb.board.GetSprite("Reset");

        mb.Audio = new AudioManager(mb._gameObject, 1);
        // Caches the login state once at boot; later changes come through the auth callbacks.
        Equip.FacebookConnect = FacebookBinding.isAuthenticated();
    }

    private void Show_StateEnter()
    {
        mb.gui.FadeIn(0.2f);
        // More Games is enabled only while a WaveSpawner_SC instance exists.
        mb.s_MoreGames.SetEnableButton(WaveSpawner_SC.instance != null);
    }

    private void Show_StateUpdate()
    {
        // Connectivity is checked again every frame, and it gates the Info and More Games buttons.
        bool connected = (Application.internetReachability != NetworkReachability.NotReachable);

        // These are separate ifs rather than else-ifs, so every button is tested on every frame.
        if (DrakkarInput.IsInside(mb.s_Option, 1, 0))
        {
            mb.gui.FadeOut(0.2f, false);
            Change_State((byte)STATES.OPTIONS);
            mb.Audio.PlaySound(mb.ButtonSound);
        }

        if (DrakkarInput.IsInside(mb.s_Stats, 1, 0))
        {
            mb.gui.FadeOut(0.2f, false);
            Change_State((byte)STATES.STATS);
            mb.Audio.PlaySound(mb.ButtonSound);
        }

        if (connected && DrakkarInput.IsInside(mb.s_Info, 1, 0))
        {
            string urlTxt = "http://www.studio.example/apps/Mop/";
            // An Italian system language opens the ITA guide, and any other language opens the ENG
            // one.
            PlatformUtilities.ShowWebView(urlTxt + "Mop_Guide_" + (Application.systemLanguage == SystemLanguage.Italian ? "ITA.htm" : "ENG.htm"));

            mb.Audio.PlaySound(mb.ButtonSound);
        }

        // The disabled state greys the button each frame while offline; nothing here restores it.
        if (!connected)
        {
            mb.s_Info.SetState(Report_SC.Button_Disable);
        }

        // Unlike the other buttons, this one plays no sound and keeps the bar visible.
        if (DrakkarInput.IsInside(mb.s_Social, 1, 0))
        {
            Change_State((byte)STATES.FACEBOOK);
        }

        if (DrakkarInput.IsInside(mb.s_Achievements, 1, 0))
        {
            mb.gui.FadeOut(0.2f, false);
            Change_State((byte)MenuBar_SM.STATES.ACHIEVEMENTS);
            mb.Audio.PlaySound(mb.ButtonSound);
        }

        if (connected && DrakkarInput.IsInside(mb.s_MoreGames, 1, 0))
        {
            mb.Audio.PlaySound(mb.ButtonSound);
            PlatformUtilities.ShowWebView(MenuManager_SC.MoreGamesURL);
        }

        if (!connected)
        {
            mb.s_MoreGames.SetState(Report_SC.Button_Disable);
        }
    }

    private void Options_StateEnter()
    {
        // The caller is told to stop before the board appears; the Back handler sends Menu_Resume.
        mb.caller_Menu.Get_Msg("Menu_Stop", mb);

        mb.board.FadeIn(0.2f);

        // Options enables the four toggles and hides Stats and Values. Reset is enabled only when
        // WaveSpawner_SC.instance is null.
        mb.s_Board_Title.SetText(DrakkarText.Tables["MenuBar"][0]["<Options>"]);
        mb.s_Board_MusicVolume.SetEnableButton(true);
        mb.s_Board_Facebook.SetEnableButton(true);
        mb.s_Board_Tutorials.SetEnableButton(true);
        mb.s_Board_AutoWeapons.SetEnable(true);
        mb.s_Board_Stats.SetEnable(false);
        mb.s_Board_Values.SetEnable(false);
        mb.s_Board_Reset.SetEnableButton(WaveSpawner_SC.instance == null);
    }

    private void Options_StateUpdate()
    {
        // The frame is refreshed every update from the stored flag, with 1 meaning on, so it
        // follows changes made elsewhere.
        mb.s_Board_MusicVolume.SetFrame(Equip.MusicLoud ? 1 : 0);
        // GetTouchDown makes a held touch toggle only once.
        if (DrakkarInput.IsInside(mb.s_Board_MusicVolume) && DrakkarInput.GetTouchDown())
        {
            Equip.MusicLoud = !Equip.MusicLoud;

            mb.Audio.PlaySound(mb.ButtonSound);

            if (Trail_Maker.instance)
            {
                // Loud music sets the volume to 1.0 and quiet sets it to 0.5, but this applies
                // only when a Trail_Maker instance exists.
                Trail_Maker.mainCameraTransform.audio.volume = Equip.MusicLoud ? 1.0f : 0.5f;
            }
        }

        mb.s_Board_Facebook.SetFrame(FacebookManager.authenticated ? 1 : 0);
        if (DrakkarInput.IsInside(mb.s_Board_Facebook) && DrakkarInput.GetTouchDown())
        {
            // When already authenticated this logs out, otherwise it starts a login.
            FacebookEnable(!FacebookManager.authenticated);
            mb.Audio.PlaySound(mb.ButtonSound);
        }

        mb.s_Board_Tutorials.SetFrame(Tutorial.TutorialOn ? 1 : 0);
        if (DrakkarInput.IsInside(mb.s_Board_Tutorials) && DrakkarInput.GetTouchDown())
        {
            Tutorial.TutorialOn = !Tutorial.TutorialOn;
            mb.Audio.PlaySound(mb.ButtonSound);
        }

        mb.s_Board_AutoWeapons.SetFrame(Equip.AutoWeapons ? 1 : 0);
        if (DrakkarInput.IsInside(mb.s_Board_AutoWeapons) && DrakkarInput.GetTouchDown())
        {
            Equip.AutoWeapons = !Equip.AutoWeapons;
            mb.Audio.PlaySound(mb.ButtonSound);
        }

        if (DrakkarInput.IsInside(mb.s_Board_Reset) && DrakkarInput.GetTouchDown())
        {
            mb.Audio.PlaySound(mb.ButtonSound);
            // The dialog is given mb and "Reset", and the Reset or NO messages registered on
            // CONFIRM_RESET handle the answer.
            Confirm_SC.Show(DrakkarText.Tables["MenuBar"][0]["<reset>"], mb, "Reset");
            Change_State((byte)STATES.CONFIRM_RESET);
        }

        // Either the Back sprite or the platform back input closes the board.
        if (DrakkarInput.IsInside(mb.s_Board_Back, 1, 0) || DrakkarInput.GetBack())
        {
            mb.board.FadeOut(0.2f, true);
            mb.caller_Menu.Get_Msg("Menu_Resume", mb);

            Change_State((byte)STATES.SHOW);
            mb.Audio.PlaySound(mb.BackSound);
        }
    }

    private void Reset_Game()
    {
        // Re-initialises the data, then saves equipment, player and achievements so the reset
        // persists.
        Equip.First_Time_Init();

        Equip.Save_Equip();
        Equip.Save_Player();
        Equip.Save_Achievements();

        Change_State((byte)STATES.OPTIONS);
    }

    private void Reset_NO()
    {
        Change_State((byte)STATES.OPTIONS);
    }

    private void Stats_StateEnter()
    {
        Statistics s = WaveSpawner_SC.GameStats;

        mb.caller_Menu.Get_Msg("Menu_Stop", mb);

        mb.board.FadeIn(0.2f);

        mb.s_Board_Title.SetText(DrakkarText.Tables["MenuBar"][0]["<Statistics>"]);
        mb.s_Board_MusicVolume.SetEnableButton(false);
        mb.s_Board_Facebook.SetEnableButton(false);
        mb.s_Board_Tutorials.SetEnableButton(false);
        mb.s_Board_AutoWeapons.SetEnable(false);
        mb.s_Board_Reset.SetEnableButton(false);

        mb.s_Board_Stats.SetEnable(true);
        mb.s_Board_Values.SetEnable(true);

        // One value per line, in this order: Punteggio, coins, kills, frags, headshots, freed
        // balloons, blown balloons, max multiplier, max combo, trap kills. Reordering moves values
        // to other rows.
        string temp = 
            WaveSpawner_SC.Punteggio + "\n" +
            s.CoinsGot.ToString() + "\n" +
            s.Kills.ToString() + "\n" +
            s.Frags.ToString() + "\n" +
            s.Headshots.ToString() + "\n" +
            s.FreedBalloons.ToString() + "\n" +
            s.BlownBalloons.ToString() + "\n" +
            s.MaxMultiplier.ToString() + "\n" +
            s.MaxCombo.ToString() + "\n" +
            s.TrapKills;

        mb.s_Board_Values.SetText(temp);
    }

    private void Stats_StateUpdate()
    {
        if (DrakkarInput.IsInside(mb.s_Board_Back, 1, 0) || DrakkarInput.GetBack())
        {
            mb.board.FadeOut(0.2f, true);
            mb.caller_Menu.Get_Msg("Menu_Resume", mb);

            Change_State((byte)STATES.SHOW);
            mb.Audio.PlaySound(mb.BackSound);
        }
    }

    private void Achievements_StateEnter()
    {
        mb.caller_Menu.Get_Msg("Menu_Stop", mb);
        // AchieView is handed mb, and closing comes back as the CloseAchievements message.
        AchieView.Show(mb);
    }

    private void Achievements_Close()
    {
        mb.caller_Menu.Get_Msg("Menu_Resume", mb);
        Change_State((byte)STATES.SHOW);
    }
    
    void Facebook_StateEnter()
    {
        FacebookPostParams post;
        if (WaveSpawner_SC.instance != null)
        {
            // The world name is looked up through levelTags at index World in the Worlds table.
            string world = DrakkarText.Tables["Worlds"][0][WaveSpawner_SC.levelTags[WaveSpawner_SC.World]];
            // Treats each world as 20 levels, shown from 1. For example, Livello 23 in World 1
            // gives 23 - 20 + 1 = 4.
            string level = (WaveSpawner_SC.Livello - (WaveSpawner_SC.World * 20) + 1).ToString();
            string trophyTag = string.Empty;

            // Trophy is shifted by one before matching, and any unmatched value leaves trophyTag
            // empty.
            switch ((TROPHY)(WaveSpawner_SC.instance.Trophy + 1))
            {
                case TROPHY.GOLD:
                    trophyTag = DrakkarText.Tables["Gameplay"][0]["<trophy_gold>"];
                break;

                case TROPHY.SILVER:
                    trophyTag = DrakkarText.Tables["Gameplay"][0]["<trophy_silver>"];
                break;

                case TROPHY.BRONZE:
                    trophyTag = DrakkarText.Tables["Gameplay"][0]["<trophy_bronze>"];
                break;

                default: break;
            }

            // LEVEL_COMPLETE selects a Score post and any other report mode selects a Level post,
            // while outside a game a plain Game post is built.
            if (Report_SC.instance.report_mode == REPORT_MODE.LEVEL_COMPLETE)
                post = FacebookPostParams.BuildPost(FacebookPostType.Score, trophyTag, world, level);
            else
                post = FacebookPostParams.BuildPost(FacebookPostType.Level, trophyTag, world, level);
        }
        else post = FacebookPostParams.BuildPost(FacebookPostType.Game);

        // FacebookWantsToPost ends by changing to SHOW, so this state exits during its own enter.
        FacebookWantsToPost(post);
    }
    void Facebook_StateExit()
    {}

    /// <summary>
    /// All three auth handlers are removed, because cancel is routed to the fail handler too. A
    /// post still pending is then shown.
    /// </summary>
    void Facebook_authDidSucceed()
    {
        FacebookManager.authDidSucceedEvent -= Facebook_authDidSucceed;
        FacebookManager.authDidFailEvent -= Facebook_authDidFail;
        FacebookManager.authWasCancelledEvent -= Facebook_authDidFail;

        if (mb._facebookPost != null)
        {
            FacebookPostToWall(mb._facebookPost);
        }
    }

    void Facebook_authDidFail(string error)
    {
        FacebookManager.authDidSucceedEvent -= Facebook_authDidSucceed;
        FacebookManager.authDidFailEvent -= Facebook_authDidFail;
        FacebookManager.authWasCancelledEvent -= Facebook_authDidFail;

        // On failure or cancel the cached connect flag is cleared and the pending post is dropped.
        Equip.FacebookConnect = false;

        if (mb._facebookPost != null)
         mb._facebookPost = null;
    }
    


    /// <summary>
    /// The pending post is cleared whether the dialog succeeds, fails or is cancelled.
    /// </summary>
    void Facebook_dialogDidSucceed()
    {
        FacebookManager.dialogDidSucceedEvent -= Facebook_dialogDidSucceed;
        FacebookManager.dialogDidFailEvent -= Facebook_dialogDidFail;
        FacebookManager.dialogWasCancelledEvent -= Facebook_dialogDidFail;

        if (mb._facebookPost != null)
            mb._facebookPost = null;
    }

    void Facebook_dialogDidFail(string error)
    {
        FacebookManager.dialogDidSucceedEvent -= Facebook_dialogDidSucceed;
        FacebookManager.dialogDidFailEvent -= Facebook_dialogDidFail;
        FacebookManager.dialogWasCancelledEvent -= Facebook_dialogDidFail;

        if (mb._facebookPost != null)
            mb._facebookPost = null;
    }

    void FacebookPostToWall(FacebookPostParams facebookPostData)
    {
        // Handlers are added before the dialog opens so that its outcome is caught.
        FacebookManager.dialogDidSucceedEvent += Facebook_dialogDidSucceed;
        FacebookManager.dialogDidFailEvent += Facebook_dialogDidFail;
        FacebookManager.dialogWasCancelledEvent += Facebook_dialogDidFail;

        FacebookBinding.showPostMessageDialog(facebookPostData);
    }

    public void FacebookWantsToPost(FacebookPostParams facebookPost)
    {
        // The post is stored so that Facebook_authDidSucceed can send it once a login finishes.
        mb._facebookPost = facebookPost;

        if (!FacebookBinding.isAuthenticated())
        {
            FacebookManager.authDidSucceedEvent += Facebook_authDidSucceed;
            FacebookManager.authDidFailEvent += Facebook_authDidFail;
            FacebookManager.authWasCancelledEvent += Facebook_authDidFail;

            FacebookBinding.login();
        }
        else
        {
            FacebookPostToWall(mb._facebookPost);
        }

        // Returns to SHOW at once, even while a login is still pending, and the callbacks finish
        // later.
        Change_State((byte)STATES.SHOW);
    }

    /// <summary>
    /// Only removes itself; logout changes no other state here.
    /// </summary>
    public void Facebook_logoutDidSucceed()
    {
        FacebookManager.logoutDidSucceedEvent -= Facebook_logoutDidSucceed;
    }

    /// <summary>
    /// True starts a login only when not authenticated, and if a post is still pending its success
    /// posts it. False logs out.
    /// </summary>
    public void FacebookEnable(bool state)
    {
        if (state)
        {//vuole connettersi
            if (!FacebookBinding.isAuthenticated())
            {

                FacebookManager.authDidSucceedEvent += Facebook_authDidSucceed;
                FacebookManager.authDidFailEvent += Facebook_authDidFail;
                FacebookManager.authWasCancelledEvent += Facebook_authDidFail;

                FacebookBinding.login();
            }
        }
        else
        {//vuole disconnettersi

            FacebookManager.logoutDidSucceedEvent += Facebook_logoutDidSucceed;
            FacebookBinding.logout();
        }
    }
}
