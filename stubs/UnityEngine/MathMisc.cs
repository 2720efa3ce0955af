// Stand-in for the Unity engine: colours, rects, bounds, animation curves, a seedable Random, and the Space/WrapMode enums.
using System;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a)
		{
			this.r = r; this.g = g; this.b = b; this.a = a;
		}
		public Color(float r, float g, float b) : this(r, g, b, 1f)
		{
		}
		public static Color red => new Color(1, 0, 0, 1);
		public static Color green => new Color(0, 1, 0, 1);
		public static Color blue => new Color(0, 0, 1, 1);
		public static Color white => new Color(1, 1, 1, 1);
		public static Color black => new Color(0, 0, 0, 1);
		public static Color yellow => new Color(1, 0.921568632f, 0.0156862754f, 1);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
		public static Color clear => new Color(0, 0, 0, 0);
		public static Color Lerp(Color x, Color y, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float left, float top, float width, float height)
		{
			x = left; y = top; this.width = width; this.height = height;
		}
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center; extents = size * 0.5f;
		}
		public Vector3 size
		{
			get => extents * 2f;
			set { extents = value * 0.5f; }
		}
		public Vector3 min
		{
			get => center - extents;
			set { SetMinMax(value, max); }
		}
		public Vector3 max
		{
			get => center + extents;
			set { SetMinMax(min, value); }
		}
		public void SetMinMax(Vector3 min, Vector3 max)
		{
			extents = (max - min) * 0.5f;
			center = min + extents;
		}
		public void Encapsulate(Vector3 p)
		{
			SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p));
		}
		public bool Intersects(Bounds b)
		{
			Vector3 lo = min, hi = max, blo = b.min, bhi = b.max;
			return lo.x <= bhi.x && hi.x >= blo.x && lo.y <= bhi.y && hi.y >= blo.y && lo.z <= bhi.z && hi.z >= blo.z;
		}
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) : this(time, value, 0, 0)
		{
		}
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	// Cubic Hermite between keys with their tangents; outside the keys, the wrap modes apply (clamp by default).
	public class AnimationCurve
	{
		Keyframe[] k = new Keyframe[0];
		public WrapMode preWrapMode = WrapMode.ClampForever, postWrapMode = WrapMode.ClampForever;
		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}
		public Keyframe[] keys
		{
			get => (Keyframe[])k.Clone();
			set
			{
				k = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
				Array.Sort(k, (p, q) => p.time.CompareTo(q.time));
			}
		}
		public static AnimationCurve EaseInOut(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
		public float Evaluate(float t)
		{
			if (k.Length == 0)
				return 0;
			float t0 = k[0].time, t1 = k[k.Length - 1].time;
			if (k.Length == 1 || t1 <= t0)
				return t <= t0 ? k[0].value : k[k.Length - 1].value;
			WrapMode w = t < t0 ? preWrapMode : postWrapMode;
			if (w == WrapMode.Loop)
				t = t0 + Mathf.Repeat(t - t0, t1 - t0);
			else if (w == WrapMode.PingPong)
				t = t0 + Mathf.PingPong(t - t0, t1 - t0);
			if (t <= t0)
				return k[0].value;
			if (t >= t1)
				return k[k.Length - 1].value;
			int i = 0;
			while (t > k[i + 1].time)
				i++;
			Keyframe a = k[i], b = k[i + 1];
			float dt = b.time - a.time;
			if (dt <= 0)
				return b.value;
			float s = (t - a.time) / dt, m0 = a.outTangent * dt, m1 = b.inTangent * dt;
			if (float.IsInfinity(m0) || float.IsInfinity(m1))
				return a.value;
			float s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * m0 + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * m1;
		}
	}

	// Backed by System.Random; setting seed restarts the sequence.
	public static class Random
	{
		static int s = Environment.TickCount;
		static System.Random r = new System.Random(s);
		public static int seed
		{
			get => s;
			// The same seed repeats the same run here, but the numbers differ from Unity's for
			// that seed, since System.Random does not produce Unity's sequence.
			set { s = value; r = new System.Random(value); }
		}
		public static float value => (float)(r.Next() / (double)(int.MaxValue - 1));
		public static float Range(float min, float max) => min + (max - min) * value;
		public static int Range(int min, int max)
		{
			if (min == max)
				return min;
			return max > min ? (int)(min + (long)(r.NextDouble() * ((long)max - min))) : (int)(min - (long)(r.NextDouble() * ((long)min - max)));
		}
		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do
					v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				while (v.sqrMagnitude > 1f);
				return v;
			}
		}
	}
}
