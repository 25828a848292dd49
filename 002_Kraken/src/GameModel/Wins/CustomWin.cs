namespace Kraken.GameModel.Wins
{
    /// <summary>
    /// A win description with a custom graphics message attached
    /// </summary>
    public class CustomWin : BaseWin
    {
        /// <summary>
        /// Text for the custom graphics message shown with this win.
        /// </summary>
        public string CustomWinMessage;
    }
}
