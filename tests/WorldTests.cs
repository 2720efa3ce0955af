/*
 * Plays world scenes from a fresh start with typed swipes, taps and touches. It checks scoring,
 * the level report and its save, weapons and ammo, balloons, the thief, level bonuses, combos and
 * the multiplier. Targets are taken from live, unkilled Cuttables on screen, and Until steps
 * frames until a condition holds, failing on any engine error. Private fields of the wave spawner
 * and of creatures are read and set through TestSupport's reflection helpers, and private spawner
 * methods are invoked directly.
 */
using System;
using System.Linq;
using System.Reflection;
using Drakkar;
using UnityEngine;
using Xunit;
using static System.FormattableString;
using static TestSupport;

[Collection("engine")]
public class WorldTests
{
	static WaveSpawner_SM.STATES State => (WaveSpawner_SM.STATES)Ws.current_state;
	static float Life => Get<float>(Ws, "Life");
	static int Score => WaveSpawner_SC.PunteggioLocal;
	/// <summary>
	/// Keeps targets inside a margin, clear of the slot column tapped at x 1216.
	/// </summary>
	static bool OnScreen(Vector3 p) => p.x > 120 && p.x < 1100 && p.y > 60 && p.y < 600;
	static void Swipe(Vector3 a, Vector3 b) => Run(Invariant($"swipe {a.x:0} {a.y:0} {b.x:0} {b.y:0} 2"));
	/// <summary>
	/// A 440-pixel horizontal swipe centred on p, wide enough to cross a moving target.
	/// </summary>
	static void SwipeAt(Vector3 p) => Swipe(p - Vector3.right * 220, p + Vector3.right * 220);
	static void Tap(Vector3 p) => Run(Invariant($"tap {p.x:0} {p.y:0}"));
	static bool Creature(Cuttable c) => c.Tipo == OBJECT_TYPE.CUTTABLE && !c.Shooter && !c.Thief;

	/// A world scene entered as a fresh start of the app does, tutorials off (the game's option).
	static void StartWorld(string scene = "Transylvania", int level = 0) => Start(Tmp("world"), scene, level, false);

	/// <summary>
	/// Advances one frame per check up to the cap, then asserts the condition and that no engine
	/// error was recorded while waiting.
	/// </summary>
	static void Until(Func<bool> done, int frames = 3000)
	{
		for (int i = 0; i < frames && !done(); i++)
			Run("frames 1");
		Assert.True(done());
		Assert.Null(Engine.LastError);
	}

	/// <summary>
	/// FindObjectsOfType returns only active objects, and the private dead flag drops creatures
	/// already killed.
	/// </summary>
	static Cuttable[] Live(Func<Cuttable, bool> which) => UnityEngine.Object.FindObjectsOfType(typeof(Cuttable)).Cast<Cuttable>()
		.Where(c => which(c) && OnScreen(At(c)) && !Get<bool>(c, "dead")).ToArray();

	static Cuttable Wait(Func<Cuttable, bool> which, int frames = 3000)
	{
		Cuttable c = null;
		Until(() => (c = Live(which).FirstOrDefault()) != null, frames);
		return c;
	}

	/// <summary>
	/// The level bonus that can be cut now is the one whose collider is enabled; the result is null
	/// when there is none.
	/// </summary>
	static LevelBonus Engaged() => UnityEngine.Object.FindObjectsOfType(typeof(LevelBonus)).Cast<LevelBonus>().FirstOrDefault(b => b._collider.enabled);

