/*
 * Weapon keeps per-weapon player state that Unity can serialize (owned, unlocked, ammo, touch
 * type), while WeaponConfig keeps price, damage, reload and a coin price as text; both carry a
 * weaponRef number.
 */
using UnityEngine;

//--------------------------------------------------------------------------------------
[System.Serializable]
public class Weapon
{
	public bool 		owned = false;	
	public bool			unlocked = false;
	public float		ammo = 0;
	
	public int			weaponRef = 0;
	public Touch_Type	type = Touch_Type.NONE;
}
//--------------------------------------------------------------------------------------
public class WeaponConfig
{
	public int	price = 0;
	public int	damage = 0;
	public int	reload = 0;
	public int	weaponRef = 0;
	public string	coinPrice;
	
}
