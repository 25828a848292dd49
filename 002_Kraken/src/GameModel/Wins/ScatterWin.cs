namespace Kraken.GameModel.Wins
{
    /// <summary>
    /// A ScatterWin just uses the BaseWin just the same
    /// </summary>
    public class ScatterWin : BaseWin
    {
    }
}
