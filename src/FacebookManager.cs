/*
 * Receives native callback messages by method name, one string argument each, updates static login
 * and username state, and raises the matching static event when it has subscribers. Awake renames
 * the object and, only for the first manager, runs the binding's init and authentication check.
 * Because all state and events are static, every manager instance shares them.
 */
using UnityEngine;


/// AppDelegate callbacks to this class to inform us of success/failure
public class FacebookManager : MonoBehaviour
{
	#region Events
	public static event FacebookEmptyDelegate authDidSucceedEvent;
	public static event FacebookErrorDelegate authDidFailEvent;
	public static event FacebookErrorDelegate authWasCancelledEvent;
	public static event FacebookEmptyDelegate logoutDidSucceedEvent;
	
	public static event FacebookEmptyDelegate dialogDidSucceedEvent;
	public static event FacebookErrorDelegate dialogDidFailEvent;
	public static event FacebookErrorDelegate dialogWasCancelledEvent;
	
	public static event FacebookObjectDelegate graphRequestDidSucceedEvent;
	public static event FacebookErrorDelegate graphRequestDidFailEvent;
	
	public static event FacebookEmptyDelegate imageUploadDidSucceedEvent;
	public static event FacebookErrorDelegate imageUploadDidFailEvent;
	#endregion
	
	#region Definitions
	/// <summary>
	/// Passed to FacebookBinding.init in Awake, so it must be assigned before the first manager's
	/// Awake runs.
	/// </summary>
	public static string kAppID = "YOUR_FACEBOOK_APP_ID";
	#endregion
	
	#region Members
	/// <summary>
	/// Holds the first manager's GameObject; later managers still rename themselves but skip init.
	/// </summary>
	public static GameObject instance;

	// these two are managed internally but public for anyone to check on the authenticated state and get the token when that is implemented
	public static bool authenticated;
	public static string accessToken;

	public static string username;

	public static bool wasPosting = false;
	
	public static FacebookPostParams currentData;
	#endregion


	/// <summary>
	/// The object takes a fixed name, because native callbacks find their receiver by game object name.
	/// </summary>
	void Awake()
	{
		if( FacebookBinding._showEditorLog ) 
			Debug.Log( "Facebook Manager awake()" );
		
		// Renaming happens before the instance check, so a second manager also takes this name.
		gameObject.name = "FacebookAndroidManager";

		if( instance == null )
		{
			instance = gameObject;

			FacebookBinding.init( FacebookManager.kAppID );
			// Off Android both binding calls return defaults, so authenticated and accessToken
			// keep their previous values.
			if( FacebookBinding.isAuthenticated() )
			{
				authenticated = true;
				accessToken = FacebookBinding.getAccessToken();
				Debug.Log("Access token received");
			}
		}
	}


	/// <summary>
	/// Each callback takes a single string because native messages carry one string; success
	/// callbacks like this one ignore it.
	/// </summary>
	public void authDidSucceed( string empty )
	{
		if( FacebookBinding._showEditorLog )
			Debug.Log( "--> Unity, FacebookManager - Login complete" );
		
		authenticated = true;
		// The null check is needed because raising an event with no subscribers throws a
		// NullReferenceException; every callback below follows the same pattern.
		if( authDidSucceedEvent != null )
			authDidSucceedEvent();
	}
	
	
	public void authDidFail( string error )
	{
		if( FacebookBinding._showEditorLog )
			Debug.Log( "--> Unity, FacebookManager - Login failed with error: " + error );
		
		authenticated = false;
		if( authDidFailEvent != null )
			authDidFailEvent( error );
	}


	/// <summary>
	/// Logs the same failure text as authDidFail, so the log alone does not tell a cancel from a
	/// failure, though a different event fires.
	/// </summary>
	public void authWasCancelled( string error )
	{
		if( FacebookBinding._showEditorLog )
			Debug.Log( "--> Unity, FacebookManager - Login failed with error: " + error );
		
		authenticated = false;
		if( authWasCancelledEvent != null )
			authWasCancelledEvent( error );
	}

	
	public void logoutDidSucceed( string empty )
	{
		if( FacebookBinding._showEditorLog )
			Debug.Log( "--> Unity, FacebookManager - Logout complete" );
		
		authenticated = false;
		if( logoutDidSucceedEvent != null )
			logoutDidSucceedEvent();
	}

	
	public void facebookUsernameComplete( string result )
	{
		if( FacebookBinding._showEditorLog )
			Debug.Log( "--> Unity, FacebookManager - Username request complete: " + result );
		
		// Stores the raw result string and raises no event; readers must poll username.
		username = result;
	}


	/// <summary>
	/// Leaves username at its previous value.
	/// </summary>
	public void facebookUsernameFailed( string error )
	{
		if( FacebookBinding._showEditorLog )
			Debug.Log( "--> Unity, FacebookManager - Username request failed with error: " + error );
	}

	
	public void dialogDidSucceed( string empty )
	{
		if( FacebookBinding._showEditorLog )
			Debug.Log( "--> Unity, FacebookManager - Dialog complete" );
		
		if( dialogDidSucceedEvent != null )
			dialogDidSucceedEvent();
	}	
	
	
	public void dialogDidFail( string error )
	{
		if( FacebookBinding._showEditorLog )
			Debug.Log( "--> Unity, FacebookManager - Dialog failed with error: " + error );
		
		if( dialogDidFailEvent != null )
			dialogDidFailEvent( error );
	}

	
	public void dialogWasCancelled( string error )
	{
		if( FacebookBinding._showEditorLog )
			Debug.Log( "--> Unity, FacebookManager - Dialog cancelled" );
		
		if( dialogWasCancelledEvent != null )
			dialogWasCancelledEvent( error );
	}

	public void graphRequestDidSucceed( string response )
	{
		if( FacebookBinding._showEditorLog )
			Debug.Log( "--> Unity, FacebookManager - GraphAPI request complete" );
		
		if( graphRequestDidSucceedEvent != null )
			graphRequestDidSucceedEvent( MiniJSON.jsonDecode( response ) );
	}

	
	public void graphRequestDidFail( string error )
	{
		if( FacebookBinding._showEditorLog )
			Debug.Log( "--> Unity, FacebookManager - GraphAPI request failed with error: " + error );
		
		if( graphRequestDidFailEvent != null )
			graphRequestDidFailEvent( error );
	}

	
	public void imageUploadDidSucceed( string response )
	{
		if( FacebookBinding._showEditorLog )
			Debug.Log( "--> Unity, FacebookManager - Image upload completed: " + response );
		
		// The response string is logged but not forwarded; handlers receive no arguments.
		if( imageUploadDidSucceedEvent != null )
			imageUploadDidSucceedEvent();
	}

	
	public void imageUploadDidFail( string error )
	{
		if( FacebookBinding._showEditorLog )
			Debug.Log( "--> Unity, FacebookManager - Image upload failed" );
		
		if( imageUploadDidFailEvent != null )
			imageUploadDidFailEvent( error );
	}
	
	#region Delegates
	public delegate void FacebookDataDelegate( FacebookPostParams data );
	public delegate void FacebookEmptyDelegate();
	public delegate void FacebookErrorDelegate( string error );
	public delegate void FacebookObjectDelegate( object result );
	#endregion
	
}
