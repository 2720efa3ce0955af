/*
 * Drives the game's menus through the test host. Each fact starts a scene on a temporary save
 * folder and feeds scripted commands: taps at screen coordinates, key presses and frame counts. It
 * then checks the menu state, which GUI panels are visible, label texts and saved values. The
 * facts share engine-wide statics such as player prefs, Equip, WaveSpawner_SC and the resources
 * path, so the class sits in the "engine" collection, where xUnit runs them one at a time. Within
 * a fact, the frame counts give transitions time to finish before the next input lands.
 */
using System;
using System.IO;
using Path = System.IO.Path;
using System.Threading;
using Drakkar;
using UnityEngine;
using Xunit;
using static TestSupport;

[Collection("engine")]
public class MenuTests
{
	[Fact]
	public void PacksLoadWithTheBarMovingThenTheMenuOpens()
	{
		// The loop samples the percentage label and the bar's x scale once per frame until the
		// level changes, capped at ten rounds so a stalled loader fails on the sequence instead of
		// hanging.
		Program.Start("BundleLoader", Tmp("menu"), 1);
		var seen = "";
		for (int i = 0; i < 10 && Application.loadedLevelName == "BundleLoader"; i++)
		{
			seen += S("GUI_Main", "Percentage").text + " " + S("GUI_Main", "Bar").scale.x + ";";
			Run("frames 1");
		}
		// Text and bar move in step, with the scale at one hundredth of the percent (50.0% pairs
		// with 0.5), and five samples mean MainMenu was loaded within five frames.
		Assert.Equal("20.0% 0.2;20.0% 0.2;30.0% 0.3;50.0% 0.5;70.0% 0.7;", seen);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.NotNull(BundleLoader.Bundle5);
		Assert.Null(Engine.LastError);

		// A second start, tapped at 1180,70 before any frame runs, must raise QuitRequested.
		Program.Start("BundleLoader", Tmp("menu"), 1);
		Run("tap 1180 70");
		Assert.True(Engine.QuitRequested);

		// Points the engine at a folder holding only the main GUI layout and no packs, so every
		// pack load can fail; the finally block puts the real path back for later facts.
		string res = Engine.ResourcesPath, dir = Tmp("menu");
		Directory.CreateDirectory(Path.Combine(dir, "GUI"));
		File.Copy(Path.Combine(res, "GUI", "GUI_Main.txt"), Path.Combine(dir, "GUI", "GUI_Main.txt"));
		Engine.ResourcesPath = dir;
		try
		{
			// No pack at all, then only the first: the first or the second pack fails.
			for (int failing = 1; failing <= 2; failing++)
			{
				Program.Start("BundleLoader", Tmp("menu"), 1);
				// After 8990 frames the error text shows while quit is not yet requested; 20
				// frames later it is, so the quit follows the error within that window.
				Run("frames 8990");
				Assert.Equal("Download Error!", S("GUI_Main", "Percentage").text);
				Assert.False(Engine.QuitRequested);
				Run("frames 20");
				Assert.True(Engine.QuitRequested);
				// Copies the first pack in so the next pass fails on the second; overwrite is true
				// because the copy repeats at the end of each pass.
				Directory.CreateDirectory(Path.Combine(dir, "Bundles", "generic"));
				File.Copy(Path.Combine(res, "Bundles", "generic", "fareast.unity3d"), Path.Combine(dir, "Bundles", "generic", "fareast.unity3d"), true);
			}
		}
		finally
		{
			Engine.ResourcesPath = res;
		}
	}

