using UnityEngine;
using System.Collections.Generic;
using Drakkar;

/// <summary>
/// Static facade over the native billing class; results come back as messages to the
/// StoreKitManager object.
/// </summary>
public class StoreKitBindings
{	
	private const string ManagerName = "StoreKitManager";

	private static StoreKitManager _manager;
	private static AndroidJavaClass _jStoreKitBindings;

	/// <summary>
	/// Loads the StoreKitManager prefab from Resources on first use; the prefab must carry a
	/// StoreKitManager component.
	/// </summary>
	public static StoreKitManager sharedManager()
	{
		if( _manager == null )
		{
			GameObject go = Object.Instantiate(Resources.Load(ManagerName, typeof(GameObject))) as GameObject;
			// The prefab's own Awake may already have called Init; Init keeps whichever manager
			// registered first.
			StoreKitBindings.Init(go.GetComponent<StoreKitManager>());
		}

		return _manager;
	}

	/// <summary>
	/// Sets up the StoreKitManager and the native binding if they don't already exist.
	/// </summary>
	/// <param name='wannabeManager'>
	/// C# representation of the StoreKitManager. We use this to send all delegates from the native side back to. 
	/// </param>
	public static void Init( StoreKitManager wannabeManager )
	{
		if( wannabeManager == null )
		{
			Debug.LogWarning( "StoreKit Init called without a valid manager instance" );
			return;
		}
			
		// if we don't already have a manager, set it up!
		if( _manager == null )
		{
			_manager = wannabeManager;

			// Make sure the GameObject cannot be destroyed
			Object.DontDestroyOnLoad( wannabeManager.gameObject );
			// The object is renamed to ManagerName because native callbacks find their receiver by
			// GameObject name.
			wannabeManager.gameObject.name = ManagerName;
			wannabeManager.gameObject.active = true;
			
			if (Application.platform == RuntimePlatform.Android)
			{
				_jStoreKitBindings = new AndroidJavaClass("com.drakkardev.storekit.StoreKitBinding");
				
				// An empty secret starts the native billing without one; a null secret is not
				// empty and would be passed through.
				if (wannabeManager.sharedSecretGoogleplay != string.Empty)
				{
					_jStoreKitBindings.CallStatic("Init",wannabeManager.sharedSecretGoogleplay);
				}
				else
				{
					_jStoreKitBindings.CallStatic("Init");
				}
			}
		}
		else if( wannabeManager != _manager )
		{
			wannabeManager.gameObject.active = false;
		}
	}

	/// <summary>
	/// Boolean check to see if this user's device is able to make payments
	/// </summary>
	public static bool canMakePayments()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			return _jStoreKitBindings.CallStatic<bool>("CanMakePayments");
		}
		else
		{
			// Outside Android this reports the debug flag, so payments look available only when
			// useDebugData is set.
			return _manager.useDebugData;
		}
	}

	/// <summary>
	/// Requests the product list from the store. Returns back a List of valid products. 
	/// The response is testable via the productListReceivedEvent or productListRequestFailedEvent events.
	/// </summary>
	public static void requestProductData( string productIdentifier )
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			_jStoreKitBindings.CallStatic("RequestProductData",productIdentifier);
		}
		else
		{
			// Outside Android the debug TextAsset is fed through the same path as a native reply,
			// so productIdentifier is ignored and storeKitData must hold a JSON array of products.
			_manager.SendMessage("productListReceived",_manager.storeKitData.text);
		}
	}
	
	/// <summary>
	/// Initiates a purchase with the store. This is done via productIdentifier and is usually something like com.MyGame.CoinPackages.CoinPackage1. 
	/// The response is tested by listening for the StoreKitManager.purchaseSuccessfulEvent and StoreKitManager.purchaseFailedEvent events.
	/// </summary>
	/// <param name='productIdentifier'>
	/// This is the product Identifier in the form of a bundle id. It should be something like com.MyGame.MyProductID
	/// </param>
	public static void purchaseProduct( string productIdentifier )
	{
		purchaseProduct(productIdentifier, 1);
	}

	/// <summary>
	/// Initiates a purchase with the store. This is done via productIdentifier and is usually something like com.MyGame.CoinPackages.CoinPackage1.  
	/// The response is tested by listening for the StoreKitManager.purchaseSuccessfulEvent and StoreKitManager.purchaseFailedEvent events.
	/// </summary>
	/// <param name='productIdentifier'>
	/// This is the product Identifier in the form of a bundle id. It should be something like com.MyGame.MyProductID
	/// </param>
	/// <param name='quantity'>
	/// The quantity of the product to buy.
	/// </param>
	public static void purchaseProduct( string productIdentifier, int quantity )
	{
		// Outside Android nothing is sent and no success or failure event will ever fire.
		if (Application.platform == RuntimePlatform.Android)
		{
			_jStoreKitBindings.CallStatic("PurchaseProduct",productIdentifier,quantity);
		}
	}

	/// <summary>
	/// Asks the store to restore previously completed purchases. restoreTransactionsFinished and
	/// restoreTransactionsFailed will be called corresponding to the result of the restore request. 
	/// </summary>
	public static void restoreCompletedTransactions()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			_jStoreKitBindings.CallStatic("RestoreCompletedTransactions");
		}
	}

	/// <summary>
	/// Receipt validation is not supported on this platform; this does nothing.
	/// </summary>
	/// <param name='transactionReceipt'>
	/// The receipt data to validate.
	/// </param>
	/// <param name='isTest'>
	/// Should the receipt validation use the test or production server?
	/// </param>
	public static void validateReceipt( string transactionReceipt, bool isTest )
	{
	}

	/// <summary>
	/// Auto-renewable receipt validation is not supported on this platform; this does nothing.
	/// </summary>
	/// <param name='base64EncodedTransactionReceipt'>
	/// The transaction receipt recieved via the StoreKitManager.purchaseSuccessfulEvent event.
	/// </param>
	/// <param name='secret'>
	/// The shared secret for your app.
	/// </param>
	/// <param name='isTest'>
	/// Should the receipt validation use the test or production server?
	/// </param>
	public static void validateAutoRenewableReceipt( string base64EncodedTransactionReceipt, string secret, bool isTest )
	{
	}
	
	// Saved transactions are not kept on this platform, so this always returns null
	public static List<StoreKitTransaction> getAllSavedTransactionsFromDefaults()
	{
		return null;
	}


	/// <summary>
	/// Returns the position of the identifier in the manager's bundleID array, or -1 when it is
	/// absent; the manager must already exist.
	/// </summary>
	public static int getProductIndex(string productIdentifier)
	{
		for(int i=0; i< _manager.bundleID.Length; i++)
		{
			if(productIdentifier == _manager.bundleID[i])
				return i;
		}
		return -1;
	}
}
