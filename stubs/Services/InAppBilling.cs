// Stand-in for Play billing through Xamarin.InAppBilling: the store lists the products asked for, and a purchase is answered unpaid (cancelled) unless a test sets PurchaseSucceeds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.InAppBilling
{
	public delegate void OnConnectedDelegate();
	public delegate void OnProductPurchasedDelegate(int response, Purchase purchase, string purchaseData, string purchaseSignature);
	public delegate void OnUserCanceledDelegate();
	public delegate void OnProductPurchaseErrorDelegate(int responseCode, string sku);
	public delegate void OnPurchaseFailedValidationDelegate(Purchase purchase, string purchaseData, string purchaseSignature);

	public class Purchase
	{
		public string ProductId { get; set; }
		public string OrderId { get; set; }
		public string PurchaseToken { get; set; }
		public string DeveloperPayload { get; set; }
	}

	public class InAppBillingServiceConnection : Java.Lang.Object
	{
		/// <summary>Only a test may set this: purchases then go through as paid.</summary>
		public static bool PurchaseSucceeds;

		/// <summary>A product's store entry by id (title, price in micros, currency); ids not here are listed by id with no price.</summary>
		public static readonly Dictionary<string, Tuple<string, long, string>> Catalog = new Dictionary<string, Tuple<string, long, string>>();

		readonly Activity _Activity;

		/// <summary>
		/// The public key goes unused here, so no purchase signature is checked and
		/// OnPurchaseFailedValidation is never raised, unlike the component, which checks purchases
		/// with this key.
		/// </summary>
		public InAppBillingServiceConnection(Activity activity, string publicKey)
		{
			_Activity = activity;
			Service = new BillingService();
			BillingHandler = new InAppBillingHandler(activity);
		}

		public event OnConnectedDelegate OnConnected;

		public bool Connected { get; private set; }

		public BillingService Service { get; }

		public InAppBillingHandler BillingHandler { get; }

		/// <summary>The service binds later: OnConnected arrives on the UI thread.</summary>
		public void Connect()
		{
			_Activity.RunOnUiThread(() =>
			{
				Connected = true;
				OnConnected?.Invoke();
			});
		}

		public void Disconnect() { Connected = false; }
	}

	public class BillingService
	{
		/// <summary>
		/// Unlike Play billing, the reply has no RESPONSE_CODE entry, and price is the amount, a
		/// space and the currency code (1990000 micros in EUR gives "1.99 EUR") rather than a
		/// localised price with its symbol.
		/// </summary>
		public Bundle GetSkuDetails(int apiVersion, string packageName, string type, Bundle skusBundle)
		{
			var details = new List<string>();
			foreach (var id in skusBundle.GetStringArrayList("ITEM_ID_LIST") ?? new List<string>())
			{
				InAppBillingServiceConnection.Catalog.TryGetValue(id, out var entry);
				long micros = entry?.Item2 ?? 0;
				string currency = entry?.Item3 ?? "USD";
				details.Add(JsonSerializer.Serialize(new Dictionary<string, object>
				{
					["productId"] = id,
					["type"] = type,
					["price"] = (micros / 1000000m).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + " " + currency,
					["price_amount_micros"] = micros,
					["price_currency_code"] = currency,
					["title"] = entry?.Item1 ?? id,
					["description"] = entry?.Item1 ?? id
				}));
			}
			var response = new Bundle();
			response.PutStringArrayList("DETAILS_LIST", details);
			return response;
		}
	}

	public class InAppBillingHandler
	{
		const int PurchaseRequestCode = 1001;

		readonly Activity _Activity;
		readonly List<Purchase> _Owned = new List<Purchase>();

		internal InAppBillingHandler(Activity activity) { _Activity = activity; }

		public event OnProductPurchasedDelegate OnProductPurchased;
		public event OnUserCanceledDelegate OnUserCanceled;
		public event OnProductPurchaseErrorDelegate OnProductPurchasedError;
		public event OnPurchaseFailedValidationDelegate OnPurchaseFailedValidation;
		public event OnProductPurchaseErrorDelegate BuyProductError;

		/// <summary>The store's purchase screen answers through the activity's result, as on a device.</summary>
		public void BuyProduct(string sku, string itemType, string payload)
		{
			var paid = InAppBillingServiceConnection.PurchaseSucceeds;
			var data = new Intent();
			if (paid)
			{
				data.PutExtra("INAPP_PURCHASE_DATA", JsonSerializer.Serialize(new Dictionary<string, object>
				{
					["productId"] = sku,
					["orderId"] = Guid.NewGuid().ToString(),
					["purchaseToken"] = Guid.NewGuid().ToString(),
					["developerPayload"] = payload
				}));
				data.PutExtra("INAPP_DATA_SIGNATURE", "");
			}
			_Activity.RunOnUiThread(() => _Activity.PerformActivityResult(PurchaseRequestCode, paid ? Result.Ok : Result.Canceled, data));
		}

		public void HandleActivityResult(int requestCode, Result resultCode, Intent data)
		{
			if (requestCode != PurchaseRequestCode) return;
			string json = data?.GetStringExtra("INAPP_PURCHASE_DATA");
			if (resultCode != Result.Ok || json == null)
			{
				OnUserCanceled?.Invoke();
				return;
			}
			var fields = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(json);
			var purchase = new Purchase
			{
				ProductId = fields["productId"].GetString(),
				OrderId = fields["orderId"].GetString(),
				PurchaseToken = fields["purchaseToken"].GetString(),
				DeveloperPayload = fields["developerPayload"].GetString()
			};
			lock (_Owned) _Owned.Add(purchase);
			OnProductPurchased?.Invoke(0, purchase, json, data.GetStringExtra("INAPP_DATA_SIGNATURE"));
		}

		public bool ConsumePurchase(Purchase purchase)
		{
			lock (_Owned) return _Owned.Remove(purchase);
		}

		/// <summary>
		/// The item type is ignored, and owned purchases live only in this handler, so a new
		/// connection starts with none, while the store keeps them with the account.
		/// </summary>
		public IList<Purchase> GetPurchases(string itemType)
		{
			lock (_Owned) return _Owned.ToList();
		}
	}
}

namespace Xamarin.InAppBilling.Utilities
{
	public static class Security
	{
		/// <summary>Joins the parts in the order given.</summary>
		public static string Unify(string[] element, int[] order)
		{
			return string.Concat(order.Select(i => element[i]));
		}
	}
}
