/*
 * Serializable level configuration types: camera behaviour, bonus spawn settings, items to unlock,
 * per-level spawn counts and timing, per-level score and trophy, and the enemy and cut-piece
 * spawner groups. LevelDetails keeps public design values alongside internal runtime counters,
 * which its Init copies over for each play.
 */
using System;
using UnityEngine;
using Drakkar;

[Serializable]
public class LevelCameraSettings
{
	public enum CameraModes { STILL, FLOATING, PING_PONG };
	public Transform Target = null;
	public CameraModes CameraBehaviour = CameraModes.STILL;
	public float BehaviourParameter = 0f;
	public AnimationCurve MotionCurve;
	public float TransitionTime = 3f;
	
	public bool drawGizmo = true;
}

[Serializable]
public class LevelBonuses
{
    public bool Gizmo = false;
    /// <summary>
    /// Stored as a fraction between 0 and 1.
    /// </summary>
    public float Chance = 0.60f; /* 60% */
    public LevelBonus[] Instances = null;
}

[Serializable]
public class Unlockables
{
    public Touch_Type Type = Touch_Type.SWIPE;
    public int ItemToUnlock = 0;
    public int InitialAmmo = 0;
}

[Serializable]
public class LevelDetails
{	
	public bool BossLevel = false;
	
	public int[] NonShootersList;
	public int[] ShootersList;
	
	public int NonShooters = 0;
	public int Shooters = 0;
	public int BONUS_Time = 0;
	public int BONUS_Health = 0;
	public int BONUS_Coin = 0;
	public int MALUS_Health = 0;
	public int MALUS_Time = 0;
	
	internal int NShoot = 0;
	internal int Shoot = 0;
	internal int Bonus_Time = 0;
	internal int Bonus_Health = 0;
	internal int Bonus_Coin = 0;
	internal int MalusHealth = 0;
	internal int MalusTime = 0;
	
	public int maxSpawnPoints = 3;
	public int[] Quantita = { 1, 1, 2, 1, 2};
	
	internal int ShootersPerWave = 0;
    internal int BonusPerWave = 0;
    internal int MalusPerWave = 0;
	public int MaxShootersPerWave = 1;
    public int MaxBonusPerWave = 1;
    public int MaxMalusPerWave = 1;
	
    public int PunteggioTarget = 0;
    public int Jack_Robbery = 0;
    internal int JackRobbery = 0;
	
	public float FrequenzaSpawn = 0.60f;
	public float AttesaSpawn = 1.5f;
	public float Velocita = 0.8f;
	public float Tempo = 60;

    public WeaponSpawnRate weaponSpawnRate;
	public LevelCameraSettings CameraSettings;
    public LevelBonuses Bonuses;
    public Unlockables[] ItemsToUnlock;
	
	public Color GizmoColor = Color.red;
	
	/// <summary>
	/// Copies the design-time counts into the internal counters, so each run starts from the
	/// configured totals and leaves those totals unchanged.
	/// </summary>
	public void Init()
	{
		NShoot = NonShooters;
		Shoot = Shooters;
		Bonus_Time = BONUS_Time;
		Bonus_Health = BONUS_Health;
		Bonus_Coin = BONUS_Coin;
		ShootersPerWave = MaxShootersPerWave;
        BonusPerWave = MaxBonusPerWave;
        MalusHealth = MALUS_Health;
        MalusTime = MALUS_Time;
        MalusPerWave = MaxMalusPerWave;
	}
	
	/// <summary>
	/// Total spawns left across every kind; 5 non-shooters, 2 shooters and 1 time bonus left give
	/// 8.
	/// </summary>
	public int Rimanenti()
    {
        return NShoot + Shoot
             + Bonus_Time + Bonus_Health + Bonus_Coin
             + MalusHealth + MalusTime;
    }
}

[Serializable]
public class LevelScore
{
    public int score;
	public TROPHY Trophy;

    public LevelScore() { score = 0; Trophy = TROPHY.NONE; }
	
	private static int i;
	
	/// <summary>
	/// Counts gold trophies in the 20 entries that start at World * 20. World 2 scans indices 40 to
	/// 59, so lev needs at least 60 entries for that world.
	/// </summary>
	public static int GoldMedals(LevelScore[] lev, int World)
	{
		int num = 0;
		int pos = World * 20;
		for(i = pos; i < pos + 20; i++)
			if(lev[i].Trophy == TROPHY.GOLD)
				num++;
		return num;
	}
}

[Serializable]
public class MunnyConfig
{
	public D_MainSpawner.MiniSpawner[] NonShooters = null;
    public D_MainSpawner.MiniSpawner[] Shooters = null;
	
	public D_MainSpawner.MiniSpawner[] MunnyCutPieces = null;
	
	/// <summary>
	/// Calls awake on every spawner in all three arrays and forces a garbage collection before each
	/// call. All three arrays default to null and must be assigned before this runs, because
	/// foreach over null throws.
	/// </summary>
	public void Init()
    {
        foreach (D_MainSpawner.MiniSpawner wz in NonShooters)
        {
            GC.Collect();
            wz.awake();
        }
        foreach (D_MainSpawner.MiniSpawner wz in Shooters)
        {
            GC.Collect();
            wz.awake();
        }
        foreach (D_MainSpawner.MiniSpawner wz in MunnyCutPieces)
        {
            GC.Collect();
            wz.awake();
        }
    }
}
