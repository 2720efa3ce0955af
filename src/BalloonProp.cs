/*
 * A balloon carrying a Cuttable. A trigger contact pops it: the Cuttable drops, the pop is scored
 * and an explosion is spawned. When FlyAway is set, the balloon instead drifts upward with a sway.
 * Once its renderer is no longer visible, it counts as freed and awards bonus points. Both paths
 * run the balloon achievement check and deactivate the root.
 */
using UnityEngine;

using Drakkar;

public class BalloonProp : MonoBehaviour 
{
	public int 		FreeBalloonBonusPoints 	= 10;
	public int 		BlownBalloonPoints 		= 5;
	public GameObject 	root;
	public Renderer	_renderer;
	public SoundFX[]	Blown;
	
	internal Cuttable 	Munny;
		
	internal bool		FlyAway;
  
	
	private Vector3		v3;
	private Vector3		up;
	internal Transform 	_transform;
	  
	void Awake()
	{ 
		_transform 	= root.transform;
	}
	
	void OnEnable()
	{
		FlyAway  		= false;
		up		 		= Vector3.up;
	}
	
	void stopCoroutines()
	{
		StopAllCoroutines();
	}
	
	//-------------------//
	void OnTriggerEnter()
	{
		// With the swipe weapon, a contact while the first slot's trail delta is zero is ignored,
		// so a motionless touch does not pop the balloon.
		if(Equip.WeaponType == Touch_Type.SWIPE && Trail_Maker.deltas[Equip.WeaponSlots[0]].sqrMagnitude <= 0)
		{
			return;
		}
		
		// Without a carried Cuttable the contact does nothing, not even popping.
		if(Munny != null )
		{
			Munny.canBounce 		= false;
			Munny.gravityTime 		= 0;
			Munny.gravityDriven 	= true;
			Munny.InitialVelocity 	=  Vector3.zero;
			Munny.headShot.enabled 	= false;
			Munny.MainCollider.enabled = false;	//Serve per farlo cadere
			
			// Releases the linear rail slot the carried Cuttable held.
			if(Munny.linearRail >= 0)
			{
				WaveSpawner_SC.LinearRails[ Munny.linearRail] = false;
			}
			
			// Only a Cuttable that is not dead plays the fall animation.
			if(!Munny.dead)
			{
				Munny.falling = true;
				Munny.PlayFallAnim();
			}
			
			BlowBalloon();
		}
	}
	
	//Movimenti
	void Update()
	{ 
		if(FlyAway)
		{
			//Movimento spontaneo
			if( !_renderer.isVisible )
			{
				FreeBalloonPoints();
				root.SetActiveRecursively(false);
				return;
			}
			
			// A sideways sway of amplitude 0.2 at 5 rad/s is added to an upward speed that grows
			// 0.5 per second. Since OnEnable resets up.y to 1, after 2 seconds it is 2.
			v3 = up + 0.2f * Vector3.right * Mathf.Sin(Time.time * 5) ;
			_transform.Translate( v3 * DrakkarTime.DeltaTime(), Space.World );
			up.y += DrakkarTime.DeltaTime() * 0.5f;
		}
	}
	
	void BlowBalloon()
	{
		WaveSpawner_SC.LocalStats.BlownBalloons++;
		WaveSpawner_SC.instance.AddPoints(BlownBalloonPoints);
		WaveSpawner_SC.instance.Audio.PlayRandomSound( Blown );
		D_MainSpawner.instance.Spawn("Esplosione Balloon", _transform);
		
		Equip.Achi_CheckBalloons();
		
		root.SetActiveRecursively(false);
	}
	
	//-------------------//
	void FreeBalloonPoints()
	{
		WaveSpawner_SC.LocalStats.FreedBalloons++;
		WaveSpawner_SC.instance.AddPoints( FreeBalloonBonusPoints);
		
		SpawnBalloonNotice();
	}
	
	void SpawnBalloonNotice()
	{
		WaveSpawner_SC.instance.s_BalloonsNotice.SetText("x" + WaveSpawner_SC.LocalStats.FreedBalloons);
		WaveSpawner_SC.instance.balloonNoticeAlpha 	= 2f;
		
		WaveSpawner_SC.instance.balloonNoticeSize 	= 1.5f;
		WaveSpawner_SC.instance.s_BalloonsNotice.SetEnable(true);
		WaveSpawner_SC.instance.Audio.AddSound( WaveSpawner_SC.instance.Suoni.SavedBalloon, 1);
		
		Equip.Achi_CheckBalloons();

	}
	
}
