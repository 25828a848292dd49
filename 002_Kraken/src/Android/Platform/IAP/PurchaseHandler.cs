/*
 * Connects the engine's purchase manager to Google Play in-app billing through an
 * InAppBillingServiceConnection. The first RequestProductInfo call only opens the connection. Once
 * OnConnected fires, the handler subscribes to the billing events and consumes purchases that are
 * still owned. Only a later RequestProductInfo call actually queries product details. Purchase
 * records the product being bought, and the activity result that arrives through the
 * OnAndroidPurchase event is passed back to the billing handler. Its success, cancel and error
 * callbacks raise PurchaseSucceeded or PurchaseFailed with that product and then clear it, and
 * Disconnect releases the connection and the event hook.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Kraken.Core;
using Kraken.Core.Events;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Platform;
using Kraken.Core.Platform.IAP;
using Newtonsoft.Json;
using Xamarin.InAppBilling;
using Debug = System.Diagnostics.Debug;

#pragma warning disable 168

namespace Kraken.Android.Platform.IAP
{
    [Preserve( AllMembers = true )]
    class PurchaseHandler : Kraken.Core.Platform.IAP.PurchaseManager.PurchaseHandler
    {
        /// <summary>
        /// Created lazily by the first RequestProductInfo call and set back to null by Disconnect.
        /// Purchase and OnPurchaseComplete dereference it, so they need a connection to exist
        /// first.
        /// </summary>
        private InAppBillingServiceConnection _IapConnection;
        /// <summary>
        /// Null until a product query succeeds. It is reset to null when a query returns no details
        /// list and on Disconnect, so GetProducts can return null.
        /// </summary>
        private List<PurchaseManager.Product> _KnownProducts;
        private bool _RequestingProducts = false;
        /// <summary>
        /// True from Connect until OnConnected runs; while it is set, RequestProductInfo skips the
        /// query because the service cannot be used yet.
        /// </summary>
        private bool _IsConnecting = false;
        /// <summary>
        /// The product of the purchase in flight. Every billing callback raises its event with this
        /// product and then clears it, so one purchase is tracked at a time.
        /// </summary>
        private PurchaseManager.Product _PurchasingProduct;
        /// <summary>
        /// Holds purchases still owned at connect time whose consume call returned false.
        /// </summary>
        private List<Purchase> _OutstandingPurchases;

        internal override void Purchase( PurchaseManager.Product p )
        {
            // The store state switches to PURCHASING here; the billing callbacks below do not
            // change it back.
            CurrentStoreState = PurchaseManager.StoreState.PURCHASING;
            _PurchasingProduct = p;
            _IapConnection.BillingHandler.BuyProduct( p.ID, "inapp", default( Guid ).ToString() );
        }


        internal override List<PurchaseManager.Product> GetProducts()
        {
            return _KnownProducts;
        }

        internal override void Update()
        {
        }

        internal override void RequestProductInfo( List<string> knownIDs )
        {
            if ( _RequestingProducts == true )
                return;
            // On the first call this creates the connection, subscribes to OnConnected and hooks
            // the activity result event, then returns without querying. The caller must call again
            // after connecting to fill _KnownProducts.
            if ( _IapConnection == null )
            {
                _IapConnection = new InAppBillingServiceConnection( KrakenActivity.GetSingleton(), KrakenActivity.GetSingleton().GetLicenseKey() );
                _IapConnection.OnConnected += OnConnected;
                _IapConnection.Connect();
                _IsConnecting = true;
                CurrentStoreState = PurchaseManager.StoreState.LOADING;
                EventsService.HookEvent( Defined.IAP.OnAndroidPurchase, OnPurchaseComplete );
            }
            else
            {
                if ( !_IsConnecting )
                {
                    global::Android.OS.Bundle request = new global::Android.OS.Bundle();
                    request.PutStringArrayList( "ITEM_ID_LIST", knownIDs );
                    // Asks billing API version 3 for details of the given "inapp" IDs. The reply
                    // bundle carries one JSON string per product under DETAILS_LIST.
                    var response = _IapConnection.Service.GetSkuDetails( 3,
                                                                         KrakenActivity.GetSingleton().PackageName,
                                                                         "inapp", request );
                    var products = response.GetStringArrayList( "DETAILS_LIST" );
                    // A missing list marks the store UNAVAILABLE and drops any products from an
                    // earlier query.
                    if ( products == null)
                    {
                        CurrentStoreState = PurchaseManager.StoreState.UNAVAILABLE;
                        _KnownProducts?.Clear();
                        _KnownProducts = null;
                    }
                    else
                    {
                        _KnownProducts?.Clear();
                        _KnownProducts = new List<PurchaseManager.Product>();
                        foreach ( string response2 in products )
                        {
                            AndroidPurchase purchase = JsonConvert.DeserializeObject< AndroidPurchase>( response2 );
                            // Micros are millionths of the currency unit, so dividing by 10000
                            // gives hundredths: 1990000 micros becomes 199 before the cast to
                            // Currency.
                            _KnownProducts.Add( new PurchaseManager.Product( purchase.ProductId, purchase.Title, (Currency)(purchase.PriceAmountMicros/10000L), purchase.PriceCurrencyCode ) );
                        }
                        CurrentStoreState = PurchaseManager.StoreState.NORMAL;
                    }
                }
            }
        }

        /// <summary>
        /// Shape of one SKU details JSON entry, with property names matching the keys of the
        /// billing reply. Preserve stops the linker stripping members that only reflection-based
        /// deserialization touches.
        /// </summary>
        [Preserve( AllMembers = true )]
        private class AndroidPurchase
        {
            [JsonPropertyAttribute("productId")]
            public string ProductId { get; set; }
            [JsonPropertyAttribute( "type" )]
            public string Type { get; set; }
            [JsonPropertyAttribute( "price" )]
            public string Price { get; set; }
            [JsonPropertyAttribute( "price_amount_micros" )]
            public long PriceAmountMicros { get; set; }
            [JsonPropertyAttribute( "price_currency_code" )]
            public string PriceCurrencyCode { get; set; }
            [JsonPropertyAttribute( "title" )]
            public string Title { get; set; }
            [JsonPropertyAttribute( "description" )]
            public string Description { get; set; }

            private AndroidPurchase()
            {
            }
        }

        private void OnPurchaseComplete( object data )
        {
            // The data is an object array holding the request code, the result code and the
            // intent, in that order. The billing handler turns these into one of the callbacks
            // below.
            object[] arr = (object[])data;
            int reqCode = (int)arr[0];
            Result resCode = (Result)arr[1];
            Intent intent = (Intent)arr[2];
            _IapConnection.BillingHandler.HandleActivityResult( reqCode, resCode, intent );
        }
        
        private void OnUserCanceled()
        {
            EventsService.TriggerEvent( Defined.IAP.PurchaseFailed, _PurchasingProduct );
            _PurchasingProduct = null;
        }

        private void OnProductPurchased( int response, Purchase purchase, string purchasedata, string purchasesignature )
        {
            EventsService.TriggerEvent( Defined.IAP.PurchaseSucceeded, _PurchasingProduct );
            // Consumes the purchase right after success so the same product can be bought again;
            // the result of the consume call is not checked here.
            _IapConnection.BillingHandler.ConsumePurchase( purchase );
            _PurchasingProduct = null;
        }

        private void OnConnected()
        {
            _IsConnecting = false;
            // Removes itself so the subscriptions below are made once for this connection.
            _IapConnection.OnConnected -= OnConnected;
            _IapConnection.BillingHandler.OnProductPurchased += OnProductPurchased;
            _IapConnection.BillingHandler.OnUserCanceled += OnUserCanceled;
            _IapConnection.BillingHandler.OnProductPurchasedError += OnPurchaseError;
            _IapConnection.BillingHandler.OnPurchaseFailedValidation += OnPurchaseValidationError;
            // Errors raised before the purchase flow starts and errors while processing its result
            // both go to OnPurchaseError.
            _IapConnection.BillingHandler.BuyProductError += OnPurchaseError;
            _OutstandingPurchases = _IapConnection.BillingHandler.GetPurchases( "inapp" ).ToList();
            // Iterates over a copy because entries are removed from _OutstandingPurchases inside
            // the loop.
            foreach ( Purchase purchase in _OutstandingPurchases.ToList() )
            {
                if ( _IapConnection.BillingHandler.ConsumePurchase( purchase ) )
                {
                    _OutstandingPurchases.Remove( purchase );
                }
            }
        }

        private void OnPurchaseValidationError( Purchase purchase, string purchasedata, string purchasesignature )
        {
            EventsService.TriggerEvent( Defined.IAP.PurchaseFailed, _PurchasingProduct );
            _PurchasingProduct = null;
#pragma warning disable 618
            Logger.Log( Logger.LogType.ERROR, String.Format( "Error validating purchase - {0} with purchasedata {1} and signature {2}", purchase.ProductId, purchasedata, purchasesignature ) );
#pragma warning restore 618
        }

        private void OnPurchaseError( int responsecode, string sku )
        {
            EventsService.TriggerEvent( Defined.IAP.PurchaseFailed, _PurchasingProduct );
            _PurchasingProduct = null;
#pragma warning disable 618
            Logger.Log( Logger.LogType.ERROR, String.Format( "Error purchasing sku - {0} with response code {1}", sku, responsecode ) );
#pragma warning restore 618
        }

        internal override void Disconnect()
        {
            // Base cleanup runs first. The null-conditional calls let Disconnect run when no
            // connection was ever made.
            base.Disconnect();
            _IapConnection?.Disconnect();
            _IapConnection?.Dispose();
            _IapConnection = null;
            if (EventsService.IsEventRegistered(Defined.IAP.OnAndroidPurchase) )
            {
                EventsService.UnHookEvent( Defined.IAP.OnAndroidPurchase, OnPurchaseComplete );
            }
            _KnownProducts?.Clear();
            _KnownProducts = null;
        }
    }
}
