/*
 * A collectible bonus whose trigger follows a moving world point. Engage shows it, enables the
 * collider, plays its animation and schedules hiding when the clip ends. A hit from layer 10
 * counts the bonus, raises the multiplier, records per-world totals and tweens the moving point
 * back to its start over 0.2.
 */
using UnityEngine;
using Drakkar;

public class LevelBonus : MonoBehaviour
{
	public Collider _collider;
	public Renderer _renderer;
	public Animation _animation;
	public GameObject _gameObject;
	
	
	
	internal Transform mainTransform;
	
	public Skin_Manager SkinManager;
	
	public Transform MovingBonus;
	
	public SoundFX ActivationSound;
	
	Transform _transform;
	
	Vector3 start_pos;
	Vector3 current_pos;
	
	Vector3 v3;
	
	void Awake()
	{
		_transform = transform;
		
		// mainTransform is the renderer's transform, not this object's.
		mainTransform = _renderer.transform;
		
		start_pos = MovingBonus.position;
		
		
		SetActive(false);
		
		// Subscribed in Awake and removed in OnDestroy, so the static event keeps no destroyed
		// instance.
		WaveSpawner_SC.stopCoroutines += stopCoroutines;
	}
	
	void OnDestroy() {
		WaveSpawner_SC.stopCoroutines -= stopCoroutines;
	}
	
	void OnEnable()
	{
		MovingBonus.position = start_pos;
		SetActive(false);
		_renderer.enabled = false;
	}
	
	void Update()
	{
		if(_collider.enabled) {
			// Projects the world position into main-camera viewport coordinates, then back to
			// world space through the ortho camera. This runs only while the collider is enabled.
			v3 = Trail_Maker.instance.mainCamera.WorldToViewportPoint(MovingBonus.position);
			_transform.position = Trail_Maker.instance.orthoCamera.ViewportToWorldPoint(v3);
		}
	}
	
	void OnTriggerEnter(Collider coll)
	{
		if(coll.gameObject.layer != 10) return;
		
		++Trail_Maker.BonusTaken;
		Trail_Maker.TryCutCombo(this);
		
		ApplyBonus();
		
		_animation.Stop();
		// Disabling the collider first stops Update's tracking and blocks a second trigger while
		// the point returns.
		SetActive(false);
		WaveSpawner_SC.instance.Audio.AddSound( ActivationSound, 1 );
		
		current_pos = MovingBonus.position;
		
		Tweener.LerpCall(this,translate,null, .2f);
	}
	
	void stopCoroutines () {
		StopAllCoroutines();
	}
	
	void translate(float t)
	{
		MovingBonus.position = Vector3.Lerp(current_pos, start_pos, t);
	}
	
	public void SetActive(bool a) {
		_collider.enabled = a;
	}
	
	public void Engage() {
		
		_renderer.enabled = true;
		
		SetActive(true);
		SkinManager.Reset();
		_animation.Play();
		
		Tweener.DelayCall(WaveSpawner_SC.instance, DisableRenderer, _animation.clip.length );
		
		Tutorial.ShowTutorial(TUTORIALS.TUT_LEVELBONUS);
	}
	
	void DisableRenderer(float t) {
		_renderer.enabled = false;
		SetActive(false);
	}
	
	void ApplyBonus() {
		
		SkinManager.SetSkinExternal(0);
		
		D_MainSpawner.instance.Spawn("Bonus_Stelline", _transform);
		
		
		WaveSpawner_SC.instance.MultiplierValue ++;
		WaveSpawner_SC.GameStats.LevelBonusesNum ++;
		
		if(WaveSpawner_SC.GameStats.LevelBonuses==null) {
			// Created lazily with one slot per world and indexed by WaveSpawner_SC.World.
			WaveSpawner_SC.GameStats.LevelBonuses = new int[Equip.WorldsNum];
		}
		++ WaveSpawner_SC.GameStats.LevelBonuses[ WaveSpawner_SC.World ];
		
		Equip.CheckLevelBonuses();
	}
}
