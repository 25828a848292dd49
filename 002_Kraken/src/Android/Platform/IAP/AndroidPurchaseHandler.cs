/*
 * Implements in-app purchasing on Android over the InAppBilling plugin's current client. Init sets
 * the plugin's test mode from the engine debug flag. Connect must succeed before GetProducts,
 * GetPurchases, PurchaseItem and ConsumeItem do any billing work, since each checks the shared
 * _Connected flag first. Each runs its plugin call inside Task.Run, maps ProductType to the
 * plugin's ItemType and turns caught exceptions into logged PurchaseFailure values. In a finally
 * block, each hands its result callback to a zero-delay TimedCallback rather than invoking it on
 * the worker thread. Product details are cached in _Products after the first successful fetch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Platform;
using Kraken.Core.Platform.IAP;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using ItemType = Plugin.InAppBilling.Abstractions.ItemType;

namespace Kraken.Android.Platform.IAP
{
    /// <inheritdoc />
    public class AndroidPurchaseHandler : IPurchaseHandler
    {
        /// <inheritdoc />
        public void Init()
        {
            CrossInAppBilling.Current.InTestingMode = GameCore.Debug;
        }

        /// <inheritdoc />
        public void Connect(Action<bool> onConnect)
        {
            // When already connected, the callback is invoked at once on the caller's thread,
            // without reconnecting.
            if(_Connected)
            {
                onConnect?.Invoke(true);
                return;
            }
            
            // Runs on a thread-pool thread, so Connect returns before the outcome is known.
            Task.Run(async () =>
            {
                try
                {
                    // If ConnectAsync throws, _Connected stays false and the callback then
                    // receives false.
                    _Connected = await CrossInAppBilling.Current.ConnectAsync(ItemType.InAppPurchase);
                }
                catch (InAppBillingPurchaseException purchaseEx)
                {
                    Logger.Log(Logger.LogType.ERROR, purchaseEx.PurchaseError + " " + purchaseEx);
                }
                catch (Exception e)
                {
                    Logger.Log(Logger.LogType.ERROR, e);
                }
                finally
                {
                    // Runs whether the connection succeeded, failed or threw, so onConnect is
                    // queued with the outcome in every case.
                    new TimedCallback(TimeSpan.Zero, () => onConnect?.Invoke(_Connected));
                }
            });
        }

        private bool _Connected;
        /// <summary>
        /// Null until a fetch succeeds; after that, each GetProducts call returns this list without
        /// querying the store, whatever ids or type it passes.
        /// </summary>
        private List<ProductData> _Products;
        
        /// <inheritdoc />
        public void GetProducts(string[] knownIds, ProductType type, Action<List<ProductData>> onProductsReceived)
        {
            if (!_Connected)
            {
                // When not connected, the callback gets null at once, the same value a failed
                // fetch produces.
                onProductsReceived?.Invoke(null);
                return;
            }
            
            if ( _Products == null )
            {
                Task.Run(async () =>
                {
                    try
                    {
                        // Any ProductType other than the two named cases keeps the in-app purchase
                        // default.
                        ItemType productType = ItemType.InAppPurchase;
                        switch (type)
                        {
                            case ProductType.Available:
                                productType = ItemType.InAppPurchase;
                                break;
                            case ProductType.Subscription:
                                productType = ItemType.Subscription;
                                break;
                        }
                            
                        var products = await CrossInAppBilling.Current.GetProductInfoAsync(productType, knownIds);
                
                        // A null result from the plugin leaves _Products null, as a thrown
                        // exception does, so the next GetProducts call fetches again.
                        _Products = products?.Select(s =>
                                new ProductData(s.ProductId, s.LocalizedPrice, s.CurrencyCode, s.MicrosPrice))
                            .ToList();
                    }
                    catch (InAppBillingPurchaseException purchaseEx)
                    {
                        Logger.Log(Logger.LogType.ERROR, purchaseEx.PurchaseError + " " + purchaseEx);
                    }
                    catch (Exception e)
                    {
                        Logger.Log(Logger.LogType.ERROR, e);
                    }
                    finally
                    {
                        // The callback gets the cached list, or null when the fetch failed or
                        // returned nothing.
                        new TimedCallback(TimeSpan.FromSeconds(0), () => onProductsReceived?.Invoke(_Products));
                    }
                });
            }
            else
            {
                onProductsReceived?.Invoke(_Products);
            }
        }

        /// <inheritdoc />
        public void GetPurchases(ProductType type, Action<GetPurchasesResult> onPurchasesReceived)
        {
            if (!_Connected)
            {
                onPurchasesReceived?.Invoke(null);
                return;
            }
            
            Task.Run(async () =>
                {
                    IEnumerable<InAppBillingPurchase> purchases = null;
                    PurchaseFailure failureResult = null;
                    try
                    {
                        ItemType itemType = ItemType.InAppPurchase;
                        switch (type)
                        {
                            case ProductType.Available:
                                itemType = ItemType.InAppPurchase;
                                break;
                            case ProductType.Subscription:
                                itemType = ItemType.Subscription;
                                break;
                        }
                        
                        purchases = await CrossInAppBilling.Current.GetPurchasesAsync(itemType, null);
                    }
                    catch (InAppBillingPurchaseException purchaseEx)
                    {
                        failureResult = new PurchaseFailure(purchaseEx.PurchaseError);
                        Logger.Log(Logger.LogType.ERROR, purchaseEx.PurchaseError + " " + purchaseEx);
                    }
                    catch (Exception e)
                    {
                        // Exceptions other than billing ones are reported as a general error.
                        failureResult = new PurchaseFailure(Plugin.InAppBilling.Abstractions.PurchaseError.GeneralError);
                        Logger.Log(Logger.LogType.ERROR, e);
                    }
                    finally
                    {
                        // Built in finally so that a failure still produces a result. Its success
                        // flag is purchases != null and each entry carries the requested type;
                        // after an exception the list is null and failureResult holds the error.
                        var products = purchases?.Select(s => new PurchaseData(s.ProductId, type, s.Payload, s.PurchaseToken)).ToList();
                        GetPurchasesResult result = new GetPurchasesResult(purchases != null, failureResult, products);
                        
                        new TimedCallback(TimeSpan.Zero, () => onPurchasesReceived?.Invoke(result));
                    }
                }
            );

        }
        
        /// <inheritdoc />
        public void PurchaseItem(Action<PurchaseResult> onPurchase, ProductData product, ProductType itemType, string payload = " ")
        {
            if (!_Connected) return;
                
            Task.Run(async () =>
            {
                InAppBillingPurchase purchase = null;
                PurchaseFailure failure = null;
                try
                {
                    // Same ProductType mapping as the other calls, so an unmatched value buys as a
                    // one-off in-app item.
                    ItemType type = ItemType.InAppPurchase;
                    switch (itemType)
                    {
                        case ProductType.Available:
                            type = ItemType.InAppPurchase;
                            break;
                        case ProductType.Subscription:
                            type = ItemType.Subscription;
                            break;
                    }

                    
                    // The caller's payload, a single space by default, is passed through to the
                    // plugin.
                    purchase = await CrossInAppBilling.Current.PurchaseAsync(product.ProductId, type, payload, null);
                }
                catch (InAppBillingPurchaseException purchaseEx)
                {
                    failure = new PurchaseFailure(purchaseEx.PurchaseError);
                    Logger.Log(Logger.LogType.ERROR, failure + " " + purchaseEx);
                }
                catch (Exception e)
                {
                    failure = new PurchaseFailure(PurchaseError.GeneralError);
                    Logger.Log(Logger.LogType.ERROR, failure + " " + e);
                }
                finally
                {
                    new TimedCallback(TimeSpan.Zero, (() =>
                    {
                        // No purchase means the plugin threw or returned null; in the null case,
                        // failure is still null.
                        if (purchase == null)
                        {
                            
                            onPurchase?.Invoke(new PurchaseResult(false, null, failure));
                            return;
                        }

                        PurchaseData data = null;
                        if (purchase != null)
                            data = new PurchaseData(purchase.ProductId, itemType, purchase.Payload, purchase.PurchaseToken);
                        
                        // Reached only with a purchase, so the result is a success carrying its
                        // product id, type, payload and token.
                        onPurchase?.Invoke(new PurchaseResult(purchase != null, data, null));
                    }));
                }
            });
        }

        /// <inheritdoc />
        public void ConsumeItem(Action<PurchaseConsumeResult> onConsumed, PurchaseData purchase, ProductType itemType, string payload = " ")
        {
            if (!_Connected)
            {
                // A disconnected consume reports a ServiceUnavailable failure at once, rather than
                // null.
                onConsumed?.Invoke(new PurchaseConsumeResult(false, new PurchaseFailure(PurchaseError.ServiceUnavailable), purchase, itemType));
                return;
            }
            
            Task.Run(async () =>
            {
                InAppBillingPurchase consumedPurchase = null;
                PurchaseFailure purchaseFailure = null;
                try
                {
                    ItemType type = ItemType.InAppPurchase;
                    switch (itemType)
                    {
                        case ProductType.Available:
                            type = ItemType.InAppPurchase;
                            break;
                        case ProductType.Subscription:
                            type = ItemType.Subscription;
                            break;
                    }
                    
                    // Consumption uses the purchase's Id, and the original PurchaseData and type
                    // are echoed back in the result either way.
                    consumedPurchase = await CrossInAppBilling.Current.ConsumePurchaseAsync(purchase.Id, type, payload, null);
                }
                catch (InAppBillingPurchaseException purchaseEx)
                {
                    purchaseFailure = new PurchaseFailure(purchaseEx.PurchaseError);
                    Logger.Log(Logger.LogType.ERROR, purchaseEx);
                }
                catch (Exception e)
                {
                    purchaseFailure = new PurchaseFailure(PurchaseError.GeneralError);
                    Logger.Log(Logger.LogType.ERROR, e);
                }
                finally
                {
                    new TimedCallback(TimeSpan.FromSeconds(0), (() =>
                    {
                        // Success means the plugin returned a consumed purchase; a null return
                        // with no exception gives an unsuccessful result with no PurchaseFailure.
                        onConsumed?.Invoke(new PurchaseConsumeResult(consumedPurchase != null, purchaseFailure, purchase, itemType));
                    }));
                }
            });
        }

        /// <inheritdoc />
        public void Disconnect()
        {
            if (!_Connected) return;
            
            // _Connected is cleared only after DisconnectAsync completes, so calls made in the
            // meantime still see a connection.
            Task.Run(async () =>
            {
                await CrossInAppBilling.Current.DisconnectAsync();
                _Connected = false;
            });
        }
        
        /// <inheritdoc />
        public void Dispose()
        {
            // Disposes the plugin's current client and leaves _Connected as it is.
            CrossInAppBilling.Current.Dispose();
        }
    }
}
