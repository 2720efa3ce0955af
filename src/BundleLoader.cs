/*
 * Downloads five platform-specific asset bundles one after another, then opens the main menu. Each
 * URL is path, the trimmed Platform name and a fixed file name. Each request goes through
 * LoadFromCacheOrDownload with Versione. The coroutine waits for one request before starting the
 * next. Each finished bundle is stored in a static field. Meanwhile Update sums the progress of
 * the requests started so far into a bar and a percentage, and the back sprite quits at any
 * moment.
 */
using UnityEngine;
using Drakkar;
using System.Collections;

public class BundleLoader : MonoBehaviour
{
    /// <summary>
    /// Static so that scenes loaded after this one can still reach the bundles.
    /// </summary>
    public static AssetBundle Bundle1, Bundle2, Bundle3, Bundle4, Bundle5;
    public Android_GPU Platform;

    public string path = "file://C:/Users/Quabetra/Desktop/Bundles/";
    /// <summary>
    /// Used as the cache version: a matching cached copy is reused, and a different number
    /// downloads the bundle again.
    /// </summary>
    public int Versione = 1;

    private WWW www1, www2, www3, www4, www5;
    bool show_progress = false;
    Sprite progress_bar, perc, back;
    // Use this for initialization
    IEnumerator Start()
    {
        // These sprites come from the GUI_Main interface, so that GUI must already exist when
        // Start runs.
        progress_bar = D_DrakkarGUI.GetSprite("GUI_Main", "Bar");
        perc = D_DrakkarGUI.GetSprite("GUI_Main", "Percentage");
        back = D_DrakkarGUI.GetSprite("GUI_Main", "Back");

        show_progress = true;

        // WAIT until bundle is FULLY LOADED
        www1 = WWW.LoadFromCacheOrDownload(
            path + Platform.ToString().Trim() + "/fareast.unity3d", 
            Versione);
        
        // Yielding a WWW suspends the coroutine until the download completes.
        yield return www1;

        if (www1.error != null) {
            show_progress = false;
            perc.SetText("Download Error!");
            // On failure the message stays on screen for 300 seconds before the application quits.
            yield return new WaitForSeconds(300);
            Application.Quit();
        }

        Bundle1 = www1.assetBundle;


        // WAIT until bundle is FULLY LOADED
        www2 = WWW.LoadFromCacheOrDownload(path + Platform.ToString().Trim() + "/endofgame.unity3d", Versione);
        yield return www2;

        if (www2.error != null)
        {
            show_progress = false;
            perc.SetText("Download Error!");
            yield return new WaitForSeconds(300);
            Application.Quit();
        }
        
        Bundle2 = www2.assetBundle;


        // WAIT until bundle is FULLY LOADED
        www3 = WWW.LoadFromCacheOrDownload(path + Platform.ToString().Trim() + "/transylvania.unity3d", Versione);
        yield return www3;

        if (www3.error != null)
        {
            show_progress = false;
            perc.SetText("Download Error!");
            yield return new WaitForSeconds(300);
            Application.Quit();
        }
        
        Bundle3 = www3.assetBundle;


        // WAIT until bundle is FULLY LOADED
        www4 = WWW.LoadFromCacheOrDownload(path + Platform.ToString().Trim() + "/fantasy.unity3d", Versione);
        yield return www4;

        if (www4.error != null)
        {
            show_progress = false;
            perc.SetText("Download Error!");
            yield return new WaitForSeconds(300);
            Application.Quit();
        }
        
        Bundle4 = www4.assetBundle;


        // WAIT until bundle is FULLY LOADED
        www5 = WWW.LoadFromCacheOrDownload(path + Platform.ToString().Trim() + "/mainmenu.unity3d", Versione);
        yield return www5;

        if (www5.error != null)
        {
            show_progress = false;
            perc.SetText("Download Error!");
            yield return new WaitForSeconds(300);
            Application.Quit();
        }
        
        Bundle5 = www5.assetBundle;

        show_progress = false;
        D_DrakkarGUI.MainGUI.FadeOut(0.3f, false);
        Application.LoadLevel("MainMenu");

    }

    void Update()
    {
        // The weights 1, 0.5, 1, 1 and 1.5 add up to 5, so progress / 5 runs from 0 to 1. With the
        // first bundle done and the second half done: (1 + 0.25) / 5 = 25%.
        float progress = 0;
        if (www1 != null)
            progress += www1.progress;
        if (www2 != null)
            progress += www2.progress * 0.5f;
        if (www3 != null)
            progress += www3.progress;
        if (www4 != null)
            progress += www4.progress;
        if (www5 != null)
            progress += www5.progress * 1.5f;

        back.SetEnableButton(true);

        if (show_progress)
        {
            progress_bar.SetScale(progress / 5, 1);
            // "##0.0" keeps one decimal, so 0.25 shows as "25.0%".
            perc.SetText((100f * (progress / 5)).ToString("##0.0") + "%");
        }

        if (DrakkarInput.IsInside(back, 1, 0))
        {
            Application.Quit();
        }
    }

}
