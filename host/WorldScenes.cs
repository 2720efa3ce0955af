/*
 * Builds each world scene from code. WorldScenes registers one builder per world and the shared
 * GUI and MainSpawner prefabs. BuildWorld lays out the 20 level spots and their bonuses first,
 * then the camera rig and weapons, then the WaveSpawner with its points, planes, boss and creature
 * templates, and finally the per-level data that points back at those spots and bonuses. The rig
 * is turned to face its first spot only at the end, after every child has been placed by local
 * position. The small helpers at the bottom put together objects with a layer, renderer, box
 * collider, kinematic body or animation.
 */
using System;
using Drakkar;
using UnityEngine;
using MiniSpawner = Drakkar.D_MainSpawner.MiniSpawner;

/// <summary>
/// The world scenes Transylvania, Far East and Fantasy (world 0, 1, 2): the camera rig with
/// Trail_Maker and its weapons, the WaveSpawner with its 20 levels, spawn points, rails and
/// bounce planes, the creature templates (MunnyConfig), the level bonuses and the boss.
/// Creatures live in the Ortho_Camera's view; the main camera shares its view (orthographic,
/// same size and place), so screen points of creatures are the same through either.
/// Layers: 8 GUI, 9 creatures, 10 weapons, 11 bounce planes, 12 heads, 13 balloons, 14 props
/// (traps, level bonuses), 15 weapon icons, 16 boss.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// The index is the world number; the names key the scenes and pick the music and sky
	/// materials. WorldScenes indexes this array up to Equip.WorldsNum.
	/// </summary>
	public static readonly string[] WorldSceneNames = { "Transylvania", "Far East", "Fantasy" };
	// The rig looks down -z from z 4 (its cameras), so a touch 1 unit in front of the ortho camera is
	// at z 3, where Trail_Maker keeps its weapons; creatures play 10.6 units in front, around z -6.6.
	const float OrthoSize = 1.5f, CamZ = -0.5961771f, RigZ = 4 + CamZ;

	/// <summary>
	/// Indexed [world][k]: kinds 0..2 become non-shooters and 3..4 shooters in BuildWorld, so the
	/// order within a row sets each creature's role.
	/// </summary>
	static readonly string[][] munnyKinds =
	{
		new[] { "Zombie", "Mummy", "Werewolf", "Vampire", "Witch" },
		new[] { "Ninja", "Monk", "Samurai", "Archer", "Dragon" },
		new[] { "Goblin", "Troll", "Orc", "Wizard", "Fairy" }
	};

	// Items a level unlocks when completed (each a store card: not cut 1, guns 0 and 1): level index, kind, item, initial ammo.
	static readonly (int lv, Touch_Type t, int item, int ammo)[][] unlocks =
	{
		new[] { (1, Touch_Type.TOOL, 0, 3), (9, Touch_Type.TOOL, 1, 3), (11, Touch_Type.DOUBLE, 0, 300), (13, Touch_Type.TOOL, 2, 3), (15, Touch_Type.TOOL, 4, 2), (17, Touch_Type.SWIPE, 2, 0) },
		new[] { (1, Touch_Type.TAPHOLD, 2, 40), (3, Touch_Type.TOOL, 3, 3), (5, Touch_Type.DOUBLE, 1, 400), (7, Touch_Type.TOOL, 5, 2), (9, Touch_Type.SWIPE, 3, 0), (11, Touch_Type.TAPHOLD, 3, 24), (13, Touch_Type.TOOL, 6, 2), (15, Touch_Type.TAPHOLD, 4, 150) },
		new[] { (1, Touch_Type.DOUBLE, 2, 500), (3, Touch_Type.TOOL, 7, 3), (5, Touch_Type.SWIPE, 4, 0), (7, Touch_Type.TAPHOLD, 5, 8), (9, Touch_Type.DOUBLE, 3, 600), (11, Touch_Type.TOOL, 8, 1), (13, Touch_Type.SWIPE, 5, 0) }
	};

	static partial void WorldScenes()
	{
		for (int w = 0; w < Equip.WorldsNum; w++)
		{
			// A for loop shares one w across iterations, so each lambda needs its own copy;
			// without it every builder would read w after the loop ends and go out of range.
			int world = w;
			Engine.Scenes[WorldSceneNames[w]] = () => BuildWorld(world);
		}
		Engine.Prefabs["GUI"] = BuildGuiPrefab;
		Engine.Prefabs["MainSpawner"] = BuildMainSpawner;
	}

	static void BuildWorld(int world)
	{
		// The project's layer collision matrix: heads only take raycasts, balloons only meet weapons.
		Physics.IgnoreLayerCollision(10, 12);
		Physics.IgnoreLayerCollision(13, 11);
		Physics.IgnoreLayerCollision(13, 14);

		BuildConfigReader();
		Go("FacebookManager").AddComponent<FacebookManager>();

		// The level spots the camera rig moves to, and the bonuses that fly around each of them.
		var levelsRoot = Go("Levels").transform;
		var targets = new Transform[20];
		var bonuses = new LevelBonus[20][];
		for (int i = 0; i < 20; i++)
		{
			// Spots sit 6 units apart in five columns, lifted 0.4 on odd rows of five: level 7 is
			// at x 12, y 0.4, and levels i and i + 10 share a spot (2 and 12 are both at x 12, y
			// 0).
			var lv = Go("Level " + (i + 1), levelsRoot, new Vector3(6f * (i % 5), 0.4f * (i / 5 % 2), RigZ)).transform;
			targets[i] = Go("Camera", lv).transform;
			bonuses[i] = new[] { MakeLevelBonus(lv, "LevelBonus A", new Vector3(-1.6f, 0.95f, 10)), MakeLevelBonus(lv, "LevelBonus B", new Vector3(1.6f, 0.95f, 10)) };
			// The turn comes after the children are placed: 180 degrees about y maps local (x, y,
			// z) to (-x, y, -z), so bonus A at local x -1.6, z 10 ends at world x +1.6, z RigZ -
			// 10 (about -6.6).
			lv.rotation = Quaternion.Euler(0, 180, 0);
		}

		// The camera rig: Trail_Maker moves it to each level's spot.
		var rig = Go("Trail_Maker", null, targets[0].position);
		var tm = rig.AddComponent<Trail_Maker>();
		tm.CameraContainer = rig.transform;
		// With the rig turned 180 degrees at the end, the pivot's local z CamZ becomes world z
		// RigZ - CamZ = 3.404 + 0.596 = 4.
		tm.RumblePivot = Go("RumblePivot", rig.transform, new Vector3(0, 0, CamZ)).transform;
		var main = Go("Main Camera", tm.RumblePivot);
		main.tag = "MainCamera";
		// Main camera draws layer 0 and props at depth 0; the Ortho_Camera (depth 1) draws over it
		// and the weapon camera (depth 5) over both.
		tm.mainCamera = Cam(main, OrthoSize, 0, 1 | 1 << 14);
		var music = main.AddComponent<AudioSource>();
		music.clip = new AudioClip("Music " + WorldSceneNames[world], 120f);
		music.loop = true;
		// Kept from starting on load, so the music stays silent until played.
		music.playOnAwake = false;
		main.AddComponent<AudioListener>();
		var grade = main.AddComponent<PostProcess>();
		grade.material = new Material(Shader.Find("Tint"));
		grade.ColorParameter = Color.white;
		// Creatures, weapons, balloons, props and boss, drawn after the main camera.
		Cam(Go("Ortho_Camera", rig.transform, new Vector3(0, 0, CamZ)), OrthoSize, 1, 1 << 9 | 1 << 10 | 1 << 13 | 1 << 14 | 1 << 16);
		var wcam = Go("Weapon Camera", rig.transform, new Vector3(60, 0, 0));
		tm.WeaponCamera = Cam(wcam, 0.5f, 5, 1 << 15);
		// The bottom-right corner, a tenth of the screen wide and 18% high.
		tm.WeaponCamera.rect = new Rect(0.9f, 0f, 0.1f, 0.18f);
		tm.WeaponIconPoint = Go("WeaponIconPoint", wcam.transform, new Vector3(0, 0, 2)).transform;
		tm.OutOfAmmoSound = Fx("OutOfAmmo");

		var models = Go("Weapon Models");
		var weapons = Go("Weapons", rig.transform).transform;
		// One loop index picks from cut, gun and repeat at once, so these three stay in step:
		// entry i is both the blade and the gun of slot i.
		string[] cut = { "Coltello", "Machete", "Katana", "Motosega", "Ascia", "Spada Laser" };
		string[] gun = { "Cerbottana", "Fionda", "Pistola", "Shotgun", "Uzi", "Bazooka" };
		string[] beam = { "Shock", "Plasma", "Laser", "Dark" };
		float[] repeat = { 0.5f, 0.4f, 0.25f, 0.6f, 0.08f, 1f };
		tm.Trails = new GameObject[Equip.CutWeaponsNum];
		tm.Taps = new GameObject[Equip.GunWeaponsNum];
		tm.Beams = new GameObject[Equip.BeamWeaponsNum];
		for (int i = 0; i < Equip.CutWeaponsNum; i++)
		{
			var t = Weapon("Trail " + cut[i], weapons, models.transform, DamageType.CUT, new Vector3(0.15f, 0.3f, 20));
			// Only the last three blades (Motosega, Ascia, Spada Laser) can frag.
			t.CanFrag = i >= 3;
			tm.Trails[i] = t.gameObject;
			t = Weapon("Tap " + gun[i], weapons, models.transform, DamageType.SHOT, new Vector3(0.2f, 0.2f, 20));
			t.CanHeadShot = true;
			// Only Shotgun and Bazooka frag among guns.
			t.CanFrag = i == 3 || i == 5;
			t.RepeatTimer = repeat[i];
			// Guns 0-1 leave dart stamps, 2-4 bullet stamps, 5 a blast stamp.
			t.Stamp = i < 2 ? "Stamp_Dart" : i < 5 ? "Stamp_Bullet" : "Stamp_Blast";
			tm.Taps[i] = t.gameObject;
		}
		for (int i = 0; i < Equip.BeamWeaponsNum; i++)
		{
			// Shock hits; every other beam burns.
			var t = Weapon("Beam " + beam[i], weapons, models.transform, i == 0 ? DamageType.HIT : DamageType.BURN, new Vector3(0.5f, 0.25f, 20));
			t.Point2 = Go("Point2", t.transform).transform;
			tm.Beams[i] = t.gameObject;
		}
		// Done after every Weapon call has added its model under this object, so all models start
		// hidden.
		models.SetActiveRecursively(false);
		var icons = Go("Trap Icons", rig.transform).transform;
		tm.Traps3DIcons = new GameObject[Equip.ToolsNum];
		for (int i = 0; i < Equip.ToolsNum; i++)
		{
			// The name comes from TrapNames one past the tool index, so TrapNames[0] names no
			// icon.
			tm.Traps3DIcons[i] = WObj(Equip.TrapNames[i + 1] + " Icon", icons, Vector3.zero, 15);
			WRend(tm.Traps3DIcons[i], new Vector3(0.3f, 0.3f, 0.3f), "TrapIcon");
			tm.Traps3DIcons[i].active = false;
		}

		// The spawner: its children move with the rig, so spawn points stay on screen at every level.
		var wsGo = Go("WaveSpawner", rig.transform, new Vector3(0, 0, 10));
		wsGo.AddComponent<WaveSpawner_SM>().InitialState = WaveSpawner_SM.STATES.INIT;
		var ws = wsGo.AddComponent<WaveSpawner_SC>();
		var wt = wsGo.transform;
		ws.world = world;
		ws.SpawnPoints = new Transform[4];
		// Cliffs tilt outward, more the farther they are from the centre.
		float[] cliffX = { -2.2f, -0.9f, 0.9f, 2.2f }, cliffTilt = { -20, -8, 8, 20 };
		for (int i = 0; i < 4; i++)
			ws.SpawnPoints[i] = Point("Cliff " + i, wt, new Vector3(cliffX[i], -1.9f, 0), cliffTilt[i]);
		// Rails 0..3 rise from below the screen, 4..6 cross it from the left.
		ws.SpawnRails = new Transform[7];
		float[] railX = { -1.7f, -0.6f, 0.6f, 1.7f };
		for (int i = 0; i < 4; i++)
			ws.SpawnRails[i] = Point("Rail " + i, wt, new Vector3(railX[i], -2.1f, 0), 0);
		// Rails 4, 5 and 6 sit at y 0.1, 0.45 and 0.8 at the left edge, turned -90 degrees.
		for (int i = 4; i < 7; i++)
			ws.SpawnRails[i] = Point("Rail " + i, wt, new Vector3(-3.1f, 0.1f + 0.35f * (i - 4), 0), -90);
		ws.LowerLimit = Go("LowerLimit", wt, new Vector3(0, -1.6f, 0)).transform;
		ws.AirStrikeSpawn = Go("AirStrikeSpawn", wt, new Vector3(0, 2.1f, -0.5f)).transform;
		ws.WeaponTargetSpot = Go("WeaponTargetSpot", wt, new Vector3(2.4f, -1.25f, -0.5f)).transform;
		ws.CoinSpot = Go("CoinSpot", wt, new Vector3(-2.5f, 1.33f, -0.5f)).transform;
		// The floor box is 1.2 high around y -2.05, so its top is at -1.45; the walls' inner faces
		// are at x ±2.67.
		Plane("Floor", wt, new Vector3(0, -2.05f, -0.8f), new Vector3(9, 1.2f, 3), BouncePlane.ORIENTATION.HORIZONTAL);
		Plane("Wall Left", wt, new Vector3(-3.17f, 0.5f, -0.8f), new Vector3(1, 6, 3), BouncePlane.ORIENTATION.VERTICAL);
		Plane("Wall Right", wt, new Vector3(3.17f, 0.5f, -0.8f), new Vector3(1, 6, 3), BouncePlane.ORIENTATION.VERTICAL);
		ws.White = new Texture2D(4, 4);
		ws.ParticleCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
		ws.NoticeCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.3f, 1), new Keyframe(1, 0));
		ws.Suoni = new Sounds();
		// Every public field of Sounds gets a clip named after it, so a new field is filled with
		// no change here.
		foreach (var f in typeof(Sounds).GetFields())
			f.SetValue(ws.Suoni, Fx(f.Name));
		ws.BossPositions = new Transform[4];
		float[] bx = { 0, -1.4f, 1.4f, 0 }, by = { 0.7f, 0.5f, 0.5f, 0.2f };
		for (int i = 0; i < 4; i++)
			ws.BossPositions[i] = Go("BossPosition " + i, wt, new Vector3(bx[i], by[i], -0.5f)).transform;
		// The same spot BuildBoss starts the boss at under this parent.
		ws.BossOut = Go("BossOut", wt, new Vector3(0, 3.2f, -0.5f)).transform;
		ws.Boss = BuildBoss(wt, world);

		// The creature templates the spawner pools (inactive; never in play themselves).
		var chars = Go("Characters");
		var marker = MarkerTemplate(chars.transform);
		string[] kinds = munnyKinds[world];
		// Ten cut pieces, a top and a bottom for each of the five kinds.
		var mc = ws.Characters = new MunnyConfig { NonShooters = new MiniSpawner[3], Shooters = new MiniSpawner[2], MunnyCutPieces = new MiniSpawner[10] };
		for (int k = 0; k < 5; k++)
		{
			bool shooter = k >= 3;
			var c = Munny(chars.transform, kinds[k], marker, 2 * k);
			// Non-shooters get 10, 20, 30; shooters restart at 10 and 20.
			c.Health = shooter ? 10 * (k - 2) : 10 * (k + 1);
			c.BonusPoints = new[] { 25, 35, 50, 40, 60 }[k];
			c.Shooter = shooter;
			// Shooter 3 has attack 1 and costs 10 health; shooter 4 has attack 2 and costs 15.
			c.AttackNumber = shooter ? k - 2 : 0;
			c.MalusSalute = shooter ? 5 + 5 * (k - 2) : 0;
			if (shooter)
				c.animation.AddClip(new AnimationClip("att", 1f), "att");
			var pool = new MiniSpawner { Name = kinds[k], Template = c.gameObject, Amount = 6 };
			if (shooter)
				mc.Shooters[k - 3] = pool;
			else
				mc.NonShooters[k] = pool;
			// Kind k's top sits at 2k and its bottom at 2k + 1.
			for (int p = 0; p < 2; p++)
				mc.MunnyCutPieces[2 * k + p] = new MiniSpawner { Name = kinds[k] + (p == 0 ? " Top" : " Bottom"), Template = Piece(chars.transform, kinds[k] + (p == 0 ? " Top" : " Bottom")), Amount = 6 };
		}
		// After the loop so every template and piece is hidden, pooled but never in play itself.
		chars.SetActiveRecursively(false);

		ws.Levels = new LevelDetails[20];
		for (int i = 0; i < 20; i++)
			ws.Levels[i] = LevelData(world, i, targets[i], bonuses[i]);

		// Copies the first spot's 180-degree turn; done last so all the local positions above are
		// mirrored together.
		rig.transform.rotation = targets[0].rotation;

		// Scenery helpers.
		var sky = WObj("Skybox", null, Vector3.zero, 0);
		WRend(sky, new Vector3(50, 50, 50), "Sky " + WorldSceneNames[world]);
		sky.AddComponent<Skybox_Driver>().LeadingCamera = main.transform;
		var deco = WObj(world == 0 ? "Windmill" : world == 1 ? "Prayer Wheel" : "Crystal", levelsRoot, new Vector3(4, 2, 30), 0);
		WRend(deco, new Vector3(2, 2, 1), "Deco");
		deco.AddComponent<Rotator>().Rotation = new Vector3(0, 0, 20);
		var moon = WObj("Moon", levelsRoot, new Vector3(-6, 4, 60), 0);
		WRend(moon, new Vector3(3, 3, 1), "Moon");
		moon.AddComponent<Pulser>().Speed = 2;
	}

	/// <summary>
	/// Derives one level's settings from world w and zero-based level i; integer division steps
	/// values every few levels.
	/// </summary>
	static LevelDetails LevelData(int w, int i, Transform target, LevelBonus[] bonuses)
	{
		bool boss = i == 19;
		// unlocks use the same zero-based index; a level with no entry gets an empty
		// ItemsToUnlock.
		var unlock = Array.FindAll(unlocks[w], u => u.lv == i);
		return new LevelDetails
		{
			BossLevel = boss,
			NonShootersList = i < 4 ? new[] { 0 } : i < 10 ? new[] { 0, 1 } : new[] { 0, 1, 2 },
			ShootersList = i < 8 ? new[] { 0 } : new[] { 0, 1 },
			NonShooters = 10 + i,
			Shooters = 1 + i / 3,
			BONUS_Time = 1,
			BONUS_Health = 1,
			BONUS_Coin = 2 + i / 5,
			MALUS_Health = 1 + i / 6,
			MALUS_Time = i < 2 ? 0 : 1 + i / 8,
			maxSpawnPoints = i == 0 ? 6 : i % 4 == 3 ? 11 : i % 2 == 1 ? 8 : 4,
			Quantita = i < 3 ? new[] { 1, 1, 2, 1, 2 } : i < 10 ? new[] { 1, 2, 2, 3, 2 } : new[] { 2, 3, 3, 4, 2, 5 },
			MaxShootersPerWave = 1 + i / 10,
			PunteggioTarget = boss ? 1000 * (w + 1) : (500 + 100 * i) * (w + 2) / 2,
			Jack_Robbery = i % 3 == 0 ? 1 : i > 10 && i % 3 == 1 ? 2 : 0,
			FrequenzaSpawn = 0.6f - 0.015f * i,
			AttesaSpawn = 1.5f - 0.03f * i,
			Velocita = 0.8f + 0.01f * i + 0.05f * w,
			Tempo = 60 + 2 * i,
			weaponSpawnRate = (WeaponSpawnRate)(2 - i % 3),
			CameraSettings = new LevelCameraSettings
			{
				Target = target,
				CameraBehaviour = boss ? LevelCameraSettings.CameraModes.STILL : (LevelCameraSettings.CameraModes)(i % 3),
				BehaviourParameter = 0.5f,
				MotionCurve = AnimationCurve.EaseInOut(0, 0, 1, 1),
				TransitionTime = i == 0 ? 1 : 2
			},
			Bonuses = new LevelBonuses { Chance = 0.6f, Instances = bonuses },
			ItemsToUnlock = Array.ConvertAll(unlock, u => new Unlockables { Type = u.t, ItemToUnlock = u.item, InitialAmmo = u.ammo }),
			GizmoColor = Color.Lerp(Color.red, Color.blue, i / 19f)
		};
	}

	/// <summary>
	/// Every camera built here is orthographic with the same clip range, 0.3 to 200.
	/// </summary>
	static Camera Cam(GameObject go, float size, float depth, int mask)
	{
		var c = go.AddComponent<Camera>();
		c.orthographic = true;
		c.orthographicSize = size;
		c.depth = depth;
		c.cullingMask = mask;
		c.nearClipPlane = 0.3f;
		c.farClipPlane = 200;
		return c;
	}

	static Transform Point(string name, Transform parent, Vector3 at, float tilt)
	{
		var t = Go(name, parent, at).transform;
		t.localRotation = Quaternion.Euler(0, 0, tilt);
		return t;
	}

	static void Plane(string name, Transform parent, Vector3 at, Vector3 size, BouncePlane.ORIENTATION o)
	{
		var go = WObj(name, parent, at, 11);
		WBox(go, size, true);
		go.AddComponent<BouncePlane>().Orientation = o;
	}

	/// <summary>
	/// The kinematic body lets the trigger box report contacts with creatures' colliders without
	/// physics moving the weapon.
	/// </summary>
	static TrailComp Weapon(string name, Transform parent, Transform models, DamageType type, Vector3 size)
	{
		var go = WObj(name, parent, new Vector3(0, 0, 3), 10);
		WBody(go);
		WBox(go, size, true);
		var tr = go.AddComponent<TrailRenderer>();
		tr.time = 0.2f;
		tr.sharedMaterial = Mat(name);
		var tc = go.AddComponent<TrailComp>();
		tc.damageType = type;
		tc.HitSound = new[] { Fx(name + " Hit") };
		// The model goes on layer 15 under the shared models object, away from the weapon itself,
		// so only the icon cameras film it.
		var model = WObj(name + " Model", models, Vector3.zero, 15);
		WRend(model, new Vector3(0.6f, 0.3f, 0.2f), name);
		tc.Model3D = model;
		return tc;
	}

	static LevelBonus MakeLevelBonus(Transform level, string name, Vector3 point)
	{
		var go = WObj(name, level, point, 14);
		var lb = go.AddComponent<LevelBonus>();
		lb._renderer = WRend(go, new Vector3(0.35f, 0.35f, 0.2f), "LevelBonus");
		lb._collider = WBox(go, new Vector3(0.45f, 0.45f, 3), true);
		lb._animation = WAnim(go, ("Fly", 5f, WrapMode.Once));
		// Set as the default clip so a plain Play runs the fly.
		lb._animation.clip = lb._animation["Fly"].clip;
		lb._gameObject = go;
		var glow = WObj("Glow", go.transform, Vector3.zero, 14);
		var skin = lb.SkinManager = go.AddComponent<Skin_Manager>();
		skin.Skins = new[] { new Skin_Manager.Skin { Name = "Normal", Materials = new[] { Mat("LevelBonus") } } };
		skin.Renderers = new Renderer[] { lb._renderer };
		skin.ExternalRenderers = new Renderer[] { WRend(glow, new Vector3(0.5f, 0.5f, 0.1f), "Glow") };
		// A child of the level, not of the bonus, so it does not move with it.
		lb.MovingBonus = Go(name + " Path", level, point).transform;
		lb.ActivationSound = Fx("LevelBonus");
		// Hides the bonus with its glow until it is activated.
		go.SetActiveRecursively(false);
		return lb;
	}

	// ---- small parts ----

	static GameObject WObj(string name, Transform parent, Vector3 at, int layer)
	{
		var go = Go(name, parent, at);
		go.layer = layer;
		return go;
	}

	static Renderer WRend(GameObject go, Vector3 size, string mat, bool skinned = false)
	{
		// Skinned renderers take no MeshFilter; the size only sets the renderer's bounds.
		Renderer r = skinned ? go.AddComponent<SkinnedMeshRenderer>() : go.AddComponent<MeshRenderer>();
		if (!skinned)
			go.AddComponent<MeshFilter>();
		r.localBounds = new Bounds(Vector3.zero, size);
		r.sharedMaterial = Mat(mat);
		return r;
	}

	static BoxCollider WBox(GameObject go, Vector3 size, bool trigger)
	{
		var c = go.AddComponent<BoxCollider>();
		c.size = size;
		c.isTrigger = trigger;
		return c;
	}

	static Rigidbody WBody(GameObject go)
	{
		var r = go.AddComponent<Rigidbody>();
		r.isKinematic = true;
		r.useGravity = false;
		return r;
	}

	static Animation WAnim(GameObject go, params (string name, float length, WrapMode wrap)[] clips)
	{
		var a = go.AddComponent<Animation>();
		// Nothing plays until a clip is asked for.
		a.playAutomatically = false;
		foreach (var c in clips)
			a.AddClip(new AnimationClip(c.name, c.length, c.wrap), c.name);
		return a;
	}
}
