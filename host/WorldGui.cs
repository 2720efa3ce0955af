using System;
using Drakkar;
using UnityEngine;

/// <summary>
/// The GUI prefab Trail_Maker loads in the world scenes: the HUD (!GUI_Main), the trap and
/// weapon slots (GUI_Traps), the report (GUI_Report with Report_SC/SM; built shown so its
/// machine starts, all its sprites off until a report opens), the loading screen, the screen
/// effects, the weapon notice, the tutorial sketch, and the shared Confirm dialog, menu bar,
/// achievements and store. It sits far from the play field so no GUI camera sees creatures.
/// </summary>
public static partial class Scenes
{
	static UnityEngine.Object BuildGuiPrefab()
	{
		var root = Go("GUI", null, new Vector3(0, 1000, 0)).transform;
		Ui("GUI_Loading", root, true, 50);
		Ui("!GUI_Main", root, false, 11);
		Ui("GUI_Traps", root, false, 12);
		foreach (var (n, d) in new[] { ("GUI_Flash", 15), ("GUI_Freeze", 14), ("GUI_Damage", 16), ("GUI_Dark", 17), ("GUI_SuperDamage", 14), ("GUI_Nuke", 18) })
			Ui(n, root, true, d);
		var weapon = Ui("GUI_Weapon", root, true, 19);
		weapon.CustomTransforms = new[] { Go("Model", weapon.transform, new Vector3(2.5f, 0, 2)).transform };
		var report = Ui("GUI_Report", root, false, 20, typeof(Report_SC), typeof(Report_SM));
		report.GetComponent<Report_SC>().Cash = Fx("Cash");
		report.GetComponent<Report_SM>().InitialState = Report_SM.STATES.INIT;
		BuildItemCamera(report);
		Ui("GUI_TutorialSketch", root, true, 21, typeof(TutorialSketchLoader));
		BuildConfirm(root);
		BuildMenuBar(root);
		BuildAchievements(root);
		BuildStore(root);
		return root.gameObject;
	}
}
