/*
 * The gizmo callback is empty, so this draws nothing in the Scene view.
 */
using UnityEngine;

public class LevelCameraGizmo : MonoBehaviour {
	
	void OnDrawGizmos () {
	}
}
