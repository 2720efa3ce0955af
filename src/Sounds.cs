/*
 * A serializable set of SoundFX slots, one per game event, so every sound can be assigned in the
 * Unity inspector wherever this class is serialized.
 */
using UnityEngine;
using Drakkar;

[System.Serializable]
public class Sounds
{
	public SoundFX Heal;
	public SoundFX AddTime;
	public SoundFX SubTime;
	public SoundFX Coins;
	public SoundFX MalusHealth;
	public SoundFX Esplosione;
	public SoundFX SavedBalloon;
	public SoundFX EnemyHit;
	public SoundFX Frag;
	public SoundFX Reload;
	public SoundFX Button;
	public SoundFX Back;
	public SoundFX Error;
	
	public SoundFX FreezeIn;
	public SoundFX FreezeOut;
	
	public SoundFX PoweratorIn;
	public SoundFX PoweratorOut;
	
	public SoundFX MissileLaunch;
	
	public SoundFX Nuke;
}
