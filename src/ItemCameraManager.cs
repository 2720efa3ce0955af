/*
 * On enable, takes the first item the current level unlocks and parents its model under
 * WeaponPoint, with zero local position and rotation, then activates it. On disable, it detaches
 * and hides the model. Tool items use a prebuilt 3D icon. Swipe, tap-hold and double items use the
 * Model of the trail component at that item's index.
 */
using UnityEngine;

public class ItemCameraManager : MonoBehaviour {
	
	public Transform WeaponPoint;
	
	GameObject weapon;
	
	TrailComp[] comp;
		
	void OnEnable () {
		if(!WaveSpawner_SC.instance) return;
		if(WaveSpawner_SC.GetLevel().ItemsToUnlock.Length>0) {
		
			switch(WaveSpawner_SC.GetLevel().ItemsToUnlock[0].Type){
				case Touch_Type.SWIPE:
					comp = Trail_Maker.trails_comp;
				break;
				case Touch_Type.TAPHOLD:
					comp = Trail_Maker.taps_comp;
				break;
				case Touch_Type.DOUBLE:
					comp = Trail_Maker.beams_comp;
				break;
				case Touch_Type.TOOL:
					weapon = Trail_Maker.Traps3dIcons[WaveSpawner_SC.GetLevel().ItemsToUnlock[0].ItemToUnlock];
				break;
			}
			if(WaveSpawner_SC.GetLevel().ItemsToUnlock[0].Type != Touch_Type.TOOL) {
				weapon = comp[WaveSpawner_SC.GetLevel().ItemsToUnlock[0].ItemToUnlock].Model;	
			} 
			
			weapon.transform.parent = WeaponPoint;
			weapon.transform.localPosition = Vector3.zero;
			weapon.transform.localRotation = Quaternion.identity;
			weapon.SetActiveRecursively(true);
		}
	}
	
	public void OnDisable () {
		if(weapon) {
			weapon.transform.parent = null;
			weapon.SetActiveRecursively(false);
		}
	}
}
