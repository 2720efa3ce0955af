// Stand-in for the plug-in com.drakkardev.utilities.UtilitiesBinding: prints the alerts, web views and progress dialogs it would show.
using System;

namespace UnityEngine.AndroidPlugins
{
	public class UtilitiesBinding
	{
		const string Manager = "UtilitiesManager";

		public static void ShowAlert(string title, string message, string confirmButton, string dismissButton)
		{
			Console.WriteLine("[alert] " + title + ": " + message);
			string first = confirmButton != string.Empty ? confirmButton : dismissButton;
			if (first == string.Empty)
				return;
			Native.Send(Manager, "alertDialogReturnButton", first);
		}

		public static void ShowWebView(string title, string url)
		{
			Console.WriteLine("[webview] " + title + ": " + url);
			Native.Send(Manager, "webViewClosed", string.Empty);
		}

		public static void showProgressDialog(string message, bool isCancelable)
		{
			Console.WriteLine("[progress] " + message);
		}

		public static void endProgressDialog()
		{
			Console.WriteLine("[progress] done");
		}
	}
}
