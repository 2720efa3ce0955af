using UnityEngine;

/// <summary>
/// The finale (_EndOfGame: Finale_Manager with its music, GUI_Main from GUI/_EndOfGame/GUI_Main.txt,
/// the loading screen) and the world GUI's item camera that films an unlocked item for the
/// report's polaroid (NewItemCameraHandler on GUI_Report, ItemCameraManager on the camera).
/// </summary>
public static partial class Scenes
{
	static partial void EndScenes()
	{
		Engine.Scenes["_EndOfGame"] = BuildEndOfGame;
	}

	static void BuildEndOfGame()
	{
		Gui("GUI_Loading", null, false, 50);
		Gui("GUI_Main", null, false);
		var go = Go("Finale");
		var music = go.AddComponent<AudioSource>();
		music.clip = new AudioClip("Finale Music", 120f);
		music.loop = true;
		go.AddComponent<Finale_Manager>().ButtonSound = new AudioClip("Button", 0.3f);
	}

	/// <summary>A sibling of the report (its Show must not wake it), inactive until a polaroid shows; films layer 15 into the polaroid.</summary>
	static void BuildItemCamera(DrakkarGUI report)
	{
		var go = Go("ItemCamera", report.transform.parent, new Vector3(100, 0, 0));
		var cam = Cam(go, 0.4f, 25, 1 << 15);
		cam.rect = new Rect(0.67f, 0.42f, 0.19f, 0.3f);
		go.AddComponent<ItemCameraManager>().WeaponPoint = Go("WeaponPoint", go.transform, new Vector3(0, 0, 2)).transform;
		go.active = false;
		report.gameObject.AddComponent<NewItemCameraHandler>().ItemCamera = go;
	}
}
