/*
 * Exposes the native Android Facebook plugin to game code as static methods. The static
 * constructor fetches the plugin singleton once, and each method that reaches it first checks for
 * Android, then forwards its arguments by Java method name or by a raw JNI method ID and
 * signature. Dialog and graph calls build an Android Bundle and copy each non-empty string into it
 * with putString before handing it over. A few methods make no native call and only log. Results
 * are not returned here; these methods return void or a default value.
 */
using System.Collections.Generic;
using System;

using UnityEngine;


// http://developers.facebook.com/docs/reference/api/

#region Facebook Binding

// Entry point to access the Facebook Binding
public class FacebookBinding
{
	#region Constants and members
	/// <summary>
	/// Constant true on every platform, so the per-method platform checks, not this flag, decide
	/// whether native calls run.
	/// </summary>
	public const bool isSupported = true;
	/// <summary>
	/// Gates most of the log lines in this class and in FacebookManager; init, the static
	/// constructor, graphRequest and postImage ignore it.
	/// </summary>
	public static bool _showEditorLog = true;

	/// <summary>
	/// Stays null off Android because the static constructor returns early, so every method that
	/// dereferences it checks the platform first.
	/// </summary>
	private static AndroidJavaObject _facebookPlugin = null;
	#endregion

	/// <summary>
	/// The static constructor runs on first use of any member and fetches the singleton from the
	/// native plugin class; off Android the class cannot be loaded, which is why the constructor and
	/// every call are guarded by a platform check.
	/// </summary>
	static FacebookBinding()
	{
		if(Application.platform != RuntimePlatform.Android)
			return;
		
		Debug.Log("Android Facebook Init 1");
		// The using block disposes only the Java class reference; the instance returned by the
		// static call is a separate reference kept in the static field.
		using (AndroidJavaClass cls_FacebookPlugin = new AndroidJavaClass("com.prime31.FacebookPlugin"))
		{
			Debug.Log("Android Facebook Init 2");
			_facebookPlugin = cls_FacebookPlugin.CallStatic<AndroidJavaObject>("instance");
			Debug.Log("Android Facebook Init 3: " + _facebookPlugin);
		}
	}

	#region Login and authentication calls
	// Opens a Facebook session with the publish_actions permission.
	public static bool init(string applicationID)
	{
		if(Application.platform != RuntimePlatform.Android)
			return false;
		
		Debug.Log("Facebook Plugin: init()");
		// Returns the Java init result on Android and false elsewhere, so a false result alone
		// does not tell platform and failure apart.
		return _facebookPlugin.Call<bool>("init", applicationID);
	}

	// Checks if the FacebookPlugin has already been authenticated.
	public static bool isAuthenticated()
	{
		if(Application.platform != RuntimePlatform.Android)
			return false;
		
		if( _showEditorLog )
			Debug.Log( "Facebook Plugin: isAuthenticated()\n" );

		// On Android this logs and returns false without any native call, so FacebookManager.Awake
		// does not take its authenticated branch.
		return false;
	}

	//Gets the saved access token from prefs if it is available
	public static string getAccessToken()
	{
		if(Application.platform != RuntimePlatform.Android)
			return string.Empty;
		
		if( _showEditorLog )
			Debug.Log( "Facebook Plugin: getAccessToken()\n" );
			
		// Returns an empty string on Android as well, with no native call.
		return string.Empty;
	}

	/// <summary>
	/// Has no platform check and no native call; it only logs.
	/// </summary>
	public static void setPermissions( FacebookPermissions permissions )
	{
		if( _showEditorLog )
			Debug.Log( "Facebook Plugin: setPermissions()\n" );
	}

	//Shows the Facebook login dialog
	public static void login()
	{
		if(Application.platform != RuntimePlatform.Android)
			return;
		
		if( _showEditorLog )
			Debug.Log( "Facebook Plugin: login()\n" );
		
		UnityEngine.Debug.Log("Facebook: Arriva al login");
		// Forwards a zero-length array to the overload below, so the native dialog receives an
		// empty String[].
		login( new string[0] );
	}

	public static void login(string [] permissions)
	{
		if(Application.platform != RuntimePlatform.Android)
			return;
		
		if( _showEditorLog )
			Debug.Log( "Facebook Plugin: login()\n" );
		
		// The descriptor names a Java method that takes String[] and returns void, and it must
		// match the native method exactly for the lookup to succeed.
		var mid = AndroidJNI.GetMethodID( _facebookPlugin.GetRawClass(), "showLoginDialog", "([Ljava/lang/String;)V" );
		AndroidJNI.CallVoidMethod( _facebookPlugin.GetRawObject(), mid, AndroidJNIHelper.CreateJNIArgArray( new object[] { permissions } ) );
	}
	
