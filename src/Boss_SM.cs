/*
 * Drives the boss through its fight as a state machine acting on a shared Boss_SC. First_Boot sets
 * up animation layers and hides the boss, Intro drops it from BossOut to the first BossPositions
 * entry, and Navigation then repeats legs to random other positions. After MovesToAttack legs a
 * leg opens the cannon, and External_Update counts the shot down each frame. After AttackToInvade
 * attacks the boss shields itself, opens its hatches, spawns shooters and returns to Navigation.
 * PRE_DEATH, started from Boss_SC.ResetAnim, and DEATH fly the boss off and hand control back to
 * WaveSpawner.
 */
using UnityEngine;
using System.Collections;
using Drakkar;

public class Boss_SM : StateMachine {
	
	public enum STATES : int {
		INIT=0,
		INTRO,
		NAVIGATION,
		GO_TO_INVASION,
		INVASION,
		INVASION_SPAWN,
		PRE_DEATH,
		DEATH,

			NUM_STATES
	};

	public STATES InitialState=STATES.INIT;
	
	//variabili di stato riprese dalla State Machine
	Boss_SC bo;
	
	Vector3 v3;
	
	void Awake () {
		Init_StateMachine((byte)STATES.NUM_STATES, (byte)InitialState);
	
	}
	
	protected override void Setup_States() {

	Set_Event((byte)SM_EVENT.INITIALIZE,First_Boot);
	Set_Event((byte)SM_EVENT.EXTERNAL_UPDATE,External_Update);
	
	Register_Msg("Freeze",Freeze);
	Register_Msg("Sfreeze",Sfreeze);
		
	//Intro
	Edit_State((byte)STATES.INTRO);
		Set_State_Event(SM_STATE_EVENT.ENTER,Intro_StateEnter);
		Set_State_Event(SM_STATE_EVENT.EXIT,Intro_StateExit);
		
	//Navigation
	Edit_State((byte)STATES.NAVIGATION);
		Set_State_Event(SM_STATE_EVENT.ENTER,Navigation_StateEnter);
		Set_State_Event(SM_STATE_EVENT.TIMER,Navigation_StateTimer);
		
	//Go to invasion
	Edit_State((byte)STATES.GO_TO_INVASION);
		Set_State_Event(SM_STATE_EVENT.ENTER,GoToInvasion_StateEnter);
			
	//Invasion
	Edit_State((byte)STATES.INVASION);
		Set_State_Event(SM_STATE_EVENT.ENTER,Invasion_StateEnter);
		
	//Invasion spawn
	Edit_State((byte)STATES.INVASION_SPAWN);
		Set_State_Event(SM_STATE_EVENT.ENTER,InvasionSpawn_StateEnter);
		Set_State_Event(SM_STATE_EVENT.EXIT,InvasionSpawn_StateExit);
		
	//PreDeath
	Edit_State((byte)STATES.PRE_DEATH);
		Set_State_Event(SM_STATE_EVENT.ENTER,PreDeath_StateEnter);
		
	//Death
	Edit_State((byte)STATES.DEATH);
		Set_State_Event(SM_STATE_EVENT.ENTER,Death_StateEnter);
		Set_State_Event(SM_STATE_EVENT.TIMER,Death_StateTimer);

		}
	
	
	void First_Boot() {

		Debug.Log("Boss Init");
		bo = sc as Boss_SC;
		bo.Rotate=false;
		
		bo.Audio=new AudioManager(bo._gameObject,2);
		
		// Idle is limited to the feet on layer 0, Eye to Occhio on layer 1, and Open to Cannone
		// and the feet on layer 2, so Open overrides Idle on the feet.
		bo._animation["Idle"].AddMixingTransform(bo.Foot1);
		bo._animation["Idle"].AddMixingTransform(bo.Foot2);
		bo._animation["Idle"].AddMixingTransform(bo.Foot3);
		bo._animation["Idle"].AddMixingTransform(bo.Foot4);
		bo._animation["Idle"].layer=0;
		
		bo._animation["Eye"].AddMixingTransform(bo.Occhio);
		bo._animation["Eye"].layer=1;
		
		bo._animation["Open"].AddMixingTransform(bo.Cannone);
		bo._animation["Open"].AddMixingTransform(bo.Foot1);
		bo._animation["Open"].AddMixingTransform(bo.Foot2);
		bo._animation["Open"].AddMixingTransform(bo.Foot3);
		bo._animation["Open"].AddMixingTransform(bo.Foot4);
		bo._animation["Open"].layer=2;
		
		bo.rotoreRot=bo.Rotore.rotation;
		bo.currentBossHealth = bo.BossHealth;
		
		bo.Portello1Close=bo.Portello1.localRotation;
		bo.Portello2Close=bo.Portello2.localRotation;
		
		foreach(GameObject o in bo.Effects) o.SetActiveRecursively(false);
		
		bo._gameObject.SetActiveRecursively(false);
		
		bo._skin2 = bo._transform.FindChild("Root").GetComponent<Skin_Manager>();

	}
	