	[Fact]
	public void MainMenuNoticeIntroTitleInstallAndQuit()
	{
		// The proxy answers every request with an empty body and keeps the request lines in Asked,
		// checked at the end of the fact.
		using var proxy = new LoopbackProxy(line => "");
		string save = Tmp("menu");
		Start(save);
		// The install ping's first request of a run sets up the web client: that takes wall time, not frames.
		SpinWait.SpinUntil(() => !proxy.Asked.IsEmpty, 10000);
		// Up to 40 rounds of a 30 ms sleep and one frame, until the install id reaches player
		// prefs.
		for (int i = 0; i < 40 && PlayerPrefs.GetInt("Mop_Install") != 12345; i++)
		{
			Thread.Sleep(30);
			Run("frames 1");
		}
		Assert.Equal(12345, PlayerPrefs.GetInt("Mop_Install"));
		Run("frames 30");
		Assert.Equal(MenuManager_SM.STATES.NOTICE, Menu);
		Assert.True(Visible("GUI_Notice"));
		Run("tap 640 360", "frames 10");
		Assert.Equal(MenuManager_SM.STATES.INTRO, Menu);
		Assert.True(Visible("GUI_Background"));
		Run("frames 80");
		Assert.Equal(MenuManager_SM.STATES.MAIN, Menu);
		Assert.True(Visible("GUI_Title") && Visible("GUI_MenuBar"));

		// Escape opens the quit dialog and takes focus from the title; 780,260 answers No and
		// gives focus back, and 500,260 answers Yes.
		Run("key Escape", "frames 10");
		Assert.Equal("Do you really want to quit?", S("GUI_Confirm", "Dialog").text);
		Assert.False(D_DrakkarGUI.Table["GUI_Title"].Focus);
		Run("tap 780 260", "frames 10");
		Assert.False(Visible("GUI_Confirm"));
		Assert.True(D_DrakkarGUI.Table["GUI_Title"].Focus);
		Run("key Escape", "frames 10", "tap 500 260");
		Assert.True(Engine.QuitRequested);

		// A second start on the same save still shows the notice, yet Asked holds a single install
		// request across both starts, so the stored id stops a repeat.
		Start(save);
		Run("frames 80");
		Assert.Equal(MenuManager_SM.STATES.NOTICE, Menu);
		Run("frames 20");
		Assert.Equal(MenuManager_SM.STATES.INTRO, Menu);
		// Gives a request from the second start time to reach the proxy before counting.
		Thread.Sleep(200);
		Assert.Single(proxy.Asked, l => l.Contains("tracker.example/mtx.php"));
		Assert.Null(Engine.LastError);
	}

	[Fact]
	public void ExtrasIntroMovieCreditsAndBack()
	{
		Start(Tmp("menu"));
		// Waits, dismisses the notice at screen centre, lets the intro end, then opens Extras.
		Run("frames 30", "tap 640 360", "frames 100", "tap 640 280", "frames 12");
		Assert.Equal(MenuManager_SM.STATES.EXTRAS, Menu);
		// Out returns the console output of the command; the movie stub prints the file it plays.
		Assert.Contains("[movie] Intro.mp4", Out("tap 640 420"));
		Assert.Equal(MenuManager_SM.STATES.PLAY_MOVIE_MOBILE, Menu);
		Run("frames 16");
		Assert.Equal(MenuManager_SM.STATES.EXTRAS, Menu);
		Run("tap 640 300", "frames 12");
		Assert.Equal(MenuManager_SM.STATES.CREDITS, Menu);
		Assert.True(Visible("GUI_Credits") && !Visible("GUI_Extras"));
		// The back button at 100,70 goes up one level per tap: credits to extras, then extras to
		// the main menu.
		Run("tap 100 70", "frames 12");
		Assert.Equal(MenuManager_SM.STATES.EXTRAS, Menu);
		Run("tap 100 70", "frames 12");
		Assert.Equal(MenuManager_SM.STATES.MAIN, Menu);
		Assert.True(Visible("GUI_Title") && !Visible("GUI_Extras"));
		Assert.Null(Engine.LastError);
	}

