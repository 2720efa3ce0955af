/*
 * Flies an object toward a fixed point or a sprite with Tweener.LerpCall. Both FlyTo overloads
 * record the start position, and each step interpolates x along ParticleCurve and y linearly while
 * keeping z. Only the sprite overload deactivates the object on arrival.
 */
using Drakkar;
using UnityEngine;



public class UFO : MonoBehaviour {

	
	
	internal Transform _transform;
	private Vector3 source, Destination, v3;
	
	private Sprite destinationSprite;
	
	private GameObject _gameObject;
	
	//---------------------------------------------------------------	
	
	void Awake () {
		WaveSpawner_SC.stopCoroutines += stopCoroutines;
		_gameObject = gameObject;
		_transform = transform;
	}
	void OnDestroy () {
		WaveSpawner_SC.stopCoroutines -= stopCoroutines;
	}
	
	
	
	
	//---------------------------------------------------------------	
	
	
	public void FlyTo ( Vector3 dest, float time )	{
		
		source = _transform.position;
		Destination = dest;
		// Clearing the sprite makes LerpToDestination use the fixed point.
		destinationSprite = null;
		
		Tweener.LerpCall( this, LerpToDestination, null, time );
		
	}
	
	public void FlyTo ( Sprite dest, float time )	{
		
		source = _transform.position;
		destinationSprite = dest;
		
		Tweener.LerpCall( this, LerpToDestination, EndOfJourney, time );
		
	}
	
	
	
	//---------------------------------------------------------------	
	
	void LerpToDestination ( float t )	{
		
		// The sprite's world position is read again on every step, so the object follows a target
		// that moves.
		if ( destinationSprite != null ) Destination = destinationSprite.GetWorldPosition( Trail_Maker.instance.orthoCamera, 11 );
 		
		v3.x = Mathf.Lerp( source.x, Destination.x, WaveSpawner_SC.instance.ParticleCurve.Evaluate(t) );
		v3.y = Mathf.Lerp( source.y, Destination.y, t );
		v3.z = _transform.position.z;
		
		_transform.position = v3;
		
	}
	
	
	
	//---------------------------------------------------------------	
	
  	void stopCoroutines () { StopAllCoroutines(); }
 
   
	internal void EndOfJourney ( float t )	{	_gameObject.SetActiveRecursively(false); }
	
	
}
