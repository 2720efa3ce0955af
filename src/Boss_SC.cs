/*
 * Holds the boss's scene references, tuning and live state, and applies damage to it. Trail hits
 * arrive through OnTriggerEnter and are ignored while shielded; they and GetCannonHit calls lower
 * boss or cannon health, play hit effects and cancel a pending shot. GetHit also steps
 * currentDamageState through 0, 1, 2 and -1, dropping a leg at each threshold. ResetAnim runs
 * after the Hit animation, re-enables the head and starts PRE_DEATH once health is gone. Boss_SM
 * reads and writes these fields in each state and frame.
 */
using UnityEngine;
using Drakkar;

public class Boss_SC : State_Controller {

	//animation references
	public Transform Rotore;
	public Transform Occhio;
	public Transform Foot1;
	public Transform Foot2;
	public Transform Foot3;
	public Transform Foot4;
	public Transform Cannone;
	public Transform CannonTip;
	public Transform Portello1;
	public Transform Portello2;
	public Transform[] SpawnPoints;
	public AnimationCurve IntroMovement;
	public AnimationCurve Navigation;
	public AnimationCurve DeathSequence;

	/*Game logic parameters*/
	public int CannonHealth;
	public int BossHealth;
	public int BossAttackDamage=30;
	public float Speed=1f;

	public int MovesToAttack=3;
	public int AttackToInvade=3;
	public int NumEnemySpawn=4;
	public float EnemySpawnRate=0.5f;
	public float BonusSpawnTime=5f;
	
	/*Parts reference*/
	public Collider HeadCollider;
	public Collider CannonCollider;
	
	/*Effetti e transizioni*/
	public GameObject Shield;
	public Material UfoMaterial;
	public Material ShieldMaterial;
	public Color ShieldedColor;
	public GameObject[] Effects;

	public AudioClip EscapeSound;
	public SoundFX AttackSound;
	public SoundFX CannonSound;

	internal AudioManager Audio;
	internal Skin_Manager _skin2;
	
	//state variables
	internal bool Rotate;
	internal float rotationSpeed=-4;
	
	internal bool attacking;
	internal bool reloading;
	internal bool hitted;
	internal bool shielded;
	
	internal Quaternion rotoreRot;
	internal Quaternion Portello1Close;
	internal Quaternion Portello2Close;
	
	internal float attackTime; //tempo di puntamento sul player
	internal float pre_attackTime; //precaricare tempo attacco
	
	internal int currentBossPosition;
	internal int nextBossPosition;

	internal int currentMove;
	/// <summary>
	/// Stage of GetHit's leg sequence: 0 waits for health below 66% of BossHealth, 1 for below 33%,
	/// 2 for zero, and -1 ends the sequence.
	/// </summary>
	internal int currentDamageState;
	internal int currentAttack;
	internal int currentInvasion;
	
	//damage variables
	internal int currentBossHealth;
	internal int currentCannonHealth;
	
	//spawn
	internal int spawnSide;
	internal float bonusSpawnTime;
	
	internal GameObject currentMissile;
	
	
	/// <summary>
	/// The whole object is activated first and Shield and Effects are then switched back off,
	/// because the recursive activation also turns them on.
	/// </summary>
	public void MSG_Intro() {
		//deferred initialization
		_gameObject.SetActiveRecursively(true);
		Shield.SetActiveRecursively(false);
		foreach(GameObject o in Effects) o.SetActiveRecursively(false);
		
		Change_State((byte)Boss_SM.STATES.INTRO);
	}
	
	public void ShowShield() {
		shielded=true;
		Shield.SetActiveRecursively(true);
		Tweener.LerpCall(this,FadeInShield,null,0.4f);
		
	}
	
	/// <summary>
	/// Both materials are shared assets, so the tint shows on every renderer that uses them;
	/// Intro_StateEnter resets UfoMaterial to white.
	/// </summary>
	void FadeInShield(float t) {
		UfoMaterial.color=Color.Lerp(Color.white,ShieldedColor,t);
		ShieldMaterial.color=Color.Lerp(Color.black,Color.white,t);
	}
	
	public void HideShield() {
		shielded=false;
		Tweener.LerpCall(this,FadeOutShield,DisableShield,0.4f);
	}
	
	void FadeOutShield(float t) {
		UfoMaterial.color=Color.Lerp(ShieldedColor,Color.white,t);
		ShieldMaterial.color=Color.Lerp(Color.white,Color.black,t);
	}
	
	void DisableShield(float t) {
		Shield.SetActiveRecursively(false);
	}
	
