/*
 * Detects scatter wins, where a symbol counts wherever it lands in the window rather than along a
 * line. Two lists of possible wins are kept, each keyed by symbol and exact count: one whose value
 * is drawn from a Distribution, and one that carries feature data such as a free-spin count.
 * Entries come from the XML constructor or the Add methods. DetectWins tallies every symbol in the
 * window and returns one win per entry whose count matches. The list edits and DetectWins lock on
 * the instance.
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
    /// An example of a ScatterWin handling class, this
    /// one simply checks for 2,3,4,5,6 etc.
    /// </summary>
    public class BasicScatterHandler : BaseWinHandler
    {
        /// <summary>
        /// Tuple items are the symbol, the required count, the distribution name and the
        /// Distribution the value is drawn from.
        /// </summary>
        protected List<Tuple<char, int, string, Distribution>> _PossibleWinFromDistribution = new List<Tuple<char, int, string, Distribution>>();
        /// <summary>
        /// Tuple items are the symbol, the required count, the win note and the feature's data
        /// object.
        /// </summary>
        protected List<Tuple<char, int, string, object>> _PossibleWinFeature = new List<Tuple<char, int, string, object>>();

        public BasicScatterHandler(string name)
            : base(name)
        {

        }

        internal BasicScatterHandler(XElement xmlNode, GameModel parentGameModel) : 
            base(xmlNode)
        {
            // This is set before parsing because AddPossibleDistributionWin looks each
            // distribution up by name through the parent model.
            _ParentGameModel = parentGameModel;

            if (xmlNode == null)
            {
                throw new ArgumentNullException("xmlNode");
            }

            // Descendants includes nested elements, so matching names at any depth are read. Any
            // parse error inside a case is replaced by a BadStatsXML that does not carry the
            // original exception.
            foreach (var node in xmlNode.Descendants())
            {
                switch (node.Name.ToString().ToLowerInvariant())
                {
                    case "distributionwin":
                        try
                        {
                            // The expected text is symbol,count,distribution name, so "S,3,Pays"
                            // gives symbol S needing exactly 3 copies.
                            var value = node.Value.Split(',');
                            AddPossibleDistributionWin(value[0].ToCharArray()[0], int.Parse(value[1]), value[2]);
                        }
                        catch
                        {
                            throw new BadStatsXML();
                        }
                        break;
                    case "freespins":
                        try
                        {
                            // The first descendant's text holds symbol,count,spins; the spin count
                            // is stored as the win's data under the note FreeSpins.
                            var value = node.Descendants().First().Value.Split(',');
                            AddPossibleFeatureWin(value[0].ToCharArray()[0], int.Parse(value[1]), "FreeSpins", int.Parse(value[2]));
                        }
                        catch
                        {
                            throw new BadStatsXML();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// the list of possible wins.
        /// </summary>
        public List<Tuple<char, int, string, Distribution>> PossibleWinFromDistribution
        {
            get { return _PossibleWinFromDistribution; }
            set { _PossibleWinFromDistribution = value; }
        }

        public List<Tuple<char, int, string, object>> PossibleWinFeature
        {
            get { return _PossibleWinFeature; }
            set { _PossibleWinFeature = value; }
        }

        /// <summary>
        /// Add a possible win that can be detected with the win handler.
        /// </summary>
        /// <param name="symbol">The symbol id needed</param>
        /// <param name="count">the amount of the symbol needed</param>
        /// <param name="name">The name of the distribution</param>
        public void AddPossibleDistributionWin(char symbol, int count, string name)
        {
            lock (this)
            {
                _PossibleWinFromDistribution.Add(new Tuple<char, int, string, Distribution>(symbol, count, name, _ParentGameModel.GetDistribution(name)));
            }
        }

        /// <summary>
        /// Add a possible win that can be detected with the win handler.
        /// </summary>
        /// <param name="symbol">The symbol id needed</param>
        /// <param name="count">the amount of the symbol needed</param>
        /// <param name="name">The name of the distribution</param>
        /// <param name="weights">the weights of the distribution values</param>
        /// <param name="values">the values of the distribution</param>
        public void AddPossibleDistributionWin(char symbol, int count, string name, int[] weights, int[] values)
        {
            lock (this)
            {
                // Builds a Distribution directly from the given values and weights instead of
                // looking one up on the parent model.
                var distro = new Distribution(values, weights, name);
                _PossibleWinFromDistribution.Add(new Tuple<char, int, string, Distribution>(symbol, count, name, distro));
            }
        }

        public void RemovePossibleDistributionWin(int position)
        {
            lock (this)
            {
                _PossibleWinFromDistribution.RemoveAt(position);
            }
        }

        public void RemovePossibleFeatureWin(int position)
        {
            lock (this)
            {
                _PossibleWinFeature.RemoveAt(position);
            }
        }

        public void AddPossibleFeatureWin(char symbol, int count, string name, object data)
        {
            lock (this)
            {
                _PossibleWinFeature.Add(new Tuple<char, int, string, object>(symbol, count, name, data));
            }
        }

        public override List<BaseWin> DetectWins(char[][] window)
        {
            lock (this)
            {
                if (window == null)
                {
                    return new List<BaseWin>();
                }

                // Each symbol is counted once per cell across every reel; for a window holding S
                // on three cells, counts['S'] is 3.
                Dictionary<char, int> counts = new Dictionary<char, int>();

                foreach (var chr in window.SelectMany(t => t))
                {
                    if (counts.ContainsKey(chr))
                    {
                        counts[chr]++;
                    }
                    else
                    {
                        counts.Add(chr, 1);
                    }
                }
                // A match needs the exact count, so three S symbols trigger only an entry for S
                // with count 3, not one with count 2. The paid value is read from the distribution
                // at a position chosen by the parent model's GetRandom over zero to the
                // distribution width.
                List<BaseWin> wins = (from pay in _PossibleWinFromDistribution where counts.ContainsKey(pay.Item1) where counts[pay.Item1] == pay.Item2 select new ScatterWin {Symbol = pay.Item1, SymbolCount = pay.Item2, Value = pay.Item4.GetValueAtPosition(_ParentGameModel.GetRandom(0, pay.Item4.GetDistributionWidth()))}).Cast<BaseWin>().ToList();
                // Feature wins carry a zero value; the note and data tell the caller which feature
                // was hit.
                wins.AddRange(from pay in _PossibleWinFeature where counts.ContainsKey(pay.Item1) where counts[pay.Item1] == pay.Item2 select new BaseWin {Symbol = pay.Item1, SymbolCount = pay.Item2, Value = 0, Note = pay.Item3, Data = pay.Item4});
                return wins;
            }
        }
    }
}
