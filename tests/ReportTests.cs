/*
 * Plays world scenes up to the in-level report and checks each of its modes: pause, game over,
 * level complete with pay-out and unlocks, tutorials, and boss levels that lead to the next world
 * or the finale. Mode reads the report's private report_mode. WaitReport steps single frames until
 * Report_SC.Open or a cap. ReachTarget presses the debug key until the level score meets the
 * target. BeatBoss lands one blow of the boss's full health and goes on with Next.
 */
using System;
using System.Reflection;
using Drakkar;
using UnityEngine;
using Xunit;
using static TestSupport;

[Collection("engine")]
public class ReportTests
{
	static REPORT_MODE Mode => Get<REPORT_MODE>(Report_SC.instance, "report_mode");

	/// A world scene as level select enters it after a fresh start of the app.
	static void StartWorld(string save, int level = 0, bool tutorials = false, string scene = "Transylvania") => Start(save, scene, level, tutorials);

	static void Tap(string gui, string name) => TestSupport.Tap(gui, name, 2);

	static void WaitReport(int frames = 600)
	{
		// Ends at the cap without failing; the asserts that follow catch a report that never
		// opened.
		for (int i = 0; i < frames && !Report_SC.Open; i++)
			Run("frames 1");
	}

	/// The game's debug key (100 points a press) up to the level's target, then frames until the report shows.
	static void ReachTarget()
	{
		while (WaveSpawner_SC.PunteggioLocal < Ws.GetTargetScore())
			Run("key Space");
		WaitReport();
	}

	[Fact]
	public void PauseOpensTheReportNextResumesRetryReloadsAndExitAsksFirst()
	{
		StartWorld(Tmp("report"));
		Run("frames 60");
		Tap("!GUI_Main", "Pause");
		Run("frames 70");
		Assert.True(DrakkarTime.Pause);
		Assert.Equal(REPORT_MODE.PAUSE, Mode);
		Assert.Equal("Paused", S("GUI_Report", "Paused").text);
		Assert.Equal("Level 1", S("GUI_Report", "Title").text);
		Tap("GUI_Report", "Next");
		Assert.False(DrakkarTime.Pause);
		Assert.False(Report_SC.Open);

		Tap("!GUI_Main", "Pause");
		Run("frames 70");
		Tap("GUI_Report", "Retry");
		Assert.Equal("Restart this level?", S("GUI_Confirm", "Dialog").text);
		// No returns the report to SHOW; the second Retry is confirmed.
		Tap("GUI_Confirm", "No");
		Assert.Equal(Report_SM.STATES.SHOW, Report);
		Tap("GUI_Report", "Retry");
		// Keeps the old spawner so the fact can check that Retry built a new one at level 0.
		var before = Ws;
		Tap("GUI_Confirm", "Yes");
		Run("frames 60");
		Assert.Equal("Transylvania", Loader.MapToLoad);
		Assert.NotSame(before, Ws);
		Assert.Equal(0, WaveSpawner_SC.Livello);

		// Exit from a pause keeps the reached level as it was.
		Run("frames 60");
		Tap("!GUI_Main", "Pause");
		Run("frames 70");
		Tap("GUI_Report", "Exit");
		Tap("GUI_Confirm", "Yes");
		Run("frames 90");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(MenuManager_SM.STATES.LEVEL_SELECT, Menu);
		// The exit from a pause leaves MaxLevel at 0.
		Assert.Equal(0, Equip.MaxLevel);
		Assert.Null(Engine.LastError);
	}

	[Fact]
	public void InALevelOptionsSignsInToFacebookAndSharePosts()
	{
		StartWorld(Tmp("report"));
		Run("frames 60");
		Tap("!GUI_Main", "Pause");
		Run("frames 70");
		Tap("GUI_MenuBar", "Options");
		Run("frames 10");
		// Out collects the sign-in message printed by the tap.
		Assert.Contains("Login complete", Out(() => Tap("GUI_MenuBoard", "Facebook")));
		Assert.Equal(1, S("GUI_MenuBoard", "Facebook").frame);
		Tap("GUI_MenuBoard", "Back");
		Run("frames 10");
		// The share text names the world being played.
		Assert.Contains("[facebook] post: link: http://www.studio.example/apps/Mop/, name: I am fighting in Transylvania!", Out(() => Tap("GUI_MenuBar", "Social")));
		Assert.Null(Engine.LastError);
	}

