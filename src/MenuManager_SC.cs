/*
 * Holds the main menu's scene references, timing parameters, sprite handles and input flags, and
 * draws the screen fade through DrakkarFade with FadeTexture on each OnGUI call.
 */
using UnityEngine;
using Drakkar;

public class MenuManager_SC
    : State_Controller
{
    public static int AlternateMenu = 0;
    /// <summary>
    /// Also opened by the More Games button on the menu bar.
    /// </summary>
    public const string MoreGamesURL = "http://www.publisher.example/more_games_android.php?app=MOP&pla=AND&sc=GAM";

    //references
    public DrakkarGUI backgroundGUI;
    public DrakkarGUI mainLogoGUI;
    public DrakkarGUI commonButtonsGUI;
    public DrakkarGUI noticeGUI;
    public AnimationCurve noticeAnim;
    public Transform BackgroundScroller;

    //parameters
    public float sceneFadeTime = 0.3f;
    public float showTime = 2.0f;
    public float dofTime = 2.0f;
    public float titleFadeTime = 1.0f;
    public float noticeWaitTimer = 2.0f;

    //sounds
    public Texture FadeTexture;
    public SoundFX ButtonSound, BackSound;

    //sprites
    internal Sprite s_backgroundFar, s_backgroundNear;
    internal Sprite s_DrakkarLogo;

    internal Sprite s_Play, s_Extras, s_MoreGames;
    
    internal Sprite s_Credits_Back;

    //extras sprites
    internal Sprite s_Extras_Intro, s_Extras_Credits, s_Extras_Back;

    //levelselect sprites
    internal Sprite s_LevSelect_Back, s_LevSelect_Prev, s_LevSelect_Next, s_LevSelect_Notice, s_LevSelect_Title, s_LevelSelect_Store;
    /// <summary>
    /// One sprite per level button on the level-select screen.
    /// </summary>
    internal Sprite[] s_LevSelect_Levels;

    internal Sprite s_PrisaTraLogo;

    internal AudioManager Audio;

    /// <summary>
    /// Input and intro-skip flags that both start out true.
    /// </summary>
    internal bool inputActive = true;
    internal bool canskipintro = true;

    public static bool NewWorld;

    /// <summary>
    /// Unity calls this for each GUI event, so the fade is drawn over the scene every frame.
    /// </summary>
    private void OnGUI()
    {
        DrakkarFade.OnGUI(FadeTexture);
    }
}
