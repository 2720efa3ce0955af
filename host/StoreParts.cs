/*
 * Builds the store tree in code and registers the card prefab that the store loads by name.
 * BuildStore puts the store 100 units below its parent, adds five empty strips, a card camera and
 * the card materials, and hands all of them to Store_SC with four GUIs and six sounds. Mat makes a
 * new material on every call, so the same name used twice gives two separate objects.
 */
using UnityEngine;

/// <summary>
/// The store (Store_SC/Store_SM) that level select and the report open: its four GUIs
/// (GUI_Store1..4), the card prefab (StoreCard), the card camera and the Cards/Scroller strips.
/// </summary>
public static partial class Scenes
{
	static partial void StoreParts()
	{
		Engine.Prefabs["StoreCard"] = BuildStoreCard;
	}

	/// <summary>The store, hidden until Store_SC.Show(caller); Back sends "StoreClosed" to the caller.</summary>
	public static Store_SC BuildStore(Transform parent)
	{
		// The parent may be null, as the main menu passes, which puts the store at the scene root.
		var go = Go("Store", parent, new Vector3(0, -100, 0));
		var st = go.AddComponent<Store_SC>();
		go.AddComponent<Store_SM>();
		var cards = Go("Cards", go.transform).transform;
		var scroller = Go("Scroller", cards).transform;
		// Scroller gets one empty child for each of the five named strips.
		foreach (var n in new[] { "Weapon_Cut", "Weapon_Gun", "Weapon_Beam", "Tools", "Coins" })
			Go(n, scroller);
		var cam = Go("CardCamera", cards, new Vector3(0, 0, -2.5f)).AddComponent<Camera>();
		cam.depth = 49;
		// Orthographic is left off, so the card camera renders in perspective with a 40-degree
		// field of view. It sits 2.5 units back along -z from Cards and draws at depth 49, between
		// GUI_Store2 at 48 and GUI_Store1 at 50.
		cam.fieldOfView = 40;
		st.CardCamera = cam.gameObject;
		st.CardPrefab = (GameObject)Resources.Load("StoreCard");
		st.StartCardMaterial = Mat("CardStart");
		st.CardMaterial = Mat("Card");
		st.EndCardMaterial = Mat("CardEnd");
		st.WeaponIconsMaterial = Mat("WeaponIcons");
		st.TrapIconsMaterial = Mat("TrapIcons");
		st.AmmoIconsMaterial = Mat("AmmoIcons");
		st.CoinIconsMaterial = Mat("CoinIcons");
		st.Store1 = Gui("GUI_Store1", go.transform, true, 50);
		st.Store2 = Gui("GUI_Store2", go.transform, true, 48);
		st.Store3 = Gui("GUI_Store3", go.transform, true, 51);
		st.Store4 = Gui("GUI_Store4", go.transform, true, 51);
		st.GoldSound = Fx("Gold");
		st.ButtonSound = Fx("Button");
		st.BackSound = Fx("Back");
		st.PageSound = Fx("Page");
		st.CardSound = Fx("Card");
		st.RechargeSound = Fx("Recharge");
		return st;
	}

	static Material Mat(string name)
	{
		return new Material(Shader.Find("Unlit/Transparent")) { name = name };
	}

	/// <summary>A card: Scheda (its face), Icon (a quad whose uv picks the atlas cell), Lock, Name and Price texts.</summary>
	static Object BuildStoreCard()
	{
		// The quad is a unit square centred on the origin with uv 0..1 across it. The triangles
		// 0-2-1 and 2-3-1 are wound clockwise as seen from -z.
		var quad = new Mesh { name = "Quad" };
		quad.vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) };
		quad.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
		quad.triangles = new[] { 0, 2, 1, 2, 3, 1 };
		quad.RecalculateBounds();
		var go = Go("StoreCard");
		// All three quads share the one mesh. They step toward -z by 0.01, so Lock is nearest,
		// then Icon, then Scheda.
		Quad(go, "Scheda", Vector3.zero, new Vector3(1, 1.4f, 1), quad, Mat("Card"));
		Quad(go, "Icon", new Vector3(0, 0.1f, -0.01f), new Vector3(0.7f, 0.7f, 1), quad, Mat("WeaponIcons"));
		Quad(go, "Lock", new Vector3(0, 0.1f, -0.02f), new Vector3(0.4f, 0.4f, 1), quad, Mat("Lock"));
		Go("Name", go.transform, new Vector3(0, 0.55f, -0.01f)).AddComponent<TextMesh>().anchor = TextAnchor.MiddleCenter;
		Go("Price", go.transform, new Vector3(0, -0.5f, -0.01f)).AddComponent<TextMesh>().anchor = TextAnchor.MiddleCenter;
		go.AddComponent<StoreCard>();
		return go;
	}

	static void Quad(GameObject card, string name, Vector3 at, Vector3 scale, Mesh mesh, Material mat)
	{
		var q = Go(name, card.transform, at);
		q.transform.localScale = scale;
		q.AddComponent<MeshFilter>().sharedMesh = mesh;
		q.AddComponent<MeshRenderer>().sharedMaterial = mat;
	}
}
