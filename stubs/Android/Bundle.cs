// Stand-in for android.os.Bundle: holds the strings the bindings put into it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.AndroidPlugins
{
	public class Bundle
	{
		public readonly Dictionary<string, string> Values = new Dictionary<string, string>();

		public void putString(string key, string value)
		{
			Values[key] = value;
		}

		public override string ToString()
		{
			return string.Join(", ", Values.Select(kv => kv.Key + ": " + kv.Value));
		}
	}
}
