/*
 * Gathers engine helpers: parsers that turn XML level and object data into integer tables and
 * weight and value arrays, typed reading of XML attributes, clamping, null-tolerant disposal, enum
 * member counts, nested jagged arrays of any depth, and random reordering of lists. The methods
 * share no state, and each can be called on its own.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System;

namespace Kraken.Core
{
    public static class UsefulThings
    {
        public const float EPSILON = 0.001f;

        /// <summary>
        /// Parses Type-number list Enquiry data.
        /// Type is the first number, number is the second
        /// </summary>
        /// <param name="nodeToConvert"></param>
        /// <returns></returns>
        public static int[,] ParseXMLTypeNumberList(XElement nodeToConvert)
        {
            //This converts the string back into a settable object when the game objects or levels are loaded
            if (nodeToConvert == null)
                throw new ArgumentNullException("nodeToConvert");

            // Pairs are collected in a list first because the row count is only known after the
            // whole text is read.
            var ret = new List<Tuple<int, int>>();
            //This set of children existing will mean this data is contained
            //Descendents is the ds data as an xml thing
            var stringReader = new StringReader(nodeToConvert.Descendants().First().Value);

            //This keeps reading lines of n,n
            while (true)
            {
                string lineString = stringReader.ReadLine();
                if(lineString == null)
                    break;

                // Each line is "type,number". Lines with fewer than two fields are skipped and
                // fields after the second are ignored, so "3,7,9" yields the row {3, 7}. A field
                // that is not an integer throws FormatException.
                string[] lineDataSplit = lineString.Split(',');

                if(lineDataSplit.Length >= 2)
                    ret.Add(new Tuple<int, int>(
                            Int32.Parse(lineDataSplit[0]),
                            Int32.Parse(lineDataSplit[1])
                            )
                    );
            }

            // Two columns per row, with the type in column 0 and the number in column 1, so the
            // lines "1,5" and "2,3" give {{1,5},{2,3}}.
            var retArr = new int[ret.Count,2];
            for (int i = 0; i < ret.Count; i++)
            {
                retArr[i, 0] = ret[i].Item1;
                retArr[i, 1] = ret[i].Item2;
            }

            // ReSharper disable once SuspiciousTypeConversion.Global
            return (int[,])retArr;
        }

        public static int[][] ParseXMLToWeightsValues(XElement nodeToConvert)
        {
            //This converts the string back into a settable object when the game objects or levels are loaded
            if (nodeToConvert == null)
                throw new ArgumentNullException("nodeToConvert");

            int[] values = new int[0];
            int[] weights = new int[0];

            //This set of children existing will mean this data is contained
            foreach (XElement data in nodeToConvert.Descendants())
            {
                // Element names are compared in lower case, so "Values" and "VALUES" also match.
                // If a name appears more than once the last one wins, and a missing one stays an
                // empty array.
                if (data.Name.ToString().ToLower() == "values")
                    values = ConvertToIntArray(data.Value);
                if (data.Name.ToString().ToLower() == "weights")
                    weights = ConvertToIntArray(data.Value);
            }

            // Weights come first at index 0 and values at index 1.
            return new[] { weights, values };
        }

        private static int[] ConvertToIntArray(string p)
        {
            string[] splitString = p.Split(',');
            var ret = new int[splitString.Length];
            for (int i = 0; i < splitString.Length; i++)
                ret[i] = Convert.ToInt32(splitString[i]);

            return ret;
        }

        public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
        {
            // Returns min for values below it and max for values above it, so 15.Clamp(0, 10)
            // gives 10 and 4.Clamp(0, 10) gives 4.
            if (val.CompareTo(min) < 0) return min;
            if (val.CompareTo(max) > 0) return max;
            return val;
        }

        /// <summary>
        /// Constrained to the engine's own Interfaces.IDisposable, not System.IDisposable.
        /// </summary>
        public static void DisposeIfNotNull<T>(this T obj) where T : class, Interfaces.IDisposable
        {
            // ReSharper disable once UseNullPropagation
            if(obj != null)
                obj.Dispose();
        }

        /// <summary>
        /// Used on classes in this engine with AllMembers = true, set through the named field.
        /// </summary>
        public sealed class PreserveAttribute : Attribute
        {
            public bool AllMembers;
            public bool Conditional;

            public PreserveAttribute() { }

            public PreserveAttribute(bool allMembers) { AllMembers = allMembers; }
        }

        public static int Length(this Type type)
        {
            try
            {
                // Counts the declared values, so SupportedRegion gives 5 including its last entry;
                // for a non-enum type, the exception from GetValues is replaced by
                // InvalidOperationException.
                return Enum.GetValues(type).Length;
            }
            catch (Exception)
            {
                throw new InvalidOperationException("This method is valid for enums only");
            }
        }

        public static T CreateJaggedArray<T>(params int[] lengths)
        {
            // T must be an array type such as int[][], with one length per nesting level, so
            // CreateJaggedArray<int[][]>(3, 4) returns three inner arrays of four ints each.
            return (T)InitializeJaggedArray(typeof(T).GetElementType(), 0, lengths);
        }

        static object InitializeJaggedArray(Type type, int index, IList<int> lengths)
        {
            // Creates this level with lengths[index] slots. When the element type is itself an
            // array, each slot is filled by recursing one level down; the innermost level keeps
            // default values.
            var array = Array.CreateInstance(type, lengths[index]);
            var elementType = type.GetElementType();

            if (elementType != null)
            {
                for (var i = 0; i < lengths[index]; i++)
                {
                    array.SetValue(InitializeJaggedArray(elementType, index + 1, lengths), i);
                }
            }

            return array;
        }

        public static T GetXmlAttributeOrDefault<T>(XAttribute att, T defaultAtt)
        {
            // The default is used only when the attribute is absent; a value that is present but
            // unparsable throws from Parse, which uses the current culture.
            if (att == null)
                return defaultAtt;

            if (typeof(T) == typeof(int))
                return (T)(object)Int32.Parse(att.Value);
            if (typeof(T) == typeof(float))
                return (T)(object)Single.Parse(att.Value);
            if (typeof(T) == typeof(bool))
                return (T)(object)Boolean.Parse(att.Value);
            if (typeof(T) == typeof(double))
                return (T)(object)Double.Parse(att.Value);
            if (typeof(T) == typeof(decimal))
                return (T)(object)Decimal.Parse(att.Value);
            if (typeof(T) == typeof(long))
                return (T)(object)Int64.Parse(att.Value);
            if (typeof (T) == typeof (string))
                return (T)(object)att.Value;

            // Any type other than the seven listed is rejected.
            throw new InvalidOperationException("Type passed in is invalid!");
        }

        public static List<T> Shuffle<T>(this IList<T> list, Random rng)
        {
            // Works on a copy, so the input list is left untouched; taking a random remaining
            // element each step and removing it makes every ordering equally likely when rng.Next
            // is uniform.
            List<T> values = list.ToList();
            List<T> newList = new List<T>(list.Count);
            while (values.Count > 0)
            {
                int idx = rng.Next(values.Count);
                T val = values[idx];
                newList.Add(val);
                values.RemoveAt(idx);
            }
            return newList;
        }
    }
}
