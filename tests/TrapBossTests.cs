using System;
using System.Linq;
using Drakkar;
using UnityEngine;
using Xunit;
using static TestSupport;

[Collection("engine")]
public class TrapBossTests
{
	static Boss_SC Boss => Ws.Boss;
	static Boss_SM.STATES BossState => (Boss_SM.STATES)Boss.current_state;
	static int Ammo(int slot) => (int)Equip.Tools[Equip.TrapSlots[slot] - 1].ammo;
	static Drakkar.Sprite Slot(int i) => S("GUI_Traps", "Slot_" + (i + 1));
	static string Pt(Vector3 p) => FormattableString.Invariant($"{p.x:0} {p.y:0}");
	static Trap[] Live() => UnityEngine.Object.FindObjectsOfType(typeof(Trap)).Cast<Trap>().ToArray();

	static void Touch(int slot)
	{
		Vector2 s = Slot(slot).GetPixelPosition();
		Run(FormattableString.Invariant($"touch {s.x:0} {Screen.height - s.y:0}"));
	}

	/// Typed as a player does it: touch the slot, move onto the field, let go.
	static void Drag(int slot, Vector3 to)
	{
		Touch(slot);
		Run("move " + Pt(to), "release", "frames 1");
	}

	static void Until(Func<bool> done, int max = 900)
	{
		for (int i = 0; i < max && !done(); i++)
			Program.Frames(1);
		Assert.True(done());
	}

	/// A world scene at a level, the tools in the store's slots and the cut weapon given through the game's own save.
	static void StartWorld(int level, int cut, params (int slot, int tool, int ammo)[] tools)
	{
		string save = Tmp("trapboss");
		Start(save, "Transylvania", 0, false);
		foreach (var t in tools)
		{
			var w = Equip.Tools[t.tool - 1];
			Equip.TrapSlots[t.slot] = t.tool;
			w.owned = w.unlocked = true;
			w.ammo = t.ammo;
		}
		Equip.CutWeapons[cut].owned = Equip.CutWeapons[cut].unlocked = true;
		Equip.WeaponSlots[0] = cut;
		Equip.Save_Equip();
		Equip.Save_Player();
		Start(save, "Transylvania", level, false);
	}

	[Fact]
	public void TrapsAreDraggedFromTheirSlotsCancelledPlacedAndFired()
	{
		StartWorld(4, 0, (0, 1, 5), (1, 5, 2), (2, 7, 1));
		Run("frames 110");
		Assert.Equal(new[] { "5", "2", "1" }, new[] { Slot(0).text, Slot(1).text, Slot(2).text });

		// Over the release bar the drag is cancelled: nothing placed, no ammo used.
		Touch(0);
		Run("move 640 300", "move 640 30");
		Assert.True(WaveSpawner_SC.DraggingTraps && !Slot(0).enable);
		Assert.Equal(2, S("GUI_Traps", "Release Bar").state);
		Run("release", "frames 1");
		Assert.Equal(5, Ammo(0));
		Assert.Empty(Live());

		// On a creature: the leg-hold joins the live traps, kills it (a trap kill), then fades out.
		var m = (Cuttable)WaveSpawner_SC.AliveMunny[0];
		Drag(0, At(m));
		Assert.Equal(4, Ammo(0));
		var trap = Live().Single();
		Assert.Contains(trap, WaveSpawner_SC.AliveTraps.Cast<Trap>());
		Run("frames 3");
		Assert.Equal(1, WaveSpawner_SC.LocalStats.TrapKills);
		Assert.DoesNotContain(m, WaveSpawner_SC.AliveMunny.Cast<Cuttable>());
		Run("frames 60");
		Assert.False(trap.gameObject.active);
		Assert.Empty(WaveSpawner_SC.AliveTraps);
		Assert.Equal(0f, trap._renderer.material.color.a);

		// Freeze: game time stops, the freeze GUI shows and creatures wear the freeze skin, for 5 s.
		Until(() => WaveSpawner_SC.AliveMunny.Count > 0);
		Drag(1, new Vector3(640, 400, 0));
		Run("frames 2");
		Assert.Equal(GAMEFX.FREEZE, WaveSpawner_SC.CurrentFX);
		Assert.True(DrakkarTime.TimeScale == 0 && Visible("GUI_Freeze") && Ammo(1) == 1);
		Assert.All(WaveSpawner_SC.AliveMunny.Cast<Cuttable>(), c => Assert.Equal("Freeze", c.GetComponent<Skin_Manager>().CurrentSkin.Name));
		Until(() => WaveSpawner_SC.CurrentFX == GAMEFX.NONE, 5 * 30 * 2);
		Assert.Equal(1f, DrakkarTime.TimeScale);
		Assert.Null(Engine.LastError);
	}

