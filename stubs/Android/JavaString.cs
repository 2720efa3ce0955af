// Stand-in for java.lang.String: holds the text the bindings build it from.
namespace UnityEngine.AndroidPlugins
{
	class JavaString
	{
		public readonly string Value;

		public JavaString(string value)
		{
			Value = value;
		}
	}
}
