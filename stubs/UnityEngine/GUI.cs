// Stand-in for the Unity engine: immediate-mode GUI and GUI elements keep their state and draw nothing; movies print one line.
namespace UnityEngine
{
	public enum ScaleMode
	{
		StretchToFill,
		ScaleAndCrop,
		ScaleToFit
	}

	public enum iPhoneMovieControlMode
	{
		Full,
		Minimal,
		CancelOnTouch,
		CancelOnInput = 2,
		Hidden
	}

	public enum iPhoneMovieScalingMode
	{
		None,
		AspectFit,
		AspectFill,
		Fill
	}

	public enum FullScreenMovieControlMode
	{
		Full,
		Minimal,
		CancelOnInput,
		Hidden
	}

	public enum FullScreenMovieScalingMode
	{
		None,
		AspectFit,
		AspectFill,
		Fill
	}

	public class GUIContent
	{
		public string text = "", tooltip = "";
		public Texture image;

		public GUIContent()
		{
		}

		public GUIContent(string text)
		{
			this.text = text;
		}

		public GUIContent(Texture image)
		{
			this.image = image;
		}

		public GUIContent(string text, Texture image)
		{
			this.text = text;
			this.image = image;
		}
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;
		public float fixedWidth, fixedHeight;
	}

	public class GUISkin : Object
	{
		public Font font;
		public GUIStyle label = new GUIStyle(), button = new GUIStyle(), box = new GUIStyle();
	}

	public static class GUI
	{
		static GUISkin _skin;
		public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
		public static int depth;
		public static bool enabled = true;

		public static GUISkin skin
		{
			get => _skin ??= new GUISkin();
			set => _skin = value;
		}

		static string label;

		/// Prints a label's text when it changes, as a person would see it.
		public static void Label(Rect position, string text)
		{
			if (text != label)
				System.Console.WriteLine("[label] " + (label = text));
		}

		public static void Label(Rect position, string text, GUIStyle style)
		{
		}

		public static void Label(Rect position, Texture image)
		{
		}

		public static void Label(Rect position, GUIContent content)
		{
		}

		public static void Box(Rect position, string text)
		{
		}

		public static bool Button(Rect position, string text) => false;

		public static bool Button(Rect position, Texture image) => false;

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill, bool alphaBlend = true, float imageAspect = 0f)
		{
		}
	}

	public static class GUILayout
	{
		public static void Label(string text)
		{
		}

		public static bool Button(string text) => false;
	}

	public class GUIElement : Behaviour
	{
		public bool HitTest(Vector3 screenPosition) => false;
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		public Font font;
		public Material material;
		public Vector2 pixelOffset;
		public TextAnchor anchor;
		public TextAlignment alignment;
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
	}

	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawRay(Vector3 from, Vector3 direction)
		{
		}

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}
	}

	public static class iPhoneUtils
	{
		public static void PlayMovie(string path, Color bgColor, iPhoneMovieControlMode controlMode = iPhoneMovieControlMode.Full, iPhoneMovieScalingMode scalingMode = iPhoneMovieScalingMode.AspectFit) => System.Console.WriteLine("[movie] " + path);

		public static void Vibrate()
		{
		}
	}

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode = FullScreenMovieControlMode.Full, FullScreenMovieScalingMode scalingMode = FullScreenMovieScalingMode.AspectFit)
		{
			System.Console.WriteLine("[movie] " + path);
			return true;
		}

		public static void Vibrate()
		{
		}
	}
}
