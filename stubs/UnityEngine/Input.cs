// Stand-in for the Unity engine: Input (touches, keys, acceleration) as the host sets it.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Menu = 319
	}

	public struct Touch
	{
		internal int id;
		internal Vector2 pos, delta, last;
		internal TouchPhase ph;

		public int fingerId => id;
		public Vector2 position => pos;
		public Vector2 deltaPosition => delta;
		public TouchPhase phase => ph;
	}

	public static class Input
	{
		static readonly List<Touch> list = new List<Touch>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static Touch[] touches => list.ToArray();
		public static int touchCount => list.Count;
		public static Touch GetTouch(int index) => list[index];
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		/// Set by the host; a device lying flat reads (0, 0, -1).
		public static Vector3 acceleration { get; set; } = new Vector3(0, 0, -1);

		/// Puts a finger down (Began), moves it (Moved) or lifts it (Ended); deltaPosition is measured from
		/// where the finger was at the end of the last frame.
		public static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
		{
			int i = list.FindIndex(x => x.id == fingerId);
			var t = i >= 0 ? list[i] : new Touch { id = fingerId, last = position };
			if (phase == TouchPhase.Began)
				t.last = position;
			t.pos = position;
			t.delta = position - t.last;
			t.ph = phase;
			if (i >= 0)
				list[i] = t;
			else
				list.Add(t);
		}

		public static void ClearTouches()
		{
			list.Clear();
			down.Clear();
		}

		/// The key reads as down during the next frame only.
		public static void PressKey(KeyCode key) => down.Add(key);

		/// Called at the end of each frame: Began/Moved become Stationary, Ended/Canceled are removed.
		public static void EndFrame()
		{
			down.Clear();
			for (int i = list.Count - 1; i >= 0; i--)
			{
				var t = list[i];
				if (t.ph == TouchPhase.Ended || t.ph == TouchPhase.Canceled)
				{
					list.RemoveAt(i);
					continue;
				}
				t.ph = TouchPhase.Stationary;
				t.last = t.pos;
				t.delta = Vector2.zero;
				list[i] = t;
			}
		}
	}
}