	/// <summary>
	/// Resets every counter, stage and collider for a fresh fight; both colliders stay off during
	/// the 1.5 s descent, and NAVIGATION starts when it ends.
	/// </summary>
	void Intro_StateEnter() {

		bo.Rotate=true;
		bo.attacking=false;
		//spostare in una posizione al di fuori dello schermo
		bo._transform.position = WaveSpawner_SC.instance.BossOut.position;
		//scendere verso la posizione iniziale
		Tweener.LerpTransform(bo,bo._transform,WaveSpawner_SC.instance.BossPositions[0],false,1.5f,bo.IntroMovement);
		//iniziare animazioni
		
		bo._animation.Play("Idle");
		bo._animation.Play("Eye");
		
		bo.currentBossPosition=0;
		bo.nextBossPosition=0;
		
		bo.rotationSpeed=-4f;
		
		bo.currentMove=0;
		bo.currentAttack=0;
		bo.currentInvasion=0;
		
		bo.currentDamageState=0;
		
		bo.bonusSpawnTime=0;
		
		bo.CannonCollider.enabled=false;
		bo.HeadCollider.enabled=false;

		bo.UfoMaterial.color=Color.white;
		
		Set_Timer_ChangeState(1.5f,(byte)Boss_SM.STATES.NAVIGATION);
		
	}
	
	void Intro_StateExit() {
		Tutorial.ShowTutorial(TUTORIALS.TUT_BOSS1);
		
	}
	
	void Navigation_StateEnter() {
		
		bo.HeadCollider.enabled=true;
		bo.Portello1.localRotation = bo.Portello1Close;
		bo.Portello2.localRotation = bo.Portello2Close;
		
		// Trace with MovesToAttack 3: each leg's timer adds one to currentMove, so this check
		// passes on entering the fourth leg, when currentMove is 3; no attack opens once
		// AttackToInvade attacks have been made.
		if(!bo.attacking && bo.currentMove>=bo.MovesToAttack && bo.currentAttack<bo.AttackToInvade) {


			
			Tutorial.ShowTutorial(TUTORIALS.TUT_BOSS2);
			
			bo.attacking=true;
			bo.currentAttack++;
			
			bo._animation.CrossFade("Open",0.1f);
			bo._animation["Open"].speed=1;
			// The charge effect appears when pre_attackTime runs out at the end of Open, and the
			// shot lands one second later.
			bo.pre_attackTime=bo._animation["Open"].length;
			bo.attackTime = bo.pre_attackTime+1;
			
			
			bo.CannonCollider.enabled=true;
			bo.currentCannonHealth = bo.CannonHealth;
			
			bo.Audio.PlaySound(bo.AttackSound);
		}
		
		bo.Rotate=true;
		
		bo.currentBossPosition=bo.nextBossPosition;
		
		bo.nextBossPosition=Random.Range(0,WaveSpawner_SC.instance.BossPositions.Length);

		//se è cosi arriva troppo poco lontano!
		if(bo.nextBossPosition == bo.currentBossPosition) {
			bo.nextBossPosition= (bo.nextBossPosition+WaveSpawner_SC.instance.BossPositions.Length/2)%WaveSpawner_SC.instance.BossPositions.Length;
		}
		
		// Leg time is distance over Speed, so 6 units at Speed 1 take 6 s; the timer waits 0.1 s
		// longer so the tween ends first.
		float time = (WaveSpawner_SC.instance.BossPositions[bo.currentBossPosition].position-WaveSpawner_SC.instance.BossPositions[bo.nextBossPosition].position).magnitude/bo.Speed;
		
		Tweener.LerpTransform(bo,bo._transform
			,WaveSpawner_SC.instance.BossPositions[bo.nextBossPosition],false,time,bo.Navigation);
		
		Set_Timer(time+0.1f);
		
	}
	
