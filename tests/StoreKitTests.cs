/*
 * Checks that a product request delivers four priced products through StoreKitManager's static
 * productListReceivedEvent. It then checks that a price sent as text to the manager parses the
 * same under a locale that writes a decimal comma.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class StoreKitTests
{
	[Fact]
	public void ProductListArrivesFromTheBillingStandIn()
	{
		Engine.Reset();
		var go = new GameObject("StoreKit");
		go.AddComponent<StoreKitManager>();
		List<StoreKitProduct> got = null;
		// The handler keeps only the last list it receives, and it is removed in finally so it
		// cannot fire in later tests that share the engine.
		StoreKitManager.StoreKitProductListReceivedEventHandler h = list => got = list;
		StoreKitManager.productListReceivedEvent += h;
		try
		{
			StoreKitBindings.requestProductData("coins");
		}
		finally
		{
			StoreKitManager.productListReceivedEvent -= h;
		}
		Assert.Equal(4, got.Count);
		Assert.Equal(new[] { 0.99f, 1.99f, 4.99f, 9.99f }, got.ConvertAll(p => p.price));
		Assert.Equal("$0.99", got[0].localizedPrice);

		// A price as text on a device whose locale writes a decimal comma.
		var culture = CultureInfo.CurrentCulture;
		// The original culture comes back in finally, and the last check passes only if the text
		// price parses the same in this culture.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		StoreKitManager.productListReceivedEvent += h;
		try
		{
			go.SendMessage("productListReceived", "[{\"productIdentifier\":\"com.example.game.coins_2000\",\"price\":\"0.99\"}]");
		}
		finally
		{
			StoreKitManager.productListReceivedEvent -= h;
			CultureInfo.CurrentCulture = culture;
		}
		Assert.Equal(0.99f, got[0].price);
	}
}