	[Fact]
	public void ALevelOfWorld0PlayedToItsTargetScore()
	{
		StartWorld();
		// A creature launched from a cliff bounces on the floor, then leaves uncut.
		var c = Wait(x => Creature(x) && Get<int>(x, "linearRail") < 0);
		Until(() => Get<bool>(c, "bounced"), 200);
		Until(() => !c.gameObject.active, 600);
		Assert.Equal(0, WaveSpawner_SC.LocalStats.Kills);

		bool malusCut = false, malusHurt = false, attacked = false, coin = false, health = false, time = false;
		for (int f = 0; f < 6000 && State != WaveSpawner_SM.STATES.NEW_LEVEL; f++)
		{
			float life = Life, tempo = Get<float>(Ws, "Tempo");
			int gold = WaveSpawner_SC.LocalGold;
			// Bonuses and ordinary creatures are always cut, and maluses only until one has been
			// cut. Shooters are cut only once life has been lost to something other than a malus,
			// so their attack is seen first.
			var t = Live(x => x.Tipo == OBJECT_TYPE.BONUS || x.Tipo == OBJECT_TYPE.MALUS && !malusCut || x.Tipo == OBJECT_TYPE.CUTTABLE && (!x.Shooter || attacked)).FirstOrDefault();
			if (t != null)
				SwipeAt(At(t));
			else
				Run("frames 2");
			// A life drop while a malus was the target counts as the malus hurting; any other drop
			// counts as an attack.
			if (Life < life)
			{
				malusHurt |= t != null && t.Tipo == OBJECT_TYPE.MALUS;
				attacked |= t == null || t.Tipo != OBJECT_TYPE.MALUS;
			}
			malusCut |= t != null && t.Tipo == OBJECT_TYPE.MALUS;
			coin |= WaveSpawner_SC.LocalGold > gold;
			health |= Life > life;
			time |= Get<float>(Ws, "Tempo") > tempo;
		}
		Assert.True(malusHurt && attacked && coin && health && time);
		Assert.Null(Engine.LastError);

		Run("frames 60");
		Assert.Equal("Level 1 Complete!", S("GUI_Report", "Title").text);
		// A total of 1100 or more gives trophy 0, 850 to 1099 gives 1, and anything lower gives 2;
		// for example, 900 gives 1 and pays +25.
		int total = int.Parse(S("GUI_Report", "Total").text), trophy = total >= 1100 ? 0 : total >= 850 ? 1 : 2;
		Assert.Equal(trophy, S("GUI_Report", "Rosette").frame);
		Assert.Equal(new[] { "+50", "+25", "+12" }[trophy], S("GUI_Report", "+Coins!").text);
		Assert.Equal(Equip.Gold.ToString(), S("GUI_Report", "Coin").text);
		int saved = Equip.Gold - new[] { 50, 25, 12 }[trophy]; // the extra coins are paid after the save, and saved with the next one
		Equip.online = false;
		Equip.Init();
		Assert.Equal(total, Equip.Levels[0].score);
		// A saved trophy is the report's frame plus one.
		Assert.Equal((TROPHY)(trophy + 1), Equip.Levels[0].Trophy);
		Assert.Equal(saved, Equip.Gold);
	}

	[Fact]
	public void GunBeamSlotsAndAPickup()
	{
		StartWorld();
		Run("frames 40", "key A"); // the game's own shortcut: a pistol (150 shots), a shock beam (150) and traps
		Until(() => S("GUI_Traps", "SlotW_2").enable);
		// This slot selects the pistol, which makes tap-hold the weapon.
		Run("tap 1216 300");
		Assert.Equal(Touch_Type.TAPHOLD, Equip.WeaponType);
		Assert.Equal("150", S("!GUI_Main", "Ammo").text);

		var c = Wait(Creature);
		float y = At(c).y;
		// y is updated inside the condition, so each frame's height is compared with the one
		// before.
		Until(() => Mathf.Abs(y - (y = At(c).y)) < 8); // aimed when it moves slowly, at the top of its jump
		// A tap 41 pixels above the centre hits the head and is counted as a headshot.
		Tap(At(c) + Vector3.up * 41);
		Assert.True(Get<bool>(c, "dead"));
		Assert.Equal(1, WaveSpawner_SC.LocalStats.Headshots);
		Assert.Equal(149, Equip.GunWeapons[2].ammo);
		Run("touch 640 500", "frames 30", "release");
		// Holding for 30 frames fires repeatedly, taking 149 down to between 140 and 146.
		Assert.InRange(Equip.GunWeapons[2].ammo, 140, 146);

		Equip.GunWeapons[2].ammo = 2;
		// Two shots empty the gun. The empty gun shows Scarico and a dialog that pauses play, and
		// tapping its button turns on auto weapons and moves to the beam.
		Run("tap 640 500", "frames 10", "tap 640 500");
		Assert.Equal(0, Equip.GunWeapons[2].ammo);
		Assert.True(S("!GUI_Main", "Scarico").enable);
		Assert.Equal(DrakkarText.Tables["Gameplay"][0]["<AutoWeaponInfo>"], S("GUI_Confirm", "Dialog").text);
		Assert.True(DrakkarTime.Pause);
		Run("tap 500 260", "frames 10");
		Assert.True(Equip.AutoWeapons);
		Assert.False(DrakkarTime.Pause);
		Assert.Equal(Touch_Type.DOUBLE, Equip.WeaponType);

		float ammo = Equip.BeamWeapons[0].ammo;
		c = Wait(Creature);
		Run(Invariant($"touch {At(c).x:0} {At(c).y:0}"));
		// The beam follows the creature for at most 40 moves, until it dies.
		for (int i = 0; i < 40 && !Get<bool>(c, "dead"); i++)
			Run(Invariant($"move {At(c).x:0} {At(c).y:0}"));
		Run("release");
		Assert.True(Get<bool>(c, "dead"));
		Assert.True(Equip.BeamWeapons[0].ammo < ammo);
		ammo = Equip.BeamWeapons[0].ammo;
		Run("touch 640 550", "frames 15", "release");
		// one is the beam ammo that one finger uses in 15 frames.
		float one = ammo - Equip.BeamWeapons[0].ammo;
		ammo = Equip.BeamWeapons[0].ammo;
		Run("touch 440 550");
		// A second finger is set directly as touch 1 while the first holds, and the two drain more
		// than twice one.
		Input.SetTouch(1, new Vector2(840, 550), TouchPhase.Began);
		Run("frames 14");
		Input.SetTouch(1, new Vector2(840, 550), TouchPhase.Ended);
		Run("release");
		Assert.True(ammo - Equip.BeamWeapons[0].ammo > 2 * one);

		Run("tap 1216 420");
		Assert.Equal(Touch_Type.SWIPE, Equip.WeaponType);
		Assert.False(S("!GUI_Main", "Ammo").enable);
		var w = Wait(x => x.Tipo == OBJECT_TYPE.WEAPON, 6000);
		// A pickup refills either the beam or the gun, depending on its touch type.
		Func<float> ammoOf = () => w.WeaponTouchType == Touch_Type.DOUBLE ? Equip.BeamWeapons[0].ammo : Equip.GunWeapons[2].ammo;
		ammo = ammoOf();
		SwipeAt(At(w));
		Run("frames 30");
		Assert.True(ammoOf() > ammo);

		// With no gun in its slot, an emptied beam falls back to the swipe.
		Equip.WeaponSlots[2] = -1;
		Run("tap 1216 180");
		Equip.BeamWeapons[0].ammo = 1;
		Run("touch 640 550", "frames 15", "release", "tap 640 550");
		Assert.Equal(Touch_Type.SWIPE, Equip.WeaponType);
		Assert.Null(Engine.LastError);
	}

