using Kraken.Core.Platform.Objects;

namespace Kraken.Android.Platform.Pals
{
    /// <summary>
    /// BasePal's members in the form Core calls them.
    /// </summary>
    public partial class Android
    {
        public override void EndGame(string gameLog = null)
        {
            EndGame(null, gameLog);
        }

        /// <summary>
        /// A phone has no credit meters.
        /// </summary>
        public override CreditMeters GetCreditMeters()
        {
            return null;
        }
    }
}