	[Fact]
	public void SingleTrapHitsOnceTimedTrapHitsEveryTickUntilItsLifeEnds()
	{
		StartWorld(4, 0, (0, 1, 1), (1, 2, 1));
		Run("frames 110");
		// A creature held still on the spot, tough enough to outlive both traps.
		var m = (Cuttable)WaveSpawner_SC.AliveMunny[0];
		Set(m, "currentHealth", 1000);
		Set(m, "gravityDriven", false);
		Set(m, "InitialVelocity", Vector3.zero);
		int Hp() => Get<int>(m, "currentHealth");
		var m2 = Ws.Characters.NonShooters[0].SpawnFast().GetComponent<Cuttable>();
		Set(m2, "currentHealth", 1000);
		Set(m2, "gravityDriven", false);
		Set(m2, "InitialVelocity", Vector3.zero);

		// The leg-hold (SINGLE) hits once, though the creature stays on it, then shuts: a second
		// creature brought onto it while its clip plays is not hit.
		Drag(0, At(m));
		var trap = Live().Single();
		Run("frames 2");
		m2.transform.position = m.transform.position;
		Run("frames 40");
		Assert.Equal(1000 - trap.Damage, Hp());
		Assert.Equal(1000, Get<int>(m2, "currentHealth"));
		Assert.Empty(WaveSpawner_SC.AliveTraps);

		// The saw (TIMED) takes 10 a tick, one tick per DamageFrequency of game time, until MaxLife.
		Drag(1, At(m));
		trap = Live().Single(t => t.trapType == Trap.TrapType.TIMED);
		Assert.Equal((10, 0.2f, 5f), (trap.Damage, trap.DamageFrequency, trap.MaxLife));
		int hp = Hp();
		Run("frames 60");
		float ticks = 60 * Time.deltaTime / 0.2f;
		Assert.Equal(0, (hp - Hp()) % 10);
		Assert.InRange((hp - Hp()) / 10, (int)ticks - 1, (int)ticks + 1);
		Program.Frames((int)(5f / Time.deltaTime) - 60 + 5);
		Assert.Empty(WaveSpawner_SC.AliveTraps);
		hp = Hp();
		Run("frames 20");
		Assert.Equal(hp, Hp());
	}

	[Fact]
	public void AtMostTenDroppableTrapsLiveButImmediateOnesStillGo()
	{
		StartWorld(19, 0, (0, 1, 15), (1, 3, 2), (2, 5, 1));
		Run("frames 60");
		for (int i = 0; i < 10; i++)
			Drag(0, new Vector3(150 + 100 * i, 120, 0));
		Assert.Equal(10, WaveSpawner_SC.AliveTraps.Count);
		Assert.Equal(5, Ammo(0));
		Assert.Equal(new[] { Color.black, Color.black }, new[] { Slot(0).colour, Slot(1).colour });
		foreach (int s in new[] { 0, 1 })
		{
			Touch(s);
			Assert.False(WaveSpawner_SC.DraggingTraps);
			Run("release", "frames 1");
		}
		Assert.Equal((5, 2, 10), (Ammo(0), Ammo(1), WaveSpawner_SC.AliveTraps.Count));
		Touch(2);
		Assert.True(WaveSpawner_SC.DraggingTraps);
		Run("move 640 30", "release", "frames 1");
		Assert.Equal(1, Ammo(2));
	}

	[Fact]
	public void OneImmediateEffectAtATime()
	{
		StartWorld(4, 0, (0, 7, 1), (1, 5, 1), (2, 9, 1));
		Run("frames 20");
		Drag(0, new Vector3(640, 400, 0));
		Assert.Equal((GAMEFX.SUPERDAMAGE, 2f), (WaveSpawner_SC.CurrentFX, WaveSpawner_SC.PowerMultiplier));
		Assert.True(Visible("GUI_SuperDamage"));

		// While it runs the other slots are dimmed and do not start a drag.
		Assert.Equal(WaveSpawner_SC.DimmedIcon, Slot(1).colour);
		Touch(1);
		Assert.False(WaveSpawner_SC.DraggingTraps);
		Run("release", "frames 1");

		// One that began while a drag was under way (another finger's) makes the drop refused, no ammo used.
		Until(() => WaveSpawner_SC.CurrentFX == GAMEFX.NONE, 10 * 30 * 2);
		Assert.Equal(1f, WaveSpawner_SC.PowerMultiplier);
		Touch(2);
		Run("move 640 400");
		WaveSpawner_SC.CurrentFX = GAMEFX.FREEZE;
		WaveSpawner_SC.CurrentFXTime = 1;
		Run("release", "frames 1");
		Assert.Equal((1, GAMEFX.FREEZE), (Ammo(2), WaveSpawner_SC.CurrentFX));
		Assert.False(Visible("GUI_Dark"));
		Until(() => WaveSpawner_SC.CurrentFX == GAMEFX.NONE, 60);
	}

