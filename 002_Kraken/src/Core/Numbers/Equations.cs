using System;

namespace Kraken.Core.Numbers
{
    public static class Equations
    {
        /// <summary>
        /// Calculates a sine wave at the specified time position
        /// </summary>
        /// <param name="frequency">the number of whole waves per second</param>
        public static float CalculateSinePosition(float amplitude, float frequency, TimeSpan time)
        {
            // At frequency 1 the result peaks at amplitude when time is 0.25 s and returns to 0 at
            // 0.5 s.
            return amplitude * (float)Math.Sin(2 * Math.PI * frequency * time.TotalSeconds);
        }

        /// <summary>
        /// Calculates a cosine wave at the specified time position
        /// </summary>
        /// <param name="frequency">the number of whole waves per second</param>
        public static float CalculateCosinePosition(float amplitude, float frequency, TimeSpan time)
        {
            return amplitude * (float)Math.Cos(2 * Math.PI * frequency * time.TotalSeconds);
        }

        /// <summary>
        /// Logistic curve over seconds: 0.5 at zero, about 0.73 at 1 s and 0.88 at 2 s; it
        /// approaches 1 and never reaches it.
        /// </summary>
        public static float CalculateSigmoidPosition(TimeSpan time)
        {
            return 1f / (1 + (float)Math.Exp(0 - time.TotalSeconds));
        }
    }
}
