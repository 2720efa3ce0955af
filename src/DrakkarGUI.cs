/*
 * Concrete D_DrakkarGUI component that requires a camera, a mesh renderer and a mesh filter.
 */
using UnityEngine;
using Drakkar;

[RequireComponent(typeof(Camera))]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))] 
[System.Serializable]
[AddComponentMenu("Drakkar/GUI/DrakkarGUI")]
public class DrakkarGUI : D_DrakkarGUI
{
}
