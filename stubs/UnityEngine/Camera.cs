// Stand-in for the Unity engine: cameras, their projections and the image-effect pass.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float depth;
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public int cullingMask = -1;
		public RenderTexture targetTexture;
		float fixedAspect;

		// Enabled cameras of active objects, by depth.
		internal static List<Camera> Live()
		{
			var r = new List<Camera>();
			foreach (var go in Engine.Objects)
				if (go.active)
					foreach (var c in go.GetComponents<Camera>())
						if (c.enabled)
							r.Add(c);
			return r.OrderBy(c => c.depth).ToList();
		}

		public static Camera main => Live().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
		public static Camera mainCamera => main;

		/// <summary>
		/// Get-only here; Unity's pixelRect can also be set, which changes rect.
		/// </summary>
		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
				float x0 = Mathf.Clamp01(rect.x), y0 = Mathf.Clamp01(rect.y), x1 = Mathf.Clamp01(rect.x + rect.width), y1 = Mathf.Clamp01(rect.y + rect.height);
				return new Rect(x0 * w, y0 * h, (x1 - x0) * w, (y1 - y0) * h);
			}
		}

		public float aspect
		{
			get
			{
				if (fixedAspect > 0)
					return fixedAspect;
				Rect p = pixelRect;
				return p.height > 0 ? p.width / p.height : 1f;
			}
			set => fixedAspect = value;
		}

		float HalfHeight(float z) => orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(l.z);
			return new Vector3(0.5f + 0.5f * l.x / (h * aspect), 0.5f + 0.5f * l.y / h, l.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			return transform.rotation * new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z) + transform.position;
		}

		public Vector3 ScreenToViewportPoint(Vector3 s)
		{
			Rect p = pixelRect;
			return new Vector3((s.x - p.x) / p.width, (s.y - p.y) / p.height, s.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 v)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));

		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));

		// Whether a world box is at least partly inside this camera's view frustum.
		internal bool Sees(Bounds b)
		{
			Quaternion inv = Quaternion.Inverse(transform.rotation);
			Vector3 pos = transform.position;
			float a = aspect, t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			var outside = new int[6];
			for (int i = 0; i < 8; i++)
			{
				Vector3 c = b.center + Vector3.Scale(b.extents, new Vector3((i & 1) * 2 - 1, (i >> 1 & 1) * 2 - 1, (i >> 2 & 1) * 2 - 1));
				Vector3 l = inv * (c - pos);
				float hy = orthographic ? orthographicSize : l.z * t, hx = hy * a;
				if (l.z < nearClipPlane) outside[0]++;
				if (l.z > farClipPlane) outside[1]++;
				if (l.x < -hx) outside[2]++;
				if (l.x > hx) outside[3]++;
				if (l.y < -hy) outside[4]++;
				if (l.y > hy) outside[5]++;
			}
			return outside.All(n => n < 8);
		}

		static RenderTexture screenImage;
		static readonly Dictionary<System.Type, MethodInfo> imageMethods = new Dictionary<System.Type, MethodInfo>();

		// Each frame: OnRenderImage(source, null = the screen) on the enabled scripts of every enabled camera.
		internal static void RenderImagePass()
		{
			foreach (var cam in Live())
				foreach (var mb in cam.gameObject.GetComponents<MonoBehaviour>())
				{
					System.Type t = mb.GetType();
					if (!imageMethods.TryGetValue(t, out MethodInfo m))
						imageMethods[t] = m = t.GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
					if (m == null || !mb.enabled)
						continue;
					// Unity passes the image the camera just rendered as source; here every call,
					// for every camera and frame, gets the same texture, created once at the
					// screen size first seen.
					screenImage ??= new RenderTexture(Screen.width, Screen.height, 24);
					try
					{
						m.Invoke(mb, new object[] { screenImage, null });
					}
					catch (System.Exception e)
					{
						Engine.Report(e);
					}
				}
		}
	}
}
