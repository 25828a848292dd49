/*
 * Abstract contract for logging named events and in-app purchases, implemented by subclasses.
 */
using Kraken.Core.Platform.IAP;
using Object = Kraken.Core.Object;


namespace CS.Core.GameClasses.Objects.Logger
{
    public abstract class TuneLogger : Object
    {
        public abstract void LogEvent(string eventName);

        public abstract void LogPurchase(PurchaseManager.Product product);
    }
}
