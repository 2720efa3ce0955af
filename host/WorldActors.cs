/*
 * Builds the templates the world pools hand out and the MainSpawner that holds those pools.
 * BuildMainSpawner makes each template once, at the scene root, and wraps it in a MiniSpawner
 * whose Name is the template object's name and whose Amount is the given count. Munny, Thing,
 * Effect, Flyer and TrapTemplate only make the objects and set their fields. A single Shoot_Marker
 * template is shared by the maluses and the weapon pickups; the bonuses and the thief get none.
 */
using System.Collections.Generic;
using Drakkar;
using UnityEngine;
using MiniSpawner = Drakkar.D_MainSpawner.MiniSpawner;

/// <summary>
/// What the world scenes spawn: creature templates (Cuttable with Munny_SC/SM, skins, clips,
/// colliders, head, eyes, hooks, cut points), cut pieces, the shoot marker, and the MainSpawner
/// prefab with a pool for every name the game spawns (effects, bonuses, maluses, the thief,
/// weapon pickups, flying parts, balloons, traps, tap stamps).
/// </summary>
public static partial class Scenes
{
	/// <summary>A creature: pivot at its centre, 0.45 x 0.55 units, head on top.</summary>
	static Cuttable Munny(Transform parent, string name, GameObject marker, int piece)
	{
		var go = WObj(name, parent, Vector3.zero, 9);
		go.AddComponent<Munny_SM>();
		go.AddComponent<Munny_SC>();
		// The skinned bounds reach up over the balloon hooks, so a creature counts as seen with its balloon.
		var r = WRend(go, new Vector3(0.45f, 1.1f, 0.4f), name, true);
		// The render bounds are centred 0.2 up and are 1.1 high, so they span y -0.35 to 0.75,
		// while the main box below is only 0.55 high.
		r.localBounds = new Bounds(new Vector3(0, 0.2f, 0), new Vector3(0.45f, 1.1f, 0.4f));
		var skin = go.AddComponent<Skin_Manager>();
		// Each skin holds one new material. Normal is named after the creature itself, so Jack's
		// is "Jack"; White and Freeze use the White and Ice materials.
		skin.Skins = new[] { Skin("Normal", name), Skin("White", "White"), Skin("Freeze", "Ice") };
		skin.Renderers = new[] { r };
		// Jumps, hits and the fall play once and the floats loop; the hit clips get 1.2 where all
		// the others get 1.
		WAnim(go, ("Jump_1", 1f, WrapMode.Once), ("Jump_2", 1f, WrapMode.Once), ("Jump_3", 1f, WrapMode.Once),
			("Hit_1", 1.2f, WrapMode.Once), ("Hit_2", 1.2f, WrapMode.Once), ("Hit_3", 1.2f, WrapMode.Once), ("Fall", 1f, WrapMode.Once),
			("Float_1", 1f, WrapMode.Loop), ("Float_2", 1f, WrapMode.Loop), ("Float_3", 1f, WrapMode.Loop));
		WBody(go);
		var c = go.AddComponent<Cuttable>();
		c.Tipo = OBJECT_TYPE.CUTTABLE;
		c._renderer = r;
		// The head box is 0.3 high and centred 0.17 up, so it spans 0.02 to 0.32. It overlaps the
		// top of the 0.55 body box, which ends at 0.275, and rises above it.
		c.MainCollider = WBox(go, new Vector3(0.45f, 0.55f, 0.4f), false);
		var head = WObj("Head", go.transform, new Vector3(0, 0.17f, 0), 12);
		c.headShot = WBox(head, new Vector3(0.28f, 0.3f, 0.4f), false);
		head.AddComponent<HeadShot>().Munny = c;
		c.HeadBone = head.transform;
		c.HeadShotPoint = Go("HeadShotPoint", head.transform, new Vector3(0, 0.05f, -0.1f)).transform;
		c.EyeControl = Go("Eyes", head.transform).transform;
		// The eyes sit 0.06 to either side of the centre at z -0.2, which is the front face of the
		// 0.4-deep head box.
		c.LeftEye = WRend(WObj("Eye_L", c.EyeControl, new Vector3(-0.06f, 0, -0.2f), 9), new Vector3(0.05f, 0.05f, 0.02f), "Eye");
		c.RightEye = WRend(WObj("Eye_R", c.EyeControl, new Vector3(0.06f, 0, -0.2f), 9), new Vector3(0.05f, 0.05f, 0.02f), "Eye");
		c.BalloonHookLeft = Go("Hook_L", go.transform, new Vector3(-0.15f, 0.3f, 0)).transform;
		c.BalloonHookRight = Go("Hook_R", go.transform, new Vector3(0.15f, 0.3f, 0)).transform;
		c.BalloonHookBoth = Go("Hook_B", go.transform, new Vector3(0, 0.32f, 0)).transform;
		c.CutPoints = new[] { Go("Cut_Top", go.transform, new Vector3(0, 0.12f, 0)).transform, Go("Cut_Bottom", go.transform, new Vector3(0, -0.12f, 0)).transform };
		// The cut pieces are two consecutive indexes from piece: piece 0 gives {0, 1}.
		c.CutPiecesIndex = new[] { piece, piece + 1 };
		c.MinBounces = 2;
		c.MaxBounces = 4;
		c.AttackFrame = 15;
		c.ShootMarker = marker;
		// Each sound array holds one clip named after the creature, such as "Jack Jump".
		c.Sounds = new CuttableSound { Jump = new[] { Fx(name + " Jump") }, Fall = new[] { Fx(name + " Fall") }, Death = new[] { Fx(name + " Death") }, Attack = new[] { Fx(name + " Attack") } };
		return c;
	}

