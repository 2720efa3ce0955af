/*
 * Holds settings and runtime counters for a temporary effect; enabling calls Reset, disabling
 * unparents its transform.
 */
using UnityEngine;
using Drakkar;

public class TempEffect_SC : State_Controller
{
	public float Life = 1f;
	public bool UseParticle, UseChildParticles, UseParticleLife;
	public bool PlaySound;

	private void OnEnable()
	{
		Reset();
	}
	
	private void OnDisable()
	{
		_transform.parent = null;
	}
	
	//internals
	internal float internallife;
	public float EmitLife;
	internal int children;
	internal AudioSource Audio;
}
