using UnityEngine;

namespace Drakkar
{
	/// <summary>
	/// A full-screen fade: Fade_Out covers the screen (alpha to 1), Fade_In uncovers it (alpha to
	/// 0), over time seconds of GUI time, then calls done. A new fade replaces a running one. It
	/// runs on Tweener's hidden runner, kept across scenes, so a scene change never leaves it
	/// half-way (Fading stuck). OnGUI draws the cover with the given texture.
	/// </summary>
	public static class DrakkarFade
	{
		public delegate void Callback();

		public static bool Fading;
		static float alpha;
		static int id;

		public static void Fade_In(float time, Callback done, MonoBehaviour mb) { Fade(0f, time, done, mb); }
		public static void Fade_Out(float time, Callback done, MonoBehaviour mb) { Fade(1f, time, done, mb); }

		static void Fade(float to, float time, Callback done, MonoBehaviour mb)
		{
			float from = alpha;
			int my = ++id;
			Fading = true;
			Tweener.LerpCallGUI(null, t =>
			{
				if (my == id)
					alpha = from + (to - from) * t;
			}, t =>
			{
				if (my != id)
					return;
				Fading = false;
				if (done != null)
					done();
			}, time);
		}

		public static void OnGUI(Texture tex)
		{
			if (alpha <= 0f || tex == null)
				return;
			GUI.color = new Color(1f, 1f, 1f, alpha);
			GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), tex);
			GUI.color = Color.white;
		}
	}
}
