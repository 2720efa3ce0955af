/*
 * Drives one spawned target, which by Tipo is a cuttable enemy, a bonus, a malus or a weapon
 * pickup: it moves and animates it, takes hits, and reports points, gold, health and time to
 * WaveSpawner_SC. Awake caches components, builds the attack event and the shoot marker, then
 * calls Reset. Each later activation goes through OnEnable, which may drop an unwanted bonus at
 * once and otherwise calls Reset. Update moves the object by gravity, by rail or along a custom
 * path, and ends it once it has left view. Trail hits and traps both end in DoDamage, and destroy
 * deactivates the object, using dead so Spawned is counted down once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Drakkar;

public partial class Cuttable : MonoBehaviour
{
#region CONSTANTS

	public const int AudioChannels = 1;
	public const float ComboTreshold = 0.1f;
	public const float MinTime = 0.03f;
	public const float CutTreshold = 0.5f;
	/// <summary>
	/// OnTriggerEnter multiplies tap damage by this when headShotted is set, so 4 becomes 12.
	/// </summary>
	public const int HeadShotPointMultiplier = 3;
	/// <summary>
	/// Downward acceleration used by the gravity arc in Update, in the same units as
	/// InitialVelocity.
	/// </summary>
	public const float MainGravity = 0.5f;
	public const float ComboTime = 0.2f;

#endregion

#region PUBLIC PROPERTIES

	/// <summary>
	/// Chooses the branch taken in DoDamage, OnEnable and Reset; only CUTTABLE uses the skin, head
	/// bone, cut pieces and bounce count.
	/// </summary>
	public OBJECT_TYPE Tipo;

	/// <summary>
	/// Shooters attack on the bounces marked in attackPlan, and Awake gives them a shoot marker.
	/// </summary>
	public bool Shooter;
	public bool Thief;
	/// <summary>
	/// How many bounces of a Shooter are attacks; CreateAttackPlan spreads them out and always puts
	/// one on the last bounce.
	/// </summary>
	public int AttackNumber;
	/// <summary>
	/// Time in the att clip at which Anim fires MSG_MunnyAttack.
	/// </summary>
	public float AttackFrame;

	//Components
	public Renderer _renderer;
	public Transform EyeControl;
	public Renderer LeftEye;
	public Renderer RightEye;
	public Transform BalloonHookLeft;
	public Transform BalloonHookRight;
	public Transform BalloonHookBoth;
	public Transform HeadBone;
	public Transform HeadShotPoint;
	/// <summary>
	/// CutPiecesIndex[i] picks the piece spawned at CutPoints[i] on a cut kill, so CutPoints needs
	/// at least as many entries as CutPiecesIndex, and at least two, since cut effects appear at
	/// the midpoint of the first two.
	/// </summary>
	public int[] CutPiecesIndex;
	public Transform[] CutPoints;
	public Collider MainCollider;
	public Collider headShot;

	//Game Statistics
	public int BonusPoints;
	public int BonusCoins;
	public int BonusHealth;
	public int BonusTime;
	/// <summary>
	/// Health the player loses through MSG_MunnyAttack; a value above zero turns on that effect for
	/// a MALUS.
	/// </summary>
	public float MalusSalute;
	/// <summary>
	/// Time the player loses through MSG_LoseTime, scaled by TimeLossMultiplier there.
	/// </summary>
	public float MalusTempo;

	//Variations
	public bool NoRotation;
	/// <summary>
	/// Reset draws bounces from MinBounces to MaxBounces inclusive for CUTTABLE objects.
	/// </summary>
	public int MinBounces;
	public int MaxBounces;
	/// <summary>
	/// When set, Update moves along CustomDirection with a sideways wobble instead of gravity or
	/// rail motion, until the object is dead.
	/// </summary>
	public bool CustomMovement;
	public Vector3 CustomDirection = Vector3.up;
	/// <summary>
	/// Per-object speed factor for movement and animation; old_TimeScale keeps the value seen in
	/// Awake, and it is restored on death and in each Play...Anim method.
	/// </summary>
	public float TimeScale = 1f;

	public GameObject ShootMarker;

	public Touch_Type WeaponTouchType;
	public int WeaponIndex;

	/// <summary>
	/// Copied to currentHealth by Reset; a final hit that leaves -Health or lower can frag.
	/// </summary>
	public int Health = 10;
	
	public CuttableSound Sounds;

#endregion

#region INTERNAL PROPERTIES

	internal AudioManager Audio;

	//Game References
	internal Transform _transform;
	internal Animation _animation;
	internal GameObject _gameObject;
	internal Skin_Manager _skin;
	internal AnimEvents Anim; 

	//Physics
	internal Vector3 InitialVelocity;
	/// <summary>
	/// Chooses the falling arc in Update over straight InitialVelocity motion; dead objects always
	/// use the arc.
	/// </summary>
	internal bool gravityDriven;
	internal Vector3 velocity;
	internal bool canBounce;
	internal bool headShotted;
	internal bool fragged;
	/// <summary>
	/// Seconds of arc so far, scaled by TimeScale; Reset and PlayHitAnim zero it.
	/// </summary>
	internal float gravityTime;

	internal int bounces;
	internal int currentBounce;
	internal int currentHealth;

	internal Munny_SC sc;

	internal bool dead;
	internal bool falling;
	internal bool attacking;
	internal bool bounced;


	internal Vector3 rotationSpeed;

	//Balloon Anim
	internal BalloonProp balloon;
	internal HookSide balloonHook;

	//Traps
	internal Trap currentTrap;
	internal GameObject currentMissile;
	/// <summary>
	/// Seconds since the last trap hit was applied; Update adds to it and MSG_TrapDamage zeroes it.
	/// </summary>
	internal float TrapTimer;

	internal DamageType damageType;
	internal bool[] attackPlan;
	internal Shoot_Marker Marker;
	internal GameObject MarkerObj;
	/// <summary>
	/// Damage taken since the last Update; Update reads it to choose a skin and then zeroes it.
	/// </summary>
	internal int currentDamage;

	//Tipo Thief
    internal int linearRail = -1;
	/// <summary>
	/// Negative cap on the gold a thief takes when spawned: Reset takes at most -thiefLoot of the
	/// player's gold.
	/// </summary>
	internal int thiefLoot = -10;
	/// <summary>
	/// GetCoinFromJack stops counting hits once thiefCurrentCoin reaches this.
	/// </summary>
	internal int thiefMaxCoins = 10;
	/// <summary>
	/// Hits needed to win back one coin from a thief.
	/// </summary>
	internal int thiefCoinHits = 2;
	/// <summary>
	/// The thief's balance, negative while it holds stolen gold; it rises by one every
	/// thiefCoinHits hits.
	/// </summary>
	internal int thiefCurrentCoin;
	internal int thiefCurrentCoinHits;

#endregion

#region PRIVATE PROPERTIES	

	private TrailComp trail;
	private GameObject go;
	private int CutNumber;
	private Vector3 initialScale;

	private Vector3 v3;
    private Vector3 vv3;
	private Matrix4x4 mat;
    private bool inPlay;
    private Transform _transf;

	private bool firstTime = true;
	private Drakkar.Sprite spr;

	private int i, j;
	private float curLife;
	private float fi, fj;
    
	private float deltaTime;
    private float old_TimeScale;

	private RollingPiece rollpiece;
	/// <summary>
	/// Limits SpawnSpecialKill to one banner per life; Reset clears it.
	/// </summary>
	private bool specialKill;
	private UFO ufo;
	/// <summary>
	/// Holds the amount from TakeHealthBonus until the delayed IncrementHealth, which only receives
	/// a time value.
	/// </summary>
	internal int localHealthBonus;

#endregion

#region ENGINE MESSAGES

	private void Awake()
	{
        // OnDestroy removes this subscription, so the static event does not go on calling a
        // destroyed object.
        WaveSpawner_SC.stopCoroutines += stopCoroutines;
		_transform = transform;
		_animation = animation;
		_gameObject = gameObject;
		Audio = new AudioManager(_gameObject, AudioChannels);
		
		// Only objects whose animation has an att clip get an attack event, so MSG_MunnyAttack
		// fires from that clip at AttackFrame.
		if (_animation && _animation["att"])
        {
			Anim = new AnimEvents();
			Anim.Init(_gameObject, null, WaveSpawner_SC.instance);
			Anim.SetEventsForState("att");
			Anim.AddEvent(AttackFrame, MSG_MunnyAttack, 0);
		}

		// initialScale and old_TimeScale are read before any grow, shrink or speed change, and
		// later calls restore them.
		initialScale = _transform.localScale;
		old_TimeScale= TimeScale;
		sc = GetComponent<Munny_SC>();
		_skin = GetComponent<Skin_Manager>();
		// Reset draws bounces in [MinBounces, MaxBounces], but CreateAttackPlan can raise it to
		// AttackNumber, so the plan is sized for the larger, and attackPlan[bounces-1] stays in
		// range.
		attackPlan = new bool[Mathf.Max(MaxBounces, AttackNumber)];
		
		// Shooters, maluses and weapon pickups get a hidden, inactive marker that points back
		// here; destroy and PlayHitAnim switch it off again.
		if(Shooter || Tipo == OBJECT_TYPE.MALUS || Tipo == OBJECT_TYPE.WEAPON)
		{
			MarkerObj= Instantiate(ShootMarker) as GameObject;
			MarkerObj.hideFlags = HideFlags.HideInHierarchy;
			Marker = MarkerObj.GetComponent<Shoot_Marker>();
			Marker.Munny = this;
			MarkerObj.SetActiveRecursively(false);	
		}

		// Reset runs here while firstTime is still true, so a thief takes its gold without playing
		// coin effects.
		Reset();
	}
	private void OnDestroy()
	{
        WaveSpawner_SC.stopCoroutines -= stopCoroutines;
	}

    /// <summary>
    /// Health bonuses are dropped when the player's Life is already 100 or more, and time bonuses
    /// or time maluses when Tempo has run out, before the object is ever seen.
    /// </summary>
    private void OnEnable()
    {
        // A hit in the last life left dead set; destroy() below must count this one down.
        dead = false;

        if (WaveSpawner_SC.instance)
        {
            switch (Tipo)
            {
                case OBJECT_TYPE.BONUS:
                    if (BonusHealth > 0 && WaveSpawner_SC.instance.Life >= 100) destroy();
                    if (BonusTime > 0 && WaveSpawner_SC.instance.Tempo <= 0) destroy();
                    break;

				case OBJECT_TYPE.MALUS:
					if (MalusTempo > 0 && WaveSpawner_SC.instance.Tempo <= 0) destroy();
                    break;
            }
        }
        // Awake has just run Reset on the first activation.
        if (!firstTime) Reset();
        firstTime = false;
    }

	/// <summary>
	/// Spawns a coin effect at the screen coin icon, flies it to the thief's loot label in 0.4 s
	/// and ends it just after it arrives; it takes a float so it fits the delayed calls in Reset.
	/// </summary>
	private void SpawnCoins(float t)
	{
		D_MainSpawner.instance.Spawn("Bonus_Coin_Part");
		D_MainSpawner.instance.tr.position=WaveSpawner_SC.instance.s_CoinIcon.GetWorldPosition(Trail_Maker.instance.orthoCamera,11f);
		ufo=D_MainSpawner.instance.tr.GetComponent<UFO>();
		ufo.FlyTo(WaveSpawner_SC.instance.s_JackLoot,0.4f);
		Tweener.DelayCall(WaveSpawner_SC.instance,ufo.EndOfJourney,0.41f);
	}

	
	/// <summary>
	/// Returns the object to its spawn state for each reuse, so any new per-life flag or counter
	/// needs clearing here.
	/// </summary>
	private void Reset()
	{	

		CutNumber=0;
		canBounce=false;
		bounced=false;
		currentBounce=0;
        dead=false;
		falling=false;
		attacking=false;
		headShotted = false;
		fragged= false;
		specialKill=false;
		currentTrap =null;

		if(Thief)
		{
			if(WaveSpawner_SC.instance)
			{
				// With thiefLoot -10 and LocalGold 4, this gives -min(10, 4) = -4, so AddGold
				// takes 4 gold and the label reads -4; with 25 gold it takes 10.
				thiefCurrentCoin=-Mathf.Min(-thiefLoot,WaveSpawner_SC.LocalGold);
				WaveSpawner_SC.instance.AddGold(thiefCurrentCoin);
				// Awake calls Reset on the first activation and OnEnable on every later one.
				// firstTime is true only on the Awake pass, so coin effects play on every respawn
				// but never at creation.
				if(!firstTime)
				{
					SpawnCoins(0);
					// One coin effect already played at time 0, so the loop adds the rest, spaced
					// 0.2 s apart. With thiefCurrentCoin -4 that is three more, at 0.2, 0.4
					// and 0.6 seconds.
					for(i=1; i< -thiefCurrentCoin; i++)
						Tweener.DelayCall(WaveSpawner_SC.instance,SpawnCoins,i*0.2f);
				}
				WaveSpawner_SC.instance.s_JackLoot.SetText(thiefCurrentCoin.ToString());
			}
			thiefCurrentCoinHits=0;
		}

		currentHealth = Health;
		_transform.rotation= Quaternion.identity;
        _transform.localScale = initialScale;
		// Only CUTTABLE objects reroll bounces and restore the head, the head-shot collider, the
		// skin and the balloon; a balloon still attached is unparented and switched off.
		if(Tipo==OBJECT_TYPE.CUTTABLE)
		{
			bounces= UnityEngine.Random.Range(MinBounces,MaxBounces+1);
			HeadBone.localScale=Vector3.one;
			headShot.enabled= true;
			_animation.Stop();
            if (_skin != null)
            {
                _skin.Reset();
            }

            if (balloon != null)
            {
                balloon._transform.parent = null;
                balloon.root.SetActiveRecursively(false);
                balloon= null;
            }

			// Must come after the bounces roll, since CreateAttackPlan builds on that value.
			if(Shooter)
				CreateAttackPlan();
		}

		MainCollider.enabled= true;
		gravityTime= 0;
		
        if (sc != null)sc.Reset();
	}

	/// <summary>
	/// Grows from 40% to full initialScale over 0.3 s through MunnyGrow.
	/// </summary>
	public void GrowUp()
    {
		Tweener.LerpCall(this, MunnyGrow,null, 0.3f, null);
	}

	void MunnyGrow(float t)
    {
		_transform.localScale= Vector3.Lerp(initialScale*0.4f,initialScale,t);
	}

	public void OnTriggerExit(Collider coll)
	{
		// canBounce turns on the first time the object, once seen, leaves a trigger on layer 11; a
		// kill clears it.
		if(!canBounce && inPlay && coll.gameObject.layer == 11 ) canBounce=true;
	}

	/// <summary>
	/// Contacts while inactive, or with layers 11 or 14, are ignored. Any other collider is read as
	/// a TrailComp, which supplies the damage and its type.
	/// </summary>
	public void OnTriggerEnter(Collider coll)
    {
		if (!_gameObject.active)
            return;
		if(coll.gameObject.layer == 11)
            return;
		if (coll.gameObject.layer == 14)
            return;

				

		trail = coll.GetComponent<TrailComp>();
		damageType = trail.damageType;
		

		// Handling follows the player's equipped weapon type, not the trail. Each path clears
		// currentTrap, so DoDamage treats the hit as a weapon hit.
		switch(Equip.WeaponType)
		{
			case Touch_Type.SWIPE:
				// A swipe trail that has not moved this frame does no damage.
				if(Trail_Maker.deltas[trail.TrailNumber].sqrMagnitude <= 0)
                    return;
				if(Tipo==OBJECT_TYPE.CUTTABLE)
					WaveSpawner_SC.instance.Audio.PlayRandomSound(trail.HitSound);
				
				currentTrap=null;
				DoDamage(trail.Damage);
				break;
			case Touch_Type.TAP:
            case Touch_Type.TAPHOLD:
				// After a tap hit the head-shot collider stays off until Reset, and
				// Trail_Maker.Damaged counts the hit.
				if(Tipo==OBJECT_TYPE.CUTTABLE)
				{
					headShot.enabled= false;
					Trail_Maker.Damaged++;
				}
				currentTrap=null;
				DoDamage(trail.Damage  * (headShotted ? HeadShotPointMultiplier: 1));
				break;
			case Touch_Type.DOUBLE:
				currentTrap=null;
				DoDamage(trail.Damage);
				break;
		}
	}
	
	private void Update()
    {
		if(DrakkarTime.Pause) return;
        // Dead or falling objects run on Time.deltaTime, others on DrakkarTime.DeltaTime(); both
        // are scaled by this object's TimeScale.
        deltaTime = (dead || falling)? Time.deltaTime*TimeScale:DrakkarTime.DeltaTime()*TimeScale;

		//INPLAY CHECK
        if (!inPlay)
        {
            // The object is in play once its renderer is first visible. After that, if it and any
            // attached balloon are out of view and at least 0.6 s have passed since it came into
            // view, it is destroyed.
            if (_renderer.isVisible)
            {
                inPlay = true;
                curLife = Time.time;
            }
        }
        else if (balloon == null)
        {
            if (!_renderer.isVisible && Time.time - curLife > 0.6f)
            {
                inPlay = false;
                destroy();
            }
        }
        else
        {
            if (!_renderer.isVisible && !balloon._renderer.isVisible && Time.time - curLife > 0.6f)
            {
                inPlay = false;
                destroy();
            }
        }

		//SKINS
        if (_skin)
        {
            // This check runs before currentDamage is zeroed at the end of Update, so a hit since
            // the last Update keeps the White skin set in DoDamage. Otherwise Freeze is shown
            // while that effect is on, or a set skin is reset after 0.07 s.
            if (!dead && WaveSpawner_SC.CurrentFX == GAMEFX.FREEZE)
            {
                if (currentDamage == 0)
					_skin.SetSkin("Freeze");
            }
            else if (_skin.CurrentSkin != null && currentDamage == 0 && _gameObject.active)
            {
                Tweener.DelayCall(this, DelayedSkinReset, 0.07f);
            }
        }

        //DEAD
        if (dead)
            TimeScale = old_TimeScale;

		//ANIMATIONS
        if (_animation && !falling && !dead)
        {
            // Live objects play at TimeScale times the global DrakkarTime scale; falling or dead
            // ones play at normal speed.
            foreach (AnimationState state in _animation)
            {
                if (state.weight > 0)
                    state.speed = TimeScale * DrakkarTime.TimeScale;
            }
        }
        else if (falling || dead)
        {
            foreach (AnimationState state in _animation)
            {
                if (state.weight > 0)
                    state.speed = 1f;
            }
        }

		//MOVEMENT
        if (CustomMovement && !dead)
        {
            _transform.Translate((CustomDirection+0.2f*Vector3.right* Mathf.Sin(Time.time*5))*deltaTime,Space.World);
        }
        else
        {
			//Gravity Driven Movement
	        if (gravityDriven || dead)
			{
				// Velocity starts at InitialVelocity and loses 0.5 upward per second of
				// gravityTime, so with InitialVelocity.y 0.3 the arc peaks after 0.6 s. Position
				// then moves by 12 times velocity per second.
				velocity= InitialVelocity + MainGravity*Vector3.down*gravityTime;
				_transform.Translate(velocity*12*deltaTime, Space.World);
				gravityTime+=deltaTime;
			}
			else
			//Direct Movement
			{
				v3 = InitialVelocity;
				// Rails 0 and 1 bob up and down and rails 2 to 4 sway sideways; any other value,
				// including -1, moves in a straight line.
				switch(linearRail)
				{
					case 0:
					case 1:
						v3+=0.25f*Vector3.up*Mathf.Sin(Time.time*6);
						break;
					case 2:
					case 3:
					case 4:
						v3+=0.2f*Vector3.right* Mathf.Sin(Time.time*5);
						break;
				}
				_transform.Translate(v3*deltaTime, Space.World);
			}

			// A Shooter does not spin on a bounce marked in attackPlan, and once it has bounced on
			// such a bounce it is held at identity rotation.
			if(!NoRotation && (!Shooter || !attackPlan[currentBounce]) && !dead)
			{
				if (linearRail>=2)
				{
					_transform.Rotate(rotationSpeed*deltaTime);
				}
				else if (Tipo!=OBJECT_TYPE.MALUS && Tipo!=OBJECT_TYPE.WEAPON)
		        {
					// Horizontal launch speed, clamped to ±0.2, maps to spin in the range
					// -200 to 200 degrees per second. For example x = 0.1 gives (0.1+0.2)/0.4 =
					// 0.75, which gives 100°/s. Objects on a rail spin at half that.
					fi= (linearRail!=-1 ? 0.5f :1) * Mathf.Lerp (-200f,200f,(Mathf.Clamp(InitialVelocity.x,-0.2f,0.2f) + 0.2f)/0.4f);
					_transform.Rotate(0,fi*deltaTime,0);
				}
				else
					_transform.Rotate(rotationSpeed*deltaTime);
			}
			else if(Shooter && bounced && attackPlan[currentBounce])
			    _transform.rotation= Quaternion.identity;

			// The death spin uses Time.deltaTime alone, so this object's TimeScale does not change
			// it.
			if(dead)
				_transform.Rotate(rotationSpeed*Time.deltaTime);
		}

		HandleEyes();

		

		 //Thief Fnz
        if (Thief && inPlay)
        {
            // A thief's labels are shown each frame while it is in play; destroy hides them.
            if (WaveSpawner_SC.instance)
            {
                WaveSpawner_SC.instance.s_JackScritta.SetEnable(true);
                WaveSpawner_SC.instance.s_JackLoot.SetEnable(true);
            }

            // The loot label follows the thief on screen: its viewport position is mapped into the
            // GUI camera at a fixed depth of 0.5.
            v3 = Trail_Maker.instance.orthoCamera.WorldToViewportPoint(_transform.position);
            v3.z = 0.5f;
            WaveSpawner_SC.instance.s_JackLoot.DrivenBy.Tracker._transform.position = D_DrakkarGUI.MainGUI.cam.ViewportToWorldPoint(v3);
        }

		

		

		// TrapTimer runs on DrakkarTime, not on this object's TimeScale.
		TrapTimer += DrakkarTime.DeltaTime();
		currentDamage = 0;

		
    }

    private void DelayedSkinReset(float t)
    {
        _skin.Reset();
    }

    /// <summary>
    /// Marks which bounces of a Shooter are attacks. bounces is raised to at least AttackNumber,
    /// and if the two are equal every bounce attacks. Otherwise the last bounce attacks and the
    /// rest are placed walking backwards about every step = bounces/AttackNumber bounces. With 5
    /// bounces and 2 attacks, step 2.5 gives attacks on bounces 4 and 1: false, true, false, false,
    /// true.
    /// </summary>
    private void CreateAttackPlan()
    {

        bounces = Mathf.Max(bounces, AttackNumber);
		if (AttackNumber==bounces)
		{
			for(i=0; i< AttackNumber; i++)
				attackPlan[i]=true;
			return;
		}

        // Clearing MaxBounces entries is enough, because in this branch bounces is above
        // AttackNumber and at most MaxBounces.
        for (i = 0; i < MaxBounces; i++)
            attackPlan[i] = false;

		float step= bounces/(float)AttackNumber;
		j=AttackNumber-1;

		float counter=1;
		attackPlan[bounces-1]=true;
		for(i=bounces-2; i>=0; i--)
		{
            
			// Stops once all AttackNumber attacks are placed, counting the one on the last bounce.
			if(j<=0) break;
			if(counter>= step)
			{
				counter=0;
				attackPlan[i]=true;
				j--;
			}
			counter++;
        }
    }

	private void HideBonus(float t, object o)
    {
		// Disables the sprite passed as the callback object.
		spr= (Drakkar.Sprite)o;
		spr.SetEnable(false);
	}

	private void LoseHealth()
    {
		Debug.Log("Malus Health");
	}

	/// <summary>
	/// The coin effect flies to the coin icon in 0.6 s and IncrementCoins runs after 0.61 s, so
	/// gold rises just after the coin lands.
	/// </summary>
	private void TakeCoinsBonus()
    {
		D_MainSpawner.instance.Spawn ("Bonus_Coin_Part");
		D_MainSpawner.instance.tr.position=_transform.position;
		ufo=D_MainSpawner.instance.tr.GetComponent<UFO>();
		ufo.FlyTo(WaveSpawner_SC.instance.s_CoinIcon,0.6f);
		Tweener.DelayCall(WaveSpawner_SC.instance,IncrementCoins,0.61f);
	}

	/// <summary>
	/// Adds BonusCoins, counts the coin, sets the coin icon scale to 3 and plays the coin sound.
	/// </summary>
	private void IncrementCoins(float t)
    {
		WaveSpawner_SC.LocalStats.CoinsGot++;
		WaveSpawner_SC.instance.AddGold(BonusCoins);
		WaveSpawner_SC.instance.CoinScale=3;
		WaveSpawner_SC.instance.Audio.AddSound(WaveSpawner_SC.instance.Suoni.Coins,1);
	}
	
	
    /// <summary>
    /// Works like TakeCoinsBonus but for health; the amount waits in localHealthBonus until
    /// IncrementHealth runs.
    /// </summary>
    public void TakeHealthBonus(int bonus)
    {
       
		localHealthBonus=bonus;
		D_MainSpawner.instance.Spawn ("Bonus_Health_Part");
		D_MainSpawner.instance.tr.position=_transform.position;
		ufo=D_MainSpawner.instance.tr.GetComponent<UFO>();
		ufo.FlyTo(WaveSpawner_SC.instance.s_HealthIcon,0.6f);
		Tweener.DelayCall(WaveSpawner_SC.instance,IncrementHealth,0.61f);

        
	}

	private void IncrementHealth(float t)
    {
		// Passing negative damage to GetDamage heals the player by the bonus.
		WaveSpawner_SC.instance.GetDamage(-localHealthBonus);
		WaveSpawner_SC.instance.HealthScale=3;
		WaveSpawner_SC.instance.Audio.AddSound(WaveSpawner_SC.instance.Suoni.Heal,1);

	}


	/// <summary>
	/// Same delayed flight as the coin bonus, to the time icon, adding BonusTime after 0.61 s.
	/// </summary>
	private void TakeTimeBonus()
    {
		D_MainSpawner.instance.Spawn ("Bonus_Time_Part");
		D_MainSpawner.instance.tr.position=_transform.position;
		ufo=D_MainSpawner.instance.tr.GetComponent<UFO>();
		ufo.FlyTo(WaveSpawner_SC.instance.s_TimeIcon,0.6f);
		Tweener.DelayCall(WaveSpawner_SC.instance,IncrementTime,0.61f);

	}

	private void IncrementTime(float t)
    {
		WaveSpawner_SC.instance.AddTime(BonusTime);
		WaveSpawner_SC.instance.TimeScale=3;
		WaveSpawner_SC.instance.Audio.AddSound(WaveSpawner_SC.instance.Suoni.AddTime,1);
	}


	/// <summary>
	/// Applies one hit and then acts by Tipo: weapon, malus and bonus objects resolve on any hit,
	/// while a CUTTABLE dies only when currentHealth reaches zero. Damage is first scaled by
	/// PowerMultiplier and floored, so 7 at 1.5 gives 10.
	/// </summary>
	public void DoDamage(int damage)
    {
        CutNumber++;
		damage= Mathf.FloorToInt(damage*WaveSpawner_SC.PowerMultiplier);

		if(currentTrap==null)
        {
		    // Burn and DOUBLE hits outside a trap act per second: this call removes damage times
		    // Time.deltaTime and floors the result. With health 10, damage 30 and a 0.02 s frame,
		    // health becomes floor(9.4) = 9 and currentDamage is 1, so any positive amount takes
		    // at least 1.
		    if(damageType== DamageType.BURN || Equip.WeaponType == Touch_Type.DOUBLE )
                
                {
                    fi = damage;
                    fj = currentHealth;

                    fj -= fi * Time.deltaTime;

                    currentDamage = currentHealth - Mathf.FloorToInt(fj);
                    currentHealth = Mathf.FloorToInt(fj);
                }
		    else
            {
                currentHealth -= damage;
			    currentDamage = damage; 
            }
        }
		else
        {
            currentHealth -= damage;
			currentDamage = damage;
        }
		//PER IL FRAGGO
		
			
							
		if( currentHealth <= 0 )
        {
            MainCollider.enabled = false;
			// A frag needs a trail that allows it and an overkill down to -Health: with Health 10,
			// a hit that leaves -10 or less frags.
			if(trail != null && trail.CanFrag && currentHealth <= -Health)
			{
				fragged= true;
				WaveSpawner_SC.LocalStats.Frags++;
			}
			if(headShotted)
			{
				Tutorial.ShowTutorial(TUTORIALS.TUT_HEADSHOT);
				WaveSpawner_SC.LocalStats.Headshots++;
			}
        }

		// Every hit on a thief also counts toward winning back a coin, before the Tipo branch.
		if(Thief) GetCoinFromJack(damage);

		switch(Tipo)
		{
			case OBJECT_TYPE.WEAPON:

				// Spawned is decremented here, and dead keeps the destroy() call below from
				// decrementing it again. The same holds for MALUS and BONUS.
				WaveSpawner_SC.Spawned--;
				dead = true;
				MarkerObj.SetActiveRecursively(false);
				
				D_MainSpawner.instance.Spawn ("Weapon_Part",_transform);
				D_MainSpawner.instance.tr.rotation = Quaternion.Euler(90,0,0);
				// The pickup tells WaveSpawner_SC which weapon to switch to and puts it in the
				// slot for its touch type; ammo is set only for TAP, TAPHOLD and DOUBLE, from that
				// weapon's Min_Ammo.
				WaveSpawner_SC.instance.newTouchType=WeaponTouchType;
				WaveSpawner_SC.instance.newWeaponIndex=WeaponIndex;
				switch(WeaponTouchType)
				{
				    case Touch_Type.TAP:
                    case Touch_Type.TAPHOLD:
					    WaveSpawner_SC.instance.newWeaponAmmo=Trail_Maker.taps_comp[WaveSpawner_SC.instance.newWeaponIndex].Min_Ammo;
					    break;
				    case Touch_Type.DOUBLE:
					    WaveSpawner_SC.instance.newWeaponAmmo=Trail_Maker.beams_comp[WaveSpawner_SC.instance.newWeaponIndex].Min_Ammo;
					    break;
				}
				Equip.WeaponSlots[(int)WeaponTouchType]=WaveSpawner_SC.instance.newWeaponIndex;
				WaveSpawner_SC.instance.lastWeaponBonusPos=_transform.position;
				
				Tweener.LerpTransformCall(WaveSpawner_SC.instance,WaveSpawner_SC.instance.MoveWeaponPart,WaveSpawner_SC.instance.MoveWeaponPartChange,0.4f,null,D_MainSpawner.instance.tr);
				
				destroy();
				break;
			case OBJECT_TYPE.MALUS:

				WaveSpawner_SC.Spawned--;
				dead = true;
				// A trap hit on a malus only spawns the trap-malus effects; the player loses
				// health or time only when a weapon hit it.
				if( currentTrap != null ) // hitted by trap
				{
					if( MalusSalute > 0 )
						D_MainSpawner.spawn( "Trap_Malus1",_transform );
					if( MalusTempo > 0 )
						D_MainSpawner.spawn( "Trap_Malus2",_transform );
					destroy();
				}
				else
				{
					if( MalusSalute > 0 )
					{
						D_MainSpawner.instance.Spawn("Esplosione Boccia",_transform);	
						// During freeze the explosion still plays, but the player loses no health.
						if(WaveSpawner_SC.CurrentFX != GAMEFX.FREEZE)
                        {
							WaveSpawner_SC.instance.Audio.AddSound (WaveSpawner_SC.instance.Suoni.MalusHealth,1);
						    LoseHealth();
						    MSG_MunnyAttack(0);
						}
					}

					if( MalusTempo > 0 )
					{
						WaveSpawner_SC.instance.Audio.AddSound (WaveSpawner_SC.instance.Suoni.SubTime,1);
				        MSG_LoseTime();
					}
					MarkerObj.SetActiveRecursively(false);
			        destroy();
				}
				break;

			case OBJECT_TYPE.BONUS:
		
				WaveSpawner_SC.Spawned--;
				dead = true;
				// Each bonus kind with a positive amount is granted, so one object can give coins,
				// health and time together.
				if (BonusCoins > 0)TakeCoinsBonus();
		        if (BonusHealth > 0) TakeHealthBonus(BonusHealth);
		        if (BonusTime > 0)TakeTimeBonus();
				D_MainSpawner.instance.Spawn("Esplosione Bolla",_transform);
                WaveSpawner_SC.AliveBonuses.Remove(this);
		        destroy();
				break;
			
			case OBJECT_TYPE.CUTTABLE:
				// The White skin marks the hit, and Update resets it once no damage arrives.
				_skin.SetSkin("White");
				
				switch (damageType)
                {
					case DamageType.CUT:
		                // fi is the angle of the equipped swipe trail, turned by 180° when it lies
		                // between 90° and 270°, so the flash angle always lies within 90° of 0:
		                // 200° becomes 380°, which is the same as 20°. The cut kill below reuses
		                // fi to tilt the body.
		                fi=Trail_Maker.trails_tr[Equip.WeaponSlots[0]].rotation.eulerAngles.z;
		                if(fi>90 && fi<270) fi+=180;
						if(D_MainSpawner.instance.Spawn("Cut Flash"))
                        {
		                    D_MainSpawner.instance.tr.position=(CutPoints[0].position+CutPoints[1].position)*0.5f;
		                    D_MainSpawner.instance.tr.rotation=Quaternion.Euler(28,0,fi);
		                    D_MainSpawner.instance.tr.localScale = Vector3.one*UnityEngine.Random.Range(50f,80f);
						}
						if( D_MainSpawner.instance.Spawn("CutShards") )
							D_MainSpawner.instance.tr.position=(CutPoints[0].position+CutPoints[1].position)*0.5f;
					    break;
				    case DamageType.HIT:
                    case DamageType.SHOT:
						if( D_MainSpawner.instance.Spawn("CutShards") )
							D_MainSpawner.instance.tr.position=(CutPoints[0].position+CutPoints[1].position)*0.5f;
					    break;
				}
              
               
                // A kill adds stats, a combo check and world-scaled BonusPoints; a running
                // multiplier grows by 0.2 here, by 0.8 more for a head shot and by 0.3 for a frag.
                if (currentHealth <= 0)
                {
					WaveSpawner_SC.LocalStats.Kills++;
					Equip.Achi_CheckKills();
                    Trail_Maker.TryCutComboPoints(this);
                    WaveSpawner_SC.instance.AddPoints(WorldScore(BonusPoints));
					if(WaveSpawner_SC.instance.currentMultiplier > 1)
						WaveSpawner_SC.instance.MultiplierValue += 0.2f;
                    
					if(currentTrap!=null)
					{
						SpawnSpecialKill(HeadBone,2);
						WaveSpawner_SC.LocalStats.TrapKills++;
						Equip.Achi_CheckTrapKills();
					}

					canBounce = false;
                    dead = true;
					WaveSpawner_SC.Spawned--;

                   // A head shot still goes on to the death handling below, but a frag leaves
                   // here, since FragFX removes the object from AliveMunny and destroys it.
                   if(headShotted)
                   {
                       HeadShotFX();
                   }
					else if(fragged)
					{
						FragFX();
						break;
					}
					WaveSpawner_SC.AliveMunny.Remove(this);

                    _transform.rotation = Quaternion.identity;
                    // Hit and shot kills play the hit animation and fall; cut kills spawn one
                    // piece per CutPiecesIndex entry and deactivate at once; burn kills end as a
                    // frag.
                    switch (damageType)
                    {
                        case DamageType.HIT:
						case DamageType.SHOT:
							if (!headShotted)
								Audio.PlayRandomSound (Sounds.Death, 0);
    
	                        PlayHitAnim();
                            break;
                        case DamageType.CUT:

                            _transform.rotation = Quaternion.Euler(0,_transform.rotation.eulerAngles.y,fi);
                           
                            for(i=0; i<CutPiecesIndex.Length;i++)
                            {
								rollpiece= WaveSpawner_SC.instance.Characters.MunnyCutPieces[CutPiecesIndex[i]].SpawnFast().GetComponent<RollingPiece>();
                                rollpiece.InitialVelocity = UnityEngine.Random.insideUnitSphere*0.1f;
                                // Pieces start with a small random velocity whose vertical part is
                                // made non-negative, so none starts moving down.
                                rollpiece.InitialVelocity.y=Mathf.Abs(rollpiece.InitialVelocity.y);
                                v3 = initialScale;
                                v3.x*= (UnityEngine.Random.Range(0,2) == 0)? 1:-1;
                                WaveSpawner_SC.instance.Characters.MunnyCutPieces[CutPiecesIndex[i]].tr.position = CutPoints[i].position;
                                WaveSpawner_SC.instance.Characters.MunnyCutPieces[CutPiecesIndex[i]].tr.rotation = CutPoints[i].rotation;
                            }

							if(linearRail >= 0)
							{
								DetachBalloon();
								WaveSpawner_SC.LinearRails[linearRail]=false;
							}
					        // dead is already set, so destroy does not count Spawned down a second
					        // time.
					        destroy();
							D_MainSpawner.instance.Spawn("Wool");
                            D_MainSpawner.instance.tr.position=(CutPoints[0].position+CutPoints[1].position)*0.5f;

                            break;
                        case DamageType.BURN:
							WaveSpawner_SC.LocalStats.Frags++;
							FragFX();
                            break;
                    }
					
                }
                else 
				{
					// A hit that does not kill still scores 1 point.
					WaveSpawner_SC.instance.AddPoints(1);
				}
				break;
		}
	}
	

    /// <summary>
    /// Scales points by PointsMultiplier and by World: with multiplier 1, score 10, World 2 and
    /// WorldPointMultiplier 0.25, the result is floor(10 × 1.5) = 15.
    /// </summary>
    public int WorldScore(int score)
    {
		return Mathf.FloorToInt(WaveSpawner_SC.PointsMultiplier * score * (1+WaveSpawner_SC.World*WaveSpawner_SC.WorldPointMultiplier));
	}

	/// <summary>
	/// Deactivates the object and what it owns: thief labels, rail slot, missile and marker.
	/// Callers that set dead first have already counted Spawned down; otherwise it happens here,
	/// together with removal from the alive lists.
	/// </summary>
	public void destroy()
    {
		if(Thief)
		{
			WaveSpawner_SC.instance.s_JackScritta.SetEnable(false);
			WaveSpawner_SC.instance.s_JackLoot.SetEnable(false);
			WaveSpawner_SC.instance.JackRunning= false;
		}
		
		if(linearRail >= 0)
			WaveSpawner_SC.LinearRails[linearRail]=false;	
		
		if(currentMissile)
			currentMissile.SetActiveRecursively(false);
		
		if(MarkerObj)
			MarkerObj.SetActiveRecursively(false);
		
		currentTrap=null;
		
		_gameObject.SetActiveRecursively(false);		
		if(!dead)
		{
			WaveSpawner_SC.Spawned--;
			if(Tipo==OBJECT_TYPE.CUTTABLE)
                WaveSpawner_SC.AliveMunny.Remove(this);
            if (Tipo == OBJECT_TYPE.BONUS)
                WaveSpawner_SC.AliveBonuses.Remove(this);
		}
	}

	/// <summary>
	/// Every thiefCoinHits hits raise thiefCurrentCoin by one and send a coin to the player through
	/// TakeCoinsBonus. With the default 2 and a start of -4, the eighth hit brings it to 0, which
	/// spawns stars and sets bounces to 0. At thiefMaxCoins the main collider is switched off and
	/// hits stop counting.
	/// </summary>
	private void GetCoinFromJack(int damage)
    {
		if(thiefCurrentCoin >= thiefMaxCoins)
        {
			MainCollider.enabled= false;
			return;
		}

		thiefCurrentCoinHits++;
		if(thiefCurrentCoinHits >= thiefCoinHits)
		{
			thiefCurrentCoinHits-= thiefCoinHits;	
			thiefCurrentCoin++;
			WaveSpawner_SC.instance.s_JackLoot.SetText(thiefCurrentCoin.ToString());
			TakeCoinsBonus();
			if(thiefCurrentCoin== 0)
			{
				D_MainSpawner.instance.Spawn("Bonus_Stelline",_transform);
				bounces= 0;
			}
		}
	}

	/// <summary>
	/// Each eye renderer is on only while EyeControl's local x is past 0.5 on its side; between
	/// -0.5 and 0.5 both are off.
	/// </summary>
	private void HandleEyes()
    {
		if(Tipo==OBJECT_TYPE.CUTTABLE)
        {
			LeftEye.enabled= EyeControl.localPosition.x < -0.5f;
			RightEye.enabled= EyeControl.localPosition.x > 0.5f;
		}
	}

	/// <summary>
	/// Frees the balloon to fly off alone at unit scale and with no rotation; without a balloon
	/// nothing happens.
	/// </summary>
	private void DetachBalloon()
    {
		if(balloon != null)
        {
            balloon._transform.parent = null;
			balloon._transform.localScale=Vector3.one;
			balloon._transform.rotation= Quaternion.identity;
            balloon.FlyAway = true;
			balloon= null;
		}
	}

	/// <summary>
	/// Hides the head by scaling its bone to zero, which Reset undoes. It also marks the death,
	/// releases any balloon, spawns Wool at HeadShotPoint and shows banner frame 0.
	/// </summary>
	private void HeadShotFX()
    {
		HeadBone.localScale = Vector3.zero;
		currentHealth = 0;
		dead= true;

		DetachBalloon();
        D_MainSpawner.instance.Spawn("Wool", HeadShotPoint);
		if(WaveSpawner_SC.instance.currentMultiplier > 1)
			WaveSpawner_SC.instance.MultiplierValue += 0.8f;
		SpawnSpecialKill(HeadBone,0);

		Equip.Achi_CheckHeadshots();
	}

	/// <summary>
	/// Shows one kill banner per life; callers pass frame 0 for a head shot, 1 for a frag and 2 for
	/// a trap kill. The world point becomes screen pixels with y flipped to count from the top, and
	/// the banner animates for 1 s.
	/// </summary>
	private void SpawnSpecialKill(Transform tr, int type)
    {
		if(specialKill) return;
		specialKill=true;
		Drakkar.Sprite killSprite= D_DrakkarGUI.GetFirstDisabledSprite(WaveSpawner_SC.instance.s_Special_Kills);
		v3= Trail_Maker.instance.orthoCamera.WorldToScreenPoint(tr.position);
		killSprite.SetEnable(true);
		killSprite.ResetState();
		killSprite.SetFrame(type);
		killSprite.RollSpeed= UnityEngine.Random.Range(-10,10);
		killSprite.SetPixelPosition(new Vector2(v3.x, Screen.height-v3.y));
		Tweener.LerpSpriteCallGUI(WaveSpawner_SC.instance,FlySpecialKill,DeleteSpecialKill,1,null,killSprite);
	}

	private void FlySpecialKill(float t, Drakkar.Sprite s)
    {
		// Scale rises from 1 to as much as 1.5 along NoticeCurve while the colour fades from white
		// to clear along ParticleCurve.
		float scale = 1f + WaveSpawner_SC.instance.NoticeCurve.Evaluate(t)*0.5f;
		s.SetScale(scale,scale);
		s.SetColor(Color.Lerp(Color.white,Color.clear,WaveSpawner_SC.instance.ParticleCurve.Evaluate(t)));
	}

	private void DeleteSpecialKill(float t, Drakkar.Sprite s)
    {
		s.SetEnable(false);
	}

	/// <summary>
	/// dead is set before destroy, so Spawned is not counted down there again.
	/// </summary>
	private void FragFX()
    {
		DetachBalloon();
		currentHealth = 0;
		dead= true;
        WaveSpawner_SC.AliveMunny.Remove(this);

		WaveSpawner_SC.instance.Audio.AddSound(WaveSpawner_SC.instance.Suoni.Frag,1);
        D_MainSpawner.instance.Spawn("Frag",_transform);
		if(WaveSpawner_SC.instance.currentMultiplier > 1)
			WaveSpawner_SC.instance.MultiplierValue += 0.3f;
		SpawnSpecialKill(HeadBone,1);
		Equip.Achi_CheckFrags();
		destroy();
	}

	/// <summary>
	/// Does nothing unless the object is CUTTABLE. Off rail, a Shooter that has bounced and is on a
	/// bounce marked in attackPlan plays att and starts the marker blinking; otherwise a random
	/// jump clip plays. On a rail it plays the float clip for its balloon hook side.
	/// </summary>
	public void PlayLaunchAnim()
    {
		if(Tipo!=OBJECT_TYPE.CUTTABLE)
		    return;
		
		string name = string.Empty;

		
		TimeScale = old_TimeScale;
		_animation.Stop();
		
		if (linearRail==-1)
		{
			
			if (Shooter && bounced &&   attackPlan[currentBounce])
			{
				
				name="att";
				attacking= true;
				Marker.StartBlink();
				Audio.PlayRandomSound(Sounds.Attack,0);
			}
			else
			{
				attacking= false;
				if(Shooter)Marker.StopBlink();
				Audio.PlayRandomSound(Sounds.Jump,0);
				
				switch(UnityEngine.Random.Range(0,3))
				{
					case 0: name= "Jump_1"; break;
					case 1: name= "Jump_2"; break;
					case 2: name= "Jump_3"; break;
				}
			}

			// Stronger jumps make the animation play more slowly so it lasts as long as the
			// airtime. fi is clamped to at least 0.1, so the speed never goes above 10.
			fi= 1.4f * (InitialVelocity.y/0.5f);
			_animation[name].speed= 1f/Mathf.Clamp(fi,0.1f, 100);
		}
		else
		{
			switch(balloonHook)
			{
				case HookSide.LEFT: 
					name = "Float_1";
					break;
				case HookSide.RIGHT: 
					name = "Float_2";
					break;
				case HookSide.BOTH: 
					name = "Float_3";
					break;
			}
		}
		_animation.Play(name);
	}

	/// <summary>
	/// Starts the knocked-out fall: sets z to 1.65 below the first spawn point's z, gives a small
	/// sideways and 0.15 upward velocity for the gravity arc, and shrinks the object to 70% over 1
	/// s. Any rail slot, balloon and marker are released.
	/// </summary>
	public void PlayHitAnim()
    {
		string name = string.Empty;
		TimeScale = old_TimeScale;

        v3 = _transform.position;
		v3.z = WaveSpawner_SC.instance.SpawnPoints[0].position.z - 1.65f;
        _transform.position = v3;

		if(MarkerObj)
        {
			Marker.StopBlink();
			MarkerObj.SetActiveRecursively(false);	
		}

		switch(UnityEngine.Random.Range(0,3))
		{
			case 0: name= "Hit_1"; break;
			case 1: name= "Hit_2"; break;
			case 2: name= "Hit_3"; break;
		}

		gravityTime= 0;
		InitialVelocity=new Vector3(UnityEngine.Random.Range(-0.1f,0.1f), 0.15f, 0);
		// The integer Random.Range(-5,5) gives -5 to 4, and a head shot halves the spin.
		rotationSpeed = new Vector3(0, 0, (headShotted ? 0.5f : 1f) * UnityEngine.Random.Range(-5,5));
		Tweener.LerpCall(this, scaleDown,null, 1f, null);

		if(linearRail >= 0)
		{
			DetachBalloon();
			WaveSpawner_SC.LinearRails[linearRail]=false;
		}
		
		_animation.Stop();		
	
		_animation[name].speed= TimeScale * DrakkarTime.TimeScale;
		_animation.Play(name);
	}

	/// <summary>
	/// Plays Fall at normal speed and resets the skin; unlike PlayLaunchAnim it does not check
	/// Tipo.
	/// </summary>
	public void PlayFallAnim()
    {
		TimeScale = old_TimeScale;
		_animation.Stop();		
		
		_animation["Fall"].speed = 1;
		_animation.Play("Fall");
		_skin.Reset();

		WaveSpawner_SC.instance.Audio.AddRandomSound(Sounds.Fall,0);
	}
	
	private void scaleDown(float t)
    {
		_transform.localScale= Vector3.Lerp(initialScale,initialScale*0.7f,t);
	}

	/// <summary>
	/// Reached from the att animation event and from a malus hit: deals MalusSalute to the player,
	/// fades out the damage GUI, shakes the main camera and shows a hit sprite at the head.
	/// </summary>
	private void MSG_MunnyAttack(int p)
    {
		WaveSpawner_SC.instance.GetDamage(MalusSalute);
		D_DrakkarGUI.Show("GUI_Damage");
		((DrakkarGUI)D_DrakkarGUI.Table["GUI_Damage"]).FadeOut(0.5f,true);
		Rumbler.Play_Rumble(WaveSpawner_SC.instance,Trail_Maker.mainCameraTransform,0.3f,0.1f);

		SpawnHit();
		Marker.StopBlink();
	}

	/// <summary>
	/// Skipped when there is no HeadBone. The sprite appears at the head at double size with a
	/// random roll and is removed after 0.1 s.
	/// </summary>
	private void SpawnHit()
    {
		if(!HeadBone)
            return;
		Drakkar.Sprite hitSprite= D_DrakkarGUI.GetFirstDisabledSprite(WaveSpawner_SC.instance.s_Hits);
		
		v3= Trail_Maker.instance.orthoCamera.WorldToScreenPoint(HeadBone.position);
		hitSprite.SetEnable(true);
		hitSprite.ResetState();
		hitSprite.SetRoll(UnityEngine.Random.Range(0,360));
		hitSprite.SetScale(2f,2f);
		hitSprite.SetPixelPosition(new Vector2(v3.x, Screen.height-v3.y));
		Tweener.LerpSpriteCall(WaveSpawner_SC.instance,null,DeleteHits,0.1f,null,hitSprite);
		WaveSpawner_SC.instance.Audio.AddSound(WaveSpawner_SC.instance.Suoni.EnemyHit,1);
	}

	private void DeleteHits(float t, Drakkar.Sprite s)
    {
		s.SetEnable(false);
	}

	/// <summary>
	/// The explosion and the marker stop always happen; the time loss, MalusTempo times
	/// TimeLossMultiplier, and the flash are skipped during freeze.
	/// </summary>
	private void MSG_LoseTime()
    {
		D_MainSpawner.instance.Spawn("Esplosione Time",_transform);
		Marker.StopBlink();
		if(WaveSpawner_SC.CurrentFX == GAMEFX.FREEZE)
            return;
		WaveSpawner_SC.instance.AddTime(-MalusTempo*WaveSpawner_SC.TimeLossMultiplier);
		D_DrakkarGUI.Show("GUI_Flash");
		((DrakkarGUI)D_DrakkarGUI.Table["GUI_Flash"]).FadeOut(0.4f, true);
	}

	/// <summary>
	/// A trap hit applies when damageFrequency is 0, or when at least damageFrequency seconds of
	/// TrapTimer have passed and the trap is the one that hit last. headShotted is cleared so the
	/// hit does not count as a head shot, and currentTrap is set before DoDamage so it takes the
	/// trap branch.
	/// </summary>
	public void MSG_TrapDamage(DamageType damType, int damage, float damageFrequency, Trap trap)
    {
		if( damageFrequency == 0 || (TrapTimer >= damageFrequency && trap == currentTrap) )
        {
		    TrapTimer=0;
		    headShotted=false;
		    damageType=damType;
		    currentTrap = trap;
		    WaveSpawner_SC.instance.Audio.AddSound (trap.ActivationSound,1);
			DoDamage(damage);
			if(Health <= 0 && Tipo==OBJECT_TYPE.CUTTABLE)
			{
				WaveSpawner_SC.LocalStats.TrapKills++;
				Equip.Achi_CheckTrapKills();
			}
				
		}
	}

	/// <summary>
	/// WaveSpawner_SC.stopCoroutines calls this to stop the coroutines running on this object.
	/// </summary>
	public void stopCoroutines() {
        StopAllCoroutines();
	}

    private void OnDrawGizmos()
    {
    }
#endregion
}
