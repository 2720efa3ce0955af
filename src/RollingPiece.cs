/*
 * On each enable, picks a random spin per axis and restarts its fall. Each unpaused frame it
 * rotates and moves by InitialVelocity plus accumulated gravity. It deactivates itself once no
 * camera renders it.
 */
using UnityEngine;
using Drakkar;

public class RollingPiece : MonoBehaviour
{
	internal Transform _transform;
	internal GameObject _gameObject;
	

	/// Initial velocity of spawned piece
	internal Vector3 InitialVelocity;
	
	/// Rotation speed in every axis (ramdomized between -Rotation.xyz and +Rotation.xyz)
	public Vector3 Rotation;
	
	// Internals
	Vector3 rotationSpeed;
	Vector3 velocity;
	float gravityTime;
	
	void Awake()
	{
		_transform = transform;
		_gameObject = gameObject;
	}
	
	void OnEnable()
	{
		Reset();
	}
	
	void OnBecameInvisible()
	{
		_gameObject.active = false;
	}
	
	void Reset()
	{
		rotationSpeed = new Vector3(
			Random.Range(-Rotation.x, Rotation.x),
			Random.Range(-Rotation.y, Rotation.y),
			Random.Range(-Rotation.z, Rotation.z)
		);

		gravityTime = 0;
	}
	
	void Update()
	{
		if(DrakkarTime.Pause) return;
		
		_transform.Rotate(rotationSpeed * Time.deltaTime);
		velocity = InitialVelocity +  Cuttable.MainGravity * Vector3.down * gravityTime;
		// Velocity is scaled by 12 in world space. gravityTime grows after the move, so the first
		// frame uses InitialVelocity alone.
		_transform.Translate(velocity*12f * Time.deltaTime, Space.World);
		gravityTime += Time.deltaTime;
	}
	
}