	static Skin_Manager.Skin Skin(string name, string mat)
	{
		return new Skin_Manager.Skin { Name = name, Materials = new[] { Mat(mat) } };
	}

	static GameObject Piece(Transform parent, string name)
	{
		var go = WObj(name, parent, Vector3.zero, 9);
		WRend(go, new Vector3(0.4f, 0.25f, 0.4f), name);
		go.AddComponent<RollingPiece>().Rotation = new Vector3(200, 200, 200);
		return go;
	}

	static GameObject MarkerTemplate(Transform parent)
	{
		var go = WObj("Shoot_Marker", parent, Vector3.zero, 14);
		WRend(go, new Vector3(0.6f, 0.6f, 0.05f), "Marker");
		go.AddComponent<Shoot_Marker>();
		return go;
	}

	/// <summary>A non-creature Cuttable: bonus bubbles float up, maluses and pickups are thrown from the cliffs.</summary>
	static Cuttable Thing(string name, OBJECT_TYPE type, GameObject marker)
	{
		var go = WObj(name, null, Vector3.zero, 9);
		var c = go.AddComponent<Cuttable>();
		c.Tipo = type;
		c._renderer = WRend(go, new Vector3(0.4f, 0.4f, 0.4f), name);
		WBody(go);
		c.MainCollider = WBox(go, new Vector3(0.4f, 0.4f, 0.4f), false);
		// Things start with Health 1; the thief is set to 150.
		c.Health = 1;
		c.ShootMarker = marker;
		c.Sounds = new CuttableSound { Jump = new[] { Fx(name + " Throw") } };
		// Bonus things get a custom direction straight up, (0, 0.6, 0), with rotation off. Maluses
		// and pickups keep Cuttable's defaults.
		if (type == OBJECT_TYPE.BONUS)
		{
			c.CustomMovement = true;
			c.CustomDirection = new Vector3(0, 0.6f, 0);
			c.NoRotation = true;
		}
		return c;
	}

	static GameObject Effect(string name, float life)
	{
		var go = Go(name);
		go.AddComponent<TempEffect_SM>();
		var sc = go.AddComponent<TempEffect_SC>();
		sc.Life = life;
		sc.UseParticle = true;
		var pe = go.AddComponent<ParticleEmitter>();
		pe.emit = false;
		// Emit is off, so nothing flows continuously. Each burst is a fixed 20 particles whose
		// energy is 80% of life: a life of 1.2 gives 0.96.
		pe.minEmission = pe.maxEmission = 20;
		pe.minEnergy = pe.maxEnergy = life * 0.8f;
		go.AddComponent<ParticleClearer>();
		return go;
	}

	static GameObject Flyer(string name, bool ufo)
	{
		var go = WObj(name, null, Vector3.zero, 14);
		WRend(go, new Vector3(0.2f, 0.2f, 0.2f), name);
		// Of the five flyers, only the three bonus parts get a UFO component.
		if (ufo)
			go.AddComponent<UFO>();
		return go;
	}

