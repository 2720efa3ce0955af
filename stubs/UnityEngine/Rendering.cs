// Stand-in for the Unity engine: renderers (visibility by camera frustum), materials, meshes, text meshes; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	internal static class WorldBox
	{
		// The world axis-aligned box around a local box of the transform.
		internal static Bounds Of(Transform t, Vector3 center, Vector3 size)
		{
			var b = new Bounds(t.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				b.Encapsulate(t.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) * 2 - 1, (i >> 1 & 1) * 2 - 1, (i >> 2 & 1) * 2 - 1))));
			return b;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public bool isVisible { get; private set; }
		Material[] mats = new Material[0];
		List<Material> own = new List<Material>();
		bool hasLocal, worldSet;
		Bounds local;
		Vector3 worldOffset, worldSize;

		public Material sharedMaterial
		{
			get => mats.Length > 0 ? mats[0] : null;
			set
			{
				if (mats.Length == 0)
					mats = new Material[1];
				mats[0] = value;
			}
		}

		public Material[] sharedMaterials
		{
			get => (Material[])mats.Clone();
			set => mats = (Material[])value.Clone();
		}

		Material Own(int i)
		{
			if (mats[i] != null && !own.Contains(mats[i]))
			{
				mats[i] = new Material(mats[i]) { name = mats[i].name + " (Instance)" };
				own.Add(mats[i]);
			}
			return mats[i];
		}

		// Reading material(s) gives this renderer its own copies, as in Unity.
		public Material material
		{
			get => mats.Length > 0 ? Own(0) : null;
			set => sharedMaterial = value;
		}

		internal virtual Mesh BoundsMesh => GetComponent<MeshFilter>()?.sharedMesh;

		// Local box the bounds come from: a set one, else the mesh's, else a unit box.
		public Bounds localBounds
		{
			get
			{
				if (hasLocal)
					return local;
				Mesh m = BoundsMesh;
				return m != null ? m.bounds : new Bounds(Vector3.zero, Vector3.one);
			}
			set
			{
				local = value;
				hasLocal = true;
				worldSet = false;
			}
		}

		// World box; a set one keeps its offset from the transform's position.
		public Bounds bounds
		{
			get => worldSet ? new Bounds(transform.position + worldOffset, worldSize) : WorldBox.Of(transform, localBounds.center, localBounds.size);
			set
			{
				worldOffset = value.center - transform.position;
				worldSize = value.size;
				worldSet = true;
			}
		}

		internal override void OnCloned(System.Func<Object, Object> remap)
		{
			own = new List<Material>();
		}

		// Each frame: visible when enabled on an active object and inside an enabled camera that renders its layer.
		internal static void VisibilityPass()
		{
			List<Camera> cams = Camera.Live();
			foreach (var go in new List<GameObject>(Engine.Objects))
				foreach (var r in go.GetComponents<Renderer>())
				{
					if (!go.active)
					{
						r.isVisible = false;
						continue;
					}
					bool v = false;
					if (r.enabled)
					{
						Bounds b = r.bounds;
						foreach (var c in cams)
							if ((c.cullingMask & (1 << go.layer)) != 0 && c.Sees(b))
							{
								v = true;
								break;
							}
					}
					if (v == r.isVisible)
						continue;
					r.isVisible = v;
					go.SendMessageInternal(v ? "OnBecameVisible" : "OnBecameInvisible", null);
				}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		internal override Mesh BoundsMesh => sharedMesh;
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		bool owned;

		// Reading mesh gives this filter its own copy, as in Unity.
		public Mesh mesh
		{
			get
			{
				if (sharedMesh != null && !owned)
				{
					// The copy keeps the shared mesh's name, whereas Unity adds an " Instance"
					// suffix.
					sharedMesh = sharedMesh.Copy();
					owned = true;
				}
				return sharedMesh;
			}
			set
			{
				sharedMesh = value;
				owned = false;
			}
		}

		internal override void OnCloned(System.Func<Object, Object> remap)
		{
			owned = false;
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

		/// <summary>
		/// Any name yields a shader, made on the first call and reused after, whereas Unity returns
		/// null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name)
		{
			if (!found.TryGetValue(name, out var s))
				found[name] = s = new Shader { name = name };
			return s;
		}
	}

	// Property tables are replaced on each write, so a memberwise copy (Instantiate) never shares changes.
	public class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object>();

		/// <summary>
		/// The shader argument is dropped, whereas a Unity material keeps it as its shader.
		/// </summary>
		public Material(Shader shader)
		{
		}

		public Material(Material source)
		{
			name = source.name;
			props = source.props;
		}

		void Set(string p, object v) => props = new Dictionary<string, object>(props) { [p] = v };

		T Get<T>(string p, T fallback) => props.TryGetValue(p, out var v) && v is T t ? t : fallback;

		public Color color
		{
			get => GetColor("_Color");
			set => SetColor("_Color", value);
		}

		public void SetColor(string p, Color c) => Set(p, c);
		public Color GetColor(string p) => Get(p, Color.white);
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		Vector2[] uvs = new Vector2[0];
		int[] tris = new int[0];
		public Bounds bounds;

		static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

		public Vector3[] vertices
		{
			get => Copy(verts);
			set
			{
				verts = Copy(value);
				RecalculateBounds();
			}
		}

		public Vector2[] uv { get => Copy(uvs); set => uvs = Copy(value); }
		public int[] triangles { get => Copy(tris); set => tris = Copy(value); }

		public void RecalculateBounds()
		{
			bounds = new Bounds(verts.Length > 0 ? verts[0] : Vector3.zero, Vector3.zero);
			foreach (var v in verts)
				bounds.Encapsulate(v);
		}

		internal Mesh Copy() => new Mesh { name = name, verts = Copy(verts), uvs = Copy(uvs), tris = Copy(tris), bounds = bounds };
	}

	public class Font : Object
	{
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public float characterSize = 1f;
		public TextAnchor anchor;
	}

	public class RenderTexture : Texture
	{
		/// <summary>
		/// The depth argument is dropped, whereas Unity keeps it as the depth buffer's bit count.
		/// </summary>
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}
	}

	public static class Graphics
	{
		/// <summary>
		/// Copies nothing, whereas Unity's Blit draws source into dest through the material.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
		{
		}
	}
}
