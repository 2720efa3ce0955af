/*
 * A shop card that finds its Name, Price, Lock, Scheda and Icon children in Awake and caches the
 * icon's scale and UVs. Callers set texts, swap the card or icon material, scale the icon relative
 * to its original size and choose a sprite-sheet frame.
 */
using UnityEngine;

public class StoreCard : MonoBehaviour {

	internal TextMesh Name, Price;
	internal Renderer IconRenderer, CardRenderer, Lock;
	internal Transform IconTransform;
	internal Mesh IconMesh;
	internal Weapon WeaponData;
	internal WeaponConfig Config; 
	internal bool consumable;
	
	Vector2[] IconUVs;
	
	Vector3 IconScale;
	
	void Awake () {
		Name = transform.Find("Name").GetComponent<TextMesh>();
		Price = transform.Find("Price").GetComponent<TextMesh>();
		Lock = transform.Find("Lock").renderer;
		
		CardRenderer = transform.Find("Scheda").renderer;
		IconRenderer = transform.Find("Icon").GetComponent<Renderer>();
		// The .mesh property gives this renderer its own mesh instance, so SetFrame changes only
		// this card's icon.
		IconMesh = IconRenderer.GetComponent<MeshFilter>().mesh;
		IconTransform = IconRenderer.transform;
		IconScale = IconTransform.localScale;
		IconUVs = IconMesh.uv;
	}
	
	public void SetText(string name, int gold) {
		Name.text = name;
		Price.text = gold.ToString();
	}
	
	public void SetText(string name, string price) {
		Name.text = name;
		Price.text = price;
	}
	
	public void SetIconScale(float scale) {
		IconTransform.localScale = (IconScale * scale);
	}
	
	public void SetMaterial(Material mat) {
		Material[] mats = new Material[1];
		mats[0] = mat;
		CardRenderer.sharedMaterials = mats;
	}
	
	public void SetIconMaterial(Material mat) {
		Material[] mats = new Material[1];
		mats[0] = mat;
		IconRenderer.sharedMaterials = mats;
	}
	
	/// <summary>
	/// Frames count left to right, then top to bottom. With FramesX 4, FramesY 2 and frame 5: u =
	/// 1, v = 1, so the UVs span x 0.25–0.5 and y 0–0.5. FramesY of 1 or less means full height.
	/// </summary>
	public void SetFrame(int frame, int FramesX, int FramesY)
    {
        // Calculate index
        float sizeX = 1.0f / FramesX;
		float sizeY = FramesY>1 ? 1.0f / FramesY : 1.0f;
        float u  = (frame % FramesX);
        float v  = (frame / FramesX);
		
        float xCoord = u * sizeX;
        float yCoord = v * sizeY;
		
		
		// Vertices 0 and 2 form the left edge and 1 and 3 the right edge. Vertices 2 and 3 form
		// the top and 0 and 1 the bottom. This needs at least four UVs.
		IconUVs[0].x = xCoord;
		IconUVs[2].x = IconUVs[0].x;
		IconUVs[1].x = xCoord + sizeX;
		IconUVs[3].x = IconUVs[1].x;
		
		IconUVs[2].y = 1.0f - yCoord;
		IconUVs[3].y = IconUVs[2].y;
		IconUVs[0].y = 1.0f - yCoord - sizeY;
		IconUVs[1].y = IconUVs[0].y;
		
		IconMesh.uv = IconUVs;
    }
}
