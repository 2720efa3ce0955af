/*
 * Scales around the starting size. With Size 0.1 and Speed 50, each axis swings ±0.1 roughly every
 * 0.126 seconds.
 */
using UnityEngine;

public class Pulser : MonoBehaviour {
	
	public float Speed = 50.0f;
	public float Size = 0.1f;
	
	Transform _transform;
	Vector3 initialScale;

	void Start () {
		_transform = transform;
		
		initialScale = _transform.localScale;
	}

	void Update () {
		_transform.localScale = initialScale + Size * Vector3.one * Mathf.Sin (Time.time*Speed);
	}
}