	//Log out of Facebook
	public static void logout()
	{
		if(Application.platform != RuntimePlatform.Android)
			return;
		
		if( _showEditorLog )
			Debug.Log( "Facebook Plugin: logout()\n" );
		
		_facebookPlugin.Call("logout");
	}
	#endregion


	public static void getUsername()
	{
		if( _showEditorLog )
			Debug.Log( "Facebook Plugin: getUsername()\n" );
	}

	public static void postToWall()
	{
		if( _showEditorLog )
			Debug.Log( "Facebook Plugin: postToWall()\n" );
	}

	#region Dialog calls
	//Shows a general dialog where the user can enter free form user data to post to Facebook
	public static void showPostMessageDialog()
	{
		if(Application.platform != RuntimePlatform.Android)
			return;
		
		if( _showEditorLog )
			Debug.Log( "Facebook Plugin: showPostMessageDialog()\n" );

		_facebookPlugin.Call("showPostMessageDialog");
	}

	/// <summary>
	/// Makes no native call and has no platform check; it only logs, under the postToWall label.
	/// </summary>
	public static void showPostMessageDialog(string message)
	{
		if( _showEditorLog )
			Debug.Log( "Facebook Plugin: postToWall()\n" );
	}
	
	//Shows the dialog with his preset message - not of much value but here for completeness
	public static void showPostMessageDialog(string message, string link,string linkName, string linkToImage, string caption)
	{
		if(Application.platform != RuntimePlatform.Android)
			return;
		
		if( _showEditorLog )
		  Debug.Log( "Facebook Plugin: showPostMessageDialogWithOptions()\n"
		             + "message: " + message + "\n"
		             + "link: " + link + "\n"
		             + "linkName: " + linkName + "\n"
		             + "linkToImage: " + linkToImage + "\n"
		             + "caption: " + caption );

		// Values go into an Android Bundle under the keys link, name, picture and caption; message
		// is logged but not put into the bundle.
		using (var bundle = new AndroidJavaObject("android.os.Bundle"))
		{
			//private methodPutStringBundle
			var midBundlePutString = AndroidJNI.GetMethodID( bundle.GetRawClass(), "putString", "(Ljava/lang/String;Ljava/lang/String;)V" );

			// One args array is reused for every putString call, and both slots are overwritten
			// before each call. For example, with only link and caption set, two putString calls
			// run and the bundle holds two entries.
			object[] args = new object[2];
			// A null or empty value skips its key entirely, so the native side sees the key as
			// absent rather than as empty.
			if( link != null && link != string.Empty )
			{
				args[0] = new AndroidJavaObject( "java.lang.String", "link" );
				args[1] = new AndroidJavaObject( "java.lang.String", link );
				AndroidJNI.CallVoidMethod( bundle.GetRawObject(), midBundlePutString, AndroidJNIHelper.CreateJNIArgArray( args ) );
			}
			if( linkName != null && linkName != string.Empty )
			{
				args[0] = new AndroidJavaObject( "java.lang.String", "name" );
				args[1] = new AndroidJavaObject( "java.lang.String", linkName );
				AndroidJNI.CallVoidMethod( bundle.GetRawObject(), midBundlePutString, AndroidJNIHelper.CreateJNIArgArray( args ) );
			}
			if( linkToImage != null && linkToImage != string.Empty )
			{
				args[0] = new AndroidJavaObject( "java.lang.String", "picture" );
				args[1] = new AndroidJavaObject( "java.lang.String", linkToImage );
				AndroidJNI.CallVoidMethod( bundle.GetRawObject(), midBundlePutString, AndroidJNIHelper.CreateJNIArgArray( args ) );
			}
			if( caption != null && caption != string.Empty )
			{
				args[0] = new AndroidJavaObject( "java.lang.String", "caption" );
				args[1] = new AndroidJavaObject( "java.lang.String", caption );
				AndroidJNI.CallVoidMethod( bundle.GetRawObject(), midBundlePutString, AndroidJNIHelper.CreateJNIArgArray( args ) );
			}

			// The bundle is passed by Java method name, and the using block disposes its C# handle
			// after the call returns.
			_facebookPlugin.Call("showPostMessageDialogWithOptions", bundle);
		}
	}

