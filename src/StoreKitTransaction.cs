/*
 * Holds one purchase or refund record read from a decoded JSON object; missing keys leave strings
 * empty and numbers at 0, and ToString lists every field.
 */
using UnityEngine;
using System.Collections;

public struct StoreKitTransaction
{
	public string productIdentifier;
	public string transactionIdentifier;
	public string transactionReceipt;
	public int transactionDate;
	public int quantity;
	
	public StoreKitTransaction( Hashtable constructor )
	{
		transactionIdentifier = constructor.Contains( "transactionIdentifier" ) ? (string)constructor["transactionIdentifier"] : string.Empty;
		transactionReceipt = constructor.Contains( "transactionReceipt" ) ? (string)constructor["transactionReceipt"] : string.Empty;
		// Convert.ToInt32 accepts numbers or integer text; fractional numbers round half to even
		// (2.5 gives 2, 3.5 gives 4), and any value past 2147483647 throws OverflowException.
		transactionDate = constructor.Contains( "transactionDate" ) ? System.Convert.ToInt32( constructor["transactionDate"] ) : 0;
		productIdentifier = constructor.Contains( "productIdentifier" ) ? (string)constructor["productIdentifier"] : string.Empty;
		quantity = constructor.Contains( "quantity" ) ? System.Convert.ToInt32( constructor["quantity"] ) : 0;
	}
	
	public override string ToString()
	{
		var s = "<StoreKitTransaction>\n";
		s += "Product identifier: (string)\"" + productIdentifier + "\"\n";
		s += "Transaction identifier: (string)\"" + transactionIdentifier + "\"\n";
		s += "Transaction receipt: (string)\"" + transactionReceipt + "\"\n";
		// Unlike quantity below, the date is printed inside quotes.
		s += "Transaction date: (int)\"" + transactionDate + "\"\n";
		s += "Quantity: (int)" + quantity + "\n";
		
		return s;
	}
}
