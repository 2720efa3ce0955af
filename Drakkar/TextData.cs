// Text tables, text files, encrypted XML saves and bit sets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using UnityEngine;

namespace Drakkar
{
	public class D_TextFiles
	{
		/// <summary>Tab-separated table: the first line holds the tags, each further non-blank line is a row ("\n" in a cell is a line break).</summary>
		public static Dictionary<string, string>[] BuildStringTable(string text)
		{
			string[] lines = text.TrimStart('\uFEFF').Replace("\r", "").Split('\n');
			string[] tags = lines[0].Split('\t');
			List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
			for (int i = 1; i < lines.Length; i++)
			{
				if (lines[i].Trim().Length == 0)
					continue;
				string[] cells = lines[i].Split('\t');
				Dictionary<string, string> row = new Dictionary<string, string>();
				for (int c = 0; c < tags.Length; c++)
					row[tags[c].Trim()] = c < cells.Length ? cells[c].Replace("\\n", "\n") : string.Empty;
				rows.Add(row);
			}
			return rows.ToArray();
		}

		public static int Int(string s)
		{
			return int.Parse(s.Trim(), CultureInfo.InvariantCulture);
		}

		public static void CreateTextFile(string path, string text) { File.WriteAllText(path, text); }
		public static bool FileExists(string path) { return File.Exists(path); }
		public static string ReadTextFile(string path) { return File.Exists(path) ? File.ReadAllText(path) : null; }

		/// <summary>Breaks text into lines of at most width / charSize characters.</summary>
		public static string WordWrap(string text, float width, string font, float charSize)
		{
			int max = Mathf.Max(1, (int)(width / charSize));
			StringBuilder sb = new StringBuilder();
			foreach (string para in text.Split('\n'))
			{
				if (sb.Length > 0)
					sb.Append('\n');
				int len = 0;
				foreach (string w in para.Split(' '))
				{
					if (len > 0 && len + 1 + w.Length > max)
					{
						sb.Append('\n');
						len = 0;
					}
					else if (len > 0)
					{
						sb.Append(' ');
						len++;
					}
					sb.Append(w);
					len += w.Length;
				}
			}
			return sb.ToString();
		}
	}

	/// <summary>Texts/&lt;name&gt;.txt from Resources, loaded on first use: as tables, or as lines ([0] holds the non-blank lines).</summary>
	public static class DrakkarText
	{
		public class Cache<T>
		{
			readonly Dictionary<string, T> loaded = new Dictionary<string, T>();
			readonly Func<string, T> load;
			internal Cache(Func<string, T> load) { this.load = load; }

			public T this[string name]
			{
				get
				{
					T v;
					if (!loaded.TryGetValue(name, out v))
						loaded[name] = v = load(((TextAsset)Resources.Load("Texts/" + name)).text);
					return v;
				}
			}
		}

		public static readonly Cache<Dictionary<string, string>[]> Tables = new Cache<Dictionary<string, string>[]>(D_TextFiles.BuildStringTable);
		public static readonly Cache<string[][]> Lines = new Cache<string[][]>(t => new string[][]
			{ Array.FindAll(t.TrimStart('\uFEFF').Replace("\r", "").Split('\n'), l => l.Trim().Length > 0) });
	}

	public static class DrakkarXml
	{
		public static string CryptedSerialize<T>(T obj, string key)
		{
			StringWriter w = new StringWriter();
			new XmlSerializer(typeof(T)).Serialize(w, obj);
			return DrakkarCrypto.EncryptStringAES(w.ToString(), key);
		}

		/// <summary>Null when the text does not decrypt under the key or does not parse.</summary>
		public static T CryptedDeserialize<T>(string text, string key)
		{
			string xml = DrakkarCrypto.DecryptStringAES(text, key);
			if (xml == null)
				return default(T);
			try
			{
				return (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(xml));
			}
			catch (InvalidOperationException)
			{
				return default(T);
			}
		}
	}

	/// <summary>AES-256-CBC, key from PBKDF2 of the key string; base64 of IV + cipher text.</summary>
	public static class DrakkarCrypto
	{
		static readonly byte[] Salt = Encoding.ASCII.GetBytes("Drakkar.Salt.2012");
		static readonly UTF8Encoding Utf8 = new UTF8Encoding(false, true);

		static Aes Make(string key)
		{
			Aes aes = Aes.Create();
			aes.Key = Rfc2898DeriveBytes.Pbkdf2(key, Salt, 1000, HashAlgorithmName.SHA256, 32);
			return aes;
		}

		public static string EncryptStringAES(string plain, string key)
		{
			using (Aes aes = Make(key))
			{
				byte[] c = aes.EncryptCbc(Utf8.GetBytes(plain), aes.IV);
				byte[] all = new byte[16 + c.Length];
				aes.IV.CopyTo(all, 0);
				c.CopyTo(all, 16);
				return Convert.ToBase64String(all);
			}
		}

		/// <summary>Null when the text is not a cipher text made under this key.</summary>
		public static string DecryptStringAES(string cipher, string key)
		{
			try
			{
				byte[] all = Convert.FromBase64String(cipher);
				using (Aes aes = Make(key))
					return Utf8.GetString(aes.DecryptCbc(new ReadOnlySpan<byte>(all, 16, all.Length - 16), new ReadOnlySpan<byte>(all, 0, 16)));
			}
			catch (Exception)
			{
				return null;
			}
		}
	}

	public class BitArray
	{
		readonly bool[] bits;

		public BitArray(int count) { bits = new bool[count]; }

		public bool this[int i]
		{
			get { return bits[i]; }
			set { bits[i] = value; }
		}

		public void Reset() { Array.Clear(bits, 0, bits.Length); }

		public override string ToString()
		{
			char[] c = new char[bits.Length];
			for (int i = 0; i < c.Length; i++)
				c[i] = bits[i] ? '1' : '0';
			return new string(c);
		}

		/// <summary>Reads what ToString wrote; null leaves every bit clear.</summary>
		public void FromString(string s)
		{
			Reset();
			if (s != null)
				for (int i = 0; i < Mathf.Min(s.Length, bits.Length); i++)
					bits[i] = s[i] == '1';
		}
	}
}
