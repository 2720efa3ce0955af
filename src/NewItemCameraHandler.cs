/*
 * Shows gold on the Coin sprite. While the item camera object is inactive, its active state
 * follows the Polaroid sprite's enable flag. Once the report polaroid is enabled, the object is
 * reactivated and its camera switched on.
 */
using UnityEngine;

public class NewItemCameraHandler : MonoBehaviour {
	
	public GameObject ItemCamera;

	Drakkar.Sprite photo;

	void Start () {
		photo = GetComponent<DrakkarGUI>().GetSprite("Polaroid");
		GetComponent<DrakkarGUI>().GetSprite("Coin").SetText(Equip.Gold.ToString());
	}
	
	void OnEnable () {
		GetComponent<DrakkarGUI>().GetSprite("Coin").SetText(Equip.Gold.ToString());
		photo = GetComponent<DrakkarGUI>().GetSprite("Polaroid");
	}
	
	void OnDisable () {
		ItemCamera.camera.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(!ItemCamera.active) {
			ItemCamera.SetActiveRecursively(photo.enable);
		}
		// The !camera.enabled check limits this off-on reactivation to once, until OnDisable turns
		// the camera off again.
		if(Report_SC.instance && !ItemCamera.camera.enabled && Report_SC.instance.s_Report_Polaroid.enable){
			ItemCamera.SetActiveRecursively (false);
			ItemCamera.SetActiveRecursively (true);
			ItemCamera.camera.enabled = true;
		}
	}
}
