/*
 * Per-trail settings. When Model3D is set, Awake creates two inactive copies, Model and
 * NoticeModel; ItemCameraManager parents and shows Model.
 */
using UnityEngine;
using Drakkar;

public class TrailComp : MonoBehaviour{	
	
	[HideInInspector]
	public int TrailNumber;
	
	public DamageType damageType;
	
	[HideInInspector]
	public float Min_Ammo;
	
	public float RepeatTimer = 0.0f;
	
	public bool CanHeadShot;
	
	public bool CanFrag;
	
	public string Stamp;
	
	/// Apply damage every N points
	[HideInInspector]
	public int Damage = 10;
	
	public GameObject Model3D;
	
	/// The point that concludes a double touch trail
	public Transform Point2;
	
	/// Temporary vars
	internal float time;		
	internal GameObject Model, NoticeModel;
	
	void Awake () {
		if(Model3D) {
			// Copies are hidden from the Hierarchy and stay inactive until used; with no Model3D,
			// none are created.
			Model = Instantiate(Model3D) as GameObject;
			Model.transform.localRotation = Quaternion.identity;
			Model.hideFlags = HideFlags.HideInHierarchy;
			Model.SetActiveRecursively(false);
			
			NoticeModel = Instantiate(Model3D) as GameObject;
			NoticeModel.transform.localRotation = Quaternion.identity;
			NoticeModel.hideFlags = HideFlags.HideInHierarchy;
			NoticeModel.SetActiveRecursively(false);
		}
	}
	
	public SoundFX[] HitSound;
}
