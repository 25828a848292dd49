// Stand-in for Java.Util.Currency and Java.Math.BigDecimal of Xamarin's Mono.Android.
using System;

namespace Java.Util
{
	public sealed class Currency : Java.Lang.Object
	{
		Currency(string code) { CurrencyCode = code; }

		public string CurrencyCode { get; }

		public static Currency GetInstance(string currencyCode)
		{
			if (currencyCode == null) throw new ArgumentNullException(nameof(currencyCode));
			// Any three characters pass; Java throws for any code that is not ISO 4217.
			if (currencyCode.Length != 3) throw new ArgumentException("Not an ISO 4217 code: " + currencyCode);
			return new Currency(currencyCode);
		}
	}
}

namespace Java.Math
{
	public class BigDecimal : Java.Lang.Object
	{
		BigDecimal(decimal value) { Value = value; }

		public decimal Value { get; }

		public static BigDecimal ValueOf(long val) { return new BigDecimal(val); }

		public override string ToString() { return Value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
	}
}
