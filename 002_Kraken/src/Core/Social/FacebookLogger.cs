/*
 * Sends app events and purchases to the Facebook App Events SDK on Android. A single static
 * AppEventsLogger is created on first use from the running KrakenActivity and reused by all three
 * methods. Each call flushes right after logging. Any exception is caught and written to the
 * engine Logger as a warning plus an error, so it never reaches the caller.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Kraken.Android;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Platform.IAP;
using Xamarin.Facebook.AppEvents;

namespace Kraken.Core.Social
{
    [UsefulThings.PreserveAttribute(AllMembers = true)]
    public abstract class FacebookLogger : Object
    {
        private static AppEventsLogger _Logger;

        [UsefulThings.PreserveAttribute]
        public static void LogEvent(string text)
        {
            try
            {
                // Lazily created by whichever method runs first; if the activity singleton is not
                // available yet, the failure is logged and the next call tries again.
                if(_Logger == null)
                    _Logger = AppEventsLogger.NewLogger(KrakenActivity.GetSingleton());

                _Logger.LogEvent(text);
                _Logger.Flush();
            }
            catch (Exception ex)
            {
                Logger.Log(Logger.LogType.WARNING, "Facebook Logger Failure");
                Logger.Log(Logger.LogType.ERROR, ex);
            }
        }

        public static void LogEvent(string name, Dictionary<string, string> values)
        {
            try
            {
                if (_Logger == null)
                    _Logger = AppEventsLogger.NewLogger(KrakenActivity.GetSingleton());

                var parameters = new Bundle();
                // Each dictionary entry becomes a string parameter in the Android Bundle under the
                // same key.
                foreach (var param in values)
                {
                    parameters.PutString(param.Key, param.Value);
                }
                _Logger.LogEvent(name, parameters);
                _Logger.Flush();
            }
            catch (Exception ex)
            {
                Logger.Log(Logger.LogType.WARNING, "Facebook Logger Failure");
                Logger.Log(Logger.LogType.ERROR, ex);
            }
        }

        [UsefulThings.PreserveAttribute]
        public static void LogPurchase(PurchaseManager.Product purchasedProduct, int purchaseCount)
        {
            try
            {
                if(_Logger == null)
                    _Logger = AppEventsLogger.NewLogger(KrakenActivity.GetSingleton());

                // The price is turned into an integer and divided by 100 with integer division, so
                // a price of 499 is logged as 4. An unrecognised currency code makes GetInstance
                // throw, which the catch below logs.
                _Logger.LogPurchase(Java.Math.BigDecimal.ValueOf((long)(int)purchasedProduct.Price / 100), Java.Util.Currency.GetInstance(purchasedProduct.CurrencyCode));
                _Logger.Flush();
            }
            catch (Exception ex)
            {
                Logger.Log(Logger.LogType.WARNING, "Facebook Logger Failure");
                Logger.Log(Logger.LogType.ERROR, ex);
            }
        }
    }
}