	[Fact]
	public void LevelSelectWorldsLocksTrophiesAndLoad()
	{
		Start(Tmp("menu"));
		// A bare object stands in for the Transylvania scene, so the final load does not build a
		// full world.
		Engine.Scenes["Transylvania"] = () => Scenes.Go("World");
		ToTitle();
		// With MaxLevel 2 and level 1 gold, levels 0,1,2,3,19 show frames 1 2 1 0 0; level 3 is
		// then no button, and the first world has no Prev.
		Equip.MaxLevel = 2;
		Equip.Levels[1].Trophy = TROPHY.GOLD;
		Run("tap 640 390", "frames 10");
		Assert.Equal(MenuManager_SM.STATES.LEVEL_SELECT, Menu);
		Assert.Equal("Transylvania", S("GUI_LevelSelect", "Level Title").text);
		Assert.Equal("1 2 1 0 0", string.Join(" ", Array.ConvertAll(new[] { 0, 1, 2, 3, 19 }, i => S("GUI_LevelSelect", "Level" + i).frame)));
		Assert.False(S("GUI_LevelSelect", "Level3").IsButton || S("GUI_LevelSelect", "Level_Prev").enable);
		// The right arrow moves to world 1, whose first level is locked at MaxLevel 2.
		Run("tap 1190 340", "frames 25");
		Assert.Equal(1, WaveSpawner_SC.World);
		Assert.Equal("Far East", S("GUI_LevelSelect", "Level Title").text);
		Assert.False(S("GUI_LevelSelect", "Level0").IsButton);
		// Back on world 0, the first tap on 640,520 selects level index 2 and asks for a second
		// touch; that touch goes through _Loader into the level.
		Run("tap 90 340", "frames 25", "tap 640 520", "frames 2");
		Assert.Equal(2, WaveSpawner_SC.Livello);
		Assert.Equal("Touch it again to start", S("GUI_LevelSelect", "Notice").text);
		Run("tap 640 520", "frames 20");
		Assert.Equal("_Loader", Application.loadedLevelName);
		Run("frames 12");
		Assert.Equal("Transylvania", Application.loadedLevelName);
		Assert.Null(Engine.LastError);
	}

	[Fact]
	public void NewWorldIsAnnouncedUnlockedAndSaved()
	{
		string save = Tmp("menu");
		// The menu as a level that flagged a new world returns to it.
		void BackFromALevel()
		{
			// Clears _firstRun so the menu starts as on a return from a level, not as a fresh
			// launch.
			Set(typeof(MenuManager_SM), "_firstRun", false);
			MenuManager_SC.AlternateMenu = 1;
			MenuManager_SC.NewWorld = true;
			Program.Start("MainMenu", save, 1);
			Run("frames 20");
		}
		Start(save);
		BackFromALevel();
		Assert.Equal(MenuManager_SM.STATES.LEVEL_SELECT_NOTIFY_WORLD, Menu);
		Assert.Equal("A new world is unlocked!", S("GUI_Confirm", "Dialog").text);
		Run("tap 500 260", "frames 10");
		Assert.Equal(MenuManager_SM.STATES.LEVEL_SELECT, Menu);
		Assert.True(Visible("GUI_LevelSelect"));
		Assert.Equal("Far East", S("GUI_LevelSelect", "Level Title").text);
		Assert.Equal(1, S("GUI_LevelSelect", "Level0").frame);
		// Restarting on the same save shows the unlock was written: MaxLevel 20.
		Start(save);
		Run("frames 2");
		Assert.Equal(20, Equip.MaxLevel);

		// With every world already open no notice comes: level select opens as usual.
		Equip.MaxLevel = 60;
		BackFromALevel();
		Assert.Equal(MenuManager_SM.STATES.LEVEL_SELECT, Menu);
		Assert.True(Visible("GUI_LevelSelect") && !Visible("GUI_MenuBar"));
		Assert.Null(Engine.LastError);
	}

