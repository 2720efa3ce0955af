/*
 * Image effect that sets _Color to ColorParameter every frame and blits the source through the
 * material's first pass.
 */
using UnityEngine;

public class PostProcess : MonoBehaviour {
	public Material material;
	
	public Color ColorParameter;
	
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		material.SetColor("_Color",ColorParameter);
		Graphics.Blit(source, destination, material, 0);
	}
}