	/// <summary>
	/// With the DOUBLE weapon and no force, damage is scaled by frame time, so it drains per second
	/// of contact. PowerMultiplier scales the damage.
	/// </summary>
	public void GetHit(int damage, bool force) {

		// Per-frame drain example: health 100, damage 30, deltaTime 0.02 and multiplier 1 give d =
		// 0.6, and FloorToInt(99.4) = 99, so any d between 0 and 1 costs exactly one point per
		// frame.
		if(Equip.WeaponType == Touch_Type.DOUBLE && !force) {
			
			float d = damage*Time.deltaTime*WaveSpawner_SC.PowerMultiplier;
			currentBossHealth = Mathf.FloorToInt(currentBossHealth - d);
					
		} else {

			currentBossHealth -= Mathf.FloorToInt(damage*WaveSpawner_SC.PowerMultiplier);
	
		}
		
		// A killing blow sets stage 2 first, so case 2 below runs in this same call whatever stage
		// the boss was in.
		if(currentBossHealth<=0) {
			currentDamageState=2;
		}

		switch(currentDamageState) {
			
			case 0 :
				// Example with BossHealth 100: health 100 hit for 40 falls to 60, which is below
				// 66, so DestroyBossLeg drops Foot1 and lifts health back to 66; one non-killing
				// hit therefore crosses at most one threshold.
				if(currentBossHealth < Mathf.FloorToInt(BossHealth*0.66f)) {
					DestroyBossLeg();
					currentDamageState=1;
				} 
			break;
			
			case 1 : 
				if(currentBossHealth < Mathf.FloorToInt(BossHealth*0.33f)) {
					DestroyBossLeg();
					currentDamageState=2;
				} 
			break;
			
			case 2 : 
				if(currentBossHealth<=0) {
					DestroyBossLeg();
					currentDamageState=-1;
				}  
			break;
			
		}
		
		// Every hit spawns shards at Occhio, shows the Hit skin (HitFreeze under freeze) for 0.07
		// s and asks WaveSpawner to update the score.
		D_MainSpawner.spawn("CutShards",Occhio);
		
		_skin.SetSkin(WaveSpawner_SC.CurrentFX!=GAMEFX.FREEZE ? "Hit" : "HitFreeze");
		Tweener.DelayCall(this, ResetSkin, 0.07f);

		WaveSpawner_SC.instance.Get_Msg((byte)WaveSpawner_SM.sm_messaggi.update_score,this);
	}
	
	void ResetSkin(float t) {
		if(WaveSpawner_SC.CurrentFX!=GAMEFX.FREEZE) _skin.Reset();
		else _skin.SetSkin("Freeze");
	}
	
	/// <summary>
	/// Reads currentDamageState before GetHit advances it, so stage 0 drops Foot1, stage 1 drops
	/// Foot3 and stage 2 drops Foot2, each with its own entry from Effects.
	/// </summary>
	public void DestroyBossLeg () {
		hitted=true;
		HeadCollider.enabled=false;
		
		switch(currentDamageState) {
			case 0 : 
				Foot1.gameObject.SetActiveRecursively(false);
				D_MainSpawner.spawn("Esplosione Missile",Foot1);
				Effects[0].SetActiveRecursively(true);
				currentBossHealth=Mathf.FloorToInt(BossHealth*0.66f);
			break;
			case 1 : 
				Foot3.gameObject.SetActiveRecursively(false);
				
				D_MainSpawner.spawn("Esplosione Missile",Foot3);
				Effects[2].SetActiveRecursively(true);
				currentBossHealth=Mathf.FloorToInt(BossHealth*0.33f);
			break;
			case 2 : 
				Foot2.gameObject.SetActiveRecursively(false);
				D_MainSpawner.spawn("Esplosione Missile",Foot2);
				Effects[1].SetActiveRecursively(true);
			break;
		} 
		
		_animation.Play("Hit");
		WaveSpawner_SC.instance.Audio.AddSound(WaveSpawner_SC.instance.Suoni.Esplosione,1);

		Tweener.DelayCall(this, ResetAnim, _animation["Hit"].length);
		
		//animazione di shutdown: disabilita lo sparo
		attacking=false;
		// Clearing attacking and the cannon collider cancels the shot that External_Update counts
		// down, and currentMove 0 makes the boss sail MovesToAttack more legs before it opens
		// again.
		CannonCollider.enabled=false;
		currentMove=0;
		_animation["Open"].speed = 1;
		
		Rumbler.Play_Rumble(this,Trail_Maker.mainCameraTransform,0.3f,0.1f);

		
	}
	
	
	public void GetCannonHit(int damage) {
		
		if(Equip.WeaponType == Touch_Type.DOUBLE) {
			
			float d = damage*Time.deltaTime*WaveSpawner_SC.PowerMultiplier;
			currentCannonHealth = Mathf.FloorToInt(currentCannonHealth - d);
					
		} else {

			currentCannonHealth -= Mathf.FloorToInt(damage*WaveSpawner_SC.PowerMultiplier);
		
		}
		
		if(currentCannonHealth <= 0) {
			
			PlayCannonHit();
			
		}
	}
	
	void PlayCannonHit() {

		hitted=true;
		
		WaveSpawner_SC.instance.Audio.AddSound(WaveSpawner_SC.instance.Suoni.Esplosione,1);

		_animation.Play("Hit");
		Tweener.DelayCall(this, ResetAnim, _animation["Hit"].length);

		//animazione di shutdown: disabilita lo sparo
		_animation["Open"].speed = 1;
		currentMove=0;
		
		attacking=false;
		CannonCollider.enabled=false;
		
		D_MainSpawner.spawn("Esplosione Missile",CannonTip);
		Rumbler.Play_Rumble(this,Trail_Maker.mainCameraTransform,0.3f,0.1f);

	}
	
	void ResetAnim(float t) {
		hitted=false;
		HeadCollider.enabled=true;
		_animation.CrossFade("Idle",0.1f);
		if(currentBossHealth <= 0)
		Change_State((byte)Boss_SM.STATES.PRE_DEATH);
	}
	
	void OnTriggerEnter(Collider coll) {
		TrailComp comp = coll.GetComponent<TrailComp>();
		
		// Only colliders with a TrailComp hurt the boss, and never while shielded; damage goes
		// through GetHit without force, so DOUBLE scaling applies.
		if(comp && !shielded) {
			if(Equip.WeaponType == Touch_Type.NONE) WaveSpawner_SC.instance.Audio.PlayRandomSound(comp.HitSound);
			GetHit(comp.Damage,false);
		}
		
	}



	
}
