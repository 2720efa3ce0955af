/*
 * Flashes the "Hit" skin for .07 on any trigger contact. If the collider has a TrailComp, its
 * damage goes to the boss as a cannon hit.
 */
using UnityEngine;

using Drakkar;

public class BossCannonMessenger : MonoBehaviour 
{	//Questo script deve essere collegato al root del boss;
	public Boss_SC Boss;
	
	private Skin_Manager _skin;
	
	private TrailComp comp;
	
	void Awake()
	{
		_skin = GetComponent<Skin_Manager>();
	}
	
	void OnTriggerEnter(Collider coll)
	{
		_skin.SetSkin("Hit");
		Tweener.DelayCall(this, ResetSkin, .07f);
		
		comp = coll.GetComponent<TrailComp>();
		
		
		if( comp)
		{
			Boss.GetCannonHit( comp.Damage );
		}
	}
	
	void ResetSkin(float t)
	{
		_skin.Reset();
	}
}