	void Navigation_StateTimer() {

		bo.currentMove++;
		

		// Invasion starts only at a leg end with no shot pending and no hit playing; otherwise
		// Force_Change_State re-enters NAVIGATION to begin another leg.
		if(bo.currentAttack>=bo.AttackToInvade && !bo.attacking && !bo.hitted)
			Change_State((byte)STATES.GO_TO_INVASION);
		else Force_Change_State((byte)STATES.NAVIGATION);
		
	}
	
	void GoToInvasion_StateEnter() {
		
		//il boss si posiziona per invasione
		float time = 1f;
		
		Tweener.LerpTransform(bo,bo._transform
			,WaveSpawner_SC.instance.BossPositions[0],false,time,bo.Navigation);

		Set_Timer_ChangeState(time,(byte)STATES.INVASION);

		//ferma la rotazione
		bo.Rotate=false;
		bo.Rotore.rotation=bo.rotoreRot;
		
		//attiva scudo
		bo.ShowShield();
		bo.HeadCollider.enabled=false;
	}
	
	void Invasion_StateEnter() {
		
		// Each hatch is reset to its closed pose before the -90 degree turn, so the open angle is
		// absolute and does not add up across invasions.
		bo.Portello1.localRotation = bo.Portello1Close;
		bo.Portello1.Rotate(-90,0,0);
		
		bo.Portello2.localRotation = bo.Portello2Close;
		bo.Portello2.Rotate(-90,0,0);
		
		
		Set_Timer_ChangeState(0.4f,(byte)STATES.INVASION_SPAWN);
		
	}
	
	void InvasionSpawn_StateEnter() {
		
		MultipleSpawn(bo.NumEnemySpawn,bo.EnemySpawnRate);
		
		// Waits for the whole spawn run plus one second: 4 enemies at 0.5 s give a 3 s state,
		// while the last spawn comes at 1.5 s.
		Set_Timer_ChangeState( bo.NumEnemySpawn * bo.EnemySpawnRate+1f,(byte)STATES.NAVIGATION);

	}
	
	/// <summary>
	/// Leaving the invasion clears the move and attack counts so the next cycle starts over, and
	/// raising currentInvasion widens the shooter pool in SpawnEnemy.
	/// </summary>
	void InvasionSpawn_StateExit() {

		bo.currentInvasion++;
		
		bo.Portello1.localRotation = bo.Portello1Close;
		bo.Portello2.localRotation = bo.Portello2Close;
		
		bo.Rotate=true;

		bo.HeadCollider.enabled=true;
		
		bo.currentAttack=0;
		bo.currentMove=0;
		
		bo.HideShield();
	}
	
