/*
 * Holds one store product read from a decoded JSON object; a missing key leaves its string empty
 * or price at 0, and ToString lists every field for logging.
 */
using UnityEngine;
using System.Collections;

public struct StoreKitProduct
{
	public string localizedDescription;
	public string localizedPrice;
	public string localizedTitle;
	public float price;
	public string productIdentifier;
	
	
	public StoreKitProduct( Hashtable constructor )
	{
		// String values are cast directly, so a key holding null yields null rather than an empty
		// string, and a non-string value throws InvalidCastException.
		productIdentifier = constructor.Contains( "productIdentifier" ) ? (string)constructor["productIdentifier"] : string.Empty;
		localizedDescription = constructor.Contains( "localizedDescription" ) ? (string)constructor["localizedDescription"] : string.Empty;
		localizedPrice = constructor.Contains( "localizedPrice" ) ? (string)constructor["localizedPrice"] : string.Empty;
		localizedTitle = constructor.Contains( "localizedTitle" ) ? (string)constructor["localizedTitle"] : string.Empty;
		// price accepts a number or numeric text through Convert, e.g. "0.99" or 0.99 both give
		// 0.99 whatever the device's locale.
		price = constructor.Contains( "price" ) ? System.Convert.ToSingle( constructor["price"], System.Globalization.CultureInfo.InvariantCulture ) : 0;
	}

	public override string ToString()
	{
		var s = "<StoreKitProduct>\n";
		s += "Product identifier: (string)\"" + productIdentifier + "\"\n";
		s += "Localized description: (string)\"" + localizedDescription + "\"\n";
		s += "Localized title: (string)\"" + localizedTitle + "\"\n";
		s += "Localized price: (string)\"" + localizedPrice + "\"\n";
		// The float is written in the current culture, so 0.99 may appear as 0,99.
		s += "Price: (float)" + price + "\n";

		return s;
	}
}