	[Fact]
	public void HealthAtZeroOpensTheGameOverReportWithNextOffAndTheStoreWorking()
	{
		StartWorld(Tmp("report"));
		Run("frames 90");
		// With Life at 1 the game over comes within the 3000-frame wait.
		Set(Ws, "Life", 1f);
		WaitReport(3000);
		Run("frames 70");
		Assert.Equal(REPORT_MODE.GAME_OVER, Mode);
		Assert.Equal("Game Over", S("GUI_Report", "Paused").text);
		Equip.Load_Player();
		Assert.Equal(0, Equip.MaxLevel); // the save after a game over unlocks no level
		Assert.Equal(3, S("GUI_Report", "Stickers").frame);
		// On game over Next is disabled while Retry and Exit stay buttons.
		Assert.False(S("GUI_Report", "Next").IsButton);
		Assert.True(S("GUI_Report", "Retry").IsButton && S("GUI_Report", "Exit").IsButton);
		Tap("GUI_Report", "Store");
		Assert.Equal(Report_SM.STATES.SHOW_STORE, Report);
		Run("frames 30");
		Tap("GUI_Store1", "Back");
		Run("frames 30");
		Assert.Equal(Report_SM.STATES.SHOW, Report);
		Tap("GUI_Report", "Retry");
		Tap("GUI_Confirm", "Yes");
		Run("frames 60");
		Assert.Equal("Transylvania", Loader.MapToLoad);
		Assert.Null(Engine.LastError);
	}

	[Fact]
	public void LevelCompletePaysOnceAsksForTheUnlockShowsItInTheStoreAndCarriesTheWeaponIntoPlay()
	{
		StartWorld(Tmp("report"), 1);
		Run("frames 90");
		// Makes the third gun owned and slotted; gold is the sum before the pay-out, so +Coins!
		// shows the difference.
		Equip.GunWeapons[2].unlocked = Equip.GunWeapons[2].owned = true;
		Equip.WeaponSlots[2] = 2;
		int gold = Equip.Gold + WaveSpawner_SC.LocalGold;
		ReachTarget();
		Assert.Equal(REPORT_MODE.LEVEL_COMPLETE, Mode);
		Assert.Equal(Report_SM.STATES.UNLOCK_CONFIRM, Report);
		Assert.True(S("GUI_Report", "+Coins!").enable);
		Assert.Equal("+" + (Equip.Gold - gold), S("GUI_Report", "+Coins!").text);
		Run("frames 70");
		// Level index 1 reports as "Level 2 Complete!", and completing it unlocks the first tool.
		Assert.Equal("Level 2 Complete!", S("GUI_Report", "Title").text);
		Assert.True(S("GUI_Report", "Polaroid").enable && Equip.Tools[0].unlocked);
		Assert.Equal("You unlocked a new item! See it in the store.", S("GUI_Confirm", "Dialog").text);
		gold = Equip.Gold;
		Assert.Equal(gold.ToString(), S("GUI_Report", "Coin").text);

		Tap("GUI_Confirm", "Yes");
		Assert.Equal(Report_SM.STATES.SHOW_STORE, Report);
		Assert.Equal(Store_Tabs.TOOLS, Get<Store_Tabs>(Store_SC.instance, "currentTab"));
		Assert.Equal("WeaponPoint", Trail_Maker.Traps3dIcons[0].transform.parent.name);
		Assert.True(Trail_Maker.Traps3dIcons[0].active);
		Run("frames 30");
		// Tapping the gun and leaving the store costs no gold; the weapon's touch type is TAPHOLD
		// and it is loaded to its reload count.
		Tap("GUI_Store3", "Gun_W");
		Tap("GUI_Store1", "Back");
		Run("frames 30");
		Assert.Equal(Report_SM.STATES.SHOW, Report);
		Assert.Equal(gold, Equip.Gold);
		Assert.Equal(Touch_Type.TAPHOLD, Get<Touch_Type>(Ws, "newTouchType"));
		Assert.Equal(Equip.GunWeaponsConfig[2].reload, Equip.GunWeapons[2].ammo);

		Tap("GUI_Report", "Next");
		Run("frames 120", "tap 640 400", "frames 5");
		Assert.Equal(2, WaveSpawner_SC.Livello);
		// One tap in the next level fires the carried gun, leaving ammo one below its reload
		// count.
		Assert.Equal(Equip.GunWeaponsConfig[2].reload - 1, Equip.GunWeapons[2].ammo);
		Assert.Null(Engine.LastError);
	}

