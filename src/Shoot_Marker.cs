/*
 * Follows a Cuttable in LateUpdate at z 0.5, advances its Anim and deactivates itself once the
 * target is inactive. Blinking pulses scale by ±30%. StopBlink and OnEnable restore unit scale.
 */
using UnityEngine;

public class Shoot_Marker : MonoBehaviour {
	internal Cuttable Munny;
	GameObject _gameObject;	
	Transform _transform;	
	Vector3 pos;
	bool blinking;
	
	void Awake () {
		_transform = transform;
		_gameObject = gameObject;
	}
	void OnEnable () {
		blinking = false;
		_transform.localScale = Vector3.one;
	}
	// Update is called once per frame
	void LateUpdate () {
		
		if(Munny) {
			if(!Munny._gameObject.active) {
				_gameObject.SetActiveRecursively(false);
			}
			if(Munny.Anim!=null) {
				Munny.Anim.Update();
			}
			
			pos = Munny._transform.position;
			pos.z = 0.5f;
			_transform.position = pos;
			
			if(blinking) {
				// realtimeSinceStartup keeps the blink running even while timeScale is zero.
				_transform.localScale = (Vector3.one + (Vector3.one * .3f * Mathf.Sin(Time.realtimeSinceStartup*20f)));
			}
		}
	}
	
	public void StartBlink() {
		blinking = true;
	}
	public void StopBlink() {
		_transform.localScale = Vector3.one;
		blinking = false;
	}
}
