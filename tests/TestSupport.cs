// What the test files share: a fresh start of the app, typed input, sprite and field look-ups.
using System;
using System.IO;
using System.Reflection;
using Drakkar;
using UnityEngine;

public static class TestSupport
{
	const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

	public static string Tmp(string prefix) => System.IO.Path.Combine(System.IO.Path.GetTempPath(), prefix + "-" + Guid.NewGuid().ToString("N"));
	public static void Run(params string[] lines) { foreach (var l in lines) Program.Command(l); }
	public static Drakkar.Sprite S(string gui, string name) => D_DrakkarGUI.GetSprite(gui, name);
	public static bool Visible(string gui) => D_DrakkarGUI.Table[gui].gameObject.active;
	public static WaveSpawner_SC Ws => WaveSpawner_SC.instance;
	public static Vector3 At(Component c) => Camera.main.WorldToScreenPoint(c.transform.position);
	public static MenuManager_SM.STATES Menu => (MenuManager_SM.STATES)((StateMachine)UnityEngine.Object.FindObjectsOfType(typeof(MenuManager_SM))[0]).current_state;
	public static Report_SM.STATES Report => (Report_SM.STATES)Report_SC.instance.current_state;
	public static void ToTitle() => Run("frames 30", "tap 640 360", "frames 100");

	/// A field of an object, or a static one of a type, public or not.
	static FieldInfo Field(object o, string f) => (o as Type ?? o.GetType()).GetField(f, All);
	public static T Get<T>(object o, string f) => (T)Field(o, f).GetValue(o is Type ? null : o);
	public static void Set(object o, string f, object v) => Field(o, f).SetValue(o is Type ? null : o, v);

	/// A tap on the point `show` prints for the sprite, then some frames.
	public static void Tap(string gui, string name, int frames = 3)
	{
		Vector2 p = S(gui, name).GetPixelPosition();
		Run(FormattableString.Invariant($"tap {p.x:0} {Screen.height - p.y:0}"), "frames " + frames);
	}

	/// What f prints.
	public static string Out(Action f)
	{
		var w = new StringWriter();
		var o = Console.Out;
		Console.SetOut(w);
		try
		{
			f();
		}
		finally
		{
			Console.SetOut(o);
		}
		return w.ToString().Replace("\r", "");
	}

	public static string Out(params string[] lines) => Out(() => Run(lines));

	/// The game's statics as a new process has them, at a level, tutorials on or off (the game's option),
	/// the menu's first run still to come or past.
	public static void Fresh(int level = 0, bool tutorials = true, bool firstRun = true)
	{
		Equip.online = false;
		Equip.MusicLoud = Equip.show_achievements = true;
		FacebookManager.authenticated = false;
		WaveSpawner_SC.World = 0;
		WaveSpawner_SC.Livello = level;
		WaveSpawner_SC.CurrentFX = GAMEFX.NONE;
		WaveSpawner_SC.CurrentFXTime = 0;
		WaveSpawner_SC.PowerMultiplier = 1;
		WaveSpawner_SC.LocalStats = null;
		WaveSpawner_SC.DraggingTraps = false;
		WaveSpawner_SC.DraggedTrap = null;
		WaveSpawner_SC.stopCoroutines = null;
		Array.Clear(WaveSpawner_SC.LinearRails, 0, 5);
		Tutorial.TutorialOn = tutorials;
		Tutorial.TutorialOpen = false;
		Tutorial.Coda.Clear();
		Achi_Show.Coda.Clear();
		Trail_Maker.Online = true;
		MenuManager_SC.AlternateMenu = 0;
		MenuManager_SC.NewWorld = false;
		Set(typeof(MenuManager_SM), "_firstRun", firstRun);
		foreach (var f in typeof(StoreKitManager).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
			f.SetValue(null, null);
		DrakkarTime.SetPause(false);
		DrakkarTime.TimeScale = 1;
	}

	/// A fresh start of the app on a save folder at a scene; a world scene as level select enters it (the menu's first run past).
	public static void Start(string save, string scene = "MainMenu", int level = 0, bool tutorials = true)
	{
		Fresh(level, tutorials, scene == "MainMenu");
		Program.Start(scene, save, 1);
	}
}
