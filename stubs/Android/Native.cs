// Stand-in for the Android side: the Java class names the scripts load, and the UnitySendMessage the plug-ins answer with.
using System;
using System.Collections.Generic;

namespace UnityEngine.AndroidPlugins
{
	static class Native
	{
		internal static readonly Dictionary<string, Type> Classes = new Dictionary<string, Type>
		{
			{ "com.drakkardev.storekit.StoreKitBinding", typeof(StoreKitBinding) },
			{ "com.prime31.FacebookPlugin", typeof(FacebookPlugin) },
			{ "com.drakkardev.utilities.UtilitiesBinding", typeof(UtilitiesBinding) },
			{ "android.os.Bundle", typeof(Bundle) },
			{ "java.lang.String", typeof(JavaString) },
		};

		// As the native side does: a message to a GameObject that does not exist is dropped.
		internal static void Send(string objectName, string method, string arg)
		{
			var go = GameObject.Find(objectName);
			if (go != null)
				go.SendMessage(method, arg);
		}
	}
}
