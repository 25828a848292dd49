/*
 * Detects line wins: for each winline set through SetWinlines, it walks the possible wins from the
 * highest value down and records the first whose symbol pattern matches along that line. Possible
 * wins come from linewin XML entries or AddPossibleWin, and wild symbols come from wild entries or
 * AddWildSymbol. CheckForWin reads each reel's symbol at the row the winline gives, letting a wild
 * stand in when the win has a wild multiplier. Without winlines, DetectWins returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Kraken.Core.ErrorManagement.Exceptions;
using Kraken.Core.Platform;
using Kraken.GameModel.Wins;
namespace Kraken.GameModel.WinHandler
{
    /// <summary>
    /// An example of a wins handler based in symbol positions. 
    /// </summary>
    public class LineWinsHandler : BaseWinHandler
    {
        // the winlines currently in use.
        protected Winlines _CurrentWinlines;
        /// <summary>
        /// Symbols that may replace the win symbol, but only for wins with a positive
        /// WildMultValue.
        /// </summary>
        protected readonly List<char> _WildSymbols = new List<char>();
        //the symbols that have a win defined for them.
        protected List<LineWin> _PossibleWins = new List<LineWin>();

        public LineWinsHandler(string name)
            : base(name)
        {

        }

        internal LineWinsHandler(XElement xmlNode) : base(xmlNode)
        {

            // Every failure here, including the inner BadStatsXML and the empty-list check, is
            // rethrown wrapped in a further BadStatsXML.
            try
            {
                foreach (var node in xmlNode.Descendants())
                {

                    switch (node.Name.ToString().ToLowerInvariant())
                    {
                        case "linewin":
                            try
                            {
                                // The text is symbol,value,wild multiplier,pattern[,pattern...],
                                // which AddPossibleWin parses.
                                string[] sLineWinSplit = (node).Value.Split(',');

                                AddPossibleWin(sLineWinSplit);
                            }
                            catch (Exception ex)
                            {
                                throw new BadStatsXML("win value exceptioned", ex);
                            }
                            break;
                        case "wild":
                            // Each character of the element's text becomes one wild symbol.
                            _WildSymbols.AddRange((node).Value.ToCharArray());
                            break;
                    }
                }
                if (_PossibleWins.Count==0)
                {
                    throw new BadStatsXML("No Line wins defined");
                }
            }
            catch (Exception ex)
            {
                throw new BadStatsXML("LinWinHandler xml error",ex);
            }
        }

        public List<LineWin> GetPossibleWins()
        {
            return new List<LineWin>(_PossibleWins);
        }

        /// <summary>
        /// Removes the possible win at the given position.
        /// </summary>
        /// <param name="position"></param>
        public void RemovePossibleWin(int position)
        {
            lock (this)
            {
                _PossibleWins.RemoveAt(position);
            }
        }
        public void RemovePossibleWin(LineWin win)
        {
            lock (this)
            {
                _PossibleWins.Remove(win);
            }
        }


        public override List<BaseWin> DetectWins(char[][] window)
        {
            var wins = new List<BaseWin>();
            
            if (_CurrentWinlines != null)
            {
                var lines = _CurrentWinlines.GetLines();
                var count = lines.Length;
                for (var i = 0; i < count; i++)
                {
                    //go though the possible wins, 5,4,3,2
                    foreach (LineWin currentWinModel in _PossibleWins)
                    {
                        var win = CheckForWin(currentWinModel, window, lines[i]);
                        if (win > 0)
                        {
							wins.Add(new LineWin
							{
 								SymbolCount = currentWinModel.SymbolCount, 
								WinLine = i, 
								Value = win,
								Symbol = currentWinModel.Symbol
							});
                            break;
                        }

                    }
                }
            }
            return wins;
        }

        /// <summary>
        /// Returns the value of the first win pattern that fully matches, or 0 when none does.
        /// </summary>
        private int CheckForWin(LineWin currentWinModel, char[][] window, int[] currentWinline)
        {
            
            var hasMulipliers = currentWinModel.WildMultValue > 0;
            foreach (var sps in currentWinModel.WinPositions)
            {
                var wc = true;
                var wildMultiplier = 1f;
                // j indexes reels: window[j] is reel j and currentWinline[j] is the row read on
                // it; reels whose flag is false are not checked.
                for (var j=0;j<sps.Count;j++)
                {
                    if (sps[j])
                    {
                        if (currentWinModel.Symbol != window[j][currentWinline[j]])
                        {
                            if (_WildSymbols.Contains(window[j][currentWinline[j]]) & hasMulipliers)
                            {
                                // The multiplier is set, not compounded, so two wilds on one line
                                // still scale the value only once.
                                wildMultiplier = currentWinModel.WildMultValue;
                            }
                            else
                            {
                                wc = false;
                                break;
                            }
                        }
                    }
                    

                }
                if (wc)
                {
                    // For example, Value 50 with WildMultValue 2 and one wild on the line returns
                    // 100; with no wild it returns 50.
                    return (int)(currentWinModel.Value * (Currency)wildMultiplier);
                }
            }
            return 0;
        }

        public virtual void AddPossibleWin(string[] values)
        {
            // For "A,50,2,11100", the symbol is A, the value is 50, the wild multiplier is 2, and
            // one pattern needs A on the first three reels.
            var lw = new LineWin { Symbol = Convert.ToChar(values[0][0]), Value = int.Parse(values[1]) };
            for (var i = 2; i < values.Length; i++)
			{
                if(i==2)
                {
                    lw.WildMultValue = int.Parse(values[2]);
                }
                else
				{
					lw.ParseWinPositions(values[i]);
				}
			}
			_PossibleWins.Add(lw);
           // The list is re-sorted after every add so that DetectWins meets the higher-value wins
           // first.
           _PossibleWins = _PossibleWins.OrderByDescending(a => (int)a.Value).ToList();
        }
        public virtual void AddPossibleWin(LineWin lw)
        {
           
            _PossibleWins.Add(lw);
            _PossibleWins = _PossibleWins.OrderByDescending(a => (int)a.Value).ToList();
        }

        public virtual void SetWinlines(Winlines lines)
        {
            _CurrentWinlines = lines;
        }

        public void AddWildSymbol(char sym)
        {
            _WildSymbols.Add(sym);
        }
    }
}
