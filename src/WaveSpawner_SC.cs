/*
 * Runs one level of play: it places traps dragged from the HUD and triggers the instant effects
 * (freeze, air strike, super damage, nuke), keeps the weapon and trap icons current, adds up
 * points, gold, time and life, and builds the end-of-level report, trophy and unlocks. Most of the
 * shared state is static, so other scripts reach it through the class or `instance`. This includes
 * the current effect in CurrentFX, the dragged trap and slot, the alive lists, and Livello and
 * World. A trap drag must run in order: SpawnDraggableTrap, then DragTrap on each move, then
 * DropTrap. Air strike and nuke are timed chains of Tweener callbacks started together in
 * ActivateImmediateTrap.
 */
using UnityEngine;
using System.Collections;
using Drakkar;


public class WaveSpawner_SC : State_Controller
{
	/// <summary>
	/// CalculateExtraCoins multiplies the level target by this and by the trophy factor; a target
	/// of 5000 with a silver trophy (0.5) gives 5000*0.1*0.5 = 250 coins.
	/// </summary>
	public const float COINS_FROM_POINTS=0.1f;
	public const float FATTORE_RICARICA_BULLET = 2.5f;
	
	
	public bool ShowGizmos = true;
	
	// CONST
	public const int Max_Traps_On_Screen = 10;
	public const int SpawnPointNumber = 11;
	public const int TrapsIconNumber = 3;
	public const int DANNOMISSILI = 100;
	public const int DANNONUKE = 500;
	public const int BOSS_GOLD = 100;
	public const int PUNTI_COMBO = 50;
	public const float SpawnAngle = 10f;
	public const float TIME_MALUS = 5f;
	public const float TIME_BONUS = 5f;
	public const float MinBonusSpawnTime = 5f;
	public const float MaxBonusSpawnTime = 10f;
	public const float WorldPointMultiplier = 0.2f;
	
	public const float DamageMultiplier = 1f;
	public const float PointsMultiplier = 1f;
	public const float VampireMultiplier = 0.33f;
	public const float LevelTimeMultiplier = 1f;
	public const float TimeLossMultiplier = 1f;
	public const float TargetScoreMultiplier = 1f;
	/// <summary>
	/// CanSpawnWeapon passes these pairs to the integer Random.Range, which excludes the max, so
	/// LOW schedules the next weapon 10 to 13 waves ahead.
	/// </summary>
	public const int MinWaveWeaponSpawnLOW = 10;
	public const int MaxWaveWeaponSpawnLOW = 14;
	public const int MinWaveWeaponSpawnMEDIUM = 8;
	public const int MaxWaveWeaponSpawnMEDIUM = 11;
	public const int MinWaveWeaponSpawnHIGH = 5;
	public const int MaxWaveWeaponSpawnHIGH = 7;
	public const int MultiplierBonus = 100;
	public const int SpecialKillBonus = 15;
	public const int TimeBonus = 20;
	public const int LifeBonus = 5;
	/// <summary>
	/// LevelComplete compares the final score with the target times these splits; with a target of
	/// 1000, a score of 2200 or more is trophy 0, 1700 to 2199 is 1, and below 1700 is 2.
	/// </summary>
	public const float Trophy_Split_1 = 1.7f;
	public const float Trophy_Split_2 = 2.2f;
	public const float MultiplierDecreaseSpeed = 0.3f;
	public const float MultiplierIncreaseSpeed = 1f;
	
	public static WaveSpawner_SC instance;
	public static string[] levelTags = new string[] { "<Transilvania>", "<FarEast>", "<Fantasy>"};
	//**********************************************************
	// LEVEL BARS VALUES
	public static Statistics LocalStats;
	public static Statistics GameStats;
	internal bool CanUseTraps = true;
	
	public static float Lower_Limit;
	/// <summary>
	/// PunteggioLocal is the running score of the current level; LevelComplete adds the final level
	/// score to Punteggio and then zeroes PunteggioLocal.
	/// </summary>
	public static int Punteggio;
	public static int PunteggioLocal;
	public static int PunteggioMax;
	public static int Spawned = 0;
	/// <summary>
	/// Gold picked up in the current level; it is moved into Equip.Gold only by LevelComplete, and
	/// ShowPause only adds it to the display.
	/// </summary>
	public static int LocalGold;
	
	public static int Livello;
	public static int World;
	/// <summary>
	/// AliveMunny entries are read back as Cuttable by Nuke and ExplodeAirStrike; AliveTraps is
	/// only counted against Max_Traps_On_Screen here.
	/// </summary>
	public static ArrayList AliveMunny;
	public static ArrayList AliveTraps;
	public static ArrayList AliveBonuses;
	public static GAMEMODES GameMode;
	public static GAMEFX CurrentFX;
	public static float CurrentFXTime;

    public int world;

	public Transform[] SpawnPoints;
    public Transform[] SpawnRails;
	public Transform LowerLimit;
	public Transform AirStrikeSpawn;
	public Transform WeaponTargetSpot;
	public Transform CoinSpot;
	public MunnyConfig Characters;
	public LevelDetails[] Levels;
	public Texture White;
	public AnimationCurve ParticleCurve;
	public AnimationCurve NoticeCurve;
	public Sounds Suoni;
	public static bool[] LinearRails = new bool[5];
	public Boss_SC Boss;
	public Transform[] BossPositions;
	public Transform BossOut;
	public static float timeScale = 1f;
	public static float PowerMultiplier = 1f;
	
	public static bool DraggingTraps = false;
	/// <summary>
	/// -1 means no slot is being dragged; otherwise it indexes Equip.TrapSlots, whose value minus
	/// one indexes Equip.Tools.
	/// </summary>
	public static int DraggedSlot = -1;
	public static Trap DraggedTrap = null;
	public static bool DragCancel = false;
	public static Color DimmedIcon = new Color(0.5f,0.5f,0.5f,0.5f);
	public static Color HiLightedIcon = new Color(0.75f,0.75f,0.75f,1f);
	
	internal Cuttable cutt;
	/// <summary>
	/// Scratch vector reused by the drag, bonus, weapon-part and notice methods, so its contents
	/// never survive between calls.
	/// </summary>
	internal Vector3 v3;
	internal Matrix4x4 mat;
	internal float innerTimer;
	internal float spinta;
	internal int spawnPlane;
	internal AudioManager Audio;
	internal bool finaleSound;
	internal float BonusSpawnSide = 1f;
	
	//**********************************************************
	public void SpawnDraggableTrap()
	{
		// Needs DraggedSlot set to a filled slot first. The trap prefab is found by the id stored
		// in that slot; if spawn returns nothing, DraggedTrap is left unchanged.
		go = D_MainSpawner.spawn(Equip.TrapNames[Equip.TrapSlots[DraggedSlot]]);
		if(go)
		{
			DraggedTrap=go.GetComponent<Trap>();
			v2 = DrakkarInput.GetPositionRaw(0);
			v3.x=v2.x;
			v3.y=v2.y;
			// ScreenToWorldPoint uses z as the distance from the camera, so the trap is placed
			// 10.1 units in front of the orthographic camera under the pointer.
			v3.z=10.1f;
			DraggedTrap._transform.position = Trail_Maker.instance.orthoCamera.ScreenToWorldPoint(v3);
			DraggedTrap._transform.localRotation = Quaternion.identity;
			DragTrapBar.SetState(1);
			DraggedTrap._skin.SetSkin(0);
		}
	}
	