	/// <summary>
	/// Shielding the boss and disabling the head stop further hits while it returns to the first
	/// position and its rotor spins up over 1.5 s.
	/// </summary>
	void PreDeath_StateEnter() {
		
	float time=1.5f;
		
	bo.ShowShield();
	bo.HeadCollider.enabled=false;

	Tweener.LerpTransform(bo,bo._transform
		,WaveSpawner_SC.instance.BossPositions[0],false,time,bo.Navigation);
	
	Set_Timer_ChangeState(time+1f,(byte)STATES.DEATH);
	
	Tweener.LerpCall(bo,ThrottleUp,null,time);
	
	bo.audio.Stop();
	bo.audio.PlayOneShot(bo.EscapeSound);
	
	}
	
	void ThrottleUp(float t) {
		bo.rotationSpeed=Mathf.Lerp(-4,-16,t);
	}
	
	void Death_StateEnter() {
	
		Tweener.LerpTransform(bo,bo._transform
		,WaveSpawner_SC.instance.BossOut,false,1f,bo.DeathSequence);
	
		WaveSpawner_SC.GameStats.Bosses++;
		Equip.Achi_CheckBosses();

		Set_Timer(2f);
			
	}
	
	void Death_StateTimer() { 
		bo._gameObject.SetActiveRecursively(false);
		WaveSpawner_SC.instance.Change_State((byte)WaveSpawner_SM.STATES.CHANGE_LEVEL);
	}
	
	void MultipleSpawn(int n, float time) {
		bo.StartCoroutine(DelayedSpawn(n,time));
	}
	
	IEnumerator DelayedSpawn(int n, float time) {
		
		for(int i=0; i<n; i++) {
			
			SpawnEnemy(Random.value);
			
			yield return new WaitForSeconds(time);
			
		}
		
	}
	
	void SpawnEnemy(float h) {

		D_MainSpawner.MiniSpawner sn;
		
		Matrix4x4 m = new Matrix4x4();
		
		// Random.Range with ints excludes the top value, so with currentInvasion 0 only
		// Shooters[0] spawns, and after one invasion indices 0 and 1 spawn, capped at the array
		// length.
		sn = WaveSpawner_SC.instance.Characters.Shooters[Random.Range(0,Mathf.Clamp(bo.currentInvasion+1,0,WaveSpawner_SC.instance.Characters.Shooters.Length))];
		
		GameObject o = sn.SpawnFast();

 		if(o) {
			Cuttable cu = o.GetComponent<Cuttable>();
			if(cu) {
				
				D_MainSpawner.spawn("BossSpawn",bo.SpawnPoints[bo.spawnSide]);
				
				cu._transform.position = bo.SpawnPoints[bo.spawnSide].position;
				
				v3 = bo.SpawnPoints[bo.spawnSide].up;
				// Tilts the spawn point's up vector by a random angle within SpawnAngle around z,
				// then zeroes z so the launch stays in the screen plane.
				m.SetTRS(Vector3.zero,Quaternion.Euler(0,0,Random.Range(-WaveSpawner_SC.SpawnAngle,WaveSpawner_SC.SpawnAngle)),Vector3.one);
				v3 = m.MultiplyVector(v3);
				v3.z = 0;
				
				h = Mathf.Lerp(0.15f,0.2f,h);
				
				// Dividing by |v3.y| makes the vertical speed sqrt(h * 0.5) whatever the tilt, so
				// launch height depends only on h; h = 0.2 gives about 0.316.
				float force= Mathf.Sqrt(h*0.5f)/Mathf.Abs(v3.y);
				
				cu.InitialVelocity = v3*force;
				cu.gravityDriven=true;
				cu.linearRail=-1;
				
				if(cu.Shooter) cu.MarkerObj.SetActiveRecursively(true);
				
				cu.canBounce=true;
				
				bo.spawnSide++;
				bo.spawnSide%=2;
				
				cu.Audio.PlayRandomSound(cu.Sounds.Jump,0);
				cu.PlayLaunchAnim();
				WaveSpawner_SC.AliveMunny.Add(cu);
				cu.GrowUp();
				cu._renderer.enabled=true;
				
			}
		}
	
	}
	
