using System;

namespace Kraken.GameModel
{
    /// <summary>
    /// A reel band.
    /// </summary>
    public class ReelBand
    {
        /// <summary>
        /// The underlying array.
        /// </summary>
        private char[] _Array;
        /// <summary>
        /// Initializes a new instance of the <see cref="ReelBand"/> class.
        /// </summary>
        /// <param name="array">The array.</param>
        public ReelBand(char[] array)
        {
            // This keeps the caller's array, not a copy, so edits through the indexer show in the
            // original array.
            _Array = array;
        }
        /// <summary>
        /// How long the reel is.
        /// </summary>
        public int Length { get { return _Array.Length; } }
        /// <summary>
        /// Allows for getting and setting the value.
        /// </summary>
        /// <value>
        /// The <see cref="System.Char"/>.
        /// </value>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public char this[int key]
        {
            get { return _Array[key]; }
            set { _Array[key] = value; }
        }
        /// <summary>
        /// Converts a char[] to a reel band.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <returns></returns>
        public static explicit operator ReelBand (char[] array)
        {
            return new ReelBand(array);
        }
        /// <summary>
        /// Gets the underlying array from the band.
        /// </summary>
        /// <param name="band">The band.</param>
        /// <returns></returns>
        public static explicit operator char[] (ReelBand band)
        {
            // This returns the live array. Writes to it change this band.
            return band._Array;
        }
        /// <summary>
        /// Converts a reel band to a string.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return new String(_Array);
        }
        /// <summary>
        /// Changes this instance to the given Reelband.
        /// </summary>
        /// <param name="newBand">The new band.</param>
        public void Change(char[] newBand)
        {
            // This swaps in the given array by reference, without copying it.
            _Array = newBand;
        }
        /// <summary>
        /// Deep cloneses the underlying array.
        /// </summary>
        /// <returns></returns>
        public ReelBand Copy()
        {
            var newBand = new char[Length];
            _Array.CopyTo(newBand, 0);
            // Creating the copy from the runtime type means subclasses are cloned as themselves.
            // They need a public constructor that takes a char[].
            return (ReelBand) Activator.CreateInstance(GetType(), newBand);
        }
    }
}
