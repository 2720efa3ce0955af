/*
 * Fills the engine's scene and prefab tables with builders for the menu and builds those object
 * trees in code. Registering only maps a name to a builder; nothing is built until the engine
 * loads that name. BuildMainMenu asks Resources.Load for StoreKitManager, and BuildAchievements
 * for AchiRow, the same names the prefab entries here register. The main menu wires the GUIs it
 * makes into MenuManager_SC's fields. The confirm, bar, achievement and store builders take a
 * parent, so other scenes can place them under their own objects.
 */
using System;
using System.Collections.Generic;
using Drakkar;
using UnityEngine;

/// <summary>
/// The first scene (BundleLoader), MainMenu, _Loader and the menu's prefabs (StoreKitManager, AchiRow).
/// Shared builders for other scenes' GUIs: BuildConfirm(parent) (Confirm_SC/SM on GUI_Confirm),
/// BuildMenuBar(parent) (MenuBar_SC/SM with GUI_MenuBar and GUI_MenuBoard),
/// BuildAchievements(parent) (AchieView on GUI_Achievements and Achi_Show on GUI_AchiShow);
/// Ui(name, parent, hidden, depth, scripts) makes a GUI whose scripts wake before it hides.
/// </summary>
public static partial class Scenes
{
	static partial void MenuScenes()
	{
		// _Loader has no builder method of its own: it makes a root object named Loader that
		// carries the Loader component.
		Engine.Scenes["BundleLoader"] = BuildBundleLoader;
		Engine.Scenes["MainMenu"] = BuildMainMenu;
		Engine.Scenes["_Loader"] = () => Go("Loader").AddComponent<Loader>();
		Engine.Prefabs["StoreKitManager"] = BuildStoreKitManager;
		Engine.Prefabs["AchiRow"] = BuildAchiRow;
	}

	static void BuildBundleLoader()
	{
		// The first scene is one GUI that is visible from the start and carries the BundleLoader;
		// its path is a file URL to the Bundles folder under the engine's resources path, ending
		// in a slash.
		var bl = Gui("GUI_Main", null, false).gameObject.AddComponent<BundleLoader>();
		bl.path = "file://" + Engine.ResourcesPath + "/Bundles/";
	}

	static void BuildMainMenu()
	{
		// The config reader, the store, the social and game-center managers are built at the scene
		// root, outside the Menu tree that follows.
		BuildConfigReader();
		UnityEngine.Object.Instantiate(Resources.Load("StoreKitManager"));
		Go("FacebookManager").AddComponent<FacebookManager>();
		BuildGameCenter(null);

		var root = Go("Menu").transform;
		// Depth sets each GUI camera's draw order. Loading draws at 50, above the default 10, and
		// the background at 1, below it; every other child of Menu keeps 10 and starts hidden.
		Gui("GUI_Loading", root, true, 50);
		var notice = Gui("GUI_Notice", root);
		Gui("GUI_PrisaTra", root);
		var bg = Gui("GUI_Background", root, true, 1);
		// The scroller is an empty child of the background GUI; its transform becomes
		// MenuManager_SC's BackgroundScroller.
		var scroller = Go("Scroller", bg.transform);
		var title = Gui("GUI_Title", root);
		Gui("GUI_Logo", root);
		Gui("GUI_Extras", root);
		Gui("GUI_Credits", root);
		Gui("GUI_LevelSelect", root);
		Gui("GUI_Movie", root).gameObject.AddComponent<AudioSource>();
		// The shared builders get a null parent, so the bar, confirm, achievements and store sit
		// at the scene root rather than under Menu. Only the bar is kept, for its gui.
		var bar = BuildMenuBar(null);
		BuildConfirm(null);
		BuildAchievements(null);
		BuildStore(null);

		var go = Go("MenuManager");
		var music = go.AddComponent<AudioSource>();
		// The music is a looping 120-second clip that does not play on wake, so it stays silent
		// until something calls Play.
		music.clip = new AudioClip("MenuMusic", 120f);
		music.loop = true;
		music.playOnAwake = false;
		// The _SC component is added and filled before its _SM, the same order BuildMenuBar and
		// BuildConfirm use.
		var mm = go.AddComponent<MenuManager_SC>();
		mm.backgroundGUI = bg;
		mm.mainLogoGUI = title;
		mm.commonButtonsGUI = bar.gui;
		mm.noticeGUI = notice;
		mm.noticeAnim = AnimationCurve.EaseInOut(0, 0, 1, 1);
		mm.BackgroundScroller = scroller.transform;
		mm.FadeTexture = new Texture2D(4, 4);
		mm.ButtonSound = Fx("Button");
		mm.BackSound = Fx("Back");
		go.AddComponent<MenuManager_SM>();
	}

	static SoundFX Fx(string name)
	{
		// Each call makes a new SoundFX with its own 0.3-second clip named after the sound, so two
		// fields given Fx("Back") hold separate objects.
		return new SoundFX { Clip = new AudioClip(name, 0.3f) };
	}

