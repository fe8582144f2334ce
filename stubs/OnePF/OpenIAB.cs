// Stand-in for in-app billing (not the billing service): it answers unpaid. Only a test's own
// call to MarkPaid lets a purchase succeed. Every event comes through the engine stand-in's
// queue, at the start of the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace OnePF
{
	public enum OptionsVerifyMode
	{
		VERIFY_EVERYTHING,
		VERIFY_SKIP,
		VERIFY_ONLY_KNOWN
	}

	public enum SearchStrategy
	{
		INSTALLER,
		BEST_FIT,
		INSTALLER_THEN_BEST_FIT
	}

	public class Options
	{
		public int checkInventoryTimeoutMs;
		public int discoveryTimeoutMs;
		public bool checkInventory;
		public OptionsVerifyMode verifyMode;
		public string[] prefferedStoreNames;
		public string[] availableStoreNames;
		public Dictionary<string, string> storeKeys;
		public SearchStrategy storeSearchStrategy;
	}

	public class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	public class Purchase
	{
		public string Sku { get; internal set; }
	}

	public class Inventory
	{
		HashSet<string> owned;

		internal Inventory(IEnumerable<string> owned)
		{
			this.owned = new HashSet<string>(owned);
		}

		public bool HasPurchase(string sku)
		{
			return owned.Contains(sku);
		}
	}

	public static class OpenIABEventManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action<Purchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void BillingSupported() { EngineHost.Post(() => billingSupportedEvent?.Invoke()); }
		internal static void InventoryLoaded(Inventory inventory) { EngineHost.Post(() => queryInventorySucceededEvent?.Invoke(inventory)); }
		internal static void Purchased(Purchase purchase) { EngineHost.Post(() => purchaseSucceededEvent?.Invoke(purchase)); }
		internal static void PurchaseFailed(int code, string message) { EngineHost.Post(() => purchaseFailedEvent?.Invoke(code, message)); }
		internal static void Consumed(Purchase purchase) { EngineHost.Post(() => consumePurchaseSucceededEvent?.Invoke(purchase)); }

		internal static void Reset()
		{
			billingSupportedEvent = null;
			billingNotSupportedEvent = null;
			queryInventorySucceededEvent = null;
			queryInventoryFailedEvent = null;
			purchaseSucceededEvent = null;
			purchaseFailedEvent = null;
			consumePurchaseSucceededEvent = null;
			consumePurchaseFailedEvent = null;
		}
	}

	public static class OpenIAB
	{
		static Dictionary<string, string> skus = new Dictionary<string, string>();
		static HashSet<string> paid = new HashSet<string>();
		static HashSet<string> owned = new HashSet<string>();

		public static void mapSku(string sku, string storeName, string storeSku)
		{
			// The store name is ignored, so the last mapping for a SKU wins across every store.
			// OpenIAB keeps a separate mapping for each store.
			skus[sku] = storeSku;
		}

		public static void init(Options options)
		{
			// The options are ignored and billing is reported as supported. OpenIAB instead looks
			// for a store from the options and can raise billingNotSupportedEvent.
			OpenIABEventManager.BillingSupported();
		}

		public static void queryInventory()
		{
			OpenIABEventManager.InventoryLoaded(new Inventory(owned));
		}

		public static void purchaseProduct(string sku)
		{
			if (!paid.Remove(sku))
			{
				OpenIABEventManager.PurchaseFailed(1, "not paid: " + sku);
				return;
			}
			owned.Add(sku);
			OpenIABEventManager.Purchased(new Purchase { Sku = sku });
		}

		public static void consumeProduct(Purchase purchase)
		{
			owned.Remove(purchase.Sku);
			OpenIABEventManager.Consumed(purchase);
		}

		/// <summary>
		/// Tests only: the next purchase of this SKU is paid.
		/// </summary>
		public static void MarkPaid(string sku)
		{
			paid.Add(sku);
		}

		/// <summary>
		/// Host and tests: no handlers, mappings, payments or owned products.
		/// </summary>
		public static void Reset()
		{
			OpenIABEventManager.Reset();
			skus.Clear();
			paid.Clear();
			owned.Clear();
		}
	}
}
