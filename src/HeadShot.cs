/*
 * Holds an Inspector-assigned reference to a Cuttable.
 */
using UnityEngine;

public class HeadShot : MonoBehaviour {
	public Cuttable Munny;
}
