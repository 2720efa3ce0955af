/*
 * Holds the shared state that MenuBar_SM works on: a static instance set in SC_Awake, the bar and
 * board GUIs, the sprite handles the state machine fills in, the calling menu and the pending
 * social post. Show must not run before SC_Awake has set instance.
 */
using UnityEngine;
using Drakkar;

public class MenuBar_SC
    : State_Controller
{
    public static MenuBar_SC instance;

    public DrakkarGUI gui, board;

    public SoundFX ButtonSound, BackSound;
    public FacebookPostParams _facebookPost;
    
    internal Sprite s_Option, s_Stats, s_Info, s_Social, s_Achievements, s_MoreGames;

    //board buttons
    internal Sprite s_Board_Back, s_Board_Title, s_Board_MusicVolume, s_Board_Facebook, s_Board_Tutorials, s_Board_AutoWeapons, s_Board_Stats, s_Board_Values, s_Board_Reset;

    internal State_Controller caller_Menu;

    internal AudioManager Audio;

    protected override void SC_Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Records the caller that later gets Menu_Stop and Menu_Resume, puts the board camera above
    /// the bar camera, resets, then enters SHOW.
    /// </summary>
    public static void Show(State_Controller contr)
    {
        instance.caller_Menu = contr;
        instance.gui.FadeIn(0.3f);
        instance.gui.cam.depth = 21.0f;
        instance.board.cam.depth = 30.0f;
        instance.Reset();
        instance.Change_State((byte)MenuBar_SM.STATES.SHOW);
    }

    public static void Hide()
    {
        instance.gui.FadeOut(0.2f, true);
    }
}