	[Fact]
	public void BossFightFromIntroToLevelComplete()
	{
		StartWorld(19, 5, (0, 5, 1));
		Until(() => BossState == Boss_SM.STATES.INTRO);
		Assert.True((Ws.BossOut.position - Boss.transform.position).magnitude < 0.2f);
		Until(() => BossState == Boss_SM.STATES.NAVIGATION);
		Assert.True((Ws.BossPositions[0].position - Boss.transform.position).magnitude < 0.01f);

		// The cannon fires when not shot down in time.
		Until(() => Get<bool>(Boss, "attacking"));
		Until(() => !Get<bool>(Boss, "attacking"));
		Assert.Equal(100f - Boss.BossAttackDamage, Get<float>(Ws, "Life"));

		// Shot down (two laser-sword cuts on the cannon), the attack ends without harm.
		Until(() => Get<bool>(Boss, "attacking") && DrakkarTime.TimeScale == 1);
		for (int i = 0; i < 2; i++)
			Run(FormattableString.Invariant($"swipe {At(Boss.Cannone).x - 110:0} {At(Boss.Cannone).y:0} {At(Boss.Cannone).x + 110:0} {At(Boss.Cannone).y:0} 2"));
		Assert.False(Get<bool>(Boss, "attacking"));
		Assert.True(Get<int>(Boss, "currentCannonHealth") <= 0);

		// Freeze: the boss wears the freeze skin.
		Drag(0, new Vector3(640, 300, 0));
		Run("frames 2");
		Assert.Equal("Freeze", Boss._skin.CurrentSkin.Name);
		Until(() => WaveSpawner_SC.CurrentFX == GAMEFX.NONE, 400);

		// The invasion: behind the shield the hatches launch shooters; hits do not reach the boss.
		Until(() => BossState == Boss_SM.STATES.INVASION_SPAWN, 1500);
		Assert.True(Get<bool>(Boss, "shielded"));
		Run("frames 60");
		Assert.Contains(WaveSpawner_SC.AliveMunny.Cast<Cuttable>(), c => c.Shooter);

		// Cut the eye until the boss falls: a leg at 66% and 33%, then death and the level report.
		int hp = Get<int>(Boss, "currentBossHealth");
		Until(() => BossState == Boss_SM.STATES.NAVIGATION && !Get<bool>(Boss, "shielded"));
		Assert.Equal(hp, Get<int>(Boss, "currentBossHealth"));
		int leg1 = -1, leg3 = -1;
		for (int i = 0; i < 200 && Get<int>(Boss, "currentBossHealth") > 0; i++)
		{
			Vector3 e = At(Boss.Occhio);
			Run(FormattableString.Invariant($"swipe {e.x - 110:0} {e.y:0} {e.x + 110:0} {e.y:0} 2"), "frames 3");
			int h = Get<int>(Boss, "currentBossHealth");
			leg1 = leg1 < 0 && !Boss.Foot1.gameObject.active ? h : leg1;
			leg3 = leg3 < 0 && !Boss.Foot3.gameObject.active ? h : leg3;
		}
		Assert.Equal((396, 198), (leg1, leg3));
		Until(() => BossState == Boss_SM.STATES.DEATH);
		Until(() => Report_SC.Open);
		Run("frames 60");
		Assert.Equal("Level 20 Complete!", S("GUI_Report", "Title").text);
		Assert.Equal("+" + WaveSpawner_SC.BOSS_GOLD, S("GUI_Report", "+Coins!").text);
		Assert.False(Boss.gameObject.active);
		Assert.Null(Engine.LastError);
	}

	[Fact]
	public void BossLosesLegsAt66And33PercentAndTheNukeTakesAThird()
	{
		StartWorld(19, 0, (0, 9, 1));
		Until(() => BossState == Boss_SM.STATES.NAVIGATION);
		// The beam drains damage × frame time; super damage doubles the damage, not the health left.
		Equip.WeaponType = Touch_Type.DOUBLE;
		WaveSpawner_SC.PowerMultiplier = 2;
		Set(Boss, "currentCannonHealth", 60);
		Boss.GetCannonHit(66);
		Boss.GetHit(66, false);
		Assert.Equal((55, 595), (Get<int>(Boss, "currentCannonHealth"), Get<int>(Boss, "currentBossHealth")));
		Equip.WeaponType = Touch_Type.SWIPE;
		WaveSpawner_SC.PowerMultiplier = 1;
		Set(Boss, "currentBossHealth", 600);

		Drag(0, new Vector3(640, 300, 0));
		Run("frames 40");
		Assert.Equal(600 - 198, Get<int>(Boss, "currentBossHealth"));
		Assert.True(Boss.Foot1.gameObject.active);

		Boss.GetHit(6, true);
		Assert.Equal(396, Get<int>(Boss, "currentBossHealth"));
		Assert.True(Boss.Foot1.gameObject.active);
		Boss.GetHit(1, true);
		Assert.Equal(396, Get<int>(Boss, "currentBossHealth"));
		Assert.False(Boss.Foot1.gameObject.active);
		Assert.True(Boss.Effects[0].active);
		Boss.GetHit(300, true);
		Assert.Equal(198, Get<int>(Boss, "currentBossHealth"));
		Assert.False(Boss.Foot3.gameObject.active);
		Assert.True(Boss.Foot2.gameObject.active);
		Boss.GetHit(198, true);
		Assert.False(Boss.Foot2.gameObject.active);
		Until(() => BossState == Boss_SM.STATES.PRE_DEATH, 60);
	}
}
