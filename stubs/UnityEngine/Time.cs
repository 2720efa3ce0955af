// Stand-in for the Unity engine: Time, on a fixed 1/30 s frame.
namespace UnityEngine
{
	public static class Time
	{
		internal static double t, real;
		public static float time => (float)t;
		public static float deltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup => (float)real;
		public static int frameCount { get; private set; }

		internal static void Advance(float step)
		{
			frameCount++;
			deltaTime = step * timeScale;
			t += deltaTime;
			// Real time moves only with frames here, not with the wall clock as in Unity.
			real += step;
		}

		internal static void Reset()
		{
			t = real = 0;
			deltaTime = 0;
			timeScale = 1f;
			frameCount = 0;
		}
	}
}