	static Object BuildMainSpawner()
	{
		var go = Go("MainSpawner");
		var ms = go.AddComponent<MainSpawner>();
		var pools = new List<MiniSpawner>();
		void Add(GameObject t, int n) => pools.Add(new MiniSpawner { Name = t.name, Template = t, Amount = n });

		// Each effect tuple is (name, life, pool size). TrapTemplate's ActivationFx names,
		// Esplosione Missile and CutShards, refer to pools made here.
		foreach (var (n, life, amount) in new[] { ("Bonus_Stelline", 1f, 6), ("Cut Flash", 0.3f, 6), ("CutShards", 0.8f, 8), ("Wool", 1f, 8), ("Frag", 1f, 6),
			("Esplosione Balloon", 0.8f, 4), ("Esplosione Boccia", 1f, 3), ("Esplosione Bolla", 0.8f, 4), ("Esplosione Missile", 1.2f, 10), ("Esplosione Time", 1f, 3),
			("Trap_Malus1", 1f, 2), ("Trap_Malus2", 1f, 2), ("BossSpawn", 1f, 4), ("BossCharge", 1.5f, 2), ("Stamp_Dart", 0.6f, 6), ("Stamp_Bullet", 0.6f, 10), ("Stamp_Blast", 0.8f, 4) })
			Add(Effect(n, life), amount);
		Add(Flyer("Trap_AirStrike_Bomb", false), 20);
		Add(Flyer("Weapon_Part", false), 2);
		Add(Flyer("Bonus_Coin_Part", true), 16);
		Add(Flyer("Bonus_Health_Part", true), 3);
		Add(Flyer("Bonus_Time_Part", true), 3);

		// The marker template is never pooled itself. Maluses and weapon pickups only hold a
		// reference to it, and bonuses pass null.
		var marker = MarkerTemplate(null);
		var b = Thing("Bonus_Coin", OBJECT_TYPE.BONUS, null);
		b.BonusCoins = 5;
		Add(b.gameObject, 3);
		b = Thing("Bonus_Health", OBJECT_TYPE.BONUS, null);
		b.BonusHealth = 20;
		Add(b.gameObject, 2);
		b = Thing("Bonus_Time", OBJECT_TYPE.BONUS, null);
		b.BonusTime = 5;
		Add(b.gameObject, 2);
		b = Thing("Malus_Health", OBJECT_TYPE.MALUS, marker);
		b.MalusSalute = 15;
		Add(b.gameObject, 3);
		b = Thing("Malus_Time", OBJECT_TYPE.MALUS, marker);
		b.MalusTempo = 5;
		Add(b.gameObject, 3);
		// Pickups run over the guns and then the beams. An index below GunWeaponsNum is that gun;
		// otherwise it is beam i - GunWeaponsNum, so with GunWeaponsNum 3, i = 4 is beam 1. Guns
		// get TAPHOLD and beams DOUBLE.
		for (int i = 0; i < Equip.GunWeaponsNum + Equip.BeamWeaponsNum; i++)
		{
			bool gun = i < Equip.GunWeaponsNum;
			b = Thing(gun ? Equip.GunWeaponNames[i] : Equip.BeamWeaponNames[i - Equip.GunWeaponsNum], OBJECT_TYPE.WEAPON, marker);
			b.WeaponTouchType = gun ? Touch_Type.TAPHOLD : Touch_Type.DOUBLE;
			b.WeaponIndex = gun ? i : i - Equip.GunWeaponsNum;
			Add(b.gameObject, 2);
		}

		// The thief: a tough creature that keeps the gold it took until hit.
		var jack = Munny(null, "Jack", null, 0);
		// Jack is a Munny with no marker and an emptied CutPiecesIndex, 150 health, a minimum of 3
		// bounces instead of 2, and a pool of one.
		jack.Thief = true;
		jack.Health = 150;
		jack.BonusPoints = 60;
		jack.BonusCoins = 1;
		jack.MinBounces = 3;
		jack.CutPiecesIndex = new int[0];
		Add(jack.gameObject, 1);

		var balloon = WObj("Balloon_prop", null, Vector3.zero, 13);
		var bp = balloon.AddComponent<BalloonProp>();
		bp.root = balloon;
		bp._renderer = WRend(balloon, new Vector3(0.3f, 0.4f, 0.3f), "Balloon");
		// The render bounds and the box are both centred 0.25 up, so the balloon stands above its
		// pivot; the box is 0.4 deep and the bounds 0.3.
		bp._renderer.localBounds = new Bounds(new Vector3(0, 0.25f, 0), new Vector3(0.3f, 0.4f, 0.3f));
		WBody(balloon);
		WBox(balloon, new Vector3(0.3f, 0.4f, 0.4f), false).center = new Vector3(0, 0.25f, 0);
		bp.Blown = new[] { Fx("Balloon Pop") };
		Add(balloon, 8);

		// Index 0 of TrapNames is skipped. Traps whose index is at or past FREEZE get 2 each,
		// except BOMBA_VAMPIRA; the rest get Max_Traps_On_Screen.
		for (int i = 1; i < Equip.TrapNames.Length; i++)
			Add(TrapTemplate(i), i >= (int)Equip.TRAPS.FREEZE && i != (int)Equip.TRAPS.BOMBA_VAMPIRA ? 2 : WaveSpawner_SC.Max_Traps_On_Screen);
		// The pools are set once, after every Add, in the order they were added.
		ms.Spawners = pools.ToArray();
		return go;
	}

