/*
 * Relays native messages, each carrying one string, to static events, checking each event for
 * subscribers first so that an empty event is never invoked.
 */
using UnityEngine;


public class UtilitiesManager : MonoBehaviour
{
	#region Events

	public static event PlatformUtilitiesStringDelegate alertDialogReturnButtonEvent;
	
	public static event PlatformUtilitiesEmptyDelegate webViewClosedEvent;	
	public static event PlatformUtilitiesEmptyDelegate copyImageCorrectEvent;

	public static event PlatformUtilitiesErrorDelegate copyImageErrorEvent;

	public static event PlatformUtilitiesEmptyDelegate progressCompletedEvent;
	public static event PlatformUtilitiesEmptyDelegate progressCanceledEvent;
	#endregion


	
	#region PlatformUtilities

	/// <summary>
	/// The message text is forwarded unchanged to subscribers.
	/// </summary>
	public void alertDialogReturnButton(string message)
	{
		if (alertDialogReturnButtonEvent != null ) {
			alertDialogReturnButtonEvent(message);
		}
	}

	public void webViewClosed( string empty )
	{
		if( webViewClosedEvent != null )
			webViewClosedEvent();
	}


	/// <summary>
	/// Copy image correct. Copy result image to the Share folder correct
	/// </summary>
	/// <param name='empty'>
	/// Empty.
	/// </param>
	public void CopyImageCorrect(string empty)
	{
	   // The string argument is ignored; handlers receive no arguments.
	   if(copyImageCorrectEvent != null)
		{
		  copyImageCorrectEvent();
		}
	}

	public void copyImageError(string error)
	{
		// The error text is forwarded as the handler's only argument.
		if(copyImageErrorEvent != null)
		{
			copyImageErrorEvent(error);
		}
	}

	public void progressCompleted( string empty )
	{
		if( progressCompletedEvent != null )
			progressCompletedEvent();
	}	
	
	
	/// <summary>
	/// As with progressCompleted, the argument is dropped and handlers get no arguments.
	/// </summary>
	public void progressCanceled( string empty )
	{
		if( progressCanceledEvent != null )
			progressCanceledEvent();
	}
	#endregion

	#region Delegates
	public delegate void PlatformUtilitiesEmptyDelegate();
	public delegate void PlatformUtilitiesErrorDelegate( string error );
	public delegate void PlatformUtilitiesStringDelegate( string message );
	#endregion
}
