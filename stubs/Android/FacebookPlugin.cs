// Stand-in for the social plug-in com.prime31.FacebookPlugin: signs in and posts at once, answering the FacebookAndroidManager object.
using System;

namespace UnityEngine.AndroidPlugins
{
	public class FacebookPlugin
	{
		const string Manager = "FacebookAndroidManager";
		static readonly FacebookPlugin plugin = new FacebookPlugin();

		public static FacebookPlugin instance()
		{
			return plugin;
		}

		public bool init(string applicationID)
		{
			return true;
		}

		public void showLoginDialog(string[] permissions)
		{
			Console.WriteLine("[facebook] login");
			Native.Send(Manager, "authDidSucceed", string.Empty);
		}

		public void logout()
		{
			Console.WriteLine("[facebook] logout");
			Native.Send(Manager, "logoutDidSucceed", string.Empty);
		}

		public void showPostMessageDialog()
		{
			Console.WriteLine("[facebook] post: ");
			Native.Send(Manager, "dialogDidSucceed", string.Empty);
		}

		public void showPostMessageDialogWithOptions(Bundle options)
		{
			Console.WriteLine("[facebook] post: " + options);
			Native.Send(Manager, "dialogDidSucceed", string.Empty);
		}
	}
}