	[Fact]
	public void BalloonsTheThiefAndALevelBonus()
	{
		StartWorld();
		bool popped = false, freed = false, multiplied = false, returned = false;
		int stolenFrom = -1;
		for (int f = 0; f < 8000 && !(popped && freed && multiplied && returned); f++)
		{
			var lb = Engaged();
			// A level bonus that can be cut is handled first, until the multiplier shows 2.
			if (lb != null && !multiplied)
			{
				SwipeAt(At(lb));
				Run("frames 2");
				multiplied = S("!GUI_Main", "Multiplier").text == "2" && S("!GUI_Main", "Multiplier").enable;
				continue;
			}
			var c = Live(x => x.Tipo != OBJECT_TYPE.MALUS).FirstOrDefault();
			var balloon = c != null ? Get<BalloonProp>(c, "balloon") : null;
			if (c == null)
				Run("frames 2");
			else if (balloon != null && !popped)
			{
				// Popping a balloon is worth 5 times the current multiplier; at multiplier 2 that
				// is 10.
				int score = Score + 5 * Get<int>(Ws, "currentMultiplier");
				// The swipe is aimed 0.55 world units above the balloon's position.
				SwipeAt(Camera.main.WorldToScreenPoint(balloon.transform.position + Vector3.up * 0.55f));
				Assert.Equal(1, WaveSpawner_SC.LocalStats.BlownBalloons);
				Assert.Equal(score, Score);
				Assert.True(Get<bool>(c, "falling"));
				popped = true;
			}
			else if (c.Thief)
			{
				// Gold is noted when the thief is first met, with the stolen amount already shown
				// as negative, and returned becomes true once gold rises above that value.
				if (stolenFrom < 0)
				{
					stolenFrom = WaveSpawner_SC.LocalGold;
					Assert.StartsWith("-", S("!GUI_Main", "Monete").text);
				}
				SwipeAt(At(c));
				Run("frames 6");
				returned = WaveSpawner_SC.LocalGold > stolenFrom;
			}
			else
				SwipeAt(At(c));
			if (WaveSpawner_SC.LocalStats.FreedBalloons > 0 && !freed)
			{
				freed = true;
				// After the first freed balloon the counter reads x1.
				Assert.Equal("x1", S("!GUI_Main", "Balloons").text);
			}
			Assert.Null(Engine.LastError);
		}
		Assert.True(popped && freed && multiplied && returned);
	}

