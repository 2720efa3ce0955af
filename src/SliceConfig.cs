/*
 * Serializable pairing of a mesh with a collider size.
 */
using UnityEngine;


using Drakkar;

[System.Serializable]
public class SliceConfig
{
	public Mesh	Model;
	public Vector3 ColliderSize;
}