	[Fact]
	public void MenuBarOptionsToggleAndResetWithConfirm()
	{
		Start(Tmp("menu"));
		ToTitle();
		Equip.Gold = 500;
		// On the Options board the four taps in one command toggle music, the social sign-in,
		// tutorials and auto weapons.
		Run("tap 700 50", "frames 10");
		Assert.Equal("Options", S("GUI_MenuBoard", "Title").text);
		Assert.Equal(MenuManager_SM.STATES.DEFOCUS, Menu);
		Assert.Contains("[facebook] login", Out("tap 470 480", "tap 810 480", "tap 470 360", "tap 810 360", "frames 1"));
		Assert.True(!Equip.MusicLoud && FacebookManager.authenticated && !Tutorial.TutorialOn && Equip.AutoWeapons);
		Assert.Equal(1, S("GUI_MenuBoard", "Facebook").frame);
		Assert.Contains("[facebook] logout", Out("tap 810 480"));
		Assert.False(FacebookManager.authenticated);
		// Reset answered No keeps the 500 gold; answered Yes it zeroes gold and turns auto weapons
		// back off.
		Run("tap 640 240", "frames 10", "tap 780 260", "frames 10");
		Assert.Equal(500, Equip.Gold);
		Run("tap 640 240", "frames 10");
		Assert.Equal("Reset the game? All progress will be lost.", S("GUI_Confirm", "Dialog").text);
		Run("tap 500 260", "frames 10");
		Assert.Equal(0, Equip.Gold);
		Assert.False(Equip.AutoWeapons);
		Run("tap 640 80", "frames 10");
		Assert.Equal(MenuManager_SM.STATES.MAIN, Menu);
		Assert.False(Visible("GUI_MenuBoard"));
		Assert.Null(Engine.LastError);
	}

	[Fact]
	public void MenuBarStatisticsAchievementsPagesAndPost()
	{
		Start(Tmp("menu"));
		ToTitle();
		WaveSpawner_SC.Punteggio = 1234;
		WaveSpawner_SC.GameStats.Kills = 7;
		Equip.Achievements[(int)ACHIEVEMENTS.kill1] = true;
		Run("tap 790 50", "frames 10");
		Assert.Equal("Statistics", S("GUI_MenuBoard", "Title").text);
		// Values are one per line: the score 1234 first, the 7 kills third.
		Assert.Equal("1234|0|7|0|0|0|0|0|0|0", S("GUI_MenuBoard", "Values").text.Replace("\n", "|"));
		Run("tap 640 80", "frames 10", "tap 880 50", "frames 10");
		Assert.Equal(52, AchieView.items.Length);
		Assert.Equal("Shopper", AchieView.items[0].transform.Find("title").GetComponent<TextMesh>().text);
		// Of the 52 rows, row 4's icon is lit and row 5's is dark after kill1 was set.
		Assert.True(AchieView.items[4].transform.Find("icon").renderer.enabled && !AchieView.items[5].transform.Find("icon").renderer.enabled);
		var scroller = AchieView.instance.transform.Find("scroll_camera/scroller");
		float y = scroller.localPosition.y;
		// A drag from y 200 to y 500 over 5 steps must raise the scroller.
		Run("swipe 640 200 640 500 5");
		Assert.True(scroller.localPosition.y > y);
		Run("tap 100 60", "frames 10");
		Assert.False(Visible("GUI_Achievements"));
		Assert.Equal(MenuManager_SM.STATES.MAIN, Menu);
		Assert.Contains("[webview] : http://www.studio.example/apps/Mop/Mop_Guide_ENG.htm", Out("tap 1060 50"));
		Assert.Contains("[webview] : http://www.moregames.example/", Out("tap 640 170"));
		Assert.Contains("[webview] : jar:file://" + Application.dataPath + "!/assets/help.htm", Out(() => PlatformUtilities.ShowWebView("help.htm")));
		string post = Out("tap 970 50");
		Assert.Contains("[facebook] login", post);
		Assert.Contains("[facebook] post: link: http://www.studio.example/apps/Mop/, name: Cut the invaders!", post);
		Assert.Null(Engine.LastError);
		// Score and achievements are statics, so the fact clears them for the ones after it.
		Equip.Achievements.Reset();
		WaveSpawner_SC.Punteggio = 0;
	}
}