	[Fact]
	public void ExitAfterACompletedLevelSavesTheNextLevelAndTheTrophyIsKeptOnlyWhenBetter()
	{
		string save = Tmp("report");
		StartWorld(save);
		Run("frames 90");
		// Bronze before; the first finish earns gold with rosette frame 0.
		Equip.Levels[0].Trophy = TROPHY.BRONZE;
		ReachTarget();
		Assert.Equal(0, S("GUI_Report", "Rosette").frame);
		Assert.Equal(TROPHY.GOLD, Equip.Levels[0].Trophy);

		Run("frames 70");
		Tap("GUI_Report", "Retry");
		Tap("GUI_Confirm", "Yes");
		Run("frames 150");
		// Tempo 0 and Life 1 give a worse finish (rosette frame 2), yet the stored trophy stays
		// gold.
		Set(Ws, "Tempo", 0f);
		Set(Ws, "Life", 1f);
		ReachTarget();
		Assert.Equal(2, S("GUI_Report", "Rosette").frame);
		Assert.Equal(TROPHY.GOLD, Equip.Levels[0].Trophy);

		Run("frames 70");
		Tap("GUI_Report", "Exit");
		Tap("GUI_Confirm", "Yes");
		Run("frames 90");
		Assert.Equal(MenuManager_SM.STATES.LEVEL_SELECT, Menu);
		Assert.Equal(1, Equip.MaxLevel);
		// With online off and MaxLevel zeroed, the values after the restart come from the save.
		Equip.online = false;
		Equip.MaxLevel = 0;
		Program.Start("MainMenu", save, 1);
		Assert.Equal(1, Equip.MaxLevel);
		Assert.Equal(TROPHY.GOLD, Equip.Levels[0].Trophy);
		Assert.Null(Engine.LastError);
	}

