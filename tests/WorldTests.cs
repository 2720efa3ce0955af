using System;
using System.IO;
using System.Linq;
using Drakkar;
using UnityEngine;
using Xunit;
using Path = System.IO.Path;

[Collection("engine")]
public class WorldTests
{
	static string Tmp() => Path.Combine(Path.GetTempPath(), "world-" + Guid.NewGuid().ToString("N"));
	static void Run(params string[] lines) { foreach (var l in lines) Program.Command(l); }
	static WaveSpawner_SC Ws => WaveSpawner_SC.instance;
	static WaveSpawner_SM.STATES State => (WaveSpawner_SM.STATES)Ws.current_state;

	/// A world scene as a fresh start of the app enters it, at the given level.
	static void StartWorld(int level = 0, bool tutorials = false, string scene = "Transylvania")
	{
		Equip.online = false;
		WaveSpawner_SC.World = 0;
		WaveSpawner_SC.Livello = level;
		WaveSpawner_SC.CurrentFX = GAMEFX.NONE;
		WaveSpawner_SC.PowerMultiplier = 1;
		WaveSpawner_SC.LocalStats = null;
		Array.Clear(WaveSpawner_SC.LinearRails, 0, 5);
		Tutorial.TutorialOn = tutorials;
		Tutorial.TutorialOpen = false;
		Tutorial.Coda.Clear();
		Trail_Maker.Online = true;
		DrakkarTime.SetPause(false);
		DrakkarTime.TimeScale = 1;
		Program.Start(scene, Tmp(), 1);
	}

	static Cuttable[] Live(Func<Cuttable, bool> which) => UnityEngine.Object.FindObjectsOfType(typeof(Cuttable)).Cast<Cuttable>().Where(which).ToArray();

	static Vector3 At(Component c) => Camera.main.WorldToScreenPoint(c.transform.position);

	static bool OnScreen(Vector3 p) => p.x > 120 && p.x < 1100 && p.y > 60 && p.y < 600;

	/// A quick swipe across the point, left to right.
	static void SwipeAt(Vector3 p) => Run(FormattableString.Invariant($"swipe {p.x - 110:0} {p.y:0} {p.x + 110:0} {p.y:0} 2"));
}
