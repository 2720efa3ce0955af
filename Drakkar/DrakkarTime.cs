// Game time (pausable, scalable) and the real frame time used by the GUI; screen aspect checks.
using UnityEngine;

namespace Drakkar
{
	public static class DrakkarTime
	{
		public static bool Pause { get; private set; }
		public static float TimeScale = 1f;
		static float guiDelta = 1f / 30f, lastReal = -1f;
		static int lastFrame = -1;

		public static void SetPause(bool pause) { Pause = pause; }

		/// <summary>Scaled game time of this frame; 0 while paused.</summary>
		public static float DeltaTime()
		{
			return Pause ? 0f : Time.deltaTime * TimeScale;
		}

		/// <summary>Records the real time since the previous frame (once a frame).</summary>
		public static void Update_GUI_DeltaTime()
		{
			if (lastFrame == Time.frameCount)
				return;
			lastFrame = Time.frameCount;
			float now = Time.realtimeSinceStartup;
			if (lastReal >= 0f)
				guiDelta = Mathf.Clamp(now - lastReal, 0f, 0.1f);
			lastReal = now;
		}

		public static float GUIDeltaTime()
		{
			Update_GUI_DeltaTime();
			return guiDelta;
		}
	}

	public static class DrakkarVideo
	{
		public static bool IsAspectRatio(float ratio)
		{
			float w = Screen.width, h = Screen.height;
			return Mathf.Abs(Mathf.Max(w, h) / Mathf.Min(w, h) - ratio) < 0.01f;
		}
	}
}
