/*
 * Covers parts outside the menus and reports: the level loader's download over a loopback proxy,
 * demo credits, Game Center callbacks, achievement thresholds, world-scene helpers, and single
 * components placed in a bare scene. Scene builds that bare scene. It resets statics and the
 * engine, points persistent data at a temp folder, registers the stock scenes plus a "Test" scene
 * from the given builder, then loads it and runs one frame before the fact drives input. Facts
 * that change shared statics or screen size put them back in finally blocks.
 */
using System;
using System.Threading;
using Drakkar;
using UnityEngine;
using Xunit;
using static TestSupport;

[Collection("engine")]
public class OtherTests
{
	/// The smallest scene for a helper that no game scene of this host holds.
	static void Scene(Action build)
	{
		Fresh();
		Engine.Reset();
		Application.persistentDataPath = Tmp("other");
		Scenes.Register();
		Engine.Scenes["Test"] = build;
		Engine.LoadScene("Test");
		Engine.Frame();
	}

	/// <summary>
	/// Creates a named object at pos through Scenes.Go and returns the component T added to it.
	/// </summary>
	static T Add<T>(string name, Vector3 pos = default(Vector3)) where T : Component => Scenes.Go(name, null, pos).AddComponent<T>();

	[Fact]
	public void LevelLoaderFetchesItsPackOverHttpThenMakesTheMenuOrQuitsOffline()
	{
		// Every request gets "MainMenu\n"; the loop runs up to 300 rounds of 10 ms plus one frame
		// until the menu clone appears, and show dumps the scene into the log.
		using var proxy = new LoopbackProxy(line => "MainMenu\n");
		string log = Out(() =>
		{
			Program.Start("LevelLoader", Tmp("other"), 1);
			for (int i = 0; i < 300 && GameObject.Find("MainMenu(Clone)") == null; i++)
			{
				Thread.Sleep(10);
				Program.Command("frames 1");
			}
			Program.Command("show");
		});
		Assert.Contains("GET http://assets.example/unitytest/TEST2.unity3d HTTP/1.1", proxy.Asked);
		Assert.Contains("[label] Progress: 0", log);
		Assert.Contains("GUI GUI_PackMenu\n  Title \"MAIN MENU\"", log.Replace("\r", ""));
		Assert.Null(Engine.LastError);

		// Offline (the proxy refuses): the loader quits.
		proxy.Dispose();
		Program.Start("LevelLoader", Tmp("other"), 1);
		// Stops on quit or on an error, so a failure shows in the LastError check rather than as a
		// timeout.
		for (int i = 0; i < 300 && !Engine.QuitRequested && Engine.LastError == null; i++)
		{
			Thread.Sleep(10);
			Program.Command("frames 1");
		}
		Assert.True(Engine.QuitRequested);
		Assert.Null(Engine.LastError);
	}

	[Fact]
	public void DemoCreditsFadeInThenLeaveOnATouchOrWhenTheirTimeRunsOut()
	{
		Fresh();
		// One pass leaves by a tap, the other by waiting out the time.
		foreach (bool touch in new[] { true, false })
		{
			string log = Out(() =>
			{
				Program.Start("DemoCredits", Tmp("other"), 1);
				// MainMenu becomes a bare object so the credits' exit loads quickly.
				Engine.Scenes["MainMenu"] = () => Scenes.Go("Menu");
				Program.Command("frames 35");
			});
			Assert.Contains("FADEIN", log);
			Assert.True(DrakkarFade.Fading);
			Assert.True(D_DrakkarGUI.Table["GUI_DemoCredits"].gameObject.active);
			// With a tap the menu is up 20 frames later. Without one it comes after 290 + 10 + 30
			// frames, 365 from the start of the pass.
			Program.Command(touch ? "tap 640 360" : "frames 290");
			Program.Command("frames 10");
			Assert.Equal("DemoCredits", Application.loadedLevelName);
			Program.Command("frames " + (touch ? 10 : 30));
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.Null(Engine.LastError);
		}
	}

	[Fact]
	public void GameCenterMessagesShowTheAlertAndMergeTheAchievementLists()
	{
		Start(Tmp("other"));
		// kill2 is set locally; the report lists kill1 at 100, kill2 at 0 and kill3 hidden at 50.
		// Afterwards kill1 and kill2 are set but not kill3.
		Equip.Achievements.Reset();
		Equip.Achievements[(int)ACHIEVEMENTS.kill2] = true;
		try
		{
			var gc = GameObject.Find("GameCenterManager");
			string log = Out(() => gc.SendMessage("playerAuthenticationFailed", "Player not signed in"));
			Assert.Contains("[alert] Game Center: Player not signed in", log);
			gc.SendMessage("receiveAchievementSuccessful", "[{\"identifier\":\"com.example.game.gca.kill1\",\"percentComplete\":100,\"hidden\":0},"
				+ "{\"identifier\":\"com.example.game.gca.kill2\",\"percentComplete\":0,\"hidden\":0},{\"identifier\":\"com.example.game.gca.kill3\",\"percentComplete\":50,\"hidden\":1}]");
			Assert.Equal(3, gc.GetComponent<GameCenterManager>().achievementList.Count);
			Assert.True(Equip.Achievements[(int)ACHIEVEMENTS.kill1]);
			Assert.True(Equip.Achievements[(int)ACHIEVEMENTS.kill2]);
			Assert.False(Equip.Achievements[(int)ACHIEVEMENTS.kill3]);
			Assert.Null(Engine.LastError);
		}
		finally
		{
			Equip.Achievements.Reset();
		}
	}

