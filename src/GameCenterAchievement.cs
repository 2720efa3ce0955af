/*
 * Holds one achievement built from a decoded JSON hashtable and prints it as a short or verbose
 * summary.
 */
using System;
using System.Collections;


public struct GameCenterAchievement
{
	public string identifier;
	public float percentComplete;
	public bool hidden;
	public string localizedTitle;
	public string localizedPreDescription;
	public string localizedDescription;

	/// Builds the achievement from a decoded JSON hashtable
	public GameCenterAchievement( Hashtable constructor )
	{
		identifier = (string)constructor["identifier"];
		// Convert.ToSingle accepts any boxed number the decoder produces, so a double 50.0 becomes
		// 50f; a missing key yields null, which converts to 0.
		percentComplete = Convert.ToSingle( constructor["percentComplete"] );
		// Any value above zero counts as hidden, so 1 or true gives true and 0 or a missing key
		// gives false.
		hidden = Convert.ToSingle( constructor["hidden"] ) > 0f;
		// The localized texts are not read from the hashtable and start empty.
		localizedTitle = string.Empty;
		localizedPreDescription = string.Empty;
		localizedDescription = string.Empty;
	}

	public override string ToString()
	{
		return ToString( false );
	}

	public string ToString( bool verbose )
	{
		string strAchievement = "GameCenterAchievement\n";
		strAchievement += "Identifier: (string)\"" + identifier + "\"\n";
		strAchievement += "Percent: (float)" + percentComplete + "\n";

		if( verbose )
		{
			strAchievement += "Hidden: (bool)\"" + hidden + "\"\n";
			strAchievement += "Localized title: (string)\"" + localizedTitle + "\"\n";
			strAchievement += "Localized pre-description: (string)\"" + localizedPreDescription + "\"\n";
			strAchievement += "Localized description: (string)\"" + localizedDescription + "\"\n";
		}

		return strAchievement;
	}
}
