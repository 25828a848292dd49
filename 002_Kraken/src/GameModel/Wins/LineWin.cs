/*
 * A line win definition and result: besides the base fields it holds a wild multiplier, the
 * winline index, and one or more reel patterns parsed from strings of 1s and 0s.
 */
using System.Collections.Generic;
using System.Text;
using Kraken.Core.Platform;

namespace Kraken.GameModel.Wins
{
    /// <summary>
    /// A BaseWin with wildmultiplier builtin.
    /// </summary>
    public class LineWin : BaseWin
    {
        public float WildMultValue;
        public List<List<bool>> WinPositions = new List<List<bool>>();
        public int WinLine;

        /// <summary>
        /// Each '1' marks a reel that must show the symbol and adds one to SymbolCount; characters
        /// other than 0 and 1 are skipped, so "11100" gives three trues and two falses.
        /// </summary>
        public void ParseWinPositions(string positions)
        {
           var sb = new List<bool>();
            foreach (var position in positions)
            {
                switch (position)
                {
                    case '1':
                        SymbolCount ++;
                        sb.Add(true);
                        break;
                    case '0':
                        sb.Add(false);
                        break;
                }
            }

            WinPositions.Add(sb);
        }

        public string GetPositionsAsString()
        {
            var sb = new StringBuilder();
            for (var i = 0; i < WinPositions.Count; i++)
            {
                foreach (var winPosition in WinPositions[i])
                {
                    sb.Append(winPosition ? "1" : "0");
                }
                if(i<WinPositions.Count-1)sb.Append(',');
            }

            return sb.ToString();
        }

       
        public override string ToString()
        {
            return string.Format("{0},{1},{2},{3}", Symbol, Value, WildMultValue, GetPositionsAsString());
        }

        public override string Describe()
        {
            // WinLine is zero-based, so it is printed plus one.
            return string.Format("{0}x{1} on line {2} for {3}", SymbolCount, Symbol, WinLine + 1,Value);
        }
    }
}