	[Fact]
	public void AchievementThresholds()
	{
		// Keeps both stats objects and swaps in fresh ones so each threshold starts from zero;
		// with show_achievements off no pop-ups queue.
		Statistics local = WaveSpawner_SC.LocalStats, game = WaveSpawner_SC.GameStats;
		WaveSpawner_SC.LocalStats = new Statistics();
		WaveSpawner_SC.GameStats = new Statistics();
		WaveSpawner_SC.LocalStats.Init();
		WaveSpawner_SC.GameStats.Init();
		Equip.Achievements.Reset();
		Equip.show_achievements = false;
		bool A(ACHIEVEMENTS a) => Equip.Achievements[(int)a];
		try
		{
			// 199 game kills give kill1 only; one local kill on top brings kill2.
			WaveSpawner_SC.GameStats.Kills = 199;
			Equip.Achi_CheckKills();
			Assert.True(A(ACHIEVEMENTS.kill1) && !A(ACHIEVEMENTS.kill2));
			WaveSpawner_SC.LocalStats.Kills = 1;
			Equip.Achi_CheckKills();
			Assert.True(A(ACHIEVEMENTS.kill2) && !A(ACHIEVEMENTS.kill3));
			// A multiplier of 5 unlocks nothing; 11 unlocks the first two tiers but not the third.
			WaveSpawner_SC.LocalStats.MaxMultiplier = 5;
			Equip.CheckMultiplier();
			Assert.False(A(ACHIEVEMENTS.multiplier1));
			WaveSpawner_SC.LocalStats.MaxMultiplier = 11;
			Equip.CheckMultiplier();
			Assert.True(A(ACHIEVEMENTS.multiplier1) && A(ACHIEVEMENTS.multiplier2) && !A(ACHIEVEMENTS.multiplier3));
			// 9 freed and 99 blown give neither; one more of each, set on the other stats object,
			// unlocks both.
			WaveSpawner_SC.GameStats.FreedBalloons = 9;
			WaveSpawner_SC.LocalStats.BlownBalloons = 99;
			Equip.Achi_CheckBalloons();
			Assert.False(A(ACHIEVEMENTS.balloons1) || A(ACHIEVEMENTS.blownballons));
			WaveSpawner_SC.LocalStats.FreedBalloons = WaveSpawner_SC.GameStats.BlownBalloons = 1;
			Equip.Achi_CheckBalloons();
			Assert.True(A(ACHIEVEMENTS.balloons1) && A(ACHIEVEMENTS.blownballons));
			// 49990 + 9 = 49999 gold misses the gold achievement; 49990 + 10 = 50000 gets it.
			Equip.Gold = 49990;
			WaveSpawner_SC.LocalGold = 9;
			Equip.Achi_CheckMoney();
			Assert.False(A(ACHIEVEMENTS.gold));
			WaveSpawner_SC.LocalGold = 10;
			Equip.Achi_CheckMoney();
			Assert.True(A(ACHIEVEMENTS.gold));
			// Ten plays unlock played2 without played1 or played3.
			WaveSpawner_SC.GameStats.Partite = 10;
			Equip.CheckNumOfPlay();
			Assert.True(A(ACHIEVEMENTS.played2) && !A(ACHIEVEMENTS.played1) && !A(ACHIEVEMENTS.played3));
		}
		finally
		{
			Equip.Achievements.Reset();
			Equip.show_achievements = true;
			Equip.Gold = WaveSpawner_SC.LocalGold = 0;
			WaveSpawner_SC.LocalStats = local;
			WaveSpawner_SC.GameStats = game;
		}
	}