	/// <summary>The traps of the store's tool slots, in Equip.TRAPS order.</summary>
	static GameObject TrapTemplate(int i)
	{
		string name = Equip.TrapNames[i];
		var go = WObj(name, null, Vector3.zero, 14);
		var t = go.AddComponent<Trap>();
		t._renderer = WRend(go, new Vector3(0.4f, 0.25f, 0.4f), name);
		var skin = go.AddComponent<Skin_Manager>();
		skin.Skins = new[] { Skin("Armed", name), Skin("Used", name + " Used") };
		skin.Renderers = new[] { t._renderer };
		// The trap box is 3 deep on z, far deeper than the creature boxes, and it is the only box
		// here built with true.
		t.collision = WBox(go, new Vector3(0.45f, 0.3f, 3), true);
		WAnim(go, ("idle", 1f, WrapMode.Loop), ("activate", 0.4f, WrapMode.Once));
		t.ActivationSound = Fx(name);
		t.ActivationTransform = go.transform;
		t.ActivationFx = "Esplosione Missile";
		t.rumble = new Rumble { time = 0.3f, size = 0.05f };
		// Each case overrides the defaults set above. SEGA_CIRCOLARE and LASER are TIMED, with a
		// DamageFrequency and a MaxLife, and clear the fx. TAGLIOLA switches the fx to CutShards.
		// MINA and BOMBA_VAMPIRA hit an Area of 0.8 with the default fx, and only the vampire bomb
		// sets Vampire.
		switch ((Equip.TRAPS)i)
		{
			case Equip.TRAPS.TAGLIOLA: t.trapType = Trap.TrapType.SINGLE; t.damageType = DamageType.SMASH; t.Damage = 40; t.ActivationFx = "CutShards"; break;
			case Equip.TRAPS.SEGA_CIRCOLARE: t.trapType = Trap.TrapType.TIMED; t.damageType = DamageType.CUT; t.Damage = 10; t.DamageFrequency = 0.2f; t.MaxLife = 5; t.ActivationFx = string.Empty; break;
			case Equip.TRAPS.MINA: t.trapType = Trap.TrapType.SINGLE; t.damageType = DamageType.HIT; t.Damage = 50; t.Area = 0.8f; break;
			case Equip.TRAPS.LASER: t.trapType = Trap.TrapType.TIMED; t.damageType = DamageType.BURN; t.Damage = 15; t.DamageFrequency = 0.3f; t.MaxLife = 6; t.ActivationFx = string.Empty; break;
			case Equip.TRAPS.BOMBA_VAMPIRA: t.trapType = Trap.TrapType.SINGLE; t.damageType = DamageType.HIT; t.Damage = 40; t.Area = 0.8f; t.Vampire = true; break;
			default:
				t.trapType = Trap.TrapType.IMMEDIATE;
				// Every index not listed above becomes IMMEDIATE with its fx cleared. Any value
				// other than FREEZE, AIR_STRIKE or SUPER_DAMAGE falls through to NUKE.
				t.immType = (Equip.TRAPS)i switch
				{
					Equip.TRAPS.FREEZE => Trap.ImmediateTrap.FREEZE,
					Equip.TRAPS.AIR_STRIKE => Trap.ImmediateTrap.AIR_STRIKE,
					Equip.TRAPS.SUPER_DAMAGE => Trap.ImmediateTrap.SUPER_DAMAGE,
					_ => Trap.ImmediateTrap.NUKE,
				};
				t.ActivationFx = string.Empty;
				break;
		}
		return go;
	}
}
