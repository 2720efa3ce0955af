/*
 * Trap that stays inert until SetOnline arms it and registers it in WaveSpawner_SC.AliveTraps.
 * While it is online, Update turns on the collider for every type except IMMEDIATE. A SINGLE trap
 * damages targets when they enter its trigger, either the one target or every Cuttable in a sphere
 * cast, then shuts itself in Activate_and_Shut. A TIMED trap damages targets while they stay
 * inside and shuts after MaxLife seconds. Deactivate unregisters the trap, fades its material over
 * 0.8 s and then turns off the whole object.
 */
using UnityEngine;
using System.Collections.Generic;

using Drakkar;


public class Trap : MonoBehaviour {


	public enum TrapType { SINGLE, TIMED, IMMEDIATE }
	public enum ImmediateTrap { NONE, AIR_STRIKE, FREEZE, SUPER_DAMAGE, NUKE }


	public TrapType 		trapType;
	public ImmediateTrap 	immType;

	public DamageType 		damageType;
	public int 				Damage;
	public float 			Area;
	public bool 			Vampire;
		
	public Rumble 			rumble;


	public float 			DamageFrequency = 0.2f;
	public float 			MaxLife = 5;

	public string			ActivationFx;
	public SoundFX			ActivationSound;
	public Transform		ActivationTransform;

	
	internal bool 			Online;

	public Collider 		collision;
	public Renderer 		_renderer;

	internal Transform 		_transform;
	internal Animation 		_animation;
	internal GameObject 	_gameObject;
	internal Skin_Manager 	_skin;
	
	private float 			life;
	private int 			layer;

	
	private Cuttable 		Munny;
	
	
	//visual effect while deactivating
	private Color 			trapColor, clearColor;	
	private Material 		trapMaterial, instanceMaterial;

	
	void Awake () 		{
		
		// The shared event lets the spawner stop this trap's coroutines; OnDestroy unsubscribes so
		// a destroyed trap is never invoked.
		WaveSpawner_SC.stopCoroutines += stopCoroutines;
		
		_gameObject = gameObject;
		_transform = transform;
		_animation 	= animation;

		_skin = GetComponent<Skin_Manager>();

		trapMaterial = _renderer.sharedMaterial;
		trapColor = trapMaterial.color;
		
		// clearColor is trapColor with alpha 0, so the fade in fadeout changes only transparency.
		clearColor = trapColor;
		clearColor.a = 0;
		
	}


	void OnDestroy () {
		WaveSpawner_SC.stopCoroutines -= stopCoroutines;
	}




	void OnEnable () {
		
		// Each enable starts offline with life at zero, so the trap does nothing until SetOnline
		// is called.
		Online = false;


		life = 0;

		Munny = null;
		
		if ( _animation && _animation["idle"] )	{
			_animation.Play("idle");
		}


	}



	void stopCoroutines () { StopAllCoroutines(); }


	

	void OnDisable () {
		
		_transform.parent = null;
	
	}





	void Update () {

		// IMMEDIATE traps leave their collider as it is; for the other types an offline trap
		// raises no trigger events.
		if ( trapType != TrapType.IMMEDIATE ) {
			collision.enabled = Online;
			
		}

		if ( Online ) {
			
			if ( trapType == TrapType.TIMED ) {
				
				// The check runs before the increment, so the trap shuts on the frame after life
				// reaches MaxLife. Deactivate clears Online, so it is called only once.
				if ( life >= MaxLife ) Deactivate();
				
				life += DrakkarTime.DeltaTime();

			}

		}

	}





