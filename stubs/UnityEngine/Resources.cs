// Stand-in for the Unity engine: Resources, text and texture assets, asset bundles.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string[] textExt = { ".txt", ".xml", ".json", ".bytes", ".csv", ".htm", ".html", ".yaml" };
		static readonly string[] imageExt = { ".png", ".jpg", ".jpeg", ".tga", ".psd" };

		/// A prefab name from Engine.Prefabs, else a text file (TextAsset) or an image (blank Texture2D)
		/// under Engine.ResourcesPath, whatever its extension; else null.
		public static Object Load(string path)
		{
			var p = Engine.BuildPrefab(path);
			if (p != null)
				return p;
			var full = Path.Combine(Engine.ResourcesPath, path);
			var dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
				return null;
			var name = Path.GetFileName(full);
			foreach (var f in Directory.GetFiles(dir))
			{
				var ext = Path.GetExtension(f).ToLowerInvariant();
				if (!string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
					continue;
				if (Array.IndexOf(textExt, ext) >= 0)
					return new TextAsset { name = name, bytes = File.ReadAllBytes(f) };
				// An image comes back as a blank texture that keeps only its size, unlike Unity,
				// which loads the image's pixels.
				if (Array.IndexOf(imageExt, ext) >= 0)
					return Texture2D.Blank(name, File.ReadAllBytes(f));
			}
			return null;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			var o = Load(path);
			return systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}

		/// <summary>
		/// This stub does nothing and returns nothing; in Unity this call returns an AsyncOperation
		/// and frees assets that nothing references.
		/// </summary>
		public static void UnloadUnusedAssets()
		{
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; } = new byte[0];

		public TextAsset()
		{
		}

		public string text
		{
			get
			{
				var s = Encoding.UTF8.GetString(bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// A blank texture of the image's size (read from a PNG header; 256x256 otherwise).
		internal static Texture2D Blank(string name, byte[] data)
		{
			bool png = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
			int Be(int i) => data[i] << 24 | data[i + 1] << 16 | data[i + 2] << 8 | data[i + 3];
			return new Texture2D(png ? Be(16) : 256, png ? Be(20) : 256) { name = name };
		}
	}

	public sealed class AssetBundle : Object
	{
		public Object Load(string name) => Engine.BuildPrefab(name);

		public Object Load(string name, Type type)
		{
			var o = Load(name);
			return type.IsInstanceOfType(o) ? o : null;
		}
	}
}
