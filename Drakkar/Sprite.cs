using UnityEngine;

namespace Drakkar
{
	/// <summary>
	/// One quad of a D_DrakkarGUI. Position and size are in GUI units: the screen's centre is 0,0,
	/// y grows upward and the screen is 2 units high (x spans -aspect..aspect). Pixel positions
	/// count from the top-left of the screen, as DrakkarInput passes them.
	/// </summary>
	public class Sprite
	{
		public string name, text = "";
		public D_DrakkarGUI gui;
		public bool enable, IsButton, touchedOn;
		public int state, frame, touchID = -1;
		public float TouchScale = 1f, roll, RollSpeed; // roll in degrees; RollSpeed in degrees per 1/30 s of GUI time
		public Vector2 scale = Vector2.one;
		public Color colour = Color.white;
		public readonly SpriteDriver DrivenBy = new SpriteDriver();
		internal Vector2 pos, size;

		internal Sprite(string name, D_DrakkarGUI gui)
		{
			this.name = name;
			this.gui = gui;
		}

		/// <summary>Centre in GUI units, following the tracker or sprite that drives it.</summary>
		public Vector2 Position
		{
			get
			{
				if (DrivenBy.Tracker != null)
					return gui.WorldToGUI(DrivenBy.Tracker.transform.position) + DrivenBy.Offset;
				if (DrivenBy.Sprite != null)
					return DrivenBy.Sprite.Position + DrivenBy.Offset;
				return pos;
			}
		}

		void Place(Vector2 p)
		{
			if (DrivenBy.Tracker != null || DrivenBy.Sprite != null)
				DrivenBy.Offset += p - Position;
			else
				pos = p;
		}

		internal static Vector2 FromPixel(Vector2 p)
		{
			float w = Screen.width, h = Screen.height;
			return new Vector2((2f * p.x - w) / h, 1f - 2f * p.y / h);
		}

		internal static Vector2 ToPixel(Vector2 g)
		{
			float w = Screen.width, h = Screen.height;
			return new Vector2((g.x * h + w) / 2f, (1f - g.y) * h / 2f);
		}

		public void SetEnable(bool b) { enable = b; }
		public void SetEnableButton(bool b) { enable = IsButton = b; }
		public void SetText(string t) { text = t; }
		public void SetState(int s) { state = s; }
		public void SetFrame(int f) { frame = f; }
		public void SetScale(float x, float y) { scale = new Vector2(x, y); }
		public void SetColor(Color c) { colour = c; }
		public void SetAlpha(float a) { colour.a = a; }
		public void SetRoll(float r) { roll = r; }
		public void SetPosition(Sprite s) { Place(s.Position); }
		public void SetPositionY(float y) { Place(new Vector2(Position.x, y)); }
		public void SetPixelPosition(Vector2 p) { Place(FromPixel(p)); }
		public Vector2 GetPixelPosition() { return ToPixel(Position); }
		public Vector2 GetPixelSize() { return size * (Screen.height / 2f); }

		/// <summary>Makes this sprite follow s (drawn on its centre).</summary>
		public void SetDrivenOffset(Sprite s)
		{
			DrivenBy.Tracker = null;
			DrivenBy.Sprite = s;
			DrivenBy.Offset = Vector2.zero;
		}

		/// <summary>Back to the look it had in the layout: state, frame, scale, colour, roll.</summary>
		public void ResetState()
		{
			state = frame = 0;
			scale = Vector2.one;
			colour = Color.white;
			roll = RollSpeed = 0f;
		}

		/// <summary>The world point under the sprite's centre, z units in front of camera c.</summary>
		public Vector3 GetWorldPosition(Camera c, float z)
		{
			Vector2 p = GetPixelPosition();
			return c.ScreenToWorldPoint(new Vector3(p.x, Screen.height - p.y, z));
		}

		/// <summary>Hits only an enabled sprite of a visible, focused GUI; s scales the drawn area.</summary>
		public bool IsInside(Vector2 pixel, float s = 1f)
		{
			if (!enable || gui == null || !gui.gameObject.active || !gui.Focus)
				return false;
			Vector2 d = FromPixel(pixel) - Position;
			return Mathf.Abs(d.x) * 2f <= size.x * Mathf.Abs(scale.x) * s
				&& Mathf.Abs(d.y) * 2f <= size.y * Mathf.Abs(scale.y) * s;
		}

		public bool IsInsideButton(Vector2 pixel, float s)
		{
			return IsButton && IsInside(pixel, s);
		}
	}

	/// <summary>What moves a sprite: a tracker's transform or another sprite, plus an offset in GUI units.</summary>
	public class SpriteDriver
	{
		public D_GUI_Tracker Tracker;
		public Sprite Sprite;
		public Vector2 Offset;
	}
}
