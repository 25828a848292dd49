using System.Text;

using Kraken.Core.Platform;

namespace Kraken.GameModel.Wins
{
    /// <summary>
    /// The Bare minimum from a win, one symbol and a value.
    /// </summary>
    public class BaseWin
    {
        /// <summary>
        /// The symbol that made the win
        /// </summary>
        public char Symbol;

        /// <summary>
        /// The total number if symbols for the win
        /// </summary>
        public int SymbolCount;

        /// <summary>
        /// The monetary total value of the win
        /// </summary>
        public Currency Value;

        /// <summary>
        /// used for the loader, this describes the win's type. e.g. FreeSpins or Respins.
        /// </summary>
        public string Note = "";

        /// <summary>
        /// information about the win. e.g. the id of a free spin win option.
        /// </summary>
        public object Data;

        /// <summary>
        /// Returns an empty string. Use Describe for readable text.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        /// <summary>
        /// Repeats the symbol SymbolCount times and then adds the value, note and data. For
        /// example, 3 of 'A' worth 50 with no note gives "AAA-50--".
        /// </summary>
        public virtual string Describe()
        {
            var sb = new StringBuilder();
            for (var i = 0; i < SymbolCount; i++)
            {
                sb.Append(Symbol);
            }
            sb.AppendFormat("-{0}-{1}-{2}",Value, Note, Data??"");
            return sb.ToString();
        }
    }
}
