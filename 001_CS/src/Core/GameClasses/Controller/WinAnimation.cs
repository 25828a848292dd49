namespace CS.Core.GameClasses.Controller
{
    using System;

    using CS.Core.GameClasses.Objects;

    /// <summary>
    ///     Win animation.
    /// </summary>
    public class WinAnimation
    {
        /// <summary>
        ///     What reelset to animate
        /// </summary>
        public readonly ReelSet ReelsetToAnimate;

        /// <summary>
        ///     The symbol being animated
        /// </summary>
        public readonly int Symbol;

        /// <summary>
        ///     The winline 
        /// </summary>
        public readonly int Winline;

        /// <summary>
        ///     The win value
        /// </summary>
        public readonly int WinValue;

        /// <summary>
        ///     The time remaining for the animation
        /// </summary>
        public TimeSpan RemainingTime;

        /// <summary>
        ///     Initializes a new instance of the <see cref="WinAnimation" /> class.
        /// </summary>
        /// <param name="reelset">
        ///     The reelset.
        /// </param>
        /// <param name="remainingTime">
        ///     The remaining time.
        /// </param>
        public WinAnimation(ReelSet reelset, int winline, TimeSpan remainingTime, int symbol, int winValue)
        {
            // RemainingTime is the only field that can change after construction. The others
            // describe which win is being shown.
            this.ReelsetToAnimate = reelset;
            this.Winline = winline;
            this.RemainingTime = remainingTime;
            this.Symbol = symbol;
            this.WinValue = winValue;
        }
    }
}
