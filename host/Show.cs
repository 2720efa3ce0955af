/*
 * Prints a text snapshot of the running scene to the console, so it can be read while commands
 * drive the game. GUI sprite points are flipped with Screen.height to match touch input. Creature,
 * bonus and boss points come straight from Camera.main's WorldToScreenPoint and are skipped when
 * there is no main camera. State machines print the name of their state when they define one.
 */
using System;
using System.Globalization;
using System.Linq;
using Drakkar;
using UnityEngine;

/// <summary>
/// What the `show` command prints: each visible GUI's enabled sprites with the point to tap
/// (origin bottom-left, as touches), each live creature's screen point, each state machine's
/// current state, then gold, score and level.
/// </summary>
public static class Show
{
	public static void Print()
	{
		// Only GUIs that are still alive and have an active object are listed; sorting by name
		// keeps the order the same between runs.
		foreach (var g in D_DrakkarGUI.Table.Values.Where(g => g && g.gameObject.active).OrderBy(g => g.name))
		{
			Console.WriteLine("GUI " + g.name + (g.Focus ? "" : " (no focus)"));
			foreach (var s in g.Sprites.Where(s => s.enable))
			{
				Vector2 p = s.GetPixelPosition();
				// Newlines in text become |, so each sprite stays on one line. Frame, scale, state
				// and button appear only when they differ from 0, 1, 0 and false. The y is
				// Screen.height minus the pixel y: 100 on a 480-high screen prints 380.
				Console.WriteLine("  " + s.name + (s.text != "" ? " \"" + s.text.Replace("\n", "|") + "\"" : "")
					+ (s.frame != 0 ? " frame " + s.frame : "") + (s.scale.x != 1 ? " scale " + s.scale.x.ToString("0.00", CultureInfo.InvariantCulture) : "") + (s.state != 0 ? " state " + s.state : "")
					+ (s.IsButton ? " button" : "") + " at " + Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(Screen.height - p.y));
			}
		}
		if (AchieView.Open && AchieView.items != null)
			Console.WriteLine("achievements unlocked: " + string.Join(", ", AchieView.items.Where(i => i.transform.Find("icon").renderer.enabled).Select(i => i.transform.Find("title").GetComponent<TextMesh>().text)));
		Camera cam = Camera.main;
		if (cam != null)
			foreach (Cuttable c in UnityEngine.Object.FindObjectsOfType(typeof(Cuttable)))
			{
				Vector3 p = cam.WorldToScreenPoint(c.transform.position);
				// p.z > 0 keeps only creatures in front of the camera.
				if (p.z > 0)
					Console.WriteLine("creature " + c.name + " at " + Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y));
			}
		if (cam != null)
			foreach (LevelBonus l in UnityEngine.Object.FindObjectsOfType(typeof(LevelBonus)))
				if (l._collider.enabled)
				{
					Vector3 p = cam.WorldToScreenPoint(l.MovingBonus.position);
					Console.WriteLine("level bonus at " + Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y));
				}
		Boss_SC b = WaveSpawner_SC.instance != null ? WaveSpawner_SC.instance.Boss : null;
		if (cam != null && b != null && b.gameObject.active)
		{
			Vector3 e = cam.WorldToScreenPoint(b.Occhio.position), c = cam.WorldToScreenPoint(b.Cannone.position);
			Console.WriteLine("boss eye at " + Mathf.RoundToInt(e.x) + " " + Mathf.RoundToInt(e.y) + " cannon at " + Mathf.RoundToInt(c.x) + " " + Mathf.RoundToInt(c.y) + (b.Shield.active ? " shielded" : "")
				+ " legs " + new[] { b.Foot1, b.Foot2, b.Foot3, b.Foot4 }.Count(f => f.gameObject.active));
		}
		foreach (StateMachine m in UnityEngine.Object.FindObjectsOfType(typeof(StateMachine)))
		{
			// When the machine's class has a nested STATES enum, current_state prints as that
			// enum's name; otherwise it prints as a bare number.
			Type e = m.GetType().GetNestedType("STATES");
			Console.WriteLine("state " + m.GetType().Name + " " + (e != null ? Enum.ToObject(e, m.current_state).ToString() : m.current_state.ToString()));
		}
		Console.WriteLine("gold " + Equip.Gold + " score " + WaveSpawner_SC.PunteggioLocal + " level " + WaveSpawner_SC.Livello + " world " + WaveSpawner_SC.World);
	}
}
