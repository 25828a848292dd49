using System;
using System.Collections.Generic;

namespace Kraken.Core.Platform.IAP
{
    /// <summary>
    /// A store handler that lists, buys and consumes products through the platform's billing.
    /// </summary>
    public interface IPurchaseHandler : IDisposable
    {
    }

    public enum ProductType
    {
        Available,
        Subscription
    }

    /// <summary>
    /// A product as the store lists it, with its price in the player's currency.
    /// </summary>
    public class ProductData
    {
        public readonly string ProductId;
        public readonly string LocalizedPrice;
        public readonly string CurrencyCode;
        public readonly long MicrosPrice;

        public ProductData(string productId, string localizedPrice, string currencyCode, long microsPrice)
        {
            ProductId = productId;
            LocalizedPrice = localizedPrice;
            CurrencyCode = currencyCode;
            MicrosPrice = microsPrice;
        }
    }

    /// <summary>
    /// A purchase the store made; Id is its purchase token.
    /// </summary>
    public class PurchaseData
    {
        public readonly string ProductId;
        public readonly ProductType Type;
        public readonly string Payload;
        public readonly string Id;

        public PurchaseData(string productId, ProductType type, string payload, string token)
        {
            ProductId = productId;
            Type = type;
            Payload = payload;
            Id = token;
        }
    }

    /// <summary>
    /// Why a store call failed, as the billing library gave it.
    /// </summary>
    public class PurchaseFailure
    {
        public readonly Enum Error;

        public PurchaseFailure(Enum error)
        {
            Error = error;
        }
    }

    public class PurchaseResult
    {
        public readonly bool Success;
        public readonly PurchaseData Purchase;
        public readonly PurchaseFailure Failure;

        public PurchaseResult(bool success, PurchaseData purchase, PurchaseFailure failure)
        {
            Success = success;
            Purchase = purchase;
            Failure = failure;
        }
    }

    public class PurchaseConsumeResult
    {
        public readonly bool Success;
        public readonly PurchaseFailure Failure;
        public readonly PurchaseData Purchase;
        public readonly ProductType Type;

        public PurchaseConsumeResult(bool success, PurchaseFailure failure, PurchaseData purchase, ProductType type)
        {
            Success = success;
            Failure = failure;
            Purchase = purchase;
            Type = type;
        }
    }

    public class GetPurchasesResult
    {
        public readonly bool Success;
        public readonly PurchaseFailure Failure;
        public readonly List<PurchaseData> Purchases;

        public GetPurchasesResult(bool success, PurchaseFailure failure, List<PurchaseData> purchases)
        {
            Success = success;
            Failure = failure;
            Purchases = purchases;
        }
    }
}