	/// <summary>A GUI whose scripts (added before the DrakkarGUI) wake before it hides.</summary>
	static DrakkarGUI Ui(string name, Transform parent, bool hidden, float depth, params Type[] scripts)
	{
		// Unlike Gui, this adds no MeshFilter or MeshRenderer; the camera is set up the same way.
		var go = Go(name, parent);
		var cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 1;
		cam.depth = depth;
		foreach (var t in scripts)
			go.AddComponent(t);
		var gui = go.AddComponent<DrakkarGUI>();
		gui.cam = cam;
		gui.StartHidden = hidden;
		return gui;
	}

	public static void BuildConfirm(Transform parent)
	{
		// At depth 90 the confirm dialog draws above the bar (21), board (30), store GUIs (up to
		// 51) and achievements (80), and below only the achievement pop-up at 95.
		var gui = Ui("GUI_Confirm", parent, true, 90, typeof(Confirm_SC), typeof(Confirm_SM));
		var c = gui.GetComponent<Confirm_SC>();
		c.Button = Fx("Button");
		c.Back = Fx("Back");
	}

	public static MenuBar_SC BuildMenuBar(Transform parent)
	{
		var go = Go("MenuBar", parent);
		var mb = go.AddComponent<MenuBar_SC>();
		mb.gui = Gui("GUI_MenuBar", go.transform, true, 21);
		mb.board = Gui("GUI_MenuBoard", go.transform, true, 30);
		mb.ButtonSound = Fx("Button");
		mb.BackSound = Fx("Back");
		go.AddComponent<MenuBar_SM>();
		return mb;
	}

	public static void BuildAchievements(Transform parent)
	{
		var gui = Ui("GUI_Achievements", parent, true, 80, typeof(AchieView));
		var view = gui.GetComponent<AchieView>();
		view.Item = (GameObject)Resources.Load("AchiRow");
		view.BackSound = Fx("Back");
		// The scroll camera sits 50 units along x from the achievements GUI. Its viewport starts
		// at 15% and 11% of the screen and covers 70% by 72%, so rows show only inside that
		// window. Scroller starts at 0.85, between top at 1 and bottom at -1.
		var sc = Go("scroll_camera", gui.transform, new Vector3(50, 0, 0));
		var cam = sc.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 1;
		cam.rect = new Rect(0.15f, 0.11f, 0.7f, 0.72f);
		Go("scroller", sc.transform, new Vector3(0, 0.85f, 1));
		Go("top", sc.transform, new Vector3(0, 1, 1));
		Go("bottom", sc.transform, new Vector3(0, -1, 1));

		var pop = Ui("GUI_AchiShow", parent, true, 95, typeof(Achi_Show));
		var show = pop.GetComponent<Achi_Show>();
		show.ShowCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
		show.HideCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
		// CustomTransforms is filled in the order Popup, Hidden, Shown; Shown sits 0.3 below the
		// other two.
		pop.CustomTransforms = new[] { Go("Popup", pop.transform).transform, Go("Hidden", pop.transform).transform, Go("Shown", pop.transform, new Vector3(0, -0.3f, 0)).transform };
	}

	static UnityEngine.Object BuildAchiRow()
	{
		var go = Go("AchiRow");
		// The row's mesh has no vertices but carries 1.8 by 0.3 bounds, which give the row its
		// size.
		go.AddComponent<MeshFilter>().sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(1.8f, 0.3f, 0)) };
		go.AddComponent<MeshRenderer>();
		Go("icon", go.transform, new Vector3(-0.75f, 0, 0)).AddComponent<MeshRenderer>();
		Go("title", go.transform, new Vector3(-0.55f, 0.08f, 0)).AddComponent<TextMesh>().gameObject.AddComponent<TextSize_Changer>();
		var desc = Go("desc", go.transform, new Vector3(-0.55f, -0.05f, 0)).AddComponent<TextMesh>();
		// Desc is the only text given a font object, named Arial.
		desc.font = new Font { name = "Arial" };
		desc.gameObject.AddComponent<TextSize_Changer>();
		go.AddComponent<AchiItem>();
		return go;
	}

	static UnityEngine.Object BuildStoreKitManager()
	{
		var go = Go("StoreKitManager");
		var m = go.AddComponent<StoreKitManager>();
		var ids = new List<string>();
		// StoreKitData is read as a JSON array of objects, and each productIdentifier becomes one
		// bundleID, in file order. A top level that is not an array, or an entry that is not an
		// object, makes the casts throw.
		foreach (System.Collections.Hashtable p in (System.Collections.ArrayList)MiniJSON.jsonDecode(Text("StoreKitData").text))
			ids.Add((string)p["productIdentifier"]);
		m.bundleID = ids.ToArray();
		m.sharedSecretItunes = m.sharedSecretGoogleplay = string.Empty;
		m.storeKitData = Text("StoreKitData");
		return go;
	}
}
