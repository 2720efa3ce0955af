using System.Collections.Generic;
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
	}
}
