using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class GameCenterManager : MonoBehaviour
{
	#region Events
	public static event GameCenterEmptyEventHandler playerAuthenticationSuccessfulEvent;
	public static event GameCenterErrorEventHandler playerAuthenticationFailedEvent;
	
	public static event GameCenterEmptyEventHandler reportAchievementSuccessfulEvent;
	public static event GameCenterErrorEventHandler reportAchievementFailedEvent;
	
	/// Defines the delegate for when GameCenterManager successfully does a achievements reset
	public static event GameCenterEmptyEventHandler resetAchievementSuccessfulEvent;
	
	/// Defines the delegate for when GameCenterManager fails to do a achievements reset
	public static event GameCenterErrorEventHandler resetAchievementFailedEvent;
	
	/// Defines the delegate for when GameCenterManager successfully retrieves the achievement list
	public static event GameCenterAchievementListEventHandler receiveAchievementSuccessfulEvent;
	
	/// Defines the delegate for when GameCenterManager fails to retrieve the achievement list
	public static event GameCenterErrorEventHandler receiveAchievementFailedEvent;
	
	public static event GameCenterEmptyEventHandler reportLeaderboardSuccessfulEvent;
	public static event GameCenterErrorEventHandler reportLeaderboardFailedEvent;
	#endregion
	
	#region  Members
	
	// Bundle name to add to the keys
	public string bundle = "com.example.game.gca.";
	
	
	// List of the received achievements
	// Update if needed
	public List<GameCenterAchievement> achievementList;
	
	/// <summary>
	/// Unused scratch fields.
	/// </summary>
	private int i;
	private string str;
	#endregion


	void Awake()
	{
		// Registers with the binding first so duplicate managers are disabled before they set up
		// state.
		GameCenterBinding.Init( this );
		
		// Init the achievement list
		achievementList = new List<GameCenterAchievement>();
	}
	
	#region Message from Native
	/// Receives the result from Native
	public void playerAuthenticationSuccessful( string empty )
	{
		if( playerAuthenticationSuccessfulEvent != null )
			playerAuthenticationSuccessfulEvent();
	}
	
	
	/// Receives the result from Native
	public void playerAuthenticationFailed( string error )
	{
		if( playerAuthenticationFailedEvent != null )
			playerAuthenticationFailedEvent( error );
	}
	
	
	/// Receives the result from Native
	public void reportAchievementSuccessful( string empty )
	{
		if( reportAchievementSuccessfulEvent != null )
			reportAchievementSuccessfulEvent();
	}
	
	
	/// Receives the result from Native
	public void reportAchievementFailed( string error )
	{
		if( reportAchievementFailedEvent != null )
			reportAchievementFailedEvent( error );
	}
	
	/// Receives the result from Native
	public void resetAchievementSuccessful( string empty )
	{
		if( resetAchievementSuccessfulEvent != null )
			resetAchievementSuccessfulEvent();
	}
	
	
	/// Receives the result from Native
	public void resetAchievementFailed( string error )
	{
		if( resetAchievementFailedEvent != null )
			resetAchievementFailedEvent( error );
	}
	
	
	/// Receives the result from Native
	public void receiveAchievementSuccessful( string jsonString )
	{
		// Unserialize the list of hashtables.
		ArrayList returnObj = ( ArrayList )MiniJSON.jsonDecode( jsonString );
		
		// Clean the current achievementList
		achievementList.Clear();
		
		foreach( Hashtable o in returnObj )
		{
			// Construct a proper Hashtable to use in GameCenterAchievementConstructor 
			var achievementObject = new GameCenterAchievement( o );
			achievementList.Add( achievementObject );
		}
		
		if( receiveAchievementSuccessfulEvent != null )
			receiveAchievementSuccessfulEvent( achievementList );
	}
	
	
	/// Receives the result from Native
	public void receiveAchievementFailed( string error )
	{
		if( receiveAchievementFailedEvent != null )
			receiveAchievementFailedEvent( error );
	}
	
	public void reportLeaderboardSuccessful( string empty )
	{
		if( reportLeaderboardSuccessfulEvent != null )
			reportLeaderboardSuccessfulEvent();
	}


	public void reportLeaderboardFailed( string error )
	{
		if( reportLeaderboardFailedEvent != null )
			reportLeaderboardFailedEvent( error );
	}
	#endregion
		
	#region Delegates
	/// Event handler with a String Response, used for simple alert, also authentication error
	public delegate void GameCenterStringEventHandler( string response );
	public delegate void GameCenterEmptyEventHandler();
	public delegate void GameCenterErrorEventHandler( string error );
	public delegate void GameCenterAchievementListEventHandler( List<GameCenterAchievement> objectList );
	#endregion
}
