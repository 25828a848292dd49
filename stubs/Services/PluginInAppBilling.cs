// Stand-in for Play billing through Plugin.InAppBilling: connects, lists the products asked for, and answers a purchase unpaid (cancelled) unless a test sets PurchaseSucceeds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Plugin.InAppBilling.Abstractions;

namespace Plugin.InAppBilling
{
	public static class CrossInAppBilling
	{
		/// <summary>Only a test may set this: purchases then go through as paid.</summary>
		public static bool PurchaseSucceeds;

		public static IInAppBilling Current { get; } = new InAppBillingImplementation();
	}

	public class InAppBillingImplementation : IInAppBilling
	{
		readonly List<InAppBillingPurchase> _Owned = new List<InAppBillingPurchase>();
		bool _Connected;

		public bool InTestingMode { get; set; }

		/// <summary>
		/// This does nothing here, while the plugin on Android needs this call to finish a pending
		/// purchase from the store screen's result.
		/// </summary>
		public static void HandleActivityResult(int requestCode, Result resultCode, Intent data)
		{
		}

		public Task<bool> ConnectAsync(ItemType itemType = ItemType.InAppPurchase)
		{
			_Connected = true;
			return Task.FromResult(true);
		}

		public Task DisconnectAsync()
		{
			_Connected = false;
			return Task.CompletedTask;
		}

		void CheckConnected()
		{
			if (!_Connected) throw new InAppBillingPurchaseException(PurchaseError.ServiceUnavailable);
		}

		/// <summary>
		/// Every id is answered, priced 0.00 USD with its id as name, and the item type is ignored,
		/// while the plugin returns the store's details for the products it knows.
		/// </summary>
		public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
		{
			CheckConnected();
			return Task.FromResult<IEnumerable<InAppBillingProduct>>(productIds.Select(id => new InAppBillingProduct
			{
				ProductId = id,
				Name = id,
				Description = id,
				LocalizedPrice = "0.00",
				CurrencyCode = "USD",
				MicrosPrice = 0
			}).ToList());
		}

		public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType, IInAppBillingVerifyPurchase verifyPurchase = null)
		{
			CheckConnected();
			lock (_Owned) return Task.FromResult<IEnumerable<InAppBillingPurchase>>(_Owned.ToList());
		}

		public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload, IInAppBillingVerifyPurchase verifyPurchase = null)
		{
			CheckConnected();
			// The verifier and testing mode are ignored, so nothing is checked, and an unpaid
			// purchase always throws UserCancelled.
			if (!CrossInAppBilling.PurchaseSucceeds) throw new InAppBillingPurchaseException(PurchaseError.UserCancelled);
			var purchase = new InAppBillingPurchase { Id = Guid.NewGuid().ToString(), ProductId = productId, Payload = payload, PurchaseToken = Guid.NewGuid().ToString() };
			lock (_Owned) _Owned.Add(purchase);
			return Task.FromResult(purchase);
		}

		public Task<InAppBillingPurchase> ConsumePurchaseAsync(string purchaseId, ItemType itemType, string payload, IInAppBillingVerifyPurchase verifyPurchase = null)
		{
			CheckConnected();
			lock (_Owned)
			{
				var purchase = _Owned.FirstOrDefault(p => p.Id == purchaseId);
				if (purchase == null) throw new InAppBillingPurchaseException(PurchaseError.ItemUnavailable);
				_Owned.Remove(purchase);
				return Task.FromResult(purchase);
			}
		}

		public void Dispose() { }
	}
}

namespace Plugin.InAppBilling.Abstractions
{
	public enum ItemType
	{
		InAppPurchase,
		Subscription
	}

	public enum PurchaseError
	{
		BillingUnavailable,
		DeveloperError,
		ItemUnavailable,
		GeneralError,
		UserCancelled,
		AppStoreUnavailable,
		PaymentNotAllowed,
		PaymentInvalid,
		InvalidProduct,
		ProductRequestFailed,
		RestoreFailed,
		ServiceUnavailable
	}

	public class InAppBillingPurchaseException : Exception
	{
		public InAppBillingPurchaseException(PurchaseError error) : base(error.ToString()) { PurchaseError = error; }

		public PurchaseError PurchaseError { get; }
	}

	public interface IInAppBillingVerifyPurchase
	{
		Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null);
	}

	public class InAppBillingProduct
	{
		public string ProductId { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public string LocalizedPrice { get; set; }
		public string CurrencyCode { get; set; }
		public long MicrosPrice { get; set; }
	}

	public class InAppBillingPurchase
	{
		public string Id { get; set; }
		public string ProductId { get; set; }
		public string Payload { get; set; }
		public string PurchaseToken { get; set; }
	}

	public interface IInAppBilling : IDisposable
	{
		bool InTestingMode { get; set; }
		Task<bool> ConnectAsync(ItemType itemType = ItemType.InAppPurchase);
		Task DisconnectAsync();
		Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds);
		Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType, IInAppBillingVerifyPurchase verifyPurchase = null);
		Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload, IInAppBillingVerifyPurchase verifyPurchase = null);
		Task<InAppBillingPurchase> ConsumePurchaseAsync(string purchaseId, ItemType itemType, string payload, IInAppBillingVerifyPurchase verifyPurchase = null);
	}
}
