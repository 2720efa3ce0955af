/*
 * Holds the game's equipment, player progress and settings as static state, and saves and loads
 * that state to encrypted sandbox files. It also checks achievement thresholds and credits in-app
 * coin purchases. Init must run first: it sets the file paths, reads the weapon and consumable
 * configs, builds the runtime arrays and subscribes the StoreKit handlers. It then loads the three
 * saves, or rebuilds defaults with First_Time_Init and writes every save when none exists or any
 * load fails. Save_* copy the statics into save objects and Load_* copy them back, while the
 * Achi_Check* methods read WaveSpawner_SC statistics and call Achi_Show.Set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Drakkar;

public class Equip
{
	public const int WorldsNum = 3;
	public const int CutWeaponsNum = 6;
	public const int GunWeaponsNum = 6;
	public const int BeamWeaponsNum = 4;
	public const int ToolsNum = 9;
	public const int CoinsNum = 4;
	public const int GunConsumablesNum = 10;
	public const int BeamConsumablesNum = 8;
	public const int ToolConsumablesNum = 16;
	
    /// <summary>
    /// TRAPS values line up by index with TrapNames; NONE is 0 and maps to the empty name, which
    /// matches TrapSlots starting at 0.
    /// </summary>
    public enum TRAPS { NONE = 0, TAGLIOLA, SEGA_CIRCOLARE, MINA, LASER, FREEZE, AIR_STRIKE, SUPER_DAMAGE, BOMBA_VAMPIRA, NUKE };
	
	/// <summary>
	/// Stored in the "ver" PlayerPref after a fresh save; Init treats any nonzero stored value as
	/// an existing savegame.
	/// </summary>
	public const float Version = 1f;
	
	public const string EquipKey = "EQUIP_KEY_PLACEHOLDER";
	public const string AchiKey = "ACHIEVEMENTS_KEY_PLACEHOLDER";
	public const string PlayerKey = "PLAYER_KEY_PLACEHOLDER";
	
    /// <summary>
    /// Set at the end of Init and checked at its start, so later Init calls return at once without
    /// reloading or subscribing the StoreKit handlers a second time.
    /// </summary>
    public static bool online = false;
	
	public static string[] TrapNames = { string.Empty, "Trap_LegHold", "Trap_CircularSaw", "Trap_Mine", "Trap_Laser", "Trap_Freeze", "Trap_AirStrike", "Trap_SuperDamage", "Trap_VampireBomb", "Trap_Nuke" };
    public static string[] GunWeaponNames = { "Weapon_Cerbottana", "Weapon_Fionda", "Weapon_Pistola", "Weapon_Shotgun", "Weapon_Uzi", "Weapon_Bazooka" };
    public static string[] BeamWeaponNames = { "Weapon_Shock", "Weapon_Plasma", "Weapon_Laser", "Weapon_Dark" };
	/// <summary>
	/// Coin amounts credited per purchase, indexed by the product index from StoreKitBindings; with
	/// four entries only indices 0 to 3 are valid.
	/// </summary>
	public static int[] InAppCoins = { 2000, 5000, 20000, 50000 };
	
	public static string AchievementSave;
	public static string TutorialSave;
	public static string EquipSave;
	public static string PlayerSave;
	public static string PlayerFile;
	public static string EquipFile;
	public static string AchievementsFile;
	public static string TutorialFile;
	
	public static WeaponConfig[] CutWeaponsConfig;
	public static WeaponConfig[] GunWeaponsConfig;
	public static WeaponConfig[] BeamWeaponsConfig;
	public static WeaponConfig[] CoinsConfig;
	public static WeaponConfig[] GunConsumablesConfig;
	public static WeaponConfig[] BeamConsumablesConfig;
	public static WeaponConfig[] ToolConsumablesConfig;
	
	public static Weapon[] GunConsumables;
	public static Weapon[] BeamConsumables;
	public static Weapon[] ToolConsumables;
	public static Weapon[] Coins;
	
	//------CONDIVISI-----------
	public static int Gold;
	public static int MaxLevel;
	public static LevelScore[] Levels;
	public static Touch_Type WeaponType;
	
	/// <summary>
	/// First_Time_Init starts slots 2 and 3 at -1; Load_Player replaces this array with the
	/// deserialized one, so its length then comes from the save.
	/// </summary>
	public static int[] WeaponSlots = new int[4];
	public static int[] TrapSlots = new int[3];
	
	public static bool MusicLoud = true;
	public static bool AutoWeaponsChoice = true;
	public static bool AutoWeapons = false;
	public static bool FacebookConnect = false;
	//--------------------------
	
	public static bool show_achievements = true;
	
	//------PER LIVELLO-----------
	public static Weapon[] CutWeapons; //SWIPE
	public static Weapon[] GunWeapons; //TAPHOLD
	public static Weapon[] BeamWeapons; //DOUBLE
    public static Weapon[] Tools; //TOOL
	//-----------------------------
	
	//------IN GAME-----
	public static Player_Save Player_SaveGame = new Player_Save();
	public static Equip_Save Equip_SaveGame = new Equip_Save();
	/// <summary>
	/// Achievement bits, written as encrypted text by Save_Achievements and restored by
	/// Load_Achievements.
	/// </summary>
	public static BitArray Achievements = new BitArray(256);
	//------------------
	
	public static void Init()
	{
		if(online)
			return; //Ho già inizializzato
			
		// These paths must be set before any Load_* or Save_* call, because those methods read and
		// write these files.
		PlayerFile = TextFiles.GetSandbox("pl.txt");
		EquipFile = TextFiles.GetSandbox("eq.txt");
		AchievementsFile = TextFiles.GetSandbox("ac.txt");
		TutorialFile = TextFiles.GetSandbox("tu.txt");
		
		CutWeaponsConfig = ReadWeaponConfig(ConfigReader.instance.CutConfig.text);
		GunWeaponsConfig = ReadWeaponConfig(ConfigReader.instance.GunConfig.text);
		BeamWeaponsConfig = ReadWeaponConfig(ConfigReader.instance.BeamConfig.text);
		CoinsConfig = ReadWeaponConfig(ConfigReader.instance.CoinConfig.text);
		
		// Each consumable array is built before its config is read because ReadConsumableConfig
		// writes ammo and weaponRef into it row by row, so a config may have no more rows than
		// GunConsumablesNum, BeamConsumablesNum or ToolConsumablesNum.
		GunConsumables = CreateWeaponArray(GunConsumablesNum, Touch_Type.TAPHOLD);
		GunConsumablesConfig = ReadConsumableConfig(ConfigReader.instance.GunConsumablesConfig.text, GunConsumables);
		
		BeamConsumables = CreateWeaponArray(BeamConsumablesNum, Touch_Type.DOUBLE);
		BeamConsumablesConfig = ReadConsumableConfig(ConfigReader.instance.BeamConsumablesConfig.text, BeamConsumables);
	
		ToolConsumables = CreateWeaponArray(ToolConsumablesNum, Touch_Type.TOOL);
		ToolConsumablesConfig = ReadConsumableConfig(ConfigReader.instance.ToolConsumablesConfig.text, ToolConsumables);
	
		// Nine coin entries, all starting locked.
		Coins = CreateWeaponArray(9, Touch_Type.COIN);
		foreach(Weapon wz in Coins)
			wz.unlocked = false;
	
		// Created before any load or First_Time_Init, since those fill it with FromString or clear
		// it with Reset.
		Tutorial.Tutorials = new BitArray(224);
		
		#region StoreKit
		StoreKitManager.purchaseSuccessfulEvent += StoreKit_PurchaseSuccessful;
		StoreKitManager.purchaseFailedEvent += StoreKit_PurchaseFailed;
		StoreKitManager.purchaseCancelledEvent += StoreKit_PurchaseCancelled;
		#endregion
		
		// A nonzero "ver" means a save was written earlier. The loads short-circuit in the order
		// Equip, Achievements, Player, so the first failure skips the rest.
		if(PlayerPrefs.GetFloat("ver", 0) != 0)
		{
			Debug.Log("Savegame presente");
			if(!Load_Equip() || !Load_Achievements() || !Load_Player())
			{
				Debug.Log("SAVE CORROTTO O MANCANTE!");
				
				// Clears every PlayerPref, including "ver" and the Mop_Install key used by
				// PrisaTra, before defaults are rebuilt and all saves are rewritten.
				PlayerPrefs.DeleteAll();
				
				First_Time_Init();
            	Save_Equip();
                Save_Achievements();
                Save_Player();
				PlayerPrefs.SetFloat("ver", Version);
				PlayerPrefs.Save();
			}
		}
		else
		{
			Debug.Log("Nuovo savegame");
			First_Time_Init();
            Save_Equip();
            Save_Achievements();
            Save_Player();
			PlayerPrefs.SetFloat("ver", Version);
			PlayerPrefs.Save();
		}
		
		
		System.GC.Collect();
		online = true;
	}
	
	/// <summary>
	/// Resets all progress to a new-game state: fresh save objects, 12 cut, 10 gun, 8 beam and 25
	/// tool weapons, default slots, cleared achievement and tutorial bits, 100 empty level scores
	/// and new GameStats. Only the first cut weapon starts owned and unlocked. Tutorial.Tutorials
	/// must already exist, so Init creates it first.
	/// </summary>
	public static void First_Time_Init()
	{
		Debug.Log("First Time Init");
		Player_SaveGame = new Player_Save();
		Equip_SaveGame = new Equip_Save();
		
		CutWeapons = CreateWeaponArray(12, Touch_Type.SWIPE);
		GunWeapons = CreateWeaponArray(10, Touch_Type.TAPHOLD);
		BeamWeapons = CreateWeaponArray(8, Touch_Type.DOUBLE); 
		Tools = CreateWeaponArray(25, Touch_Type.TOOL);

        WeaponSlots[0] = 0; WeaponSlots[2] = WeaponSlots[3] = -1;
        WeaponType = Touch_Type.SWIPE;
		
		TrapSlots[0] = TrapSlots[1] = TrapSlots[2] = 0;
		
		Achievements.Reset();
		Tutorial.Tutorials.Reset();
		
		MaxLevel = 0;
		Gold = 0;
		AutoWeaponsChoice = true;
        AutoWeapons = false;
		
		// GoldMedals reads these entries in blocks of 20 per world.
		Levels = new LevelScore[100];
		for(int lv = 0; lv < Levels.Length; lv++)
			Levels[lv] = new LevelScore();
		
		CutWeapons[0].owned = true;
		CutWeapons[0].unlocked = true;
		
		WaveSpawner_SC.GameStats = new Statistics();
        WaveSpawner_SC.GameStats.Init();
		
		WaveSpawner_SC.Punteggio = 0;
		WaveSpawner_SC.PunteggioMax = 0;
	}

	/// <summary>
	/// Each Weapon gets its array index as weaponRef and the given touch type.
	/// </summary>
	private static Weapon[] CreateWeaponArray(int num, Touch_Type type)
	{
		Weapon[] warr = new Weapon[num];
		for (int w = 0; w < num; w++)
		{
			warr[w] = new Weapon();
			warr[w].weaponRef = w;
			warr[w].type = type;
		}
		return warr;
	}
	
	/// <summary>
	/// Builds one WeaponConfig per table row from the &lt;ref&gt;, &lt;danno&gt;, &lt;prezzo&gt;
	/// and &lt;caricatore&gt; columns; a row missing a key makes the Dictionary indexer throw.
	/// Prices are scaled by Store_SC.PriceMultiplier and then truncated by the int cast: a
	/// multiplier of 1.5 on a price of 333 gives 499.5, which is stored as 499.
	/// </summary>
	private static WeaponConfig[] ReadWeaponConfig(string config)
    {
		Dictionary<string, string>[] conft = D_TextFiles.BuildStringTable(config);
		
		WeaponConfig[] warr = new WeaponConfig[conft.Length];
		
        for (int w = 0; w < conft.Length; w++)
        {
			warr[w] = new WeaponConfig();
			warr[w].weaponRef = D_TextFiles.Int(conft[w]["<ref>"]);
            warr[w].damage = D_TextFiles.Int(conft[w]["<danno>"]);
			warr[w].price = (int)(Store_SC.PriceMultiplier * D_TextFiles.Int(conft[w]["<prezzo>"]));
			warr[w].reload = D_TextFiles.Int(conft[w]["<caricatore>"]);
        }
		return warr;
	}
	
	/// <summary>
	/// Parses the same way as ReadWeaponConfig, and also copies each row's reload into the Weapon
	/// at the same position as its ammo, and the row's ref into that Weapon's weaponRef. Rows match
	/// weapons by position, not by ref.
	/// </summary>
	private static WeaponConfig[] ReadConsumableConfig(string config, Weapon[] warr)
	{
		Dictionary<string, string>[] conft = D_TextFiles.BuildStringTable(config);
		
		WeaponConfig[] wconf = new WeaponConfig[conft.Length];
		
        for (int w = 0; w < conft.Length; w++)
        {
			wconf[w] = new WeaponConfig();
			wconf[w].weaponRef = D_TextFiles.Int(conft[w]["<ref>"]);
            wconf[w].damage = D_TextFiles.Int(conft[w]["<danno>"]);
			wconf[w].price = (int)(Store_SC.PriceMultiplier * D_TextFiles.Int(conft[w]["<prezzo>"]));
			wconf[w].reload = D_TextFiles.Int(conft[w]["<caricatore>"]);
			
			warr[w].ammo = wconf[w].reload;
			warr[w].weaponRef = wconf[w].weaponRef;
        }
		return wconf;
	}
	
	/// <summary>
	/// The checks are separate ifs, so a max multiplier of 16 sets all three achievements, 11 sets
	/// the lower two, and 5 or less sets none.
	/// </summary>
	public static void CheckMultiplier()
	{
		if(WaveSpawner_SC.LocalStats.MaxMultiplier > 15)
			Achi_Show.Set(ACHIEVEMENTS.multiplier3);
		if(WaveSpawner_SC.LocalStats.MaxMultiplier > 10)
			Achi_Show.Set(ACHIEVEMENTS.multiplier2);
		if(WaveSpawner_SC.LocalStats.MaxMultiplier > 5)
			Achi_Show.Set(ACHIEVEMENTS.multiplier1);
	}
	
	/// <summary>
	/// Each world's bonus count unlocks that world's own achievement. The collector tiers use
	/// else-if, so a call sets only the highest tier reached: 600 bonuses sets lb_collector4 alone.
	/// </summary>
	public static void CheckLevelBonuses()
	{
		if(WaveSpawner_SC.GameStats.LevelBonuses[0] > 0)
            Achi_Show.Set(ACHIEVEMENTS.lb_batman);
		if(WaveSpawner_SC.GameStats.LevelBonuses[1] > 0)
            Achi_Show.Set(ACHIEVEMENTS.lb_dragon);
		if(WaveSpawner_SC.GameStats.LevelBonuses[2] > 0)
            Achi_Show.Set(ACHIEVEMENTS.lb_fairy);
		if(WaveSpawner_SC.GameStats.LevelBonusesNum > 1000)
			Achi_Show.Set(ACHIEVEMENTS.lb_collector5);
		else if(WaveSpawner_SC.GameStats.LevelBonusesNum > 500)
			Achi_Show.Set(ACHIEVEMENTS.lb_collector4);
		else if(WaveSpawner_SC.GameStats.LevelBonusesNum > 100)
			Achi_Show.Set(ACHIEVEMENTS.lb_collector3);
		else if(WaveSpawner_SC.GameStats.LevelBonusesNum > 50)
			Achi_Show.Set(ACHIEVEMENTS.lb_collector2);
		else if(WaveSpawner_SC.GameStats.LevelBonusesNum > 10)
			Achi_Show.Set(ACHIEVEMENTS.lb_collector1);
	}
	
	public static void Achi_CheckSilverMedal()
	{
		Achi_Show.Set(ACHIEVEMENTS.silvermedal);
	}
	
	public static void Achi_CheckBronzeMedal()
	{
		Achi_Show.Set(ACHIEVEMENTS.bronzemedal);
	}
	
	/// <summary>
	/// Fires only when all 20 levels of the current world hold a gold trophy; a world outside 0 to
	/// 2 matches no case.
	/// </summary>
	public static void CheckWorldGoldMedal()
	{
		if(LevelScore.GoldMedals(Levels, WaveSpawner_SC.World) == 20)
		switch(WaveSpawner_SC.World)
		{
			case 0: Achi_Show.Set(ACHIEVEMENTS.world1_gold);
				break;
			case 1:	Achi_Show.Set(ACHIEVEMENTS.world2_gold);
				break;
			case 2:	Achi_Show.Set(ACHIEVEMENTS.world3_gold);
				break;
		}
	}
	
	/// <summary>
	/// played1 needs exactly one game, while the higher tiers use &gt;=, so 120 games sets played2
	/// through played5 in one call.
	/// </summary>
	public static void CheckNumOfPlay()
	{
		if(WaveSpawner_SC.GameStats.Partite == 1)
            Achi_Show.Set(ACHIEVEMENTS.played1);
		if(WaveSpawner_SC.GameStats.Partite >= 10)
            Achi_Show.Set(ACHIEVEMENTS.played2);
		if(WaveSpawner_SC.GameStats.Partite >= 30)
			Achi_Show.Set(ACHIEVEMENTS.played3);
		if(WaveSpawner_SC.GameStats.Partite >= 60)
			Achi_Show.Set(ACHIEVEMENTS.played4);
		if(WaveSpawner_SC.GameStats.Partite >= 100)
			Achi_Show.Set(ACHIEVEMENTS.played5);
		if(WaveSpawner_SC.GameStats.Partite >= 200)
			Achi_Show.Set(ACHIEVEMENTS.played6);
		if(WaveSpawner_SC.GameStats.Partite >= 500)
			Achi_Show.Set(ACHIEVEMENTS.played7);
	}
	
	public static void Achi_CheckMarket()
	{
		Achi_Show.Set(ACHIEVEMENTS.market);
		if(CutWeapons[4].owned)
             Achi_Show.Set(ACHIEVEMENTS.axe);
		if(CutWeapons[5].owned)
             Achi_Show.Set(ACHIEVEMENTS.laser_sword);
		if(GunWeapons[4].owned)
             Achi_Show.Set(ACHIEVEMENTS.uzi);
		if(GunWeapons[5].owned)
             Achi_Show.Set(ACHIEVEMENTS.bazooka);
		if(BeamWeapons[3].owned)
             Achi_Show.Set(ACHIEVEMENTS.dark_energy);
	}
	
	/// <summary>
	/// Freed balloons match by exact equality on the combined LocalStats and GameStats total, so a
	/// total of 11 or 301 unlocks nothing; blown balloons use a threshold of at least 100.
	/// </summary>
	public static void Achi_CheckBalloons()
	{
		int bal = WaveSpawner_SC.LocalStats.BlownBalloons + WaveSpawner_SC.GameStats.BlownBalloons;
		switch(WaveSpawner_SC.LocalStats.FreedBalloons + WaveSpawner_SC.GameStats.FreedBalloons)
		{
			case 10: Achi_Show.Set(ACHIEVEMENTS.balloons1);
				break;
			case 300: Achi_Show.Set(ACHIEVEMENTS.balloons2);
				break;
			case 2000: Achi_Show.Set(ACHIEVEMENTS.balloons3);
				break;
		}
		
		if(bal >= 100)
		   Achi_Show.Set(ACHIEVEMENTS.blownballons);
	}

	/// <summary>
	/// Adds LocalStats and GameStats kills; the else-if chain sets only the top tier reached, so
	/// 250 kills sets kill2.
	/// </summary>
	public static void Achi_CheckKills()
	{
		int kill = WaveSpawner_SC.LocalStats.Kills + WaveSpawner_SC.GameStats.Kills;
		if(kill >= 5000)
		   Achi_Show.Set(ACHIEVEMENTS.kill4);
		else if(kill >= 1000)
		   Achi_Show.Set(ACHIEVEMENTS.kill3);
		else if(kill >= 200)
		   Achi_Show.Set(ACHIEVEMENTS.kill2);
		else if(kill >= 1)
		   Achi_Show.Set(ACHIEVEMENTS.kill1);
	}
	
	/// <summary>
	/// Follows the same top-tier-only pattern: 600 headshots sets headshot2 alone.
	/// </summary>
	public static void Achi_CheckHeadshots()
	{
		int hs = WaveSpawner_SC.LocalStats.Headshots + WaveSpawner_SC.GameStats.Headshots;
		if(hs >= 2000)
		   Achi_Show.Set(ACHIEVEMENTS.headshot3);
		else if(hs >= 500)
		   Achi_Show.Set(ACHIEVEMENTS.headshot2);
		else if(hs >= 10)
		   Achi_Show.Set(ACHIEVEMENTS.headshot1);
	}
	
	public static void Achi_CheckFrags()
	{
		int frags = WaveSpawner_SC.LocalStats.Frags + WaveSpawner_SC.GameStats.Frags;
		if(frags >= 5000)
		   Achi_Show.Set(ACHIEVEMENTS.frag3);
		else if(frags >= 1000)
		   Achi_Show.Set(ACHIEVEMENTS.frag2);
		else if(frags >= 10)
		   Achi_Show.Set(ACHIEVEMENTS.frag1);
	}
	
	public static void Achi_CheckTrapKills()
	{
		int tr = WaveSpawner_SC.LocalStats.TrapKills + WaveSpawner_SC.GameStats.TrapKills;
		if(tr >= 5000)
		   Achi_Show.Set(ACHIEVEMENTS.trapkill3);
		else if(tr >= 1000)
		   Achi_Show.Set(ACHIEVEMENTS.trapkill2);
		else if(tr >= 10)
		   Achi_Show.Set(ACHIEVEMENTS.trapkill1);
	}
	
	/// <summary>
	/// 19, 39 and 59 are the last indices of the 20-level blocks for worlds 0, 1 and 2 in Levels.
	/// </summary>
	public static void Achi_CheckLevels()
	{
		int lv = WaveSpawner_SC.Livello;
		if(lv == 19)
		   Achi_Show.Set(ACHIEVEMENTS.transilvania);
		if(lv == 39)
		   Achi_Show.Set(ACHIEVEMENTS.far_east);
		if(lv == 59)
		   Achi_Show.Set(ACHIEVEMENTS.fantasy);
	}
	
	/// <summary>
	/// Counts banked Gold plus the current WaveSpawner_SC.LocalGold against 50000.
	/// </summary>
	public static void Achi_CheckMoney()
	{
		if(Gold + WaveSpawner_SC.LocalGold >= 50000)
		   Achi_Show.Set(ACHIEVEMENTS.gold);
	}
	
	public static void Achi_CheckBosses()
	{
		int b = WaveSpawner_SC.LocalStats.Bosses + WaveSpawner_SC.GameStats.Bosses;
		if(b >= 10)
		   Achi_Show.Set(ACHIEVEMENTS.bosses10);
	}
	
	public static void Achi_CheckNukes()
	{
		int n = WaveSpawner_SC.LocalStats.Nukes + WaveSpawner_SC.GameStats.Nukes;
		if(n >= 10)
		   Achi_Show.Set(ACHIEVEMENTS.nuke10);
	}
	
	/// <summary>
	/// Copies the shared statics into Player_SaveGame, serializes it encrypted with PlayerKey and
	/// overwrites PlayerFile. Levels, the slot arrays and GameStats are assigned by reference, so
	/// the save object shares those arrays and that object.
	/// </summary>
	public static void Save_Player()
	{
		Debug.Log("Save Player");
		Player_SaveGame.Punteggio = WaveSpawner_SC.Punteggio;
		Player_SaveGame.PunteggioMax = WaveSpawner_SC.PunteggioMax;
		Player_SaveGame.Gold = Gold;
		Player_SaveGame.MaxLevel = MaxLevel;
		Player_SaveGame.Levels = Levels;
		Player_SaveGame.WeaponType = WeaponType;
		Player_SaveGame.WeaponSlots = WeaponSlots;
		Player_SaveGame.TrapSlots = TrapSlots;
		Player_SaveGame.MusicLoud = MusicLoud;
		Player_SaveGame.AutoWeaponsChoice = AutoWeaponsChoice;
		Player_SaveGame.AutoWeapons = AutoWeapons;
		Player_SaveGame.GameStats = WaveSpawner_SC.GameStats;
		
		PlayerSave = DrakkarXml.CryptedSerialize(Player_SaveGame, PlayerKey);
		D_TextFiles.CreateTextFile(PlayerFile, PlayerSave);
	}
	
	/// <summary>
	/// Returns false when the file is missing, reads as null, or fails to deserialize. On success
	/// it copies every field back into the statics, replacing the arrays and GameStats with the
	/// deserialized ones.
	/// </summary>
	public static bool Load_Player()
	{
		if(!D_TextFiles.FileExists(PlayerFile))
			return false;
		
		PlayerSave = D_TextFiles.ReadTextFile(PlayerFile);
		if(PlayerSave != null)
		{
			Debug.Log("Load Player");
			Player_SaveGame = DrakkarXml.CryptedDeserialize<Player_Save>(PlayerSave, PlayerKey);
			if(Player_SaveGame == null)
				return false;
				
			WaveSpawner_SC.Punteggio = Player_SaveGame.Punteggio;
			WaveSpawner_SC.PunteggioMax = Player_SaveGame.PunteggioMax;
			Gold = Player_SaveGame.Gold;
			MaxLevel = Player_SaveGame.MaxLevel;
			Levels = Player_SaveGame.Levels;
			WeaponType = Player_SaveGame.WeaponType;
			WeaponSlots = Player_SaveGame.WeaponSlots;
			TrapSlots = Player_SaveGame.TrapSlots;
			MusicLoud = Player_SaveGame.MusicLoud;
			AutoWeaponsChoice = Player_SaveGame.AutoWeaponsChoice;
			AutoWeapons = Player_SaveGame.AutoWeapons;
			WaveSpawner_SC.GameStats = Player_SaveGame.GameStats;
		}
		else
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Turns both bit sets into strings, encrypts each with the same AchiKey and writes them to
	/// separate files.
	/// </summary>
	public static void Save_Achievements()
	{
		Debug.Log("Save Achievements");
		AchievementSave = DrakkarCrypto.EncryptStringAES(Achievements.ToString(), AchiKey);
		D_TextFiles.CreateTextFile(AchievementsFile, AchievementSave);
		TutorialSave = DrakkarCrypto.EncryptStringAES(Tutorial.Tutorials.ToString(), AchiKey);
		D_TextFiles.CreateTextFile(TutorialFile, TutorialSave);
	}
	
	/// <summary>
	/// Fails when the achievements file is absent or when either file reads as null. Achievements
	/// are restored before the tutorial file is read, so a tutorial failure leaves them already
	/// updated.
	/// </summary>
	public static bool Load_Achievements()
	{
		Debug.Log("Load Achievements");
		if(!D_TextFiles.FileExists(AchievementsFile))
			return false;
		
		AchievementSave = D_TextFiles.ReadTextFile(AchievementsFile);
		if(AchievementSave != null)
		{
			AchievementSave = DrakkarCrypto.DecryptStringAES(AchievementSave, AchiKey);
			Achievements.FromString(AchievementSave);
		}
		else
		{
			return false;
		}
		
		TutorialSave = D_TextFiles.ReadTextFile(TutorialFile);
		if(TutorialSave != null)
		{
			TutorialSave = DrakkarCrypto.DecryptStringAES(TutorialSave, AchiKey);
			Tutorial.Tutorials.FromString(TutorialSave);
		}
		else
		{
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// Unlike Load_Player, this also treats an empty file as a failure. The weapon arrays are
	/// replaced only after deserialization succeeds.
	/// </summary>
	public static bool Load_Equip()
	{
		Debug.Log("Load Equip");
		if(!D_TextFiles.FileExists(EquipFile))
			return false;
		
		EquipSave = D_TextFiles.ReadTextFile(EquipFile);
		if(EquipSave != null && EquipSave != string.Empty)
		{
			Equip_SaveGame = DrakkarXml.CryptedDeserialize<Equip_Save>(EquipSave, EquipKey);
			if(Equip_SaveGame == null)
				return false;
		}
		else
		{
			return false;
		}
		
		CutWeapons = Equip_SaveGame.CutWeapons;
		GunWeapons = Equip_SaveGame.GunWeapons;
		BeamWeapons = Equip_SaveGame.BeamWeapons;
		Tools = Equip_SaveGame.Tools;
		return true;
	}
	
	/// <summary>
	/// Points the save object at the current weapon arrays, then serializes it with EquipKey and
	/// overwrites EquipFile.
	/// </summary>
	public static void Save_Equip()
	{
		Debug.Log("Save Equip");
		Equip_SaveGame.CutWeapons = CutWeapons;
		Equip_SaveGame.GunWeapons = GunWeapons;
		Equip_SaveGame.BeamWeapons = BeamWeapons;
		Equip_SaveGame.Tools = Tools;
		EquipSave = DrakkarXml.CryptedSerialize(Equip_SaveGame, EquipKey);
		D_TextFiles.CreateTextFile(EquipFile, EquipSave);
	}
	
	/*BILLING*/
	public static void StoreKit_PurchaseSuccessful(StoreKitTransaction transaction)
	{
		int n = StoreKitBindings.getProductIndex(transaction.productIdentifier);
		Gold += InAppCoins[n];
		Save_Equip();
		Save_Player();
		PlatformUtilities.ShowAlert(DrakkarText.Tables["Store"][0]["<alertTitle>"], DrakkarText.Tables["Store"][0]["<purchaseSuccessful>"], "OK");
	}

	public static void StoreKit_PurchaseFailed(string error)
	{
		// The error text is ignored; only the localized failure message is shown.
		PlatformUtilities.ShowAlert(DrakkarText.Tables["Store"][0]["<alertTitle>"], DrakkarText.Tables["Store"][0]["<purchaseFailed>"]);
	}
	
	public static void StoreKit_PurchaseCancelled(string error)
	{
		PlatformUtilities.ShowAlert(DrakkarText.Tables["Store"][0]["<alertTitle>"], DrakkarText.Tables["Store"][0]["<purchaseCancelled>"]);
	}
	/*BILLING*/
}