	void External_Update() {
		
		// The rotor turns a fixed amount per update, not per second, and holds still while paused.
		if(bo.Rotate && !DrakkarTime.Pause) bo.Rotore.Rotate(bo.rotationSpeed,0,0);
		
		//Gestione termine tempo attacco
		if(!bo.hitted && bo.attacking) {
			
			bo.attackTime-=DrakkarTime.DeltaTime();
			
			if(bo.pre_attackTime>0) {
				
				bo.pre_attackTime-=DrakkarTime.DeltaTime();
				
				if(bo.pre_attackTime<=0) {
					D_MainSpawner.spawn("BossCharge");
					D_MainSpawner.instance.tr.parent=bo.CannonTip;
					D_MainSpawner.instance.tr.localPosition=Vector3.zero;
				}
				
			}

			
			// When the shot lands, Open plays backwards from its end to close the cannon, Idle
			// returns after Open's length, and currentMove 0 restarts the leg count.
			if(bo.attackTime <=0) {
				
				//fare danno al player
				bo.CannonCollider.enabled=false;
				WaveSpawner_SC.instance.GetDamage(bo.BossAttackDamage);
				
				SpawnHit();
				
				bo.attacking=false;
				
				bo._animation.Play("Open");
				bo._animation["Open"].speed = -1;
				bo._animation["Open"].normalizedTime=1;
				
				Tweener.DelayCall(bo,ResetAnim,bo._animation["Open"].length);
				
				bo.currentMove=0;
				
				bo.Audio.PlaySound(bo.CannonSound);
			
			} 
			
				
		}
		
		bo._transform.rotation = Quaternion.Euler(15,0,0);
		
	}
	
	/// <summary>
	/// Only a living boss is frozen; zeroing every animation state's speed and stopping the rotor
	/// hold its pose.
	/// </summary>
	void Freeze() {
		if(bo._skin && bo.currentBossHealth >0) {
			bo._skin.SetSkin("Freeze");
			bo._skin2.SetSkin("Freeze");
			
			foreach(AnimationState ans in bo._animation) ans.speed=0;
			
			bo.Rotate=false;
		}
	}
	
	void Sfreeze() {
	if(bo._skin.CurrentSkin!=null) {
		bo._skin.Reset();
		bo._skin2.Reset();
		
		foreach(AnimationState ans in bo._animation) ans.speed=1;

		bo.Rotate=true;
		
	}
		
		bo._animation.CrossFade("Idle");
	}

	void ResetAnim(float t) {
		bo._animation.CrossFade("Idle",0.1f);
	}

	void SpawnHit() {
		D_DrakkarGUI.Show("GUI_Damage");
		D_DrakkarGUI.Table["GUI_Damage"].FadeOut(0.5f,true);
		Rumbler.Play_Rumble(WaveSpawner_SC.instance,Trail_Maker.mainCameraTransform,0.3f,0.1f);
		Drakkar.Sprite si = D_DrakkarGUI.GetFirstDisabledSprite(WaveSpawner_SC.instance.s_Hits);
		
		// Unity screen points count y up from the bottom, so y is flipped against Screen.height
		// before SetPixelPosition.
		v3 = Trail_Maker.instance.orthoCamera.WorldToScreenPoint(bo.CannonTip.position);

		si.SetEnable(true);
		si.ResetState();
		si.SetRoll(Random.Range(0,360));
		si.SetScale(2,2);
		si.SetPixelPosition(new Vector2(v3.x,Screen.height-v3.y));
		
		Tweener.LerpSpriteCall(WaveSpawner_SC.instance,null,DeleteHits,0.1f,null,si);
		
	}
	
	void DeleteHits(float t, Drakkar.Sprite s) {
		s.SetEnable(false);
	}
	
	
}
