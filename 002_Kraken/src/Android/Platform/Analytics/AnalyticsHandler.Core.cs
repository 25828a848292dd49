using System;
using System.Collections.Generic;
using Kraken.Core.Platform.IAP;

namespace Kraken.Android.Platform.Analytics
{
    /// <summary>
    /// AnalyticsHandler's members in the form AnalyticsManager calls them.
    /// </summary>
    internal partial class AnalyticsHandler
    {
        /// <summary>
        /// The product's price is in hundredths, so 99 is 990000 micros.
        /// </summary>
        internal override void LogPurchase(PurchaseManager.Product product)
        {
            LogPurchase(product.CurrencyCode, (long)product.Price * 10000L, product.Name, product.ID);
        }

        internal override void SetSessionFlags(IEnumerable<Tuple<string, string>> parameters)
        {
            foreach (var parameter in parameters)
            {
                _FirebaseInstance.SetUserProperty(parameter.Item1.Replace(' ', '_').ToLowerInvariant(), parameter.Item2);
            }
        }
    }
}
