/*
 * Wraps a 64-bit whole-number amount so money can be added, subtracted, multiplied, compared and
 * printed without floating point. A plain long converts in implicitly but must be cast back out
 * explicitly. Every arithmetic operator runs checked, so an out-of-range result throws
 * OverflowException instead of wrapping, and division always throws. When printed by region, the
 * stored number is treated as hundredths for the cash currencies and as a bare count for credits.
 */
using System;
using System.Globalization;

namespace Kraken.Core.Platform
{
    public struct Currency
    {
        public enum SupportedRegion
        {
            CREDITS,
            GBP,
            EURO,
            USD,
            /// <summary>
            /// Last member, with no case of its own in ToString(SupportedRegion), so formatting it
            /// falls to the "Unknown" branch.
            /// </summary>
            SUPPORTED_CURRENCY_TYPES
        }

        //Enforces integers only allow basic mathMath, as we don't want to be prone to floating point errors
        public Currency(long i)
        {
            // The whole state of the value; every operator, comparison and hash below reads only
            // this field.
            _Value = i;
        }

        public Currency(Currency i)
        {
            _Value = i._Value;
        }

        private long _Value;

        #region Casting

        public static explicit operator long(Currency c)
        {
            return c._Value;
        }

        public static implicit operator Currency(long val)
        {
            // Built with an object initializer, so a long converts straight to Currency: Currency
            // c = 250; holds 250.
            return new Currency
            {
                _Value = val
            };
        }

        #endregion

        #region Math

        public static Currency operator +(Currency c1, Currency c2)
        {
            return new Currency
            {
                _Value = checked (c1._Value + c2._Value)
            };
        }

        public static Currency operator -(Currency c1, Currency c2)
        {
            return new Currency
            {
                _Value = checked (c1._Value - c2._Value)
            };
        }

        /// <summary>
        /// Multiplies the raw stored numbers, so 3 times 250 gives 750; the product must fit in a
        /// long or the checked block throws OverflowException.
        /// </summary>
        public static Currency operator *(Currency c1, Currency c2)
        {
            return new Currency
            {
                _Value = checked (c1._Value*c2._Value)
            };
        }

        public static Currency operator /(Currency c1, Currency c2)
        {
            throw new NotSupportedException("Dividing currency; a non floating type, is a big no no");
        }

        public static Currency Min(Currency c1, Currency c2)
        {
            // When both are equal the comparison is false and c2 is returned, which carries the
            // same value.
            return c1 < c2 ? c1 : c2;
        }

        #endregion

        #region Conversion Overloads

        public override string ToString()
        {
            return _Value.ToString(CultureInfo.InvariantCulture);
        }

        public string ToString(SupportedRegion region)
        {
            switch (region)
            {
                case SupportedRegion.CREDITS:
                    // Credits print the raw count with at least one digit, so 0 gives "0" and 42
                    // gives "42".
                    return String.Format("{0:D1}", _Value);
                case SupportedRegion.GBP:
                    // Splits hundredths into whole and fractional parts with integer division and
                    // remainder: 1234 prints as "£12.34", and D2 pads 5 to "£0.05".
                    return String.Format("£{0:D1}.{1:D2}", _Value / 100, _Value % 100);
                case SupportedRegion.EURO:
                    return String.Format("#{0:D1}.{1:D2}", _Value / 100, _Value % 100);
                case SupportedRegion.USD:
                    return String.Format("${0:D1}.{1:D2}", _Value / 100, _Value % 100);
                default:
                    return "Unknown";
            }
        }

        #endregion

        #region Equality Overloads

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            // A boxed long holding the same number also counts as equal, matching the implicit
            // conversion from long; any other type is unequal.
            if (obj is Currency)
                return ((Currency) obj)._Value == _Value;
            return (obj is long) && ((long) obj) == _Value;
        }

        public override int GetHashCode()
        {
            // Hashes the same field that == compares, so equal values share a hash.
            return _Value.GetHashCode();
        }

        public static bool operator ==(Currency c1, Currency c2)
        {
            return c1._Value == c2._Value;
        }

        public static bool operator !=(Currency c1, Currency c2)
        {
            return c1._Value != c2._Value;
        }

        public static bool operator >(Currency c1, Currency c2)
        {
            return c1._Value > c2._Value;
        }

        public static bool operator >=(Currency c1, Currency c2)
        {
            return c1._Value >= c2._Value;
        }

        public static bool operator <(Currency c1, Currency c2)
        {
            return c1._Value < c2._Value;
        }

        public static bool operator <=(Currency c1, Currency c2)
        {
            return c1._Value <= c2._Value;
        }

        #endregion
    }
}