	[Fact]
	public void TheWorldScenesHelpersRunThere()
	{
		Screen.width = 960; // 4:3: the achievements' rows, made at the start, take the smaller text
		try
		{
			// Level index 19 of Transylvania, without tutorials.
			Start(Tmp("other"), "Transylvania", 19, false);
			Run("frames 2");
		}
		finally
		{
			Screen.width = 1280;
		}
		Assert.Equal(0.02f, AchieView.items[0].transform.Find("desc").GetComponent<TextMesh>().characterSize);
		Transform mill = GameObject.Find("Windmill").transform, moon = GameObject.Find("Moon").transform;
		float z = mill.rotation.eulerAngles.z;
		Run("frames 30");
		// The windmill turns 20 degrees in 30 frames, to one decimal place.
		Assert.Equal(20f, mill.rotation.eulerAngles.z - z, 1);
		// The moon's x scale is 1 + 0.1 sin(2t), so it stays between 0.9 and 1.1.
		Assert.Equal(1f + 0.1f * Mathf.Sin(Time.time * 2f), moon.localScale.x, 4);
		var grade = Camera.main.GetComponent<PostProcess>();
		Assert.Equal(grade.ColorParameter, grade.material.GetColor("_Color"));

		// A lost leg smokes for 3 s; the smoke clears when it hides.
		for (int i = 0; i < 600 && Ws.Boss.current_state != (byte)Boss_SM.STATES.NAVIGATION; i++)
			Run("frames 1");
		Ws.Boss.GetHit(210, true);
		var smoke = Ws.Boss.Effects[0].particleEmitter;
		Run("frames 10");
		Assert.True(smoke.emit && smoke.particleCount > 0);
		// After 95 frames emission has stopped but particles remain; deactivating the emitter's
		// object drops them to zero.
		Run("frames 85");
		Assert.False(smoke.emit);
		Assert.True(smoke.particleCount > 0);
		smoke.gameObject.SetActiveRecursively(false);
		Assert.Equal(0, smoke.particleCount);

		Assert.Null(Engine.LastError);
	}

	[Fact]
	public void ScrollHorizontalViewportFollowsTheFinger()
	{
		ScrollHorizontalViewport sv = null;
		Scene(() =>
		{
			sv = Add<ScrollHorizontalViewport>("ScrollCamera");
			sv.gameObject.AddComponent<Camera>().orthographic = true;
			sv.Viewport_GUI = Scenes.Gui("GUI_Achievements", null, false);
			sv.ViewportSprite = "viewport";
			sv.Scroller = Scenes.Go("Scroller", sv.transform).transform;
			sv.Limit = Scenes.Go("Limit", sv.Scroller, new Vector3(30, 0, 0)).transform;
		});
		// Touch at x 800 and move to x 600: -200/1280 * 2 * 16/9 * 5 gives about -2.778 units.
		Assert.False(DrakkarInput.IsDragging(0));
		Program.Command("touch 800 380");
		Program.Command("move 600 380");
		// 200 pixels of 1280 across a view 2 * 16/9 * 5 (orthographic size) units wide.
		Assert.Equal(-200f / 1280 * 2 * 16 / 9 * 5, sv.Scroller.localPosition.x, 3);
		Assert.Null(Engine.LastError);
	}

	[Fact]
	public void ActivationAndSwitchPathTriggersActOnTheRigPassingThrough()
	{
		RootMotion rig = null;
		Path b = null;
		GameObject room1 = null, room2 = null, room3 = null, act = null;
		// The rig runs along PathA from x 0 to x 10 at speed 5, passing the activation trigger at
		// x 2 and the switch at x 5. Its collider and kinematic rigidbody let the triggers
		// register it.
		Scene(() =>
		{
			Path P(string n, params Vector3[] nodes)
			{
				var p = Add<Path>(n);
				p.Nodes = Array.ConvertAll(nodes, v => Scenes.Go("node", p.transform, v).transform);
				return p;
			}
			rig = Add<RootMotion>("CameraRig");
			rig.gameObject.layer = 13;
			rig.gameObject.AddComponent<BoxCollider>();
			rig.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			rig.PathObject = P("PathA", Vector3.zero, new Vector3(10, 0, 0));
			rig.Speed = 5;
			b = P("PathB", new Vector3(5, 0, 5), new Vector3(5, 0, 10));
			var sw = Add<Switch_Path_Trigger>("Switch", new Vector3(5, 0, 0));
			sw.gameObject.AddComponent<BoxCollider>().isTrigger = true;
			sw.NewPath = b;
			var a = Add<Activation>("Activation", new Vector3(2, 0, 0));
			act = a.gameObject;
			act.AddComponent<BoxCollider>().isTrigger = true;
			a.DeactivateExit = room1 = Scenes.Go("Room1");
			a.ActivateEnter = room2 = Scenes.Go("Room2");
			room2.active = false;
			a.MasterDeactivate = room3 = Scenes.Go("Room3");
		});
		// MasterDeactivate has already turned Room3 off when the scene starts.
		Assert.False(room3.active);
		Program.Command("frames 12");
		Assert.True(room2.active && room1.active && act.active);
		Program.Command("frames 60");
		// After passing through, leaving the trigger turns off Room1 and the trigger's own object,
		// while Room2 stays on. The switch has moved the rig onto PathB, which runs along z.
		Assert.False(room1.active || act.active);
		Assert.True(room2.active);
		Assert.Equal(b, rig.PathObject);
		Assert.True(rig.transform.position.z > 2);
		Assert.Null(Engine.LastError);
	}
}
