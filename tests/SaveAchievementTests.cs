/*
 * Checks that progress and achievements come back after a restart on the same save folder, and
 * that the reset option or a damaged eq.txt clears them. Play drives level 1 from the title. It
 * loops up to 2000 times: it records each new pop-up title, turns report pages with Next, and
 * swipes through the first on-screen cuttable not named Malus. It stops when done() holds or a
 * "Complete!" report shows. Unlocked builds the expected line from the achievements table and the
 * Equip flags, and Listed reads the same line from the achievements view.
 */
using System;
using System.IO;
using System.Linq;
using Drakkar;
using UnityEngine;
using UnityEngine.AndroidPlugins;
using Xunit;
using static TestSupport;
using Path = System.IO.Path;

[Collection("engine")]
public class SaveAchievementTests
{
	/// A new start of the host on a save folder, at the menu's title: statics as a new process has them.
	static void StartAtTitle(string save)
	{
		Start(save);
		ToTitle();
	}

	/// Play, level 1, then cut creatures (tutorial pages turned with Next) until done() or the level
	/// report; returns the achievement pop-up titles in the order they came.
	static string Play(Func<bool> done)
	{
		// Opens level select, touches the first level twice to start it, then waits 200 frames.
		Run("tap 640 390", "frames 10", "tap 320 520", "frames 2", "tap 320 520", "frames 200");
		string seen = "";
		for (int i = 0; i < 2000; i++)
		{
			string t = S("GUI_AchiShow", "icona").text;
			// A title is added only while the pop-up is active and differs from the last one
			// recorded, so a held pop-up counts once.
			if (D_DrakkarGUI.Table["GUI_AchiShow"].gameObject.active && !seen.EndsWith(t + ";"))
				seen += t + ";";
			if (done())
				break;
			if (Report == Report_SM.STATES.SHOW)
			{
				if (S("GUI_Report", "Title").text.EndsWith("Complete!"))
					break;
				Tap("GUI_Report", "Next", 20);
				continue;
			}
			// Only points inside x 120..1100 and y 60..600 count. FirstOrDefault yields
			// Vector3.zero when none does, and no swipe follows. Otherwise the swipe crosses 220
			// pixels through the creature.
			Vector3 p = UnityEngine.Object.FindObjectsOfType(typeof(Cuttable)).Where(c => !c.name.StartsWith("Malus"))
				.Select(c => Camera.main.WorldToScreenPoint(((Cuttable)c).transform.position))
				.FirstOrDefault(v => v.x > 120 && v.x < 1100 && v.y > 60 && v.y < 600);
			if (p != Vector3.zero)
				Run(FormattableString.Invariant($"swipe {p.x - 110:0} {p.y:0} {p.x + 110:0} {p.y:0} 2"));
			Run("frames 3");
		}
		return seen;
	}

	/// The titles of the unlocked achievements in the table's order, as the list shows them.
	static string Unlocked() => "achievements unlocked: " + string.Join(", ", DrakkarText.Tables["Achievements"]
		.Where(r => Equip.Achievements[(int)Enum.Parse<ACHIEVEMENTS>(r["<id>"])]).Select(r => r["<title>"]));

	static string Listed()
	{
		Run("tap 880 50", "frames 10");
		return Out("show").Split('\n').First(l => l.StartsWith("achievements unlocked:"));
	}

	[Fact]
	public void AchievementsUnlockedInPlayAndInTheStorePopUpAreSavedAndClearedByReset()
	{
		string save = Tmp("save");
		StartAtTitle(save);
		Assert.Equal("First Blood;", Play(() => Equip.Achievements[(int)ACHIEVEMENTS.kill1] && S("!GUI_Main", "Pause").enable));
		Tap("!GUI_Main", "Pause", 70);
		Tap("GUI_Report", "Exit", 10);
		Tap("GUI_Confirm", "Yes", 60);
		Tap("GUI_LevelSelect", "Store");
		// As later levels would leave them: the pistol unlocked and its price in gold.
		Equip.GunWeapons[2].unlocked = true;
		Equip.Gold = 2000;
		Tap("GUI_Store2", "Tab2");
		Tap("GUI_Store1", "Buy");
		Tap("GUI_Confirm", "Yes", 15);
		Assert.Equal("Shopper", S("GUI_AchiShow", "icona").text);
		Assert.True(D_DrakkarGUI.Table["GUI_AchiShow"].gameObject.active);
		Run("quit");

		StartAtTitle(save);
		// The list follows table order, so Shopper comes before First Blood.
		Assert.Equal("achievements unlocked: Shopper, First Blood", Listed());
		// Back, Options, Reset, Yes, close: the list is then empty and stays so after a restart.
		Run("tap 100 60", "frames 10", "tap 700 50", "frames 10", "tap 640 240", "frames 10", "tap 500 260", "frames 10", "tap 640 80", "frames 10");
		Assert.Equal("achievements unlocked: ", Listed());
		StartAtTitle(save);
		Assert.Equal("achievements unlocked: ", Listed());
		Assert.Null(Engine.LastError);
	}

