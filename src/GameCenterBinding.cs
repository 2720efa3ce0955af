using System;
using UnityEngine;


public class GameCenterBinding
{
	#region Constants and members
	private const string ManagerName = "GameCenterManager";
	private static GameCenterManager _manager = null;

	private static bool isGameCenterEnabled = false;
	#endregion
	
	
	/// Gets the instance of the GameCenterManager class
	public static GameCenterManager sharedInstance()
	{
		if( _manager == null )
		{
			// The manager is created lazily from a Resources prefab named "GameCenterManager";
			// that prefab must carry the component or Init logs a warning and null is returned.
			var go = UnityEngine.Object.Instantiate( Resources.Load( ManagerName, typeof( GameObject ) ) ) as GameObject;
			Init( go.GetComponent<GameCenterManager>() );
		}
		return _manager;
	}
	
	
	/// Init GameCenter manager
	public static void Init( GameCenterManager wannabeManager )
	{
		if( wannabeManager == null )
		{
			Debug.LogWarning( "GameCenter Init called without a valid manager instance" );
			return;
		}
		
		// The first manager wins and persists across scenes; any later instance is deactivated so
		// only one receives native messages.
		if( _manager == null )
		{
			// Init the object
			_manager = wannabeManager;
			
			// Make sure the game object survive the scene load
			GameObject.DontDestroyOnLoad( _manager.gameObject );
			
			// Set the runtime name for easy access
			_manager.gameObject.name = ManagerName;
			
			// Make sure the gameobject is active
			_manager.gameObject.active = true;
		}
		else if( wannabeManager != _manager )
			wannabeManager.gameObject.active = false;
	}

	
	public static bool isGameCenterAvailable()
	{
		return isGameCenterEnabled;
	}

	
	/// Authenticates the Local Player
	public static void autenticateLocalPlayer()
	{
		// The flag is never set to true here, so this always returns early.
		if (!isGameCenterEnabled) {
			return;	
		}

		#warning GameCenter bindings is temporally DISABLED in the native iOS implementation
	}


	// true if the passed in local player is authenticated
	public static bool isPlayerAuthenticated()
	{
		return false;
	}


	// gets the authenticated local player alias
	public static string playerAlias()
	{
		return string.Empty;
	}

	// gets the player identifier of the local player
	public static string playerIdentifier()
	{
		return string.Empty;
	}

	// shows the in game iOS achievements view
	public static void showAchievements()
	{
	}


	// reports a new achievement for the current player
	public static void reportAchievement( string identifier, float percent )
	{
	}


	// retrieves the metadata for all achievements for the selected game
	public static void retrieveAchievementMetadata()
	{
	}

	/// Retrieves the players achievements for the selected game
	public static void retrieveAchievements()
	{
	}

	
	/// Resets all the achievements for the local player
	public static void resetAchievements()
	{
	}

	/// Show the leaderboards screen for the ids and timescopes sent in.
	public static void showLeaderboards()
	{
	}
	
	public static void setModalTransitionStyle(UIModalTransitionStyle modalTransitionStyle)
	{
	}

}
