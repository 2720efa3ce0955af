/*
 * Serializable arrays of sound effects, one set each for jump, fall, death and attack.
 */
using UnityEngine;

[System.Serializable]
public class CuttableSound
{
	public Drakkar.SoundFX[] Jump;
	public Drakkar.SoundFX[] Fall;
	public Drakkar.SoundFX[] Death;
	public Drakkar.SoundFX[] Attack;
}