	[Fact]
	public void ProgressComesBackAtTheNextStartAndADamagedSaveStartsAfresh()
	{
		string save = Tmp("save");
		StartAtTitle(save);
		Play(() => false);
		Assert.Equal("Level 1 Complete!", S("GUI_Report", "Title").text);
		int gold = Equip.Gold;
		TROPHY trophy = Equip.Levels[0].Trophy;
		Assert.True(gold > 0 && trophy != TROPHY.NONE && Tutorial.Tutorials[(int)TUTORIALS.TUT_SWIPE]);
		Run("frames 30");
		Tap("GUI_Report", "Store", 20);
		Tap("GUI_Store2", "Tab5");
		// PaidForTests lets the Tab5 purchase succeed, adding 2000 gold; finally turns it off
		// again.
		StoreKitBinding.PaidForTests = true;
		try
		{
			Tap("GUI_Store1", "Buy");
		}
		finally
		{
			StoreKitBinding.PaidForTests = false;
		}
		Assert.Equal(gold + 2000, Equip.Gold);
		string unlocked = Unlocked();
		Assert.True(Equip.Achievements[(int)ACHIEVEMENTS.kill1] && Equip.Achievements[(int)ACHIEVEMENTS.played1]);
		Tap("GUI_Confirm", "Yes", 15);
		Tap("GUI_Store1", "Back", 20);
		Tap("GUI_Report", "Exit", 10);
		Tap("GUI_Confirm", "Yes", 60);
		Run("quit");

		StartAtTitle(save);
		Assert.Equal(gold + 2000, Equip.Gold);
		Assert.Equal(1, Equip.MaxLevel);
		Assert.Equal(trophy, Equip.Levels[0].Trophy);
		Assert.True(Tutorial.Tutorials[(int)TUTORIALS.TUT_SWIPE]);
		Assert.Equal(unlocked, Listed());
		Run("quit");

		// Overwrites the save with junk; the restart then begins from zero.
		File.WriteAllText(Path.Combine(save, "eq.txt"), "damaged");
		StartAtTitle(save);
		Assert.Equal(new[] { 0, 0 }, new[] { Equip.Gold, Equip.MaxLevel });
		Assert.Equal(TROPHY.NONE, Equip.Levels[0].Trophy);
		Assert.False(Tutorial.Tutorials[(int)TUTORIALS.TUT_SWIPE]);
		Assert.Equal("achievements unlocked: ", Listed());
		Assert.Null(Engine.LastError);
	}

	[Fact]
	public void QueuedPopUpsComeOneAfterAnotherEachOnceAndNoneWhenSwitchedOff()
	{
		StartAtTitle(Tmp("save"));
		// kill2 is queued twice and gold with pop-ups off. Counting i/30 as seconds, Hunter shows
		// at frames 0..29 (0 s) and Shopper at 90..119 (3 s).
		Achi_Show.Set(ACHIEVEMENTS.kill2);
		Achi_Show.Set(ACHIEVEMENTS.market);
		Achi_Show.Set(ACHIEVEMENTS.kill2);
		Equip.show_achievements = false;
		Achi_Show.Set(ACHIEVEMENTS.gold);
		Equip.show_achievements = true;
		string seen = "";
		for (int i = 0; i < 200; i++)
		{
			Run("frames 1");
			string t = S("GUI_AchiShow", "icona").text + " ";
			if (D_DrakkarGUI.Table["GUI_AchiShow"].gameObject.active && !seen.Contains(t))
				seen += t + i / 30 + "s;";
		}
		// Each holds the pop-up for its 3 s (in, wait, out) before the next one's title comes.
		Assert.Equal("Hunter 0s;Shopper 3s;", seen);
		Assert.False(D_DrakkarGUI.Table["GUI_AchiShow"].gameObject.active);
		Assert.True(Equip.Achievements[(int)ACHIEVEMENTS.gold]);
		Assert.Null(Engine.LastError);
	}
}