	void OnTriggerEnter ( Collider coll ) {

		layer = coll.gameObject.layer;
		
		switch ( layer ) {
			
			default: return;

			case 9	: //munny layer

				Munny = coll.GetComponent<Cuttable>();
				
				if ( Munny == null ) return;

				// Weapon objects on this layer never trigger the trap.
				if ( Munny.Tipo == OBJECT_TYPE.WEAPON ) return;

				Munny.currentTrap = this;
				
				if ( trapType == TrapType.SINGLE ) {

					if ( Area == 0 ) {
						
						Munny.MSG_TrapDamage( damageType, Damage, 0, this );
					
					} else {

						// The sphere of radius Area is swept 10 units along Vector3.back and
						// filtered by a layer mask; each Cuttable it hits takes damage. With
						// Vampire set, each also gets floor(Damage * VampireMultiplier) health,
						// e.g. Damage 10 and multiplier 0.5 give 5.
						RaycastHit[] hits = Physics.SphereCastAll( _transform.position, Area, Vector3.back, 10, 66048 );
						
						foreach ( RaycastHit h in hits ) {
							
							Cuttable c = h.collider.GetComponent<Cuttable>();
							
							if ( c ) {
								
								c.MSG_TrapDamage( damageType, Damage, 0, this );
								
								if ( Vampire ) c.TakeHealthBonus( Mathf.FloorToInt( Damage * WaveSpawner_SC.VampireMultiplier ) );
							
							}

						}
						

					}
					

					//have to do this immediately to avoid hitting the same monny in the collider stay
					Activate_and_Shut();

				}

				break;


		


		}

	}





	void OnTriggerStay ( Collider coll ) {
		
		//timed traps does the damage on stay
		if ( trapType != TrapType.TIMED ) return;

		Munny = coll.GetComponent<Cuttable>();
		
		if ( Munny != null ) {
			
			// Damage is sent on every stay callback, with DamageFrequency passed along.
			Munny.MSG_TrapDamage( damageType, Damage, DamageFrequency, this );

		} 

	}

	


	


	
	public void SetOnline () {
		
		Online = true;

		//force skin Idx 0.. might be ON
		_skin.Reset();


		// After the skin reset, the first material of skin 0 gets alpha 0.235.
		Color clr = _skin.Skins[0].Materials[0].color;
		clr.a = 0.235f;

		_skin.Skins[0].Materials[0].color = clr;

		WaveSpawner_SC.AliveTraps.Add(this);

	}








	
	private void Activate_and_Shut ()	{
		
		// Shuts at once, so no other munny is hit while the activate clip plays.
		Online = false;

		if ( ActivationFx 		!= string.Empty )	D_MainSpawner.instance.Spawn(ActivationFx, ActivationTransform);

		WaveSpawner_SC.instance.Audio.AddSound( ActivationSound, 1 );

		
		// The camera rumble plays only when rumble.size is positive.
		if ( rumble.size > 0 ) {
			
			rumble.CameraObject = Trail_Maker.mainCameraTransform;
			
			rumble.PlayRumble( WaveSpawner_SC.instance );

		}


		if ( _animation && _animation["activate"] ) {
			
			_animation.Play("activate");

			// Deactivation waits for the activate clip plus 0.2 s; with no such clip it happens at
			// once.
			Tweener.DelayCall( this, CallDeactivate, _animation["activate"].length + 0.2f );
		
		} else {
			
			Deactivate();

		}
		
	}
	
	
	void CallDeactivate ( float t ) { Deactivate(); }

	


	
	private void Deactivate ( ) {
		
		Online = false;

		_skin.SetSkinGeneric( 0, false, false );
		
		// Reading Renderer.material gives this renderer its own material instance, so the fade
		// does not touch the shared material.
		instanceMaterial = _renderer.material;
		
		// fadeout moves the colour from trapColor to clearColor by t over 0.8 s, and disattiva
		// then deactivates the object.
		Tweener.LerpCall( WaveSpawner_SC.instance, fadeout, disattiva, 0.8f );

		WaveSpawner_SC.AliveTraps.Remove(this);

		WaveSpawner_SC.instance.HandleTrapsIcons();
		
	}

	void fadeout  ( float t )	{ instanceMaterial.color = Color.Lerp( trapColor, clearColor, t ); }
	void disattiva( float t )	{ _gameObject.SetActiveRecursively(false); }



	/// <summary>
	/// Draws the damage sphere in the editor only when Area is set.
	/// </summary>
	void OnDrawGizmos () {

		if ( Area > 0 ) {

			Gizmos.color = new Color( 1,0,0,0.3f );
			Gizmos.DrawSphere( transform.position, Area );

		}

	}

	
}