	[Fact]
	public void TutorialsShowOnceWithTheirSketchQueueWhileOneIsOpenAndTurnOffMarkingThemSeen()
	{
		// With tutorials on, the first one opens the report in TUTORIAL mode and pauses the game.
		StartWorld(Tmp("report"), tutorials: true);
		WaitReport();
		Run("frames 70");
		Assert.Equal(REPORT_MODE.TUTORIAL, Mode);
		Assert.True(DrakkarTime.Pause);
		var row = DrakkarText.Tables["Tutorials"][Tutorial.currentTutorial];
		Assert.Equal(row["<title>"], S("GUI_Report", "Title").text);
		Assert.Equal(row["<desc>"], S("GUI_Report", "Post-it").text);
		var sketch = D_DrakkarGUI.Table["GUI_TutorialSketch"];
		Assert.True(sketch.gameObject.active);
		Assert.Equal(Tutorial.Name, sketch.Texture.name);

		// Tutorials asked for while one is open wait in Coda and are not yet marked seen; Next
		// shows the head of the queue.
		Tutorial.ShowTutorial(TUTORIALS.TUT_COMBO);
		Tutorial.ShowTutorial(TUTORIALS.TUT_JACK);
		Assert.False(Tutorial.Tutorials[(int)TUTORIALS.TUT_COMBO]);
		var next = (TUTORIALS)Tutorial.Coda.Peek();
		Tap("GUI_Report", "Next");
		Run("frames 90");
		Assert.Equal(next.ToString(), Tutorial.Name);
		Assert.Equal(DrakkarText.Tables["Tutorials"][(int)next]["<title>"], S("GUI_Report", "Title").text);
		Assert.Equal(next.ToString(), sketch.Texture.name);

		// Show Tutorial turns TutorialOn off; after Next, both queued tutorials are marked seen
		// and the queue is empty.
		Tap("GUI_Report", "Show Tutorial");
		Assert.False(Tutorial.TutorialOn);
		Tap("GUI_Report", "Next");
		Run("frames 60");
		Assert.False(Report_SC.Open);
		Assert.True(Tutorial.Tutorials[(int)TUTORIALS.TUT_JACK] && Tutorial.Tutorials[(int)TUTORIALS.TUT_COMBO]);
		Assert.Empty(Tutorial.Coda);

		Tap("!GUI_Main", "Pause");
		Run("frames 70");
		// Turning tutorials back on does not repeat a seen one: TUT_JACK opens no report.
		Tap("GUI_MenuBar", "Options");
		Tap("GUI_MenuBoard", "Tutorials");
		Assert.True(Tutorial.TutorialOn);
		Tap("GUI_MenuBoard", "Back");
		Tap("GUI_Report", "Next");
		Tutorial.ShowTutorial(TUTORIALS.TUT_JACK);
		Run("frames 30");
		Assert.False(Report_SC.Open);
		Assert.Null(Engine.LastError);
	}

	/// The boss level of a world, its boss beaten (a blow past its health), up to its report.
	static void BeatBoss(string save, int world)
	{
		// The level index is 20 * world + 19: world 0 gives 19, world 2 gives 59.
		StartWorld(save, 20 * world + 19, scene: Scenes.WorldSceneNames[world]);
		Equip.MaxLevel = 20 * world + 19;
		Run("frames 150");
		Ws.Boss.GetHit(Ws.Boss.BossHealth, true);
		WaitReport(900);
		Run("frames 70");
		Assert.Equal(REPORT_MODE.LEVEL_COMPLETE, Mode);
		Assert.True(MenuManager_SC.NewWorld);
		Tap("GUI_Report", "Next");
		Run("frames 90");
	}

	[Fact]
	public void NextAfterAWorldsLastLevelAnnouncesTheNextWorldInTheMenu()
	{
		BeatBoss(Tmp("report"), 0);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(MenuManager_SM.STATES.LEVEL_SELECT_NOTIFY_WORLD, Menu);
		Assert.Equal(1, WaveSpawner_SC.World);
		// Beating world 0's boss raises MaxLevel to 20, and the menu opens on world 1.
		Assert.Equal(20, Equip.MaxLevel);
		Assert.Null(Engine.LastError);
	}

	[Fact]
	public void AfterWorldTwoTheFinaleShowsItsTextsAndBackFadesTheMusicToTheMenu()
	{
		BeatBoss(Tmp("report"), 2);
		Assert.Equal("_EndOfGame", Application.loadedLevelName);
		Assert.Equal("You have prevented the invasion!", S("GUI_Main", "You have...").text);
		Assert.Equal("They will come back...", S("GUI_Main", "They will...").text);
		var music = UnityEngine.Object.FindObjectsOfType(typeof(Finale_Manager))[0] as Finale_Manager;
		Assert.True(music.audio.isPlaying);
		Tap("GUI_Main", "Back");
		Run("frames 15");
		// Fifteen frames after Back the volume is between 0.1 and 0.9, so the fade is under way;
		// 60 frames later the menu is loaded with AlternateMenu 0.
		Assert.InRange(music.audio.volume, 0.1f, 0.9f);
		Run("frames 60");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(0, MenuManager_SC.AlternateMenu);
		Assert.Null(Engine.LastError);
	}
}
