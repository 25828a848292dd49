/*
 * Wraps a platform PurchaseHandler created by reflection from SystemTypes, and tracks the store
 * state around purchase events. StaticInit defines and hooks the success and failure events, and
 * StaticDispose unhooks and undefines them again. A failure stores the current game time and sets
 * the state to FAILED. Update then returns the state to NORMAL once more than one second of game
 * time has passed. A success reports the product to AnalyticsManager and sets the state to NORMAL.
 * Public calls return null, false or nothing when no handler type is registered.
 */
using Kraken.Core.Events;
using Kraken.Core.GameLogic;
using Kraken.Core.Platform.Analytics;
using System;
using System.Collections.Generic;
using static Kraken.Core.UsefulThings;

namespace Kraken.Core.Platform.IAP
{
    public static class PurchaseManager
    {
        #region Inner Objects

        /// <summary>
        /// Immutable store item. Its constructor is internal, so only engine code creates products.
        /// CurrencyCode defaults to an empty string.
        /// </summary>
        public class Product
        {
            public string ID { get; }
            public string Name { get; }
            public Currency Price { get; }
            public string CurrencyCode { get; }

            internal Product(string id, string name, Currency price, string currencyCode = "")
            {
                ID = id;
                Name = name;
                Price = price;
                CurrencyCode = currencyCode;
            }
        }

        public enum StoreState
        {
            UNKNOWN, UNAVAILABLE, PURCHASING, LOADING, FAILED, NORMAL
        }

        [Preserve(AllMembers = true)]
        internal abstract class PurchaseHandler
        {
            internal StoreState CurrentStoreState;

            protected PurchaseHandler()
            {
            }

            internal abstract void Purchase(Product p);

            internal abstract List<Product> GetProducts();

            internal abstract void Update();

            internal abstract void RequestProductInfo(List<string> knownIDs);

            internal virtual void Disconnect()
            {

            }
        }

        #endregion Inner Objects

        private static PurchaseHandler _PurchaseHandler;

        /// <summary>
        /// Game time of the most recent failure, which Update compares with _FailedStateTimer.
        /// </summary>
        private static TimeSpan _FailedTime = TimeSpan.Zero;
        private static readonly TimeSpan _FailedStateTimer = TimeSpan.FromSeconds(1);

        internal static void StaticInit()
        {
            if(_PurchaseHandler == null && SystemTypes.PurchaseHandler != null)
            {
                _PurchaseHandler = (PurchaseHandler)Activator.CreateInstance(SystemTypes.PurchaseHandler);
            }

            //Setup Events
            EventsService.DefineEvent(Defined.IAP.PurchaseSucceeded, EventsService.EventType.ENGINE);
            EventsService.DefineEvent(Defined.IAP.PurchaseFailed, EventsService.EventType.ENGINE);
            EventsService.HookEvent(Defined.IAP.PurchaseSucceeded, PurchaseSuccess);
            EventsService.HookEvent(Defined.IAP.PurchaseFailed, PurchaseFailed);
        }

        internal static void Update()
        {
            if (SystemTypes.PurchaseHandler == null)
            {
                return;
            }

            if (_PurchaseHandler.CurrentStoreState != StoreState.FAILED)
            {
                return;
            }

            // The comparison is strict. For example, with a failure at 10.0 s, an Update at 11.0 s
            // leaves the state FAILED, and one at 11.2 s sets it to NORMAL.
            if ((GameCore.GetGameTime(false) - _FailedTime) > _FailedStateTimer)
            {
                _PurchaseHandler.CurrentStoreState = StoreState.NORMAL;
            }
        }

        internal static void StaticDispose()
        {
            EventsService.UnHookEvent(Defined.IAP.PurchaseSucceeded, PurchaseSuccess);
            EventsService.UnHookEvent(Defined.IAP.PurchaseFailed, PurchaseFailed);
            EventsService.UnDefineEvent(Defined.IAP.PurchaseSucceeded);
            EventsService.UnDefineEvent(Defined.IAP.PurchaseFailed);
        }

        public static bool IsProductDataAvaliable(List<string> knownIDs)
        {
            if (SystemTypes.PurchaseHandler == null)
            {
                return false;
            }

            // Asks the handler for product info on every call, before the state is read.
            _PurchaseHandler.RequestProductInfo(knownIDs);

            // Returns true only when the state is neither UNAVAILABLE nor UNKNOWN and the handler
            // returns a non-null product list.
            if (GetCurrentStoreState() != StoreState.UNAVAILABLE && GetCurrentStoreState() != StoreState.UNKNOWN)
            {
                return GetProducts() != null;
            }

            return false;
        }

        public static List<Product> GetProducts()
        {
            if (SystemTypes.PurchaseHandler == null)
            {
                return null;
            }
            return _PurchaseHandler.GetProducts();
        }

        public static void PurchaseProduct(Product p)
        {
            if (SystemTypes.PurchaseHandler == null)
            {
                return;
            }
            _PurchaseHandler.Purchase(p);
        }

        public static StoreState GetCurrentStoreState()
        {
            // A missing handler reports UNKNOWN, which IsProductDataAvaliable treats as
            // unavailable.
            return _PurchaseHandler?.CurrentStoreState ?? StoreState.UNKNOWN;
        }

        private static void PurchaseSuccess(object data)
        {
            // The event payload is cast to Product, so a payload of any other type throws
            // InvalidCastException.
            AnalyticsManager.LogPurcahse((Product)data);
            _PurchaseHandler.CurrentStoreState = StoreState.NORMAL;
        }

        private static void PurchaseFailed(object data)
        {
            // Recording the time here starts the one-second window that Update measures.
            _FailedTime = GameCore.GetGameTime(false);
            _PurchaseHandler.CurrentStoreState = StoreState.FAILED;
        }

        public class UnknownProductException : Exception
        {
            public UnknownProductException(){}
        }

        public static void Disconnect()
        {
            _PurchaseHandler?.Disconnect();
        }
    }
}
