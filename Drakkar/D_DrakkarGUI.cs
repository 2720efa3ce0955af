using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Drakkar
{
	/// <summary>
	/// A sprite GUI with its own camera. It registers in Table under its GameObject's name in Awake
	/// (MainGUI is the one named GUI_Main or !GUI_Main); visible means its GameObject is active.
	/// A GUI that must start hidden is built active with StartHidden set, so that it registers.
	/// </summary>
	public class D_DrakkarGUI : MonoBehaviour
	{
		public static Dictionary<string, D_DrakkarGUI> Table = new Dictionary<string, D_DrakkarGUI>();
		public static D_DrakkarGUI MainGUI;
		static D_DrakkarGUI current;

		public Transform[] CustomTransforms = new Transform[0];
		public bool Focus = true;
		public bool StartHidden;
		public float Alpha = 1f;
		public Texture Texture;
		public Camera cam;
		List<Drakkar.Sprite> sprites;
		int fade;

		public List<Drakkar.Sprite> Sprites { get { Load(); return sprites; } }

		void Awake()
		{
			string n = gameObject.name;
			Table[n] = this;
			if (n == "GUI_Main" || n == "!GUI_Main")
				MainGUI = this;
			Load();
		}

		/// <summary>A GUI set to start hidden hides at its Start, once the scripts beside it have started, unless it was already shown or hidden.</summary>
		void Start()
		{
			if (StartHidden && fade == 0)
				gameObject.SetActiveRecursively(false);
		}

		void OnDestroy()
		{
			D_DrakkarGUI g;
			if (Table.TryGetValue(gameObject.name, out g) && g == this)
				Table.Remove(gameObject.name);
			if (MainGUI == this)
				MainGUI = null;
		}

		void Update()
		{
			float d = 30f * DrakkarTime.GUIDeltaTime();
			foreach (Drakkar.Sprite s in Sprites)
				s.roll += s.RollSpeed * d;
		}

		/*
		 Layout table: src/Resources/GUI/<GUI GameObject name>.txt (Resources.Load("GUI/<name>")),
		 or GUI/<scene>/<name>.txt first, for a scene whose GUI shares its name with another scene's,
		 tab-separated, read with D_TextFiles.BuildStringTable. The first line holds the tags,
		 each further line is one sprite, in the order of Sprites:
		   <name>	<x>	<y>	<w>	<h>	<text>	<enabled>	<button>	<driver>
		 name     the sprite's name (SpriteArray names end in a number: Slot_1, Hit 00).
		 x y      the sprite's centre in pixels from the top-left of a 1280x720 screen.
		 w h      its size in pixels on that screen (both scaled to Screen.width/height).
		 text     its text ("\n" for a line break), may be empty.
		 enabled  0 = hidden at start; anything else (or empty) = shown.
		 button   1 = a button (IsButton); anything else = not.
		 driver   empty, or the path of a child transform of the GUI that moves the sprite
		          (its D_GUI_Tracker, added if missing). A missing child is created at the
		          sprite's centre; an existing one keeps the sprite where the layout puts it and
		          carries it along from there.
		 Columns may be missing at the end of a line. A missing table gives a GUI with no sprites.
		*/
		void Load()
		{
			if (sprites != null)
				return;
			sprites = new List<Drakkar.Sprite>();
			cam = GetComponent<Camera>();
			if (cam == null)
				cam = gameObject.AddComponent<Camera>();
			TextAsset ta = (Resources.Load("GUI/" + Application.loadedLevelName + "/" + gameObject.name) ?? Resources.Load("GUI/" + gameObject.name)) as TextAsset;
			if (ta == null)
				return;
			float kx = Screen.width / 1280f, ky = Screen.height / 720f;
			foreach (Dictionary<string, string> row in D_TextFiles.BuildStringTable(ta.text))
			{
				if (Cell(row, "<name>") == "")
					continue;
				Drakkar.Sprite s = new Drakkar.Sprite(Cell(row, "<name>"), this);
				s.pos = Drakkar.Sprite.FromPixel(new Vector2(Num(row, "<x>") * kx, Num(row, "<y>") * ky));
				s.size = new Vector2(Num(row, "<w>") * kx, Num(row, "<h>") * ky) * (2f / Screen.height);
				s.text = Cell(row, "<text>");
				s.enable = Cell(row, "<enabled>") != "0";
				s.IsButton = Cell(row, "<button>") == "1";
				string d = Cell(row, "<driver>");
				if (d != "")
					Drive(s, d);
				sprites.Add(s);
			}
		}

		void Drive(Drakkar.Sprite s, string path)
		{
			Transform t = transform.Find(path);
			if (t == null)
			{
				t = new GameObject(path).transform;
				t.parent = transform;
				t.position = GUIToWorld(s.pos);
			}
			D_GUI_Tracker tk = t.GetComponent<D_GUI_Tracker>();
			if (tk == null)
				tk = t.gameObject.AddComponent<D_GUI_Tracker>();
			s.DrivenBy.Tracker = tk;
			s.DrivenBy.Offset = s.pos - WorldToGUI(t.position);
		}

		static string Cell(Dictionary<string, string> row, string tag)
		{
			string v;
			return row.TryGetValue(tag, out v) && v != null ? v.Trim() : "";
		}

		static float Num(Dictionary<string, string> row, string tag)
		{
			float f;
			return float.TryParse(Cell(row, tag), NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
		}

		internal Vector2 WorldToGUI(Vector3 w)
		{
			Vector3 p = cam.WorldToScreenPoint(w);
			return Drakkar.Sprite.FromPixel(new Vector2(p.x, Screen.height - p.y));
		}

		internal Vector3 GUIToWorld(Vector2 g)
		{
			Vector2 p = Drakkar.Sprite.ToPixel(g);
			return cam.ScreenToWorldPoint(new Vector3(p.x, Screen.height - p.y, 0.5f));
		}

		/// <summary>The sprite of that name; an unknown name adds a new disabled sprite.</summary>
		public Drakkar.Sprite GetSprite(string n)
		{
			foreach (Drakkar.Sprite s in Sprites)
				if (s.name == n)
					return s;
			Drakkar.Sprite x = new Drakkar.Sprite(n, this);
			sprites.Add(x);
			return x;
		}

		/// <summary>("Slot_1", 3) gives Slot_1..Slot_3; ("Hit 00", 5) gives Hit 00..Hit 04.</summary>
		public Drakkar.Sprite[] GetSpriteArray(string n, int count)
		{
			return NumberedSprites(this, n, count);
		}

		static Drakkar.Sprite Find(D_DrakkarGUI g, string n)
		{
			return g != null ? g.GetSprite(n) : new Drakkar.Sprite(n, null);
		}

		static Drakkar.Sprite[] NumberedSprites(D_DrakkarGUI g, string n, int count)
		{
			int k = n.Length;
			while (k > 0 && char.IsDigit(n[k - 1]))
				k--;
			string digits = n.Substring(k), format = new string('0', System.Math.Max(1, digits.Length));
			int first = digits.Length > 0 ? int.Parse(digits) : 0;
			Drakkar.Sprite[] a = new Drakkar.Sprite[count];
			for (int i = 0; i < count; i++)
				a[i] = Find(g, n.Substring(0, k) + (first + i).ToString(format));
			return a;
		}

		static D_DrakkarGUI Get(string n)
		{
			D_DrakkarGUI g;
			Table.TryGetValue(n, out g);
			return g;
		}

		/// <summary>Selects the GUI the following Sprite/SpriteArray calls look in.</summary>
		public static void SetGUI(string n) { current = Get(n); }
		public static Drakkar.Sprite Sprite(string n) { return Find(current, n); }
		public static Drakkar.Sprite[] SpriteArray(string n, int count) { return NumberedSprites(current, n, count); }
		public static Drakkar.Sprite GetSprite(string g, string n) { return Find(Get(g), n); }

		/// <summary>The first disabled sprite of a, or a[0] when all are in use.</summary>
		public static Drakkar.Sprite GetFirstDisabledSprite(Drakkar.Sprite[] a)
		{
			foreach (Drakkar.Sprite s in a)
				if (!s.enable)
					return s;
			return a[0];
		}

		public static void SetTexture(string g, Texture t)
		{
			D_DrakkarGUI x = Get(g);
			if (x != null)
				x.Texture = t;
		}

		public static void Show(string g) { D_DrakkarGUI x = Get(g); if (x != null) x.Show(); }
		public static void Hide(string g) { D_DrakkarGUI x = Get(g); if (x != null) x.Hide(); }
		public static void FadeIn(string g, float t) { D_DrakkarGUI x = Get(g); if (x != null) x.FadeIn(t); }
		public static void FadeOut(string g, float t, bool disable = true) { D_DrakkarGUI x = Get(g); if (x != null) x.FadeOut(t, disable); }

		public void Show()
		{
			fade++;
			Alpha = 1f;
			gameObject.SetActiveRecursively(true);
		}

		public void Hide()
		{
			fade++;
			gameObject.SetActiveRecursively(false);
		}

		/// <summary>Shows the GUI and takes its alpha from 0 to 1 in t seconds of GUI time.</summary>
		public void FadeIn(float t)
		{
			Show();
			Alpha = 0f;
			StartCoroutine(Fade(fade, 0f, 1f, t, false));
		}

		/// <summary>Takes its alpha to 0 in t seconds of GUI time, then hides it when disable.</summary>
		public void FadeOut(float t, bool disable = true)
		{
			if (!gameObject.active)
				return;
			StartCoroutine(Fade(++fade, Alpha, 0f, t, disable));
		}

		IEnumerator Fade(int id, float a, float b, float t, bool disable)
		{
			for (float e = 0f; id == fade; e += DrakkarTime.GUIDeltaTime())
			{
				float k = t > 0f ? Mathf.Clamp01(e / t) : 1f;
				Alpha = a + (b - a) * k;
				if (k >= 1f)
				{
					if (disable)
						Hide();
					yield break;
				}
				yield return null;
			}
		}
	}

	/// <summary>A transform that carries the sprites driven by it (Sprite.DrivenBy.Tracker).</summary>
	public class D_GUI_Tracker : MonoBehaviour
	{
		public Transform _transform { get { return transform; } }
	}
}