	/// <summary>
	/// Works like the five-string overload but reads from objParams, which must be non-null; its
	/// message and description are not copied into the bundle.
	/// </summary>
	public static void showPostMessageDialog(FacebookPostParams objParams )
	{
		if(Application.platform != RuntimePlatform.Android)
			return;
		
		if( _showEditorLog )
		  Debug.Log( "Facebook Plugin: showPostMessageDialogWithParams()\n"
		             + "message: " + objParams.message + "\n"
		             + "link: " + objParams.link + "\n"
		             + "linkName: " + objParams.linkName + "\n"
		             + "linkToImage: " + objParams.linkToImage + "\n"
		             + "caption: " + objParams.caption );
		
		using (var bundle = new AndroidJavaObject("android.os.Bundle"))
		{
			//private methodPutStringBundle
			var midBundlePutString = AndroidJNI.GetMethodID( bundle.GetRawClass(), "putString", "(Ljava/lang/String;Ljava/lang/String;)V" );
			
			object[] args = new object[2];
			if( objParams.link != null && objParams.link != string.Empty )
			{
				args[0] = new AndroidJavaObject( "java.lang.String", "link" ); 
				args[1] = new AndroidJavaObject( "java.lang.String", objParams.link );
				AndroidJNI.CallVoidMethod( bundle.GetRawObject(), midBundlePutString, AndroidJNIHelper.CreateJNIArgArray( args ) );
			}
			if( objParams.linkName != null && objParams.linkName != string.Empty )
			{
				args[0] = new AndroidJavaObject( "java.lang.String", "name" );
				args[1] = new AndroidJavaObject( "java.lang.String", objParams.linkName );
				AndroidJNI.CallVoidMethod( bundle.GetRawObject(), midBundlePutString, AndroidJNIHelper.CreateJNIArgArray( args ) );
			}
			if( objParams.linkToImage != null && objParams.linkToImage != string.Empty )
			{
				args[0] = new AndroidJavaObject( "java.lang.String", "picture" );
				args[1] = new AndroidJavaObject( "java.lang.String", objParams.linkToImage );
				AndroidJNI.CallVoidMethod( bundle.GetRawObject(), midBundlePutString, AndroidJNIHelper.CreateJNIArgArray( args ) );
			}
			if( objParams.caption != null && objParams.caption != string.Empty )
			{
				args[0] = new AndroidJavaObject( "java.lang.String", "caption" );
				args[1] = new AndroidJavaObject( "java.lang.String", objParams.caption );
				AndroidJNI.CallVoidMethod( bundle.GetRawObject(), midBundlePutString, AndroidJNIHelper.CreateJNIArgArray( args ) );
			}
			
			_facebookPlugin.Call("showPostMessageDialogWithOptions", bundle);
		}
	}
	#endregion Dialog calls

	#region Graph calls
	// Makes a request to the Facebook GraphAPI
	// Pass a list of name/value pairs in that will be sent up as parameters
	//
	// graphPath: string
	// httpMethod: http://developers.facebook.com/docs/reference/api/ (ie. GET, POST, DELETE)
	public static void graphRequest( string graphPath, string httpMethod, Dictionary<string,string> parameters )
	{
		if(Application.platform != RuntimePlatform.Android)
			return;

		// Unlike the dialog calls, this method writes no log line before it builds the bundle.
		using (var bundle = new AndroidJavaObject("android.os.Bundle"))
		{
			var midBundlePutString = AndroidJNI.GetMethodID( bundle.GetRawClass(), "putString", "(Ljava/lang/String;Ljava/lang/String;)V" );

			object[] args = new object[2];
			// A null dictionary leaves the bundle empty, and each pair becomes one putString
			// entry; for example, {"fields":"id"} gives a single entry named fields.
			if(parameters != null)
			{
				foreach(var kv in parameters)
				{
					args[0] = new AndroidJavaObject("java.lang.String", kv.Key);
					args[1] = new AndroidJavaObject("java.lang.String", kv.Value);
					AndroidJNI.CallVoidMethod( bundle.GetRawObject(), midBundlePutString, AndroidJNIHelper.CreateJNIArgArray( args ) );
				}
			}
			
			// The Java method is resolved by name with two strings and the Bundle as arguments.
			_facebookPlugin.Call("graphRequest",graphPath,httpMethod,bundle);
		}
	}
	#endregion
	#region Images and uploading calls

	// Allows a 128x128 image or less to be uploaded to Facebook
	public static void postImage( byte[] imageData, string caption )
	{
		if(Application.platform != RuntimePlatform.Android)
			return;
		
		// The descriptor takes a byte[] and a String and returns void; the JNI helper turns
		// imageData into a Java byte array.
		var mid = AndroidJNI.GetMethodID( _facebookPlugin.GetRawClass(), "postImage", "([BLjava/lang/String;)V" );
		AndroidJNI.CallVoidMethod( _facebookPlugin.GetRawObject(), mid, AndroidJNIHelper.CreateJNIArgArray( new object[] { imageData, caption } ) );
	}        
	#endregion

}
#endregion
