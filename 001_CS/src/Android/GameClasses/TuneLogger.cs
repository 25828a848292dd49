/*
 * Sends game analytics to the Tune SDK's shared instance on Android. Plain events are measured by
 * name, and purchases are sent as a "purchase" event.
 */
using Kraken.Core.Platform.IAP;
using Com.Tune;

namespace CS.Android.GameClasses
{
    public class TuneLogger : CS.Core.GameClasses.Objects.Logger.TuneLogger
    {
        public override void LogEvent(string eventName)
        {
            Tune.Instance.MeasureEvent(eventName);
        }

        public override void LogPurchase(PurchaseManager.Product product)
        {
            // Only the product's currency code and name are attached, as attribute 1; no price is
            // sent.
            Tune.Instance.MeasureEvent(new TuneEvent("purchase").WithCurrencyCode(product.CurrencyCode).WithAttribute1(product.Name));
        }

        public override void Dispose()
        {
        }
    }
}
