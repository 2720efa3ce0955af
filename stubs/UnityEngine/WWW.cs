// Stand-in for the Unity engine: WWW (file:// finds the file, http(s):// makes a real request through the environment's proxy).
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		AssetBundle bundle;

		public string url { get; }
		public string error { get; private set; }
		public bool isDone => done;
		public float progress => done ? 1f : 0f;

		public AssetBundle assetBundle => error != null || !done ? null : bundle ??= new AssetBundle { name = Path.GetFileNameWithoutExtension(url) };

		public WWW(string url)
		{
			this.url = url;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				var path = Uri.UnescapeDataString(url.Substring(7));
				if (!File.Exists(path))
					error = "Couldn't open file " + path;
				done = true;
			}
			else
				Task.Run(Fetch);
		}

		async Task Fetch()
		{
			try
			{
				using (var r = await client.GetAsync(url))
				{
					if (!r.IsSuccessStatusCode)
						error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				error = e.InnerException?.Message ?? e.Message;
			}
			done = true;
		}

		/// <summary>
		/// The version is ignored and nothing is cached, whereas Unity keeps downloaded bundles by
		/// version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
	}
}