	/// <summary>
	/// Called while the pointer moves; it does nothing when no trap is held, so stray calls after a
	/// drop are harmless.
	/// </summary>
	public void DragTrap()
	{
		if(DraggedTrap!=null)
		{
			v2 = DrakkarInput.GetPositionRaw(0);
			v3.x=v2.x;
			v3.y=v2.y;
			v3.z=10.1f;
			DraggedTrap._transform.position = Trail_Maker.instance.orthoCamera.ScreenToWorldPoint(v3);
		}
	}
	
	public void DropTrap()
	{
		// Only a trap that is still held is committed; after LevelComplete clears DraggedTrap, a
		// late drop does nothing.
		if(DraggedTrap!=null)
		{
			HandleWeaponsIcons();
			s_TrapSlots[DraggedSlot].SetText(Equip.Tools[Equip.TrapSlots[DraggedSlot]-1].ammo.ToString());
			// A placed trap costs one ammo here and is parented to Trail_Maker._transform, so it
			// follows the camera rig that HandleLevelCamera moves. An immediate trap leaves the
			// ammo to ActivateImmediateTrap and is hidden, because its effect is global.
			if(DraggedTrap.trapType != Trap.TrapType.IMMEDIATE)
			{
				Equip.Tools[Equip.TrapSlots[DraggedSlot]-1].ammo--;
				DraggedTrap._transform.parent = Trail_Maker._transform;
				DraggedTrap.SetOnline();
			}
			else
			{
				ActivateImmediateTrap();
				DraggedTrap._gameObject.SetActiveRecursively(false);
			}
			// DraggedSlot is reset only after CheckTrapIcon, which still needs the slot index to
			// recolour the icon.
			DraggedTrap = null;
			CheckTrapIcon(DraggedSlot);
			DraggedSlot=-1;
		}
	}
	
	public void ActivateImmediateTrap()
	{
		// Only one effect may run at a time; while CurrentFX is set, the trap plays the error
		// sound and no ammo is spent.
		if(CurrentFX != GAMEFX.NONE) { CancelImmediateTrap(); return; }
		
		Equip.Tools[Equip.TrapSlots[DraggedSlot]-1].ammo--;
		switch(DraggedTrap.immType)
		{
			case Trap.ImmediateTrap.FREEZE:
				// Freeze lasts 5 seconds of CurrentFXTime and sets DrakkarTime.TimeScale to 0,
				// stopping game time; the rumble is zeroed so the camera does not stay shaken
				// while time is stopped.
				CurrentFXTime=5f;
				CurrentFX = GAMEFX.FREEZE;
				Rumbler.RumbleTime=0f;
				Rumbler.RumbleSize=0f;
				DrakkarTime.TimeScale=0f;
				Audio.AddSound(Suoni.FreezeIn);
				
				D_DrakkarGUI.Show("GUI_Flash");
				D_DrakkarGUI.Table["GUI_Flash"].FadeOut(0.5f,true);
				D_DrakkarGUI.Show("GUI_Freeze");
				// The boss is only told to freeze on a boss level, when Boss is assigned and not
				// shielded.
				if(GetLevel().BossLevel && Boss && !Boss.shielded)
				Boss.Get_Msg("Freeze",this);
				break;
			case Trap.ImmediateTrap.AIR_STRIKE:
				// Input via Trail_Maker.Online is switched off until ExplodeAirStrike turns it
				// back on. The three Tweener calls start together with durations 0.3, 0.7 and 1.5
				// seconds: time slows to a stop, the bombs spawn, then time is restored.
				CurrentFX = GAMEFX.AIR_STRIKE;
				Trail_Maker.Online=false;
				D_DrakkarGUI.Table["GUI_Dark"].FadeIn(0.02f);
				Tweener.LerpCallGUI(this,FadeOutTime,null,0.3f);
				Tweener.LerpCallGUI(this,null,SpawnAirStrike,0.7f);
				Tweener.LerpCallGUI(this,null,RestoreTime,1.5f);
				Audio.AddSound(Suoni.MissileLaunch);
				break;
			case Trap.ImmediateTrap.SUPER_DAMAGE:
				CurrentFX = GAMEFX.SUPERDAMAGE;
				CurrentFXTime=10f;
				D_DrakkarGUI.Table["GUI_SuperDamage"].FadeIn(0.4f);
				// Damage power doubles while the effect runs; ClearGameFX sets it back to 1.
				PowerMultiplier=2f;
				Audio.AddSound(Suoni.PoweratorIn);
				break;
			case Trap.ImmediateTrap.NUKE:
				// Same chain as the air strike, with durations 0.3, 1 and 2 seconds; Nuke itself
				// turns input back on and clears CurrentFX.
				CurrentFX = GAMEFX.NUKE;
				Trail_Maker.Online=false;
				D_DrakkarGUI.Table["GUI_Dark"].FadeIn(0.02f);
				Tweener.LerpCallGUI(this,FadeOutTime,null,0.3f);
				Tweener.LerpCallGUI(this,null,Nuke,1f);
				Tweener.LerpCallGUI(this,null,RestoreTime,2f);
				Audio.AddSound(Suoni.Nuke);
				break;
		}
	}
	
	private void CancelImmediateTrap()
	{
		Audio.AddSound(Suoni.Error,1);
		HandleWeaponsIcons();
	}
	
	/// <summary>
	/// Hides every effect overlay and resets PowerMultiplier but leaves CurrentFX as it is;
	/// LevelComplete clears CurrentFX before calling this.
	/// </summary>
	public void ClearGameFX()
	{
		D_DrakkarGUI.Hide("GUI_Freeze");
		D_DrakkarGUI.Hide("GUI_Damage");
		D_DrakkarGUI.Hide("GUI_Flash");
		D_DrakkarGUI.Hide("GUI_Dark");
		D_DrakkarGUI.Hide("GUI_SuperDamage");
		PowerMultiplier = 1f;
		s_JackScritta.SetEnable(false);
		s_JackLoot.SetEnable(false);
		
		noAmmoNoticeTime = 2f;
	}
	
