// Stand-in for the billing plug-in com.drakkardev.storekit.StoreKitBinding: answers unpaid, to the StoreKitManager object.
using System;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine.AndroidPlugins
{
	public class StoreKitBinding
	{
		const string Manager = "StoreKitManager";

		// Set only by a test's own code: while true a purchase answers purchaseSuccessful instead of purchaseFailed.
		public static bool PaidForTests { get; set; }

		public static void Init()
		{
		}

		public static void Init(string secret)
		{
		}

		public static bool CanMakePayments()
		{
			return true;
		}

		// The store's product list: the four coin packs of src/Resources/StoreKitData.json.
		public static void RequestProductData(string productIdentifier)
		{
			Native.Send(Manager, "productListReceived", File.ReadAllText(Path.Combine(Engine.ResourcesPath, "StoreKitData.json")));
		}

		public static void PurchaseProduct(string productIdentifier, int quantity)
		{
			Console.WriteLine("[billing] purchase: " + productIdentifier + " x" + quantity);
			if (!PaidForTests)
			{
				Native.Send(Manager, "purchaseFailed", "payment not made");
				return;
			}
			var transaction = new { productIdentifier, quantity, transactionIdentifier = "test-" + productIdentifier, transactionReceipt = string.Empty, transactionDate = 0 };
			Native.Send(Manager, "purchaseSuccessful", JsonConvert.SerializeObject(transaction));
		}
	}
}
