namespace CS.Core.GameClasses.Controller
{
    using System;

    /// <summary>
    ///     Wiggle.
    /// </summary>
    internal static class Wiggle
    {
        #region Public Methods and Operators

        /// <summary>
        ///     Calculates the rotation amount to be applied in degrees
        /// </summary>
        /// <param name="progress">
        ///     Progress of animation
        /// </param>
        /// <param name="freq">
        ///     How quickly the wiggle occurs
        /// </param>
        /// <param name="scale">
        ///     Magnitude of the wiggle
        /// </param>
        public static float CalculateRotation(float progress, float freq, float scale = 0.2f)
        {
            // Calculate Wiggle amount for rotation Amplitude
            return (float)Math.Sin(Math.PI * progress * freq) * scale;
        }
        #endregion
    }
}