	[Theory]
	[InlineData(100f, 60f, 0, "+50")]
	[InlineData(100f, 0f, 1, "+25")]
	[InlineData(20f, 0f, 2, "+12")]
	public void TrophyThresholdsAndExtraCoins(float life, float time, int trophy, string coins)
	{
		StartWorld();
		Until(() => State == WaveSpawner_SM.STATES.WAIT_TO_SPAWN);
		// Life and Tempo are set while waiting to spawn, so the five debug keys, 500 points, reach
		// the target with these values.
		Set(Ws, "Life", life);
		Set(Ws, "Tempo", time);
		Run("key Space", "key Space", "key Space", "key Space", "key Space"); // the game's debug key: 100 points each
		Until(() => State == WaveSpawner_SM.STATES.NEW_LEVEL);
		Run("frames 60");
		int total = int.Parse(S("GUI_Report", "Total").text);
		Assert.Equal(S("GUI_Report", "SubTotals").text.Split('\n').Sum(l => int.Parse(l.Split(' ')[0])), total);
		// The subtotal lines sum to the total. Without the fourth line, the total is 500 plus 5
		// per whole life point, so life 20 gives 600.
		Assert.Equal(500 + Mathf.FloorToInt(life) * 5, total - int.Parse(S("GUI_Report", "SubTotals").text.Split('\n')[3].Split(' ')[0]));
		Assert.Equal(trophy, S("GUI_Report", "Rosette").frame);
		Assert.Equal(coins, S("GUI_Report", "+Coins!").text);
		// Gold on the new save equals the extra coins paid for the trophy.
		Assert.Equal(int.Parse(coins), Equip.Gold);
	}

	[Fact]
	public void EachWorldAddsAFifthToTheKillPoints()
	{
		StartWorld("Far East");
		// A creature with health 10 is worth 30 points in this world.
		var c = Wait(x => Creature(x) && x.Health == 10);
		int score = Score;
		SwipeAt(At(c));
		Run("frames 10");
		Assert.Equal(score + 30, Score);
	}

	[Fact]
	public void CombosAddTheCutPointsAgainAndTheMultiplierScalesThenRunsDown()
	{
		StartWorld("Transylvania", 2); // level 3: creatures from the cliffs only
		Cuttable[] two = null;
		Until(() => (two = Live(x => Creature(x) && x.Health == 10).OrderBy(x => At(x).x).ToArray()).Length >= 2);
		int score = Score;
		// One swipe across the left one, on to the right one's height and across it.
		Run(Invariant($"touch {At(two[0]).x - 220:0} {At(two[0]).y:0}"));
		Run(Invariant($"move {At(two[0]).x + 220:0} {At(two[0]).y:0}"));
		Run(Invariant($"move {At(two[1]).x - 220:0} {At(two[1]).y:0}"));
		Run(Invariant($"move {At(two[1]).x + 220:0} {At(two[1]).y:0}"));
		Run("release", "frames 10");
		Assert.Equal(1, WaveSpawner_SC.LocalStats.ComboNumber);
		Assert.True(S("!GUI_Main", "Combo").enable);
		Assert.Equal(score + 4 * 25, Score);

		Until(() => Engaged() != null, 6000);
		SwipeAt(At(Engaged()));
		Run("frames 10");
		Assert.Equal("2", S("!GUI_Main", "Multiplier").text);
		score = Score;
		Run("key Space"); // the game's debug key: 100 points, multiplied
		// With the multiplier at 2, the debug key's 100 points become 200. After 200 frames the
		// multiplier is gone, and the next key adds only 100.
		Assert.Equal(score + 200, Score);
		Run("frames 200");
		Assert.False(S("!GUI_Main", "Multiplier").enable);
		Run("key Space");
		Assert.Equal(score + 300, Score);
	}

	[Fact]
	public void TheThiefTakesUpToTenCoinsAndGivesOneBackEveryTwoHits()
	{
		StartWorld();
		Until(() => State == WaveSpawner_SM.STATES.WAIT_TO_SPAWN);
		WaveSpawner_SC.LocalGold = 15;
		WaveSpawner_SC.PunteggioLocal = 250; // halfway to the target: the level's thief comes next
		var j = Wait(x => x.Thief);
		// With 15 coins the thief takes 10, leaving 5 and showing -10.
		Assert.Equal(5, WaveSpawner_SC.LocalGold);
		Assert.Equal("-10", S("!GUI_Main", "Monete").text);
		int score = Score;
		SwipeAt(At(j));
		Run("frames 4");
		SwipeAt(At(j));
		Run("frames 30");
		Assert.Equal(score + 2, Score);
		// Two hits give back one coin, from 5 to 6 with -9 shown, and add 2 points.
		Assert.Equal(6, WaveSpawner_SC.LocalGold);
		Assert.Equal("-9", S("!GUI_Main", "Monete").text);

		// A thief made from its template wakes once (Awake, then OnEnable) and takes the coins once.
		WaveSpawner_SC.LocalGold = 15;
		((GameObject)UnityEngine.Object.Instantiate(D_MainSpawner.instance.Spawners.First(s => s.Name == "Jack").Template)).SetActiveRecursively(true);
		Assert.Equal(5, WaveSpawner_SC.LocalGold);
	}

