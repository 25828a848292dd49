using System.Collections.Generic;
using System.Xml.Linq;
using Kraken.Core.GameLogic;
using Kraken.GameModel.Wins;

namespace Kraken.GameModel.WinHandler
{
    /// <summary>
    /// Abstract class for representing win handlers.
    /// </summary>
    public abstract class BaseWinHandler : ParsedObject
    {
        /// <summary>
        /// Index constants for symbol ids, symbol multipliers and wild multipliers.
        /// </summary>
        public const int SYMBOL_IDS = 0;
        public const int SYMBOL_MULTIPLIER = 1;
        public const int WILD_MULTIPLIER = 2;

        /// <summary>
        /// Used by subclasses for distributions and random numbers. It must be set before detection
        /// needs it.
        /// </summary>
        protected GameModel _ParentGameModel;

        protected BaseWinHandler(string name)
            : base(name)
        {

        }

        internal BaseWinHandler(XElement node)
            : base(node)
        {

        }

        internal BaseWinHandler()
            : base("")
        {

        }

        /// <summary>
        /// Detects the wins based on the window and winlines.
        /// </summary>
        /// <param name="window">the window of symbols to detect wins with</param>
        /// <returns>list of BaseWin objects representing possbile wins</returns>
        public abstract List<BaseWin> DetectWins(char[][] window);

        /// <summary>
        /// set the gamemodel reference for this instance of a WinHandler
        /// </summary>
        /// <param name="parentGameModel">the gamemodel instance</param>
        public virtual void SetGameModel(GameModel parentGameModel)
        {
            _ParentGameModel = parentGameModel;
        }
    }
}
