/*
 * Builds a scrolling list of achievement rows from a text table and marks each row's icon from a
 * bit array. AchiItem caches its child icon and text meshes in Awake, and Setup or update later
 * fill them. AchieView.Start finds its sprites and scroll camera, stores itself in the static
 * instance, then calls Create. Create maps each table row to an ACHIEVEMENTS index through
 * AchiLookup, spawns the rows and totals their height in Ysize. Show refreshes the icons and fades
 * the panel in. Update scrolls within that height and closes the panel when the back sprite is
 * released.
 */
using UnityEngine;
using System.Collections;
using Drakkar;
using System;
using System.Collections.Generic;
  
public class AchiItem : MonoBehaviour 
{
	internal Renderer icon;
	internal TextMesh title, desc;

	internal Transform _transform;

	/// <summary>
	/// Setup and update use the cached children, so each row must be awake before it is filled;
	/// Instantiate runs Awake before Create calls Setup.
	/// </summary>
	void Awake()
	{
		_transform = transform;
		icon = transform.Find("icon").renderer;
		title = transform.Find("title").GetComponent<TextMesh>();
		desc = transform.Find("desc").GetComponent<TextMesh>();
	}

	public void Setup(bool active, string tit, string des)
	{
		icon.enabled = active;
		title.text = tit;
		// The description is wrapped through D_TextFiles.WordWrap before it is assigned, and the
		// desc mesh's font name is passed along to it.
		desc.text = Drakkar.D_TextFiles.WordWrap(des, 1.7f, desc.font.name, 0.028f);
	}

	public void update(bool active)
	{
		icon.enabled = active;
	}
}

public class AchieView : MonoBehaviour
{
	public GameObject Item;

	internal AudioManager Audio;
	public SoundFX BackSound;

	// Conteggio
	public static Dictionary<string, int> Name_Index = new Dictionary<string, int>();
	
	internal DrakkarGUI gui;
	internal Sprite viewport, back;
	internal Transform scroller, top, bottom;
	internal Camera scrollcam;
	internal float initialY, Ysize;

	public static AchieView instance;
	public static AchiItem[] items;
	/// <summary>
	/// AchiLookup[i] turns table row i into the ACHIEVEMENTS index that is used to read the bit
	/// array, so table order and enum order can differ.
	/// </summary>
	public static int[] AchiLookup;

	internal Drakkar.BitArray Achi_bits;
	/// <summary>
	/// Create sets Online, and Destroy does nothing before that. Show sets Open, while Create and
	/// OnDisable clear it.
	/// </summary>
	public static bool Online = false, Open = false;

	/// <summary>
	/// One static counter is shared by the loops in Create, Show and Destroy.
	/// </summary>
	private static int i;

	void Start()
    {
        instance = this;
		Audio = new AudioManager(gameObject, 1);

		gui = GetComponent<DrakkarGUI>();
		
		viewport = gui.GetSprite("viewport");
		back = gui.GetSprite("Exit");

		scrollcam = transform.Find("scroll_camera").camera;
		scroller = transform.Find("scroll_camera/scroller");
		top = transform.Find("scroll_camera/top");
		bottom = transform.Find("scroll_camera/bottom");
		
		initialY = scroller.localPosition.y;
		Create(Equip.Achievements, "Achievements");
    }

	/// <summary>
	/// Needs Start to have set instance. Every instantiated row becomes a child of the scroller.
	/// </summary>
	public static void Create(Drakkar.BitArray bits, string table)
    {
		instance.Achi_bits = bits;

		Dictionary<string, string>[] dict_complete = DrakkarText.Tables[table];
		Dictionary<string, int> indexByName = new Dictionary<string, int>();

		int len = dict_complete.Length;

		items = new AchiItem[len];
		instance.Ysize = 0f;

		// The scroll camera gets the higher depth, so it renders after this object's camera and
		// the list draws over the panel.
		instance.camera.depth = 80f;
		instance.scrollcam.depth = 81f;

		AchiLookup = new int[len];
		for (i = 0; i < len; i++)
			indexByName.Add(((ACHIEVEMENTS)i).ToString(), i);
		Name_Index.Clear();

		for (i = 0; i < len; i++)
		{
			// Each trimmed "<id>" must match an enum name, or the dictionary indexer throws. A
			// repeated id makes Name_Index.Add throw.
			AchiLookup[i] = indexByName[dict_complete[i]["<id>"].ToString().Trim()];
			
			Name_Index.Add(dict_complete[i]["<id>"].ToString().Trim(), i);
		}

		for (i = 0; i < len; i++)
        {
			items[i] = (Instantiate(instance.Item) as GameObject)
				.GetComponent<AchiItem>();
			items[i].Setup(bits[AchiLookup[i]], dict_complete[i]["<title>"], dict_complete[i]["<desc>"]);
            items[i]._transform.parent = instance.scroller;
            // Rows stack downward by their own height. With 0.5-unit rows, row 3 sits at y = -1.5
            // and Ysize ends at 0.5 × len.
            items[i]._transform.localPosition = Vector3.down * (i * items[i].renderer.bounds.size.y);
			instance.Ysize += items[i].renderer.bounds.size.y;
        }
		GC.Collect();
		Online = true;
		Open = false;
    }

	State_Controller state_c;
	/// <summary>
	/// The controller is kept so that Update can send it "CloseAchievements".
	/// </summary>
	public static void Show(State_Controller sc)
    {
		instance.state_c = sc;

		instance.gui.FadeIn(0.2f);
		// Refreshes unlocked icons each time the panel opens, one row per achievement.
		for (i = 0; i < (int)ACHIEVEMENTS.ACHIEVEMENT_NUM; i++)
			items[i].update(instance.Achi_bits[AchiLookup[i]]);

		Open = true;
    }

	void OnDisable()
	{
		Open = false;
	}

    /// <summary>
    /// Destroys the spawned rows and nulls items, so Create must run again before Show.
    /// </summary>
    public static void Destroy()
	{
		if (!Online)
			return;
		// Distrugge tutto
		if (items != null)
		{
			for (i = 0; i < items.Length; i++)
				Destroy(items[i].gameObject);
			items = null;
		}
	}

	private Vector2 v2;
	void Update()
	{
		v2 = Vector2.zero;
		
		if (DrakkarInput.IsInside(viewport))
		{
			v2 = DrakkarInput.GetDrag(0);
			// Pixel drag is divided by the scroll camera's pixel height, then doubled. On an
			// 800-pixel screen with rect height 0.5, a 40-pixel drag moves the list 0.2 units.
			v2.y /= Screen.height * scrollcam.rect.height;
			v2.y *= 2f;

			// Clamped between the start position and the total row height minus the visible gap
			// between the top and bottom markers.
			scroller.localPosition = new Vector3(0,
				Mathf.Clamp(scroller.localPosition.y + v2.y,
				initialY,
				initialY + Ysize - (top.localPosition.y - bottom.localPosition.y)),
				0.1f);
		}

		// This overload takes integer states and reports a touch that began on the back sprite and
		// ended on it.
		if (DrakkarInput.IsInside(back, 1, 0))
        {
            if (state_c)
                state_c.Get_Msg("CloseAchievements", state_c);
			gui.FadeOut(0.2f, true);
            Audio.PlaySound(BackSound);
        }
	}
		
}