	[Fact]
	public void AShooterWithMoreAttacksThanBouncesAttacksOnEach()
	{
		StartWorld();
		var c = ((GameObject)UnityEngine.Object.Instantiate(Ws.Characters.Shooters[0].Template)).GetComponent<Cuttable>();
		// The shooter has two more attacks than bounces, yet its plan must mark every attack: an
		// all-true array with AttackNumber entries.
		c.AttackNumber = c.MaxBounces + 2;
		c.gameObject.SetActiveRecursively(true);
		Assert.Equal(Enumerable.Repeat(true, c.AttackNumber), Get<bool[]>(c, "attackPlan"));
		Assert.Null(Engine.LastError);
	}

	[Fact]
	public void ABonusCountsDownOnceAndOnlyLiveOnesAreTracked()
	{
		StartWorld();
		var b = Wait(x => x.BonusTime > 0);
		int spawned = WaveSpawner_SC.Spawned;
		SwipeAt(At(b));
		Assert.False(b.gameObject.active);
		// Cutting the bonus deactivates it, and Spawned drops by one.
		Assert.Equal(spawned - 1, WaveSpawner_SC.Spawned);
		// Taken from the pool again with no time left, it goes at once, counted down once more.
		Set(Ws, "Tempo", 0f);
		b.gameObject.SetActiveRecursively(true);
		Assert.False(b.gameObject.active);
		// Reactivated with Tempo at 0, it deactivates at once, and Spawned drops again to two
		// below the start.
		Assert.Equal(spawned - 2, WaveSpawner_SC.Spawned);

		// A time bubble spawned with no time left, and a fourth coin bubble of a pool of three, place nothing.
		var spawn = typeof(WaveSpawner_SM).GetMethod("SpawnCuttable", BindingFlags.Instance | BindingFlags.NonPublic);
		foreach (var o in new[] { MUNNYSPAWN.BONUS_Time, MUNNYSPAWN.BONUS_Coin, MUNNYSPAWN.BONUS_Coin, MUNNYSPAWN.BONUS_Coin, MUNNYSPAWN.BONUS_Coin })
			spawn.Invoke(Ws.GetComponent<WaveSpawner_SM>(), new object[] { o, 0, 0.5f });
		// Every tracked bonus must be active and listed only once.
		Assert.Equal(WaveSpawner_SC.AliveBonuses.Count, WaveSpawner_SC.AliveBonuses.Cast<Cuttable>().Where(c => c.gameObject.active).Distinct().Count());
		Assert.Null(Engine.LastError);
	}

	[Fact]
	public void ABusyRailSendsTheCreatureToAFreeOneOrToACliff()
	{
		StartWorld();
		var sm = Ws.GetComponent<WaveSpawner_SM>();
		// Clears the five rail flags, marks the busy ones, then calls the private AllocateRails
		// with p and returns its result.
		int Rail(int p, params int[] busy)
		{
			Array.Clear(WaveSpawner_SC.LinearRails, 0, 5);
			foreach (int b in busy)
				WaveSpawner_SC.LinearRails[b] = true;
			return (int)typeof(WaveSpawner_SM).GetMethod("AllocateRails", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(sm, new object[] { p });
		}
		Assert.Equal(5, Rail(5, 1, 2, 3, 4));
		// Where more than one answer is allowed the test checks a range; for example, 5 with rail
		// 0 busy gives 6 or 7.
		Assert.InRange(Rail(5, 0), 6, 7);
		Assert.InRange(Rail(6, 1), 4, 5);
		Assert.InRange(Rail(7, 0, 1), 0, 3);
		Assert.Equal(8, Rail(8, 0, 1, 3, 4));
		Assert.Equal(10, Rail(8, 2));
		Assert.Equal(9, Rail(8, 2, 4));
		Assert.Equal(8, Rail(9, 3));
		Assert.InRange(Rail(10, 2, 3, 4), 4, 5);
		Assert.InRange(Rail(10, 0, 2, 3, 4), 6, 7);
	}
}
