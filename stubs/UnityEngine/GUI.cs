// Stand-in for the Unity engine: immediate-mode GUI keeps its state and draws nothing; movies print one line.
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

	public static class GUI
	{
		public static Color color = Color.white;

		static string label;

		/// Prints a label's text when it changes, as a person would see it.
		public static void Label(Rect position, string text)
		{
			if (text != label)
				System.Console.WriteLine("[label] " + (label = text));
		}

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill, bool alphaBlend = true, float imageAspect = 0f)
		{
		}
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

		public static void DrawWireCube(Vector3 center, Vector3 size)
		{
		}
	}

	public static class iPhoneUtils
	{
		public static void PlayMovie(string path, Color bgColor, iPhoneMovieControlMode controlMode = iPhoneMovieControlMode.Full, iPhoneMovieScalingMode scalingMode = iPhoneMovieScalingMode.AspectFit) => System.Console.WriteLine("[movie] " + path);
	}
}
