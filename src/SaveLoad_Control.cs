using UnityEngine;

//--------------------------------------------------------------------------------------
public class Player_Save
{
	public int 					Punteggio; 		// Current Level Score
	public int 					PunteggioMax;	// Max score for the current world (no more used at this point)
	public int 					Gold;			// Player coins
	
	public int 					MaxLevel;		// Max reached level
	public LevelScore[]			Levels;
	
	public Touch_Type			WeaponType;
	public int[]				WeaponSlots;	//equipped weapons IDs
	public int[]				TrapSlots;		//equipped trap IDs
	
	public bool					MusicLoud;			// Music Option
	
	public bool					AutoWeaponsChoice;	// If True will ask the player to select equip weapons before entering the level
	public bool					AutoWeapons;		// If True use Weapon1 and Weapon2 automatically (player choice)
	public bool					FacebookConnect;	// Facebook Connection Option
	
	public Statistics			GameStats;
	
}
/// <summary>
/// Ownership state of every weapon, grouped by category.
/// </summary>
public class Equip_Save
{
	public Weapon[]		CutWeapons;
	public Weapon[]		GunWeapons;
	public Weapon[]		BeamWeapons;
	public Weapon[]		Tools;
}
//--------------------------------------------------------------------------------------
