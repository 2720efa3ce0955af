using UnityEngine;

/// <summary>
/// The small starts (LevelLoader, DemoCredits), the prefabs a pack or the game-center binding
/// loads by name, and the game-center objects the menu scene holds.
/// </summary>
public static partial class Scenes
{
	static partial void OtherScenes()
	{
		Engine.Scenes["LevelLoader"] = () => Go("LevelLoader").AddComponent<LevelLoader>();
		Engine.Scenes["DemoCredits"] = BuildDemoCredits;
		Engine.Prefabs["GameCenterManager"] = () => Go("GameCenterManager").AddComponent<GameCenterManager>().gameObject;
		// The pack's MainMenu object (not the MainMenu scene): the menu's root with its title GUI.
		Engine.Prefabs["MainMenu"] = () =>
		{
			var root = Go("MainMenu");
			Gui("GUI_PackMenu", root.transform, false);
			return root;
		};
	}

	static void BuildDemoCredits()
	{
		var dc = Go("DemoCredits").AddComponent<DemoCredits>();
		dc.backgroundGUI = Gui("GUI_DemoBack", null, true, 0);
		dc.creditsGUI = Gui("GUI_DemoCredits", null, true, 1);
		dc.FadeTexture = new Texture2D(4, 4);
		dc.WaitForTouchTime = 10f;
	}

	/// <summary>The game-center manager (an instance of its prefab: it keeps itself across scenes and
	/// a later copy switches itself off) and the sync of the achievement lists.</summary>
	public static void BuildGameCenter(Transform parent)
	{
		Object.Instantiate(Resources.Load("GameCenterManager"));
		Go("GameCenterSync", parent).AddComponent<GameCenterSync>();
	}
}
