using UnityEngine;
using Drakkar;

/// <summary>
/// Static facade over the native Android utilities class; outside Android every call only writes to
/// the Unity log.
/// </summary>
public class PlatformUtilities
{
	private static AndroidJavaClass _jUtilitiesBinding;
	private static UtilitiesManager _manager;

	static public UtilitiesManager manager
	{
		get
		{
			if( _manager == null )
			{
				GameObject go = new GameObject("UtilitiesManager");
				_manager = go.AddComponent<UtilitiesManager>();
				GameObject.DontDestroyOnLoad(go);
			}
			return _manager;
		}
	}
	/// <summary>
	/// Reading manager here creates the persistent UtilitiesManager object before any native call,
	/// so it exists to receive callbacks.
	/// </summary>
	static PlatformUtilities()
	{
		// The native binding is only created on Android; every Android branch below relies on this
		// and would throw on a null binding otherwise.
		if (manager && Application.platform == RuntimePlatform.Android)
		{
			_jUtilitiesBinding = new AndroidJavaClass("com.drakkardev.utilities.UtilitiesBinding");
		}
		else
		{
			Debug.Log("init native");
		}
	}

	/// <summary>
	/// Shows an alert view with the specified title and message.
	/// </summary>
	/// <param name='title'>
	/// Title.
	/// </param>
	/// <param name='message'>
	/// Message.
	/// </param>
	public static void ShowAlert(string title, string message)
	{
		ShowAlert (title,message,string.Empty,string.Empty);
	}
	/// <summary>
	/// Shows an alert view with the specified title, message and dissmiss button.
	/// </summary>
	/// <param name='title'>
	/// Title.
	/// </param>
	/// <param name='message'>
	/// Message.
	/// </param>
	/// <param name='dismissButton'>
	/// Dismiss button.
	/// </param>
	public static void ShowAlert(string title, string message, string dismissButton)
	{
		ShowAlert (title, message, dismissButton, string.Empty);
	}
	/// <summary>
	/// Shows an alert view with the specified title, message, dissmiss button and confirm button.
	/// </summary>
	/// <param name='title'>
	/// Title.
	/// </param>
	/// <param name='message'>
	/// Message.
	/// </param>
	/// <param name='dismissButton'>
	/// Dismiss button.
	/// </param>
	/// <param name='confirmButton'>
	/// Confirm button.
	/// </param>
	public static void ShowAlert(string title, string message, string dismissButton, string confirmButton)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			// Null arguments are dropped silently rather than passed to Java; empty strings from
			// the shorter overloads are still sent.
			if (title != null && message != null && dismissButton != null && confirmButton != null)
			{
				// The native method takes the confirm button before the dismiss button, the
				// reverse of this method's parameter order.
				_jUtilitiesBinding.CallStatic("ShowAlert",title,message,confirmButton,dismissButton);
			}
		}
		else
		{
			Debug.Log(title + ": " + message);
		}
	}
	
	/// <summary>
	/// Shows the web view.
	/// </summary>
	/// <param name='url'>
	/// URL.
	/// </param>
	public static void ShowWebView( string url )
	{
		ShowWebView(url, string.Empty);
	}

	/// <summary>
	/// Shows the web view.
	/// </summary>
	/// <param name='url'>
	/// URL.
	/// </param>
	/// <param name='title'>
	/// Title.
	/// </param>
	public static void ShowWebView( string url, string title )
	{
		string urlToOpen = string.Empty;
		
		// This dereferences url before the null check below, so a null url throws here on every
		// platform.
		if(!url.StartsWith("http://") && !url.StartsWith("https://"))
		{
			urlToOpen += "jar:file://" + Application.dataPath + "!/assets/";
		}
		urlToOpen += url;
		
		if (Application.platform == RuntimePlatform.Android)
		{
			if (title != null && url != null )
			{
				_jUtilitiesBinding.CallStatic("ShowWebView",title,urlToOpen);
			}
		}
		else
		{
			Debug.Log(title + ": " + url);
		}
	}

	public static void ShowProgressDialog()
	{
		ShowProgressDialog(string.Empty, false);
	}
	
	public static void ShowProgressDialog( string msg )
	{
		ShowProgressDialog(msg, false);
	}
	
	/// <summary>
	/// details is accepted but ignored; the dialog shows only msg and cannot be cancelled.
	/// </summary>
	public static void ShowProgressDialog( string msg, string details )
	{
		ShowProgressDialog(msg, false);
	}
	
	public static void ShowProgressDialog( string msg, bool isCancelable )
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			if (msg != null)
			{
				_jUtilitiesBinding.CallStatic("showProgressDialog",msg,isCancelable);
			}
		}
		else
		{
			Debug.Log("Progress: " + msg);
		}

	}
	
	public static void HideProgressDialog()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			_jUtilitiesBinding.CallStatic("endProgressDialog");
		}
		else
		{
			Debug.Log("Hide progress");
		}

	}

	/// <summary>
	/// filename is handed unchanged to the native gallery copy.
	/// </summary>
	public static void SaveToCameraRoll( string filename )
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			if (filename != null)
			{
				_jUtilitiesBinding.CallStatic("copyToGallery",filename);
			}
		}
		else
		{
			Debug.Log("copy: " + filename);
		}
	}
}
