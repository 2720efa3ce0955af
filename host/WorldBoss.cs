using Drakkar;
using UnityEngine;

/// <summary>
/// The boss of each world's last level: a flying saucer (Boss_SC/Boss_SM) built active so that
/// its machine boots and hides it; WaveSpawner shows it at the boss level (MSG_Intro).
/// </summary>
public static partial class Scenes
{
	static Boss_SC BuildBoss(Transform parent, int world)
	{
		var go = WObj("Boss", parent, new Vector3(0, 3.2f, -0.5f), 16);
		var sm = go.AddComponent<Boss_SM>();
		sm.InitialState = Boss_SM.STATES.INIT;
		var bo = go.AddComponent<Boss_SC>();
		WAnim(go, ("Idle", 2f, WrapMode.Loop), ("Eye", 1.5f, WrapMode.Loop), ("Open", 1f, WrapMode.ClampForever), ("Hit", 0.8f, WrapMode.Once));
		var skin = go.AddComponent<Skin_Manager>();
		var body = WObj("Root", go.transform, Vector3.zero, 16);
		var r = WRend(body, new Vector3(1.4f, 0.6f, 0.8f), "Boss", true);
		skin.Skins = new[] { Skin("Normal", "Boss"), Skin("Hit", "White"), Skin("HitFreeze", "IceWhite"), Skin("Freeze", "Ice") };
		skin.Renderers = new[] { r };
		// The ufo's own material is its normal skin's, so the shield's tint shows after any skin reset.
		bo.UfoMaterial = r.sharedMaterial = skin.Skins[0].Materials[0];
		var skin2 = body.AddComponent<Skin_Manager>();
		skin2.Skins = skin.Skins;
		skin2.Renderers = skin.Renderers;
		var engine = go.AddComponent<AudioSource>();
		engine.clip = new AudioClip("Boss Engine", 10);
		engine.loop = true;
		WBody(go);
		Transform T(string n, Transform p, float x, float y) => Go(n, p, new Vector3(x, y, 0)).transform;
		bo.Rotore = T("Rotore", go.transform, 0, 0.3f);
		var eye = WObj("Occhio", go.transform, new Vector3(0, 0, -0.3f), 16);
		bo.Occhio = eye.transform;
		bo.HeadCollider = WBox(eye, new Vector3(0.5f, 0.4f, 0.6f), false);
		bo.Foot1 = T("Foot1", go.transform, -0.5f, -0.35f);
		bo.Foot2 = T("Foot2", go.transform, -0.17f, -0.35f);
		bo.Foot3 = T("Foot3", go.transform, 0.17f, -0.35f);
		bo.Foot4 = T("Foot4", go.transform, 0.5f, -0.35f);
		foreach (var f in new[] { bo.Foot1, bo.Foot2, bo.Foot3, bo.Foot4 })
			WRend(f.gameObject, new Vector3(0.08f, 0.3f, 0.08f), "Boss Leg");
		var cannon = WObj("Cannone", go.transform, new Vector3(0, -0.3f, -0.2f), 16);
		bo.Cannone = cannon.transform;
		bo.CannonTip = T("CannonTip", bo.Cannone, 0, -0.2f);
		bo.CannonCollider = WBox(cannon, new Vector3(0.3f, 0.3f, 0.6f), false);
		var cannonSkin = cannon.AddComponent<Skin_Manager>();
		cannonSkin.Skins = new[] { Skin("Normal", "Cannon"), Skin("Hit", "White") };
		cannonSkin.Renderers = new[] { WRend(cannon, new Vector3(0.3f, 0.3f, 0.3f), "Cannon") };
		WBody(cannon);
		cannon.AddComponent<BossCannonMessenger>().Boss = bo;
		bo.Portello1 = T("Portello1", go.transform, -0.6f, 0);
		bo.Portello2 = T("Portello2", go.transform, 0.6f, 0);
		bo.SpawnPoints = new[] { Point("Hatch L", go.transform, new Vector3(-0.6f, 0, 0), 30), Point("Hatch R", go.transform, new Vector3(0.6f, 0, 0), -30) };
		bo.IntroMovement = bo.Navigation = bo.DeathSequence = AnimationCurve.EaseInOut(0, 0, 1, 1);
		bo.BossHealth = 600 + 300 * world;
		bo.CannonHealth = 60 + 20 * world;
		bo.BossAttackDamage = 20 + 5 * world;
		bo.Speed = 1f + 0.2f * world;
		bo.Shield = WObj("Shield", go.transform, Vector3.zero, 16);
		WRend(bo.Shield, new Vector3(1.8f, 1f, 1f), "Shield");
		bo.ShieldMaterial = bo.Shield.GetComponent<Renderer>().sharedMaterial;
		bo.ShieldedColor = new Color(0.5f, 0.7f, 1f);
		// Smoke where each leg was (Effects[0] Foot1, [1] Foot2, [2] Foot3), kept on the ufo, not on the lost leg;
		// it puffs for 3 s after the leg goes and clears when the ufo hides.
		bo.Effects = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			bo.Effects[i] = Go("Smoke " + (i + 1), go.transform, new[] { bo.Foot1, bo.Foot2, bo.Foot3 }[i].localPosition);
			var pe = bo.Effects[i].AddComponent<ParticleEmitter>();
			pe.minEmission = pe.maxEmission = 15;
			pe.minEnergy = pe.maxEnergy = 1;
			bo.Effects[i].AddComponent<EmitterLife>().emitterLife = 3;
			bo.Effects[i].AddComponent<ParticleClearer>();
		}
		bo.EscapeSound = new AudioClip("Boss Escape", 2);
		bo.AttackSound = Fx("Boss Attack");
		bo.CannonSound = Fx("Boss Cannon");
		return bo;
	}
}
