using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The builders of the scenes and prefabs the game loads by name, as a designer sets them in the
/// editor. Each part registers its own in the partial methods below.
/// </summary>
public static partial class Scenes
{
	public const string First = "BundleLoader";

	public static void Register()
	{
		Engine.Scenes.Clear();
		Engine.Prefabs.Clear();
		MenuScenes();
		StoreParts();
		WorldScenes();
		OtherScenes();
		EndScenes();
	}

	static partial void MenuScenes();
	static partial void StoreParts();
	static partial void WorldScenes();
	static partial void OtherScenes();
	static partial void EndScenes();

	/// <summary>A new object under a parent (or at the root).</summary>
	public static GameObject Go(string name, Transform parent = null, Vector3 localPosition = default(Vector3))
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}

	/// <summary>A sprite GUI: its own orthographic camera, sprites from Resources/GUI/&lt;name&gt;.txt.</summary>
	public static DrakkarGUI Gui(string name, Transform parent = null, bool hidden = true, float depth = 10)
	{
		var go = Go(name, parent);
		var cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 1;
		cam.depth = depth;
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		var gui = go.AddComponent<DrakkarGUI>();
		gui.cam = cam;
		gui.StartHidden = hidden;
		return gui;
	}

	/// <summary>The ConfigReader with its configs from Resources/Config and the store's product list.</summary>
	public static ConfigReader BuildConfigReader()
	{
		var cfg = Go("ConfigReader").AddComponent<ConfigReader>();
		cfg.CutConfig = Text("Config/CutConfig");
		cfg.GunConfig = Text("Config/GunConfig");
		cfg.BeamConfig = Text("Config/BeamConfig");
		cfg.GunConsumablesConfig = Text("Config/GunConsumablesConfig");
		cfg.BeamConsumablesConfig = Text("Config/BeamConsumablesConfig");
		cfg.ToolConsumablesConfig = Text("Config/ToolConsumablesConfig");
		cfg.CoinConfig = Text("Config/CoinConfig");
		cfg.StoreKitData = Text("StoreKitData");
		return cfg;
	}

	/// <summary>A text or data file of src/Resources as the engine loads it.</summary>
	public static TextAsset Text(string path)
	{
		return (TextAsset)Resources.Load(path);
	}
}
