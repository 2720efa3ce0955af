/*
 * Receives store callbacks as single-string messages, turns them into typed data and raises the
 * matching static events. Awake hands the component to StoreKitBindings.Init, which keeps the
 * first instance as the shared manager that persists across scene loads and deactivates any later
 * one. Callbacks that carry JSON decode it with MiniJSON: productListReceived builds
 * StoreKitProduct values into productList, and purchaseSuccessful and refundSuccessful each build
 * a StoreKitTransaction. Error callbacks forward their text unchanged, and a callback with no
 * subscribers is dropped. The public fields configure StoreKitBindings, and off Android
 * useDebugData and storeKitData supply canMakePayments and the product list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Drakkar;

public class StoreKitManager : MonoBehaviour
{
    #region Events
    //events bool
    public delegate void StoreKitBoolEventHandler( bool state );
	/// <summary>
	/// Raised by billingSupported with true when the reported value is above zero.
	/// </summary>
	public static event StoreKitBoolEventHandler billingSupportedEvent;
	
	//events empty
	public delegate void StoreKitEmptyEventHandler();
	//events error
	public delegate void StoreKitErrorEventHandler( string error );
	//events StoreKitProduct
	public delegate void StoreKitProductListReceivedEventHandler( List<StoreKitProduct> productList );
    public static event StoreKitProductListReceivedEventHandler productListReceivedEvent;
    public static event StoreKitErrorEventHandler productListRequestFailedEvent;

    //events StoreKitTransaction
    public delegate void StoreKitProductPurchasedEventHandler( StoreKitTransaction transaction );
    public static event StoreKitProductPurchasedEventHandler purchaseSuccessfulEvent;
    public static event StoreKitErrorEventHandler purchaseFailedEvent;
    public static event StoreKitErrorEventHandler purchaseCancelledEvent;
	
	//events receipt validation
	public static event StoreKitEmptyEventHandler receiptValidationSuccessfulEvent;
	public delegate void StoreKitStringEventHandler( string response );
	public static event StoreKitStringEventHandler receiptValidationRawResponseReceivedEvent;
	public static event StoreKitErrorEventHandler receiptValidationFailedEvent;
	
	//events restore transactions
	public static event StoreKitEmptyEventHandler restoreTransactionsFinishedEvent;
	public static event StoreKitErrorEventHandler restoreTransactionsFailedEvent;

    //events StoreKitTransaction
    public static event StoreKitProductPurchasedEventHandler refundSuccessfulEvent;
    public static event StoreKitErrorEventHandler refundFailedEvent;

	#endregion


	/// <summary>
	/// Product identifiers; StoreKitBindings.getProductIndex returns an identifier's position here,
	/// or -1 when it is absent.
	/// </summary>
	public string[] bundleID;
	public string sharedSecretItunes;
	/// <summary>
	/// On Android, a non-empty value is passed to the native Init, and an empty one makes Init run
	/// without arguments.
	/// </summary>
	public string sharedSecretGoogleplay;
	
	/// <summary>
	/// Outside Android, canMakePayments returns this value.
	/// </summary>
	public bool useDebugData = false;
	
	/// <summary>
	/// Product list data used outside Android for debugging.
	/// </summary>
	public TextAsset storeKitData;

	/// <summary>
	/// Created in Awake, then cleared and refilled by each productListReceived; subscribers get
	/// this same instance, so a reference they keep changes when the next list arrives.
	/// </summary>
	public List<StoreKitProduct> productList = null;


    void Awake()
	{
		// If a manager already exists, Init deactivates this GameObject, but productList is still
		// allocated below.
		StoreKitBindings.Init( this );
		productList = new List<StoreKitProduct>();
	}
	
	/// <summary>
	/// Called back from the native side with the result of the billingSupported call. You should wait until this function
	/// returns with true before making any StoreKit calls.
	/// </summary>
	public void billingSupported( string response )
	{
		// Parses the text as a number: "1" gives true, "0" or null gives false, and non-numeric
		// text throws FormatException.
		var isSupported = Convert.ToSingle( response ) > 0;

		if( billingSupportedEvent != null )
				billingSupportedEvent( isSupported );
	}

	public void productListReceived( string jsonString )
	{
		// Expects a JSON array of objects; each element is cast to Hashtable, so an element that
		// is not an object throws InvalidCastException.
		var skus = (ArrayList)MiniJSON.jsonDecode( jsonString );
		
		// Clearing first keeps only the latest response instead of merging lists; if decoding or a
		// cast then fails, the list is left empty or partly filled.
		productList.Clear();
		foreach( Hashtable ht in skus )
		{
			var skProduct = new StoreKitProduct( ht );
			productList.Add( skProduct );
		}
		
		if( productListReceivedEvent != null )
				productListReceivedEvent( productList );
	}

	public void productListRequestFailed( string error )
	{
		if( productListRequestFailedEvent != null )
				productListRequestFailedEvent( error );
	}

	public void purchaseSuccessful( string jsonString )
	{
		// Expects one JSON object; StoreKitTransaction fills defaults for any missing key.
		var ht = (Hashtable)MiniJSON.jsonDecode( jsonString );
		var transaction = new StoreKitTransaction( ht );

		if( purchaseSuccessfulEvent != null )
				purchaseSuccessfulEvent( transaction );
	}
		
	public void purchaseFailed( string error )
	{
		if( purchaseFailedEvent != null )
				purchaseFailedEvent( error );
	}

	public void purchaseCancelled( string error )
	{
		if( purchaseCancelledEvent != null )
				purchaseCancelledEvent( error );
	}
		
	/// <summary>
	/// This is the result of the server receipt validation
	/// </summary>
	public void receiptValidationSuccessful( string empty ) {
		// The incoming string is not passed to subscribers.
		if( receiptValidationSuccessfulEvent != null )
				receiptValidationSuccessfulEvent();
	}
	
	public void receiptValidationRawResponse( string message ) {
		if( receiptValidationRawResponseReceivedEvent != null )
				receiptValidationRawResponseReceivedEvent( message );
	}
		
	public void receiptValidationFailed( string error ) {
		if( receiptValidationFailedEvent != null )
				receiptValidationFailedEvent( error );
	}

	public void restoreTransactionsFinished( string empty )
	{
		if( restoreTransactionsFinishedEvent != null )
				restoreTransactionsFinishedEvent();
	}
	
	public void restoreTransactionsFailed( string error )
	{
		if( restoreTransactionsFailedEvent != null )
				restoreTransactionsFailedEvent( error );
	}

	public void refundSuccessful( string jsonString )
	{
		// Parsed the same way as in purchaseSuccessful.
		var ht = (Hashtable)MiniJSON.jsonDecode( jsonString );
		var transaction = new StoreKitTransaction( ht );

		if( refundSuccessfulEvent != null )
				refundSuccessfulEvent( transaction );
	}

	public void refundFailed( string error )
	{
		if( refundFailedEvent != null )
				refundFailedEvent( error );
	}
}
