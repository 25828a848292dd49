using System.Collections.Generic;
using System.Linq;

namespace CS.Stats
{
    /// <summary>
    /// One of the four 3x3 sets of the base game: up to three dealt reels, each a band position
    /// and the three symbols read from it, top row first.
    /// </summary>
    public class Reelset
    {
        public const int REELS_IN_SET = 3;

        public class Reel
        {
            public readonly int ReelPosition;
            public readonly int[] ReelSymbols;

            public Reel(int reelPosition, int[] reelSymbols)
            {
                ReelPosition = reelPosition;
                ReelSymbols = reelSymbols;
            }
        }

        /// <summary>
        /// The placed reels in the order they were dealt; index 0 is the left reel.
        /// </summary>
        public readonly List<Reel> Reels = new List<Reel>();

        public void AddReel(int reelPosition, int[] reelSymbols)
        {
            if (!IsFull())
                Reels.Add(new Reel(reelPosition, (int[])reelSymbols.Clone()));
        }

        public void ClearReels()
        {
            Reels.Clear();
        }

        public bool IsFull()
        {
            return Reels.Count == REELS_IN_SET;
        }

        public int GetNumberOfFilledReels()
        {
            return Reels.Count;
        }

        public bool IsReelPopulated(int reel)
        {
            return reel < Reels.Count;
        }

        public Reel GetReel(int reel)
        {
            return Reels[reel];
        }

        /// <summary>
        /// The symbol at a reel and row, or EMPTY where no reel has been placed yet.
        /// </summary>
        public int GetSymbol(int reel, int row)
        {
            return reel < Reels.Count ? Reels[reel].ReelSymbols[row] : (int)Symbols.EMPTY;
        }

        /// <summary>
        /// A winline (one row per reel) wins when all three reels are placed and show the same
        /// symbol on it.
        /// </summary>
        public bool CheckWin(int[] winline)
        {
            if (!IsFull())
                return false;
            int symbol = GetSymbol(0, winline[0]);
            return symbol != (int)Symbols.EMPTY && GetSymbol(1, winline[1]) == symbol && GetSymbol(2, winline[2]) == symbol;
        }

        /// <summary>
        /// Nine alike: a full set whose nine cells all show the same symbol.
        /// </summary>
        public bool CheckNineAlike()
        {
            if (!IsFull())
                return false;
            int symbol = GetSymbol(0, 0);
            return symbol != (int)Symbols.EMPTY && Reels.All(reel => reel.ReelSymbols.All(s => s == symbol));
        }
    }
}