	private void Nuke(float t)
	{
		Rumbler.Play_Rumble(this,Trail_Maker.mainCameraTransform,1.8f,0.15f);
		D_DrakkarGUI.Table["GUI_Dark"].Hide();
		D_DrakkarGUI.Table["GUI_Nuke"].Show();
		D_DrakkarGUI.Table["GUI_Nuke"].FadeOut(2f,true);
		CurrentFX = GAMEFX.NONE;
		Trail_Maker.Online=true;
		// A snapshot of AliveMunny is taken first, so any change to the list while DoDamage runs
		// does not affect the loop.
		Cuttable[] a = new Cuttable[AliveMunny.Count];
		AliveMunny.CopyTo(a);
		foreach (Cuttable item in a)
		{
			item.fragged = true;
			item.DoDamage(DANNONUKE);
		}
		
		if (GetLevel().BossLevel && Boss && !Boss.shielded)
		Boss.GetHit(Mathf.FloorToInt(Boss.BossHealth*0.33f), true);
		Equip.Achi_CheckNukes();
	}
	
	private void FadeOutTime(float t)
	{
		// As t runs from 0 to 1 the game time scale goes from 1 to 0; FadeInTime is the reverse
		// ramp.
		DrakkarTime.TimeScale=1f-t;
	}
	
	private void FadeInTime(float t)
	{
		DrakkarTime.TimeScale=t;
	}
	
	private void SpawnAirStrike(float t)
	{
		// One bomb is spawned per alive enemy. The spawner's tr is read straight after each spawn
		// to aim that bomb, then it is tweened onto the target over 0.8 seconds, matching the
		// 0.8-second delay before ExplodeAirStrike.
		foreach (Cuttable item in AliveMunny)
		{
			item.currentMissile = D_MainSpawner.spawn("Trap_AirStrike_Bomb",AirStrikeSpawn);
			D_MainSpawner.instance.tr.rotation = Quaternion.LookRotation(item._transform.position - AirStrikeSpawn.position);
			Tweener.LerpTransformGUI(this,D_MainSpawner.instance.tr,item.transform,false,0.8f);
		}
		
		// The boss bomb aims at Boss.Occhio and is stored in Boss.currentMissile, which
		// ExplodeAirStrike checks before hitting the boss.
		if(GetLevel().BossLevel && !Boss.shielded)
		{
			Boss.currentMissile = D_MainSpawner.spawn("Trap_AirStrike_Bomb",AirStrikeSpawn);
			D_MainSpawner.instance.tr.rotation = Quaternion.LookRotation(Boss._transform.position - AirStrikeSpawn.position);
			Tweener.LerpTransformGUI(this,D_MainSpawner.instance.tr,Boss.Occhio,false,0.8f);
		}
		Tweener.DelayCall(this,ExplodeAirStrike,0.8f);
	}
	
	
	/// <summary>
	/// The buffer holds 20 entries and grows when more are alive at detonation.
	/// </summary>
	private Cuttable[] listaVivi=new Cuttable[20];
	/// <summary>
	/// Shared loop counter also used by HandleTrapsIcons and CanSpawnWeapon, so none of these may
	/// be called from inside another's loop.
	/// </summary>
	private int i;
	private bool b;
	
	private void ExplodeAirStrike(float t)
	{
		// Input is turned back on before the early return, so it comes back even when nothing is
		// left to hit.
		Trail_Maker.Online=true;
		if(AliveMunny.Count==0 && !GetLevel().BossLevel) return;
		int a=AliveMunny.Count;
		// The buffer only grows, and both loops stop at the current count, so entries left over
		// from an earlier, larger strike are never read.
		if(a>listaVivi.Length) listaVivi=new Cuttable[a];
		for(i=0;i<a;i++)
		listaVivi[i]=AliveMunny[i] as Cuttable;
		
		for(i=0;i<a;i++)
		{
			if(listaVivi[i]!=null)
			{
				if(listaVivi[i].currentMissile!=null)
				{
					listaVivi[i].currentMissile.SetActiveRecursively(false);
				}
				// Every enemy alive at detonation takes DANNOMISSILI, including ones spawned after
				// the bombs, which have no currentMissile to hide.
				listaVivi[i].damageType = DamageType.SHOT;
				listaVivi[i].DoDamage(DANNOMISSILI);
				listaVivi[i].currentMissile = null;
				D_MainSpawner.spawn("Esplosione Missile",listaVivi[i]._transform);
			}
		}
		

		if(GetLevel().BossLevel)
		{
			Debug.Log("Boss Level!");
			// The boss takes DANNOMISSILI*3 = 300 only if a bomb was actually spawned for it in
			// SpawnAirStrike.
			if(Boss.currentMissile)
			{
				Debug.Log("Boss MISSILE");
				Boss.currentMissile.SetActiveRecursively(false);
				Boss.currentMissile=null;
				Debug.Log(Boss.currentBossHealth);
				Boss.GetHit(DANNOMISSILI*3,true);
				Debug.Log(Boss.currentBossHealth);
				D_MainSpawner.spawn("Esplosione Missile",Boss.Occhio);
			}
		}
		Rumbler.Play_Rumble(this,Trail_Maker.mainCameraTransform,0.4f,0.1f);
		Audio.PlaySound(Suoni.Esplosione);
		D_DrakkarGUI.Show("GUI_Flash");
		(D_DrakkarGUI.Table["GUI_Flash"] as DrakkarGUI).FadeOut(0.2f,true);
	}
	
	private void RestoreTime(float t)
	{
		(D_DrakkarGUI.Table["GUI_Dark"] as DrakkarGUI).FadeOut(0.1f,true);
		// Fades the dark overlay away and ramps game time from 0 back to 1 over 0.4 seconds
		// through FadeInTime.
		Tweener.LerpCallGUI(this,FadeInTime,null,0.4f);
	}
	
	/// <summary>
	/// A slot id of 0 means the slot is empty and is skipped. The icon is dimmed when the tool has
	/// no ammo or any effect is running. Black overrides that when the screen already holds
	/// Max_Traps_On_Screen traps and this trap counts toward the limit.
	/// </summary>
	public void CheckTrapIcon(int i)
	{
		if(Equip.TrapSlots[i]>0)
		{
			s_TrapSlots[i].SetColor(Equip.Tools[Equip.TrapSlots[i]-1].ammo<=0 || CurrentFX != GAMEFX.NONE ? DimmedIcon : Color.gray);
			if(AliveTraps.Count>=Max_Traps_On_Screen && IsDroppableTrap(Equip.TrapSlots[i]))
			s_TrapSlots[i].SetColor(Color.black);
		}
	}
	
