/*
 * Subscribes to static GameCenterManager events while enabled and unsubscribes while disabled. A
 * successful login asks for the achievement list, a failed login shows an alert, and a received
 * list is merged with the local Equip.Achievements flags.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GameCenterSync : MonoBehaviour
{
	/// When enabled, subscribe to events
	public void OnEnable()
	{
		GameCenterManager.playerAuthenticationSuccessfulEvent += playerAuthenticationSuccessfulEvent;
		GameCenterManager.playerAuthenticationFailedEvent += playerAuthenticationFailedEvent;
		
		GameCenterManager.receiveAchievementSuccessfulEvent += SyncAchievements;
	}
	
	/// <summary>
	/// Removal matters because the events are static and would otherwise keep calling this
	/// component after it is disabled.
	/// </summary>
	public void OnDisable()
	{

		GameCenterManager.playerAuthenticationSuccessfulEvent -= playerAuthenticationSuccessfulEvent;
		GameCenterManager.playerAuthenticationFailedEvent -= playerAuthenticationFailedEvent;		
        GameCenterManager.receiveAchievementSuccessfulEvent -= SyncAchievements;
	}

	public void playerAuthenticationSuccessfulEvent()
	{
		//get a up to date list of achievements
		GameCenterBinding.retrieveAchievements();
	}
	
	public void playerAuthenticationFailedEvent(string error)
	{
		// The native error text is shown as the alert body.
		PlatformUtilities.ShowAlert("Game Center",error);
	}
	
	///	<summary>
	///  Sync Achievement Percent. Pushes to the offline or server achievements database which is higher. Only unlike achievements
	///	</summary>
    public void SyncAchievements(List<GameCenterAchievement> remoteAchievements )
    {
      foreach(GameCenterAchievement remoteAchievement in remoteAchievements)
        {  
			// Keeps the text after the last dot, so "a.b.FirstWin" gives "FirstWin"; with no dot,
			// LastIndexOf returns -1 and the whole identifier is kept.
			string keyAchievement = remoteAchievement.identifier.Substring(remoteAchievement.identifier.LastIndexOf(".")+1);
			// Enum.Parse throws ArgumentException when the key is not an ACHIEVEMENTS name, which
			// stops the loop for the remaining entries; the enum value indexes Equip.Achievements.
			int enumAchievement = (int) Enum.Parse(typeof(ACHIEVEMENTS), keyAchievement);
			
			
			// Local false and remote 100 sets the flag, and the next test then fails, so nothing
			// is reported; local true and remote 40 reports 100.
			if (!Equip.Achievements[enumAchievement] && remoteAchievement.percentComplete >= 100.0f ) {
				Equip.Achievements[enumAchievement] = true;
			}
			if (Equip.Achievements[enumAchievement] && remoteAchievement.percentComplete < 100) {
					GameCenterBinding.reportAchievement(remoteAchievement.identifier,100);
			} 
			
		}
    }
	
}
