using System;
using System.Linq;
using System.Xml.Linq;
using System.Text;
using Kraken.Core;
using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.GameLogic;

namespace Kraken.GameModel
{
    /// <summary>
    /// Distribution: a list of weightings to be used with a list of values.
    /// </summary>
    public class Distribution : ParsedObject
    {
        /// <summary>
        /// The distribution width
        /// </summary>
        protected int _DistirbutionWidth;
        /// <summary>
        /// The values.
        /// </summary>
        protected int[] _Values;
        /// <summary>
        /// The weighting array.
        /// </summary>
        protected int[] _Weights;
        /// <summary>
        /// Initializes a new instance of the <see cref="Distribution"/> class.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="weights">The weighting array.</param>
        /// <param name="uniqueName">Name of the unique.</param>
        public Distribution(int[] values, int[] weights, string uniqueName = null)
            : base(uniqueName)
        {
            // Only values is null-checked; a null weights array makes the width loop below throw a
            // NullReferenceException instead.
            if (values == null)
                throw new ArgumentNullException("values");
            // The arrays are kept by reference, so later changes by the caller to either array
            // show through this instance.
            _Weights = weights;
            _Values = values;
            // The width is the sum of all weights and bounds the positions GetValueAtPosition
            // accepts. For weights 1,3,6 the width is 10.
            foreach (var thing in _Weights)
                _DistirbutionWidth += thing;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Distribution"/> class.
        /// </summary>
        /// <param name="values">The delimited integers that represent the value to be used in the game.</param>
        /// <param name="weights">The delimited integers that represent the weights that correlate to their corresponding value.</param>
        /// <param name="uniqueName">Name of the unique.</param>
        /// <exception cref="System.ArgumentNullException">values</exception>
        public Distribution(string values, string weights, string uniqueName = null)
            : base(uniqueName)
        {
            if (values == null)
                throw new ArgumentNullException("values");
            // The names are crossed: wieghtSplit holds the split values string and valuesSplit
            // holds the split weights string. The loops below use them to match.
            string[] wieghtSplit = values.Split(',');
            string[] valuesSplit = weights.Split(',');
            _Weights = new int[valuesSplit.Length];
            _Values = new int[wieghtSplit.Length];
            for (int i = 0; i < valuesSplit.Length; i++)
            {
                // An empty entry, as from "1,,3" or a trailing comma, is left as 0. A zero weight
                // never gets picked, and a zero value pays nothing.
                if (valuesSplit[i] != null && valuesSplit[i] != "")
                    _Weights[i] = Convert.ToInt32(valuesSplit[i]);
            }
            for (int i = 0; i < wieghtSplit.Length; i++)
            {
                if (wieghtSplit[i] != null && wieghtSplit[i] != "")
                    _Values[i] = Convert.ToInt32(wieghtSplit[i]);
            }
            // Any mismatch in count between weights and values is not checked here;
            // CheckWeightValuesAreValid does that when called.
            foreach (var thing in _Weights)
                _DistirbutionWidth += thing;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Distribution"/> class.
        /// </summary>
        /// <param name="xmlNode">The XML node.</param>
        internal Distribution(XElement xmlNode)
            : base(xmlNode)
        {
            try
            {
                // The parser is expected to return the weights at index 0 and the values at index
                // 1.
                int[][] res = UsefulThings.ParseXMLToWeightsValues(xmlNode);
                _Weights = res[0];
                _Values = res[1];
            }
            catch
            {
                // Any parse failure, including a missing attribute or a bad number, comes out as
                // BadStatsXML and loses the inner exception.
                throw new BadStatsXML();
            }
            // This covers a parser that returns without throwing but leaves either array null.
            if (_Weights == null || _Values == null)
                throw new BadStatsXML("Values not present or malformed");
            foreach (var thing in _Weights)
                _DistirbutionWidth += thing;
        }

        /// <summary>
        /// Gets the weights.
        /// </summary>
        /// <value>
        /// The weights.
        /// </value>
        public int[] Weights
        {
            get
            {
                if (_Disposed)
                    throw new IsDisposedException();
                return _Weights;
            }
            // Setting this does not recompute the distribution width. Use SetNewOrderedOptions
            // when the sum of the weights changes.
            set
            {
                if (_Disposed)
                    throw new IsDisposedException();
                _Weights = value;
            }
        }

        /// <summary>
        /// Gets the values.
        /// </summary>
        /// <value>
        /// The values.
        /// </value>
        public int[] Values
        {
            get
            {
                if (_Disposed)
                    throw new IsDisposedException();
                return _Values;
            }
            set
            {
                if (_Disposed)
                    throw new IsDisposedException();
                _Values = value;
            }
        }

        /// <summary>
        /// Gets the weights to string.
        /// </summary>
        /// <returns></returns>
        public string GetWeightsToString()
        {
            if (_Disposed)
                throw new IsDisposedException();
            var sb = new System.Text.StringBuilder();
            foreach (int t in _Weights)
                sb.Append(t + ",");
            // This drops the trailing comma. On an empty array the length would go negative and
            // throw ArgumentOutOfRangeException.
            sb.Length -= 1;
            return sb.ToString();
        }

        /// <summary>
        /// Gets the values to string.
        /// </summary>
        /// <returns></returns>
        public string GetValuesToString()
        {
            if (_Disposed)
                throw new IsDisposedException();
            var sb = new System.Text.StringBuilder();
            foreach (int t in _Values)
                sb.Append(t + ",");
            sb.Length -= 1;
            return sb.ToString();
        }

        /// <summary>
        /// Converts the weights array to a delimited string.
        /// </summary>
        /// <param name="values">The weights.</param>
        /// <returns></returns>
        public static string ConvertWeightsToString(int[] values)
        {
            var sb = new StringBuilder();
            foreach (int t in values)
                sb.Append(t + ",");
            // The trailing comma is cut off. An empty array would make the length -1 and throw.
            sb.Length -= 1;
            return sb.ToString();
        }

        /// <summary>
        /// Converts the values array to a delimited string.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns></returns>
        public static string ConvertValuesToString(int[] values)
        {
            var sb = new StringBuilder();
            foreach (int t in values)
                sb.Append(t + ",");
            sb.Length -= 1;
            return sb.ToString();
        }

        /// <summary>
        /// Converts the weights array to a delimited string.
        /// </summary>
        /// <param name="values">The weights.</param>
        /// <returns></returns>
        public static string ConvertWeightsToString(string[] values)
        {
            var sb = new StringBuilder();
            foreach (string t in values)
                sb.Append(t + ",");
            // As above, this needs at least one element, or setting the length throws.
            sb.Length -= 1;
            return sb.ToString();
        }

        /// <summary>
        /// Converts the values array to a delimited string.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <returns></returns>
        public static string ConvertValuesToString(string[] values)
        {
            var sb = new StringBuilder();
            foreach (string t in values)
                sb.Append(t + ",");
            sb.Length -= 1;
            return sb.ToString();
        }

        /// <summary>
        /// Check to see if the string is a valid int array.
        /// </summary>
        /// <param name="str">The string.</param>
        /// <returns></returns>
        public static bool CheckDistIsValid(string str)
        {
            if (str == null)
                return false;
            var splt = str.Split(',');
            // String.Split always returns at least one element, so this branch never fires. An
            // empty string fails on the TryParse below instead.
            if (splt.Length == 0)
                return false;
            foreach (var s in splt)
            {
                int num;
                if (!Int32.TryParse(s, out num))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Releases all resource used by this <see cref="T:Kraken.GameModel.Distribution"/> object.
        /// </summary>
        /// <remarks>
        /// Call <see cref="M:Dispose"/> when you are finished using the <see cref="T:Kraken.GameModel.Distribution"/>. The
        /// <see cref="M:Dispose"/> method leaves the <see cref="T:Kraken.GameModel.Distribution"/> in an unusable state. After
        /// calling <see cref="M:Dispose"/>, you must release all references to the
        /// <see cref="T:Kraken.GameModel.Distribution"/> so the garbage collector can reclaim the memory that the
        /// <see cref="T:Kraken.GameModel.Distribution"/> was occupying.
        /// </remarks>
        public override void Dispose()
        {
            _Values = null;
            _Weights = null;
            _DistirbutionWidth = 0;
            base.Dispose();
        }

        /// <summary>
        /// Gets the value at position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <returns></returns>
        public virtual int GetValueAtPosition(int position)
        {
            if (_Disposed)
                throw new IsDisposedException();
            // Valid positions are 0 to width - 1. A random draw in that range picks each value in
            // proportion to its weight.
            if (position < 0 || position >= _DistirbutionWidth)
                throw new ArgumentOutOfRangeException("position", @"Position must be between 0(inclusive) and the distribution width(exclusive)");

            // This walks the cumulative weights. With weights 1,3,6, positions 0 → index 0, 1–3 →
            // index 1 and 4–9 → index 2. Zero-weight entries are stepped over because subtracting
            // 0 never goes below zero.
            int pos = position;
            int i = 0;
            while (true)
            {
                pos -= _Weights[i];
                if (pos < 0)
                    break;
                i++;
            }

            return _Values[i];
        }

        /// <summary>
        /// Gets the average value.
        /// </summary>
        /// <returns></returns>
        public virtual int GetAverage()
        {
            if (_Disposed)
                throw new IsDisposedException();
            int total = 0;
            // This indexes _Values by the weights' length, so it needs at least as many values as
            // weights.
            for (int i = 0; i < _Weights.Length; i++)
                total += _Weights[i] * _Values[i];
            // This is integer division, so the weighted mean is truncated. Values 10,20 with
            // weights 1,1 give 30/2 = 15, and values 1,2 give 3/2 = 1. A width of 0 throws
            // DivideByZeroException.
            return total / _DistirbutionWidth;
        }

        /// <summary>
        /// Gets the width of the distribution.
        /// </summary>
        /// <returns></returns>
        public virtual int GetDistributionWidth()
        {
            if (_Disposed)
                throw new IsDisposedException();
            return _DistirbutionWidth;
        }

        /// <summary>
        /// Sets the new weights.
        /// </summary>
        /// <param name="weights">The weights.</param>
        public virtual void SetNewWeights(string[] weights)
        {
            if (_Disposed)
                throw new IsDisposedException();
            // Like the Weights setter, this leaves the width unchanged. SetNewOrderedOptions
            // recomputes it afterwards.
            _Weights = new int[weights.Length];
            for (int i = 0; i < weights.Length; i++)
                _Weights[i] = Convert.ToInt32(weights[i]);
        }

        /// <summary>
        /// Sets the new weights.
        /// </summary>
        /// <param name="value">The value.</param>
        public virtual void SetNewWeights(string value)
        {
            if (_Disposed)
                throw new IsDisposedException();
            // Unlike the string constructor, empty entries are not skipped here. Convert.ToInt32
            // on "" throws FormatException.
            string[] sValues = value.Split(',');
            _Weights = new int[sValues.Length];
            for (int i = 0; i < sValues.Length; i++)
                _Weights[i] = Convert.ToInt32(sValues[i]);
        }

        /// <summary>
        /// Sets the new values.
        /// </summary>
        /// <param name="values">The values.</param>
        public virtual void SetNewValues(string[] values)
        {
            if (_Disposed)
                throw new IsDisposedException();
            _Values = new int[values.Length];
            for (int i = 0; i < values.Length; i++)
                _Values[i] = Convert.ToInt32(values[i]);
        }

        /// <summary>
        /// Sets the new values.
        /// </summary>
        /// <param name="value">The value.</param>
        public virtual void SetNewValues(string value)
        {
            if (_Disposed)
                throw new IsDisposedException();
            string[] sValues = value.Split(',');
            _Values = new int[sValues.Length];
            for (int i = 0; i < sValues.Length; i++)
                _Values[i] = Convert.ToInt32(sValues[i]);
        }

        /// <summary>
        /// Checks the weight values are the same distance.
        /// </summary>
        /// <param name="dist">The dist.</param>
        /// <returns></returns>
        public static bool CheckWeightValuesAreValid(Distribution dist)
        {
            if (dist._Disposed)
                throw new IsDisposedException();
            return CheckWeightValuesAreValid(dist._Weights, dist._Values);
        }

        /// <summary>
        /// Checks the weight values are the same distance.
        /// </summary>
        /// <param name="weight">The weight.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static bool CheckWeightValuesAreValid(string weight, string value)
        {
            // The local names are swapped compared with the parameters, but only the two lengths
            // are compared, so the result is unaffected.
            string[] valSplit = weight.Split(',');
            string[] weightSplit = value.Split(',');
            return CheckWeightValuesAreValid(valSplit, weightSplit);
        }

        /// <summary>
        /// Checks the weight values are the same distance.
        /// </summary>
        /// <param name="weight">The weight.</param>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static bool CheckWeightValuesAreValid(Array weight, Array value)
        {
            // Only the counts are compared. The content and the sign of the weights are not
            // checked.
            return weight.Length == value.Length;
        }

        public virtual void SetNewOrderedOptions(string[] weights, string[] values)
        {
            // The weights are replaced before the values. If values fail to parse, the new weights
            // stay and the width keeps its old sum.
            SetNewWeights(weights);
            SetNewValues(values);
            _DistirbutionWidth = 0;         //reset distribution width
            foreach (int thing in _Weights) //recalc distribution width
                _DistirbutionWidth += thing;
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            var dist = obj as Distribution;

            // For null or a non-Distribution object, dist?. gives null, the int? comparison is
            // unequal, and false is returned before dist is dereferenced.
            if(this._Weights.Length != dist?._Weights.Length)
                return false;
            if (this._Values.Length != dist._Values.Length)
                return false;

            // This compares element by element, in order. Names and widths are not part of
            // equality. GetHashCode is not overridden to match.
            var weightsNotEqual = _Weights.Where((t, i) => t != dist._Weights[i]);
            
            if (weightsNotEqual.Any())
                return false;

            var valueNotEqual = _Values.Where((t, i) => t != dist._Values[i]);

            return !valueNotEqual.Any();
        }
    }
}