	/// <summary>
	/// The argument is a trap-slot id cast to Equip.TRAPS; only the five listed kinds are limited
	/// by Max_Traps_On_Screen.
	/// </summary>
	public bool IsDroppableTrap(int i)
	{
		switch((Equip.TRAPS)i)
		{
			case Equip.TRAPS.TAGLIOLA:
			case Equip.TRAPS.SEGA_CIRCOLARE:
			case Equip.TRAPS.MINA:
			case Equip.TRAPS.LASER:
			case Equip.TRAPS.BOMBA_VAMPIRA:
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Equip.WeaponSlots holds the cut weapon at index 0, the gun at 2 and the beam at 3, with -1
	/// meaning empty. All weapon buttons are disabled while a trap is being dragged.
	/// </summary>
	public void HandleWeaponsIcons()
	{
		if(DraggingTraps) 
		{
			s_WeaponSlots[0].SetEnableButton(false);
			s_WeaponSlots[1].SetEnableButton(false);
			s_WeaponSlots[2].SetEnableButton(false);
			s_WeapSelect.SetEnable(false);
			return;
		}
		
		s_WeapSelect.SetEnable(true);
		s_WeaponSlots[0].SetEnableButton(true);
		s_WeaponSlots[1].SetEnableButton(Equip.WeaponSlots[2]!=-1);
		s_WeaponSlots[2].SetEnableButton(Equip.WeaponSlots[3]!=-1);
		
		s_WeaponSlots[0].SetFrame(Equip.WeaponSlots[0]);
		if(Equip.WeaponSlots[2]!=-1)
		{
			s_WeaponSlots[1].SetFrame(Equip.WeaponSlots[2]);
			if(Equip.GunWeapons[Equip.WeaponSlots[2]].ammo<=0f)
			s_WeaponSlots[1].SetColor(DimmedIcon);
			else
			{
				s_WeaponSlots[1].SetColor(Color.gray);
				s_WeaponSlots[1].SetText(Mathf.FloorToInt(Equip.GunWeapons[Equip.WeaponSlots[2]].ammo).ToString());
			}
		}
		
		if(Equip.WeaponSlots[3]!=-1)
		{
			s_WeaponSlots[2].SetFrame(Equip.WeaponSlots[3]);

			if(Equip.BeamWeapons[Equip.WeaponSlots[3]].ammo<=0f)
			s_WeaponSlots[2].SetColor(DimmedIcon);
			else
			{
				s_WeaponSlots[2].SetColor(Color.gray);
				s_WeaponSlots[2].SetText(Mathf.FloorToInt(Equip.BeamWeapons[Equip.WeaponSlots[3]].ammo).ToString());
			}
		}
		
		// This runs last, so the active weapon's icon ends up highlighted and scaled to 1.1 with
		// the selector on it. The colours set above stay only on icons this case does not touch,
		// such as the gun icon in DOUBLE mode.
		switch(Equip.WeaponType)
		{
			case Touch_Type.SWIPE:
				s_WeaponSlots[0].SetScale(1.1f,1.1f);
				s_WeaponSlots[1].SetScale(1f,1f);
				s_WeaponSlots[2].SetScale(1f,1f);
				s_WeaponSlots[0].SetColor(HiLightedIcon);
				s_WeaponSlots[1].SetColor(Color.gray);
				s_WeaponSlots[2].SetColor(Color.gray);
				s_WeapSelect.SetPosition(s_WeaponSlots[0]);
				break;
			case Touch_Type.TAPHOLD:
			case Touch_Type.TAP:
				s_WeaponSlots[1].SetColor(HiLightedIcon);
				s_WeaponSlots[0].SetColor(Color.gray);
				s_WeaponSlots[1].SetScale(1.1f,1.1f);
				s_WeaponSlots[0].SetScale(1f,1f);
				s_WeaponSlots[2].SetScale(1f,1f);
				s_WeapSelect.SetPosition(s_WeaponSlots[1]);
				break;
			case Touch_Type.DOUBLE:
				s_WeaponSlots[2].SetColor(HiLightedIcon);
				s_WeaponSlots[0].SetColor(Color.gray);
				s_WeaponSlots[2].SetScale(1.1f,1.1f);
				s_WeaponSlots[0].SetScale(1f,1f);
				s_WeaponSlots[1].SetScale(1f,1f);
				s_WeapSelect.SetPosition(s_WeaponSlots[2]);
				break;
		}
	}
	
	public void HandleTrapsIcons()
	{
		// Walks the three trap slots. The button is enabled for any non-zero id, while text, frame
		// and colour are set only for positive ids, with frame and tool index both id-1.
		for(i=0;i<TrapsIconNumber;i++)
		{
			int a=Equip.TrapSlots[i];
			s_TrapSlots[i].SetEnableButton(a!=0);
			if(a>0)
			{
				s_TrapSlots[i].SetText(Equip.Tools[a-1].ammo.ToString());
				s_TrapSlots[i].SetFrame(a-1);
				CheckTrapIcon(i);
			}
		}
	}
	
	public void AutoWeaponChoice()
	{
        // The game is paused and the flag cleared before the confirm dialog opens; the dialog is
        // given "YesChoice" as its answer target.
        DrakkarTime.SetPause(true);
		Equip.AutoWeaponsChoice=false;
		Confirm_SC.Show(DrakkarText.Tables["Gameplay"][0]["<AutoWeaponInfo>"],this, "YesChoice");
	}
	
	/// <summary>
	/// Example: Livello 45 in World 2 gives index 5. Returns null when no instance exists, so
	/// callers that read fields from the result need the spawner to be present.
	/// </summary>
	public static LevelDetails GetLevel()
	{
		// Each world holds 20 levels. The index is
		// clamped to 0..19, so an out-of-range level number gives the first or last level, not an
		// error.
		if(instance)
		return instance.Levels[Mathf.Clamp(Livello-World*20,0,19)];
		else return null;
	}
	
	public void End_Of_The_World()
	{
	}
	
	public void ShowCombo(bool bonuscombo)
	{
		// Resetting comboNoticeTime to 0 restarts the notice timer; state 1 shows the bonus combo
		// variant.
		comboNoticeTime = 0f;
		s_Combo.SetState(bonuscombo ? 1 : 0);
		s_Combo.SetEnable(true);
	}
	
	public void AddPoints(int points)
	{
		// Points are scaled by the current multiplier: 50 points at x3 add 150. AddPoints(0) is
		// used just to send update_score.
		PunteggioLocal+=points*currentMultiplier;
		Get_Msg((byte)WaveSpawner_SM.sm_messaggi.update_score);
	}
	
	public void AddGold(int gold)
	{
		LocalGold+=gold;
		Get_Msg((byte)WaveSpawner_SM.sm_messaggi.update_score);
		Equip.Achi_CheckMoney();
	}
	
	public void AddTime(float time)
	{
		Tempo+=time;
	}
	
	public int GetTargetScore()
	{
		// Unlike GetLevel, this index is not clamped, so Livello must lie inside the current
		// world's levels.
		return Mathf.FloorToInt(Levels[Livello-World*20].PunteggioTarget*TargetScoreMultiplier);
	}
	

    internal float cameraLevelTime;
    internal float BonusCurrentTime;
    internal float NextBonusTime;
    internal Camera mainCamera;
	
	public void MoveToLevel(int l)
	{
		// The camera container is tweened to the level's target using that level's transition time
		// and curve.
		Tweener.LerpTransform(this,Trail_Maker.instance.CameraContainer,Levels[l].CameraSettings.Target,true,Levels[l].CameraSettings.TransitionTime,Levels[l].CameraSettings.MotionCurve);
		
		comboNoticeTime=100f;
		s_Combo.SetEnable(false);
		HandleTrapsIcons();
		HandleWeaponsIcons();
		
		// Seeds the pending weapon type and index from the current equipment, so
		// MoveWeaponPartChange compares later pickups against them.
		newTouchType = Equip.WeaponType;
		newWeaponIndex = Equip.WeaponSlots[(int)Equip.WeaponType];
		
		Trail_Maker.instance.ChangeWeaponIcon();
		Trail_Maker.instance.UpdateAmmo();
		// AddGold(0) refreshes the score display and reruns the money achievement check without
		// changing any gold.
		instance.AddGold(0);
	}
	
	public void LevelComplete()
	{
        CurrentFXTime = 0f;
        CurrentFX = GAMEFX.NONE;
		// A trap still held at level end is hidden and the drag bar reset, so it cannot be dropped
		// into the report screen.
		if(DraggedTrap)
		{
			DraggedTrap._gameObject.SetActiveRecursively(false);
			DraggedTrap=null;
			DragTrapBar.SetState(0);
		}
		ClearGameFX();
		D_DrakkarGUI.FadeOut("!GUI_Main",0.5f,false);
		if(((D_DrakkarGUI.Table["GUI_Traps"] as DrakkarGUI)).gameObject.active)
		D_DrakkarGUI.FadeOut("GUI_Traps",0.5f,true);
		Trail_Maker.instance.WeaponCamera.enabled=false;
		// Boss levels add the full target to the level score before totals are computed.
		if(GetLevel().BossLevel) PunteggioLocal+=GetLevel().PunteggioTarget;
		
		
		// Example: PunteggioLocal 3000, MaxMultiplier 4 gives 400, special kills plus combos 10
		// gives 150, Tempo 30.7 gives 30*20 = 600 and Life 80 gives 400, for a total of 4550.
		int pz = PunteggioLocal+(LocalStats.MaxMultiplier*MultiplierBonus)+((LocalStats.TrapKills+LocalStats.Headshots+LocalStats.Frags+LocalStats.ComboNumber)*SpecialKillBonus)+(Mathf.FloorToInt(Tempo)*TimeBonus)+(Mathf.FloorToInt(Life)*LifeBonus);
		// A boss level always earns trophy 0. Otherwise the three tests run in order and later
		// ones overwrite Trophy, so a low score runs both the silver and the bronze achievement
		// checks.
		if(GetLevel().BossLevel)
		{
			Trophy = 0;
			Equip.CheckWorldGoldMedal();
		}
		else
		{
			if(pz>=GetLevel().PunteggioTarget*Trophy_Split_2)
			{
				Trophy = 0;
				Equip.CheckWorldGoldMedal();
			}
			if(pz<GetLevel().PunteggioTarget*Trophy_Split_2)
			{
				Trophy = 1;
				Equip.Achi_CheckSilverMedal();
			}
			if(pz<GetLevel().PunteggioTarget*Trophy_Split_1)
			{
				Trophy = 2;
				Equip.Achi_CheckBronzeMedal();
			}
		}
		
		// Level gold is banked before the extra coins are computed; GivenCoins is only stored here
		// and not added to Equip.Gold.
		Equip.Gold+=LocalGold;
		s_Report_Coin.SetText(Equip.Gold.ToString());
		GivenCoins = CalculateExtraCoins();
		Report_SC.SetMode(REPORT_MODE.LEVEL_COMPLETE);
		
		
		Equip.Achi_CheckLevels();
		// NewWorld is set only when this is the world's last level and the highest reached level
		// is the world's twentieth.
		if(Livello-World*20 == Levels.Length-1 )
		if(Equip.MaxLevel-World*20 == 19)
		MenuManager_SC.NewWorld=true;
		
		// The saved score is overwritten on every completion, even when it is lower than the
		// previous score.
		Equip.Levels[Livello].score = pz;
		
		int t = (int)Equip.Levels[Livello].Trophy;
		
		// Saved trophies are stored as Trophy+1, with 0 meaning none, so lower is better. A stored
		// bronze (3) is replaced by a new gold (Trophy 0, saved as 1), but never the other way.
		if(t == 0 || t>Trophy+1)
		{
			Equip.Levels[Livello].Trophy = (TROPHY)(Trophy+1);
		}
		Punteggio+=pz;
		s_Report_Multipliers.SetText("X" + LocalStats.MaxMultiplier + "\nX" + (LocalStats.TrapKills+LocalStats.Headshots+LocalStats.Frags) + "\nX" + Mathf.FloorToInt(Tempo) + "\nX" + Mathf.FloorToInt(Life));
		s_Report_SubTotals.SetText(PunteggioLocal.ToString() + " +\n" + (LocalStats.MaxMultiplier*MultiplierBonus) + " +\n" + ((LocalStats.TrapKills+LocalStats.Headshots+LocalStats.Frags+LocalStats.ComboNumber)*SpecialKillBonus) + " +\n" + (Mathf.FloorToInt(Tempo)*TimeBonus) + " +\n" + (Mathf.FloorToInt(Life)*LifeBonus) + " =");
		s_Report_Total.SetText(pz.ToString());
		s_BalloonsNotice.SetEnable(false);
		s_Multiplier.SetEnable(false);
		// Level counters are cleared only after the report texts have been built from them. The
		// zero-value adds refresh the HUD, and the level stats are merged into GameStats before
		// being reset.
		PunteggioLocal=0;
		LocalGold=0;
		AddGold(0);
		AddPoints(0);
		LocalStats.AddTo(GameStats);
		LocalStats.Init();
		
	}
	
	private int CalculateExtraCoins()
	{
		float bonus = 0f;
		// Any Trophy outside 0 to 2, such as the -1 set on game over, leaves the bonus at 0 and
		// yields no coins on a normal level.
		switch(Trophy)
		{
			case 0: bonus = 1f; break;
			case 1: bonus = 0.5f; break;
			case 2: bonus = 0.25f; break;
		}
		// Boss levels pay BOSS_GOLD per world: World 2 gives 100*3 = 300.
		if(GetLevel().BossLevel) return BOSS_GOLD*(World+1);
		else return Mathf.FloorToInt(GetLevel().PunteggioTarget*COINS_FROM_POINTS*bonus);
	}
	
	public bool SomethingToUnlock()
	{
		// The first switch only points the store at the card of the first unlockable, and it skips
		// consumable cards for guns, beams and tools. The fixed loop counts need at least that
		// many cards in each group.
		if(GetLevel().ItemsToUnlock.Length==0) return false;
		
		switch(GetLevel().ItemsToUnlock[0].Type)
		{
			case Touch_Type.SWIPE:
				Store_SC.instance.currentTab = Store_Tabs.WEAPONS_CUT;
				Store_SC.instance.selectedCardGroup = Store_SC.instance.CutWeaponCards;
				Store_SC.instance.currentSelection=0;
				
				for(int i=0; i<6; i++)
				{
					if(Store_SC.instance.selectedCardGroup[i].WeaponData.weaponRef==GetLevel().ItemsToUnlock[0].ItemToUnlock)
					{
						Store_SC.instance.currentSelection=i;
						Store_SC.instance.Cut_Selection=i;
						Store_SC.instance.SetTab(Store_Tabs.WEAPONS_CUT);
						Store_SC.instance.SetCard(i);
						break;
					}
				}
				
				break;
			case Touch_Type.TAPHOLD:
				Store_SC.instance.currentTab = Store_Tabs.WEAPONS_GUN;
				Store_SC.instance.selectedCardGroup = Store_SC.instance.GunWeaponCards;
				Store_SC.instance.currentSelection=0;
				
				for(int i=0; i<16; i++)
				{
					if(Store_SC.instance.selectedCardGroup[i].consumable) continue;
					if(Store_SC.instance.selectedCardGroup[i].WeaponData.weaponRef==GetLevel().ItemsToUnlock[0].ItemToUnlock)
					{
						Store_SC.instance.currentSelection=i;
						Store_SC.instance.Gun_Selection=i;
						Store_SC.instance.SetTab(Store_Tabs.WEAPONS_GUN);
						Store_SC.instance.SetCard(i);
						break;
					}
				}
				
				break;
			case Touch_Type.DOUBLE:
				Store_SC.instance.currentTab = Store_Tabs.WEAPONS_BEAM;
				Store_SC.instance.selectedCardGroup = Store_SC.instance.BeamWeaponCards;
				Store_SC.instance.currentSelection=0;
				
				
				for(int i=0; i<12; i++)
				{
					if(Store_SC.instance.selectedCardGroup[i].consumable) continue;
					if(Store_SC.instance.selectedCardGroup[i].WeaponData.weaponRef==GetLevel().ItemsToUnlock[0].ItemToUnlock)
					{
						Store_SC.instance.currentSelection=i;
						Store_SC.instance.Beam_Selection=i;
						Store_SC.instance.SetTab(Store_Tabs.WEAPONS_BEAM);
						Store_SC.instance.SetCard(i);
						break;
					}
					
				}
				
				break;
			case Touch_Type.TOOL:
				Store_SC.instance.currentTab = Store_Tabs.TOOLS;
				Store_SC.instance.selectedCardGroup = Store_SC.instance.ToolCards;
				Store_SC.instance.currentSelection=0;
				
				for(int i=0; i<25; i++)
				{
					if(Store_SC.instance.selectedCardGroup[i].consumable) continue;
					if(Store_SC.instance.selectedCardGroup[i].WeaponData.weaponRef==GetLevel().ItemsToUnlock[0].ItemToUnlock)
					{
						Store_SC.instance.currentSelection=i;
						Store_SC.instance.Tool_Selection=i;
						Store_SC.instance.SetTab(Store_Tabs.TOOLS);
						Store_SC.instance.SetCard(i);
						break;
					}
					
				}
				
				break;
		}
		
		// Returns true at the first item still locked, so each call unlocks at most one item; the
		// caller can call again until it returns false. Guns and beams also get their InitialAmmo.
		foreach (Unlockables U  in GetLevel().ItemsToUnlock)
		{
			switch(U.Type)
			{
				case Touch_Type.SWIPE:
					if(!Equip.CutWeapons[U.ItemToUnlock].unlocked)
					{
						Equip.CutWeapons[U.ItemToUnlock].unlocked=true;
						return true;
					}
					break;
				case Touch_Type.TAP:
				case Touch_Type.TAPHOLD:
					if(!Equip.GunWeapons[U.ItemToUnlock].unlocked)
					{
						
						Equip.GunWeapons[U.ItemToUnlock].unlocked=true;
						Equip.GunWeapons[U.ItemToUnlock].ammo = U.InitialAmmo;
						return true;
					}
					break;
				case Touch_Type.DOUBLE:
					if(!Equip.BeamWeapons[U.ItemToUnlock].unlocked)
					{
						Equip.BeamWeapons[U.ItemToUnlock].unlocked=true;
						Equip.BeamWeapons[U.ItemToUnlock].ammo = U.InitialAmmo;
						return true;
					}
					break;
				case Touch_Type.TOOL:
					if(!Equip.Tools[U.ItemToUnlock].unlocked)
					{
						Equip.Tools[U.ItemToUnlock].unlocked=true;
						Equip.Tools[U.ItemToUnlock].ammo = U.InitialAmmo;
						return true;
					}
					break;
			}
		}
		return false;
	}
	
	public void ShowPause()
	{
		Report_SC.SetMode(REPORT_MODE.PAUSE);
		// The pause screen shows banked gold plus the gold not yet banked from this level.
		s_Report_Coin.SetText((Equip.Gold + LocalGold).ToString());
	}
	
	public void ShowGameOver()
	{
		D_DrakkarGUI.FadeOut("!GUI_Main",0.3f,false);
		D_DrakkarGUI.FadeOut("GUI_Traps",0.3f,true);
		Trail_Maker.instance.WeaponCamera.enabled=false;
		// Trophy -1 marks a failed level; LocalGold is not banked on this path.
		Trophy = -1;
		if(GetLevel().BossLevel) Boss.audio.Stop();
		Report_SC.SetMode(REPORT_MODE.GAME_OVER);
		s_Report_Coin.SetText(Equip.Gold.ToString());
		s_BalloonsNotice.SetEnable(false);
		s_Multiplier.SetEnable(false);
		
	}
	
	public void ResetLevelBars()
	{
		cameraLevelTime=0f;
		Life=100f;
		currentHealthBar=1f;
		healthBar=1f;
		targetBar=0f;
		currentTargetBar=0f;
	}
	
	/// <summary>
	/// FLOATING sways 0.3 units sideways with a period of about 63 seconds. PING_PONG slides up to
	/// BehaviourParameter units left and back, and a parameter of 2 takes 10 seconds each way. The
	/// timer uses Time.deltaTime, so it keeps moving during a freeze.
	/// </summary>
	public void HandleLevelCamera()
	{
		int l = Livello-World*20;
		switch(Levels[l].CameraSettings.CameraBehaviour)
		{
			case LevelCameraSettings.CameraModes.STILL:
				Trail_Maker._transform.position = Levels[l].CameraSettings.Target.position;
				break;
			case LevelCameraSettings.CameraModes.FLOATING:
				Trail_Maker._transform.position = Levels[l].CameraSettings.Target.position
				+0.3f*Vector3.right*Mathf.Sin(cameraLevelTime*0.1f)
				+0.01f*Vector3.up*Mathf.Sin(cameraLevelTime*0.2f);
			break;
			case LevelCameraSettings.CameraModes.PING_PONG:
				Trail_Maker._transform.position = Levels[l].CameraSettings.Target.position
				+Levels[l].CameraSettings.BehaviourParameter*Vector3.left*Mathf.SmoothStep(0f,1f,Mathf.PingPong(cameraLevelTime*(0.2f/Levels[l].CameraSettings.BehaviourParameter),1f));
			break;
		}
		cameraLevelTime+=Time.deltaTime;
	}
	
	public void InitializeNextBonusTime()
	{
		BonusCurrentTime=0f;
		// The float Random.Range includes both ends, so the next bonus check falls 5 to 10 seconds
		// after this call.
		NextBonusTime=Random.Range(MinBonusSpawnTime,MaxBonusSpawnTime);
	}
	
	internal LevelBonus[] bonuslist;
	/// <summary>
	/// Uses DrakkarTime, so a freeze also stops the bonus timer. On PING_PONG levels only bonuses
	/// within the middle 80% of the viewport width are candidates; on other levels every instance
	/// is. bonuslist must hold at least as many entries as the level has instances.
	/// </summary>
	public void HandleLevelBonuses()
	{
		int k;
        int l = Livello - World*20;
		BonusCurrentTime+=DrakkarTime.DeltaTime();
		if(BonusCurrentTime >= NextBonusTime)
		{
			InitializeNextBonusTime();
			
			if(Random.value<=Levels[l].Bonuses.Chance)
			{
				k=0;
				foreach (LevelBonus item in Levels[l].Bonuses.Instances)
				{
					if(Levels[l].CameraSettings.CameraBehaviour==LevelCameraSettings.CameraModes.PING_PONG)
					v3 = Trail_Maker.instance.mainCamera.WorldToViewportPoint(item.mainTransform.position);
					else v3.x=0.5f;
					if(v3.x>0.1f && v3.x<0.9f)
					bonuslist[k++]=item;
				}
				// One candidate is chosen uniformly; if none is on screen, the chance roll for
				// this period is lost and the timer has already been restarted.
				if(k>0)
				bonuslist[Random.Range(0,k)].Engage();
			}
		}
	}
	
	internal int newWeaponIndex;
	internal float newWeaponAmmo;
	internal Touch_Type newTouchType;
	internal Vector3 lastWeaponBonusPos;
	
	public void MoveWeaponPart(float t, Transform tr)
	{
		// x moves linearly while y follows ParticleCurve, so the part travels in an arc from
		// lastWeaponBonusPos to WeaponTargetSpot.
		v3.x=Mathf.Lerp(lastWeaponBonusPos.x,instance.WeaponTargetSpot.position.x,t);
		v3.y=Mathf.Lerp(lastWeaponBonusPos.y,instance.WeaponTargetSpot.position.y,ParticleCurve.Evaluate(t));
		v3.z=instance.WeaponTargetSpot.position.z;
		tr.position=v3;
	}
	
	public void MoveWeaponPartChange(float t, Transform tr)
	{
		Trail_Maker.instance.RemoveOldWeapon();
		
		
		
		switch(newTouchType)
		{
			case Touch_Type.TAP:
			case Touch_Type.TAPHOLD:
				
				// When the same gun is picked up while it is the active type, its ammo is added
				// to; otherwise ammo is raised to the pickup amount only if that is higher. With
				// ammo 12 and a pickup of 20 this gives 32 or 20, and ammo 25 stays 25.
				if(newWeaponIndex == Equip.WeaponSlots[2] && Equip.WeaponType == newTouchType)
				{
					Equip.GunWeapons[Equip.WeaponSlots[2]].ammo+=newWeaponAmmo;
				}
				else
				{
					if(Equip.GunWeapons[Equip.WeaponSlots[2]].ammo<=newWeaponAmmo)
					Equip.GunWeapons[Equip.WeaponSlots[2]].ammo=newWeaponAmmo;
				}
				newWeaponIndex = Equip.WeaponSlots[2];
				break;
			case Touch_Type.DOUBLE:
				if(newWeaponIndex == Equip.WeaponSlots[3] && Equip.WeaponType == newTouchType)
				Equip.BeamWeapons[Equip.WeaponSlots[3]].ammo+=newWeaponAmmo;
				else
				{
					if(Equip.BeamWeapons[Equip.WeaponSlots[3]].ammo<=newWeaponAmmo)
					Equip.BeamWeapons[Equip.WeaponSlots[3]].ammo=newWeaponAmmo;
				}
				newWeaponIndex = Equip.WeaponSlots[3];
				break;
		}
		// Resets the pending type to the active one before the part is hidden and the ammo display
		// is refreshed.
		newTouchType = Equip.WeaponType;
		RemoveWeaponPart(1f,tr);
		Audio.PlaySound(Suoni.Reload);
		Trail_Maker.instance.UpdateAmmo();
	}
	
	internal int lastWeaponWave;
	internal int newWeaponWave;

	private void RemoveWeaponPart(float t, Transform tr)
	{
		tr.gameObject.SetActiveRecursively(false);
	}
	
	public void WeaponNotification(){}
	
	private void SlowDownTime(float t)
	{
		// As t runs from 0 to 1 the time scale goes from 1 to 0.1; SpeedUpTime runs the same ramp
		// backwards.
		DrakkarTime.TimeScale = Mathf.Lerp(1f,0.1f,t);
	}
	
	private void SpeedUpTime(float t)
	{
		DrakkarTime.TimeScale = Mathf.Lerp(1f,0.1f,1f-t);
	}
	
	
	private GameObject weaponNoticeModel;
	
	private void ShowWeaponNotice(float t)
	{
		v3=(D_DrakkarGUI.Table["GUI_Weapon"] as DrakkarGUI).CustomTransforms[0].localPosition;
		// The notice slides in from x 2.5 to 0.1, and ExitWeaponNotice carries it on from 0.1 to
		// -2.5.
		v3.x = Mathf.Lerp(2.5f,0.1f,t);
		(D_DrakkarGUI.Table["GUI_Weapon"] as DrakkarGUI).CustomTransforms[0].localPosition=v3;
	}
	
	private void HideWeaponNotice(float t)
	{
		D_DrakkarGUI.FadeOut("GUI_Weapon",0.5f,true);
		// The fade, the speed-up and the slide-out start together; DetachWeaponNotice is passed as
		// the slide-out's second callback.
		Tweener.LerpCallGUI(this,SpeedUpTime,null,0.3f);
		Tweener.LerpCallGUI(this,ExitWeaponNotice,DetachWeaponNotice,0.5f,ParticleCurve);
	}
	
	private void ExitWeaponNotice(float t)
	{
		v3=(D_DrakkarGUI.Table["GUI_Weapon"] as DrakkarGUI).CustomTransforms[0].localPosition;
		v3.x = Mathf.Lerp(0.1f,-2.5f,t);
		(D_DrakkarGUI.Table["GUI_Weapon"] as DrakkarGUI).CustomTransforms[0].localPosition=v3;
	}
	
	private void DetachWeaponNotice(float t)
	{
		// weaponNoticeModel must have been assigned, or this throws.
		weaponNoticeModel.transform.parent=null;
		weaponNoticeModel.SetActiveRecursively(false);
	}
	
	public bool CanSpawnWeapon()
	{
		
		int min=0, max=0;
		switch(GetLevel().weaponSpawnRate)
		{
			case WeaponSpawnRate.LOW: min=MinWaveWeaponSpawnLOW; max=MaxWaveWeaponSpawnLOW; break;
			case WeaponSpawnRate.MEDIUM:  min=MinWaveWeaponSpawnMEDIUM; max=MaxWaveWeaponSpawnMEDIUM; break;
			case WeaponSpawnRate.HIGH:  min=MinWaveWeaponSpawnHIGH; max=MaxWaveWeaponSpawnHIGH; break;
		}
		
		// The first call only schedules a spawn and returns false. Example: Wave 5 at MEDIUM gives
		// a newWeaponWave between 13 and 15.
		if(newWeaponWave==0)
		{
			newWeaponWave = Wave+Random.Range(min,max);
			lastWeaponWave = Wave;
			return false;
		}
		
		if(Wave>=newWeaponWave) 
		{
			newWeaponWave = Wave+Random.Range(min,max);
			lastWeaponWave = Wave;
			
			// Once the target wave is reached it is rescheduled. With the cut weapon active a
			// spawn happens only if a gun or beam is owned; any other active type always allows
			// one.
			switch(Equip.WeaponType)
			{
				case Touch_Type.SWIPE:
					i=(Equip.GunWeapons[Mathf.Clamp(Equip.WeaponSlots[2],0,100)].owned ? 1 : 0)+(Equip.BeamWeapons[Mathf.Clamp(Equip.WeaponSlots[3],0,100)].owned ? 1 : 0);
					if(i>0) return true;
					break;
				case Touch_Type.TAP:
				case Touch_Type.TAPHOLD:
				case Touch_Type.DOUBLE:
					return true;
			}
		}
		return false;
	}
	
	public string ChooseWeaponSpawn()
	{
		if(Equip.WeaponSlots[2]==-1 && Equip.WeaponSlots[3]==-1) return string.Empty;
		if(Equip.WeaponSlots[2]!=-1 && Equip.WeaponSlots[3]==-1) return Equip.GunWeaponNames[Equip.WeaponSlots[2]];
		if(Equip.WeaponSlots[2]==-1 && Equip.WeaponSlots[3]!=-1) return Equip.BeamWeaponNames[Equip.WeaponSlots[3]];
		if(Equip.WeaponSlots[2]!=-1 && Equip.WeaponSlots[3]!=-1) 
		{
			// The integer Random.Range(1,3) returns 1 or 2, so when both slots are filled gun and
			// beam are equally likely.
			switch(Random.Range(1,3))
			{
				case 1:
					return Equip.GunWeaponNames[Equip.WeaponSlots[2]];
				case 2:
					return Equip.BeamWeaponNames[Equip.WeaponSlots[3]];
			}
		}
		return string.Empty;
	}
	
	internal int GivenCoins;
	
	public void GetDamage(float damage)
	{
		// Life is clamped to 0 to 100 and mirrored as a 0 to 1 bar. Example: 30 damage at 20 life
		// gives -10, which is clamped to 0, so the game pauses and shows game over.
		Life-=(damage*DamageMultiplier);
		Life = Mathf.Clamp(Life,0f,100f);
		healthBar=Life/100f;
		if(Life==0f)
		{
			DrakkarTime.SetPause(true);
			ShowGameOver();
		}
	}
	
	internal bool Pause;
	internal bool GameplayStart;
	internal bool Record;
	public Vector3 GizPos;
	public Vector3 GizSize;
	
	
	public delegate void eventoGlobale();
	public static eventoGlobale stopCoroutines;
	internal float Tempo;
	internal int Wave;
	internal int maxLevels;
	internal bool JackRunning;
    internal int JackAppears;
    internal int NextJackScoreTarget;

    internal int currentSeconds;
    internal float targetBar, currentTargetBar;
    internal float healthBar, currentHealthBar;
    internal float balloonNoticeSize;
    internal float balloonNoticeAlpha;
    internal float comboNoticeTime;
    internal float noAmmoNoticeTime;
    internal float MultiplierValue, MultiplierSize;

    internal int currentMultiplier;
    internal int oldMultiplier=1;
	
	internal Sprite[] s_TrapSlots;
	internal Sprite[] s_WeaponSlots;
	internal Sprite DragTrapBar;
	internal Sprite s_JackScritta, s_JackLoot;
	internal Sprite s_LocalScore, s_LocalGold;
	internal Sprite s_Pause, s_Health, s_Time, s_Target, s_CoinIcon, s_HealthIcon, s_TimeIcon,s_BalloonsNotice;
	internal Sprite s_Multiplier, s_Ammo, s_WeaponGradient, s_Combo, s_NoAmmo, s_WeapSelect;
	internal Sprite[] s_Special_Kills, s_Hits;
	internal float CoinScale=1f;
	internal float HealthScale=1f;
	internal float TimeScale=1f;
	internal Sprite s_Report_Title, s_Report_Next, s_Report_Exit, s_Report_Retry, s_Report_Store;
	internal Sprite s_Report_Polaroid, s_Report_PostIt;
	internal Sprite s_Report_Multipliers, s_Report_SubTotals, s_Report_Total, s_Report_Coin, s_Report_TotalLine, s_Report_Resume;
	internal float Life = 100f;
    internal int Trophy;


    private Vector2 v2;
    private GameObject go;
	
	private void OnGUI()
	{
		// Draws the screen fade with the White texture on every GUI pass.
		DrakkarFade.OnGUI(White);
	}
	
	void OnDrawGizmos()
	{
		if(!ShowGizmos) return;
		
		Gizmos.color = Color.yellow;
		Gizmos.DrawLine(LowerLimit.position+(Vector3.left*4f),LowerLimit.position-(Vector3.left*4f));
		foreach (Transform item in SpawnPoints)
		{
			Gizmos.DrawRay(item.position,1f*item.up);
		}
		
		foreach (Transform item in SpawnRails)
		{
			Gizmos.DrawRay(item.position,1f*item.up);
		}
		
		// Each level's box is drawn GizSize.y lower than the previous one; z grows even for levels
		// without a gizmo, so every level keeps a fixed slot.
		Vector3 v,z=Vector3.zero;
		foreach (LevelDetails item in Levels)
		{
			if(item.CameraSettings.drawGizmo)
			{
				Gizmos.color=item.GizmoColor;
				// Vector3.left is negative x, so on PING_PONG levels the box grows by
				// BehaviourParameter in width and its centre shifts left by half that, covering
				// the whole sweep.
				v = (item.CameraSettings.CameraBehaviour==LevelCameraSettings.CameraModes.PING_PONG ? 1f : 0f)*(Vector3.left*item.CameraSettings.BehaviourParameter*0.5f);
				Gizmos.DrawWireCube(item.CameraSettings.Target.position+GizPos+v+z,GizSize-v-v);
				Gizmos.color=Color.green;
				if(item.Bonuses.Gizmo)
				{
					foreach (LevelBonus item2 in item.Bonuses.Instances)
					{
						Gizmos.DrawWireSphere(item2.transform.position,0.3f);
					}
				}
			}
			z+=Vector3.down*GizSize.y;
		}
		
		foreach (Transform item in BossPositions)
		{
			Gizmos.DrawSphere(item.position,0.03f);
		}
		Gizmos.DrawSphere(BossOut.position,0.03f);
		
	}
}
