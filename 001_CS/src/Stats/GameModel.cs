/*
 * Keeps the state of one game round across four reelsets that receive three-symbol bands cut from
 * a circular reel string. SetNextReelBand chooses the next band, either at random or by ranking 15
 * scored candidates when the compensator applies, and PlaceReelSet adds it to a reelset.
 * UpdateVariables then scores winlines on reelsets that have not paid yet into per-reelset
 * tallies, which it sums into _TotalWin. BankWinnings scales that total by how many reelsets paid
 * and turns it into a stake multiple via a threshold table. A round runs NewRound, then
 * SetNextReelBand or ForceNextReelBand before each PlaceReelSet, then BankWinnings and EndRound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Kraken.Core.Platform;

namespace CS.Stats
{
    /// <summary>
    /// Subclasses hook in through the virtual members such as AnimateWin and through the protected
    /// fields.
    /// </summary>
    public class GameModel
    {

        /// <summary>
        /// The static _ReelBand is assigned here, so the static GetReelSymbol cannot run before
        /// some GameModel has been built. Until the background task sets _AnalyserLoaded,
        /// SetNextReelBand takes its plain random path.
        /// </summary>
        public GameModel()
        {
            CurrentStakeIndex = 0;

            ReelsetWinSymbols = new List<List<Tuple<int, int, int, int>>>();
            for (int i = 0; i < 4; i++)
            {
                ReelsetWinSymbols.Add(new List<Tuple<int, int, int, int>>());
            }

            _ReelBand = REEL_BAND_STRING.ToCharArray();
            _TotalWin = 0;
            _ReelSetsWins = new int[4];

            _ReelsetList = new List<Reelset>();
            for (int i = 0; i < 4; i++)
            {
                _ReelsetList.Add(new Reelset());
            }

            _NextReelBand = new int[3];

            var analyserStartTask = new Task(() =>
            {
                // This is the lock SetNextReelBand holds around FindBestRtp, so scoring never
                // overlaps table building.
                lock (_AnalyserLoaderLock)
                {
                    Analyser.BuildAveragePointTables();
                    Analyser.BuildCompleteChanceTables();
                    _AnalyserLoaded = true;
                }
            });
            analyserStartTask.Start();

            Compensator.Init(true);
        }

        /// <summary>
        /// Row index to read on each of the three reel columns: three straight rows and two
        /// diagonals.
        /// </summary>
        public static readonly int[][] Winlines =
        {
            new int[] {0, 0, 0},
            new int[] {1, 1, 1},
            new int[] {2, 2, 2},
            new int[] {0, 1, 2},
            new int[] {2, 1, 0}
        };

        /// <summary>
        /// Points per winning line, indexed by the integer symbol value found on reel 0 of that
        /// line; index 0 pays nothing.
        /// </summary>
        public static readonly int[] WinAwards =
        {
            0,
            20,
            20,
            20,
            40,
            40,
            60,
            60,
            60,
            120
        };

        internal static readonly Random RNDGen = new Random();
        /// <summary>
        /// Shared by every instance and thread; NextCryptoInt locks on it around GetBytes.
        /// </summary>
        private static readonly RandomNumberGenerator _CryptoRng = RandomNumberGenerator.Create();
        /// <summary>
        /// Circular strip: the band at position p takes the characters at p, p + 1 and p + 2,
        /// wrapping past the end, each mapped through GetReelSymbol.
        /// </summary>
        private const string REEL_BAND_STRING = "MSBOBP7CVCSRVOBBVPCSPV7C7O7SSSSBRPORSOPCPCRCCFPPVO7VRCCVOFCC7OOVFVOO7MSPOPPPO7CROMVVVPPROOOMCRPSRMBMMMS7SCCOCCPPPMF";

        /// <summary>
        /// Returned unchanged by GetStreakReelBand for reel 0, 1 or 2.
        /// </summary>
        private readonly string[] _StreakReelBandStrings =
        {
            "1232564756575424763211547756632145231564523145556453242215231754234567522134775762321456645321211261654534576477532",
            "6453212345674756221234564453217564577564232456475631245765321256423214523546765532756252356476521324566321453457231",
            "2312523265456532251234567564231532665476231564532522544563215762321564565532222111547566321223556632564753122112374"
        };

        /// <summary>
        /// SetNextReelBand consults the compensator only when its currentReel argument is at least
        /// this value.
        /// </summary>
        private const int COMP_START_REEL = 4;
        public const int REEL_BAND_LENGTH = 3;
        private const int BANDS_IN_REELSET = 3;
        public const int TOTAL_REELSETS = 4;

        private static char[] _ReelBand;
        /// <summary>
        /// Paired by index with _OriginalScoreTargets in GetScoreThresholds: 100 points pays 2
        /// times the stake, 150 pays 3 times, up to 1000 paying 100 times; the two arrays must keep
        /// the same length.
        /// </summary>
        protected readonly int[] _TargetMultipliers = { 2, 3, 4, 5, 6, 8, 20, 60, 100 };
        protected readonly int[] _OriginalScoreTargets = { 100, 150, 200, 250, 300, 400, 500, 700, 1000 };
        /// <summary>
        /// Selected by CurrentStakeIndex, whose setter does no range check, so an index outside
        /// 0..32 throws when a stake is read.
        /// </summary>
        public readonly int[] StakeArray = { 25, 50, 100, 150, 200, 250, 300, 400, 500, 750, 1000, 1250, 1500, 1750, 2000, 2500, 3000, 3500, 4000, 4500, 5000, 5500, 6000, 6500, 7000, 7500, 8000, 8500, 9000, 9500, 10000, 10500, 11000 };
        protected int _CurrentStakeIndex;
        virtual public int CurrentStakeIndex
        {
            get { return _CurrentStakeIndex; }
            set { _CurrentStakeIndex = value; }
        }

        protected int _LastWin;
        /// <summary>
        /// Set per reelset when a FEATURE line is found; cleared by FeaturePlayed or NewRound.
        /// </summary>
        protected bool[] _FeatureDetected = new bool[TOTAL_REELSETS];
        private FeatureModel _FeatureModel;
        /// <summary>
        /// Band and strip position consumed by the public PlaceReelSet.
        /// </summary>
        protected int[] _NextReelBand;
        protected int _NextReelBandPosition;
        /// <summary>
        /// Set only by ForceNextReelBand and cleared only by NextReelUpdated.
        /// </summary>
        private bool _NextReelDirty;
        private readonly List<Reelset> _ReelsetList;

        /// <summary>
        /// Per reelset, the cells of each winning line as (reelset, column, row, symbol), three
        /// entries per line in column order.
        /// </summary>
        public readonly List<List<Tuple<int, int, int, int>>> ReelsetWinSymbols;
        

        /// <summary>
        /// Starts at 0, so CheckNineAlike before any placement checks reelset 0.
        /// </summary>
        private int _LastPlacedReel;
        protected int[] _ReelSetsWins;
        protected int _TotalWin;
        /// <summary>
        /// Once true, CheckWinlines skips that reelset for the rest of the round, so bands placed
        /// there later add no line points; ReelsetMultiplier counts these flags.
        /// </summary>
        protected bool[] _WinAwarded = new bool[TOTAL_REELSETS];

        protected int _FeatureCount = 0;


        public int CurrentReelsPlaced;
        /// <summary>
        /// The stake is banked at the index current at this moment, before any state is reset.
        /// Clearing _WinAwarded makes the next CheckWinlines rebuild every reelset's
        /// ReelsetWinSymbols.
        /// </summary>
        virtual public void NewRound()
        {
            PalGateway.ActivePal.StartGame();
            PalGateway.ActivePal.NormalBankStake(StakeArray[CurrentStakeIndex], true);
            _FeatureCount = 0;
            _TotalWin = 0;
            _ReelSetsWins = new int[4];
            _NextReelBand = new int[3];
            _WinAwarded = new bool[TOTAL_REELSETS];
            _FeatureDetected = new bool[TOTAL_REELSETS];
            ClearReelSets();
            Compensator.StartNewGame(StakeArray[CurrentStakeIndex]);

            CurrentReelsPlaced = 0;
            ForcerUsed = false;
        }
    
        virtual public void AddNineAlikePoints(int reelToAdd)
        {
            // Adds a fixed 200 directly to the tally, regardless of _WinAwarded, then re-sums.
            AddWinToReelSet(reelToAdd, 200);
            CalculateTotalPoints();
        }

        virtual public void EndRound()
        {
            PalGateway.ActivePal.EndGame(null);
        }

        /// <summary>
        /// _TotalWin is scaled in place and truncated, so each call scales the current total again,
        /// while a later CalculateTotalPoints restores the unscaled sum. Example: 280 points with
        /// three reelsets paid becomes 420, inside the 400 band (8 times), so at stake 25 the bank
        /// receives 200.
        /// </summary>
        virtual public void BankWinnings()
        {
            _TotalWin = (int)(_TotalWin * ReelsetMultiplier());
            int winnings = GetWinnings();
            _LastWin = winnings;
            PalGateway.ActivePal.NormalBankWin(winnings, true);
            Compensator.UpdateCompensatorLevel(winnings, StakeArray[CurrentStakeIndex]);
        }

        public void SaveCompensator()
        {
            Compensator.Save();
        }

        /// <summary>
        /// Order matters: CheckWinlines adds to _ReelSetsWins, which CalculateTotalPoints then
        /// sums.
        /// </summary>
        public void UpdateVariables()
        {
            CheckWinlines();
            CalculateTotalPoints();
        }

        public int[] GetNextReelBand()
        {
            return _NextReelBand;
        }

        public int GetNextReelBandPosition()
        {
            return _NextReelBandPosition;
        }

        public bool ForcerUsed { get; set; }

        /// <summary>
        /// The caller's array itself is stored, and _NextReelBandPosition keeps the value from the
        /// last SetNextReelBand.
        /// </summary>
        public void ForceNextReelBand(int[] forcedBand)
        {
            ForcerUsed = true;
            _NextReelBand = forcedBand;
            _NextReelDirty = true;
        }

        public bool IsNextReelDirty()
        {
            return _NextReelDirty;
        }

        public void NextReelUpdated()
        {
            _NextReelDirty = false;
        }

        public List<Reelset> GetMainReelSets()
        {
            return _ReelsetList;
        }

        public int GetTotalWins()
        {
            return _TotalWin;
        }

        public int[] GetReelSetsWins()
        {
            return _ReelSetsWins;
        }

        /// <summary>
        /// Valid reels are 0..2; any other value throws.
        /// </summary>
        public string GetStreakReelBand(int reel)
        {
            if (reel >= 0 && reel < _StreakReelBandStrings.Length)
            {
                return _StreakReelBandStrings[reel];
            }
            throw new Exception("Unknown reel band for Streak reels!");
        }

        /// <summary>
        /// Every pass tests the same reelset, so at most one band is added: on the first pass if
        /// there is room, never if it is full. The placement counter and win check run either way.
        /// </summary>
        virtual public void PlaceReelSet(int reelSet)
        {
            for (int i = 0; i < BANDS_IN_REELSET; i++)
            {
                if (!this._ReelsetList[reelSet].IsFull())
                {
                    this._ReelsetList[reelSet].AddReel(_NextReelBandPosition, _NextReelBand);
                    break;
                }
            }
            _LastPlacedReel = reelSet;
            CurrentReelsPlaced++;
            UpdateVariables();
        }

        /// <summary>
        /// Same as the public overload, but with an explicit strip position and band instead of the
        /// prepared ones.
        /// </summary>
        virtual protected void PlaceReelSet(int reelset, int reelbandPosition, int[] reelBand)
        {
            for (int i = 0; i < BANDS_IN_REELSET; i++)
            {
                if (!this._ReelsetList[reelset].IsFull())
                {
                    this._ReelsetList[reelset].AddReel(reelbandPosition, reelBand);
                    break;
                }
            }
            _LastPlacedReel = reelset;
            CurrentReelsPlaced++;
            UpdateVariables();
        }

        virtual public void CalculateTotalPoints()
        {
            // Unscaled sum of the four tallies; it replaces any scaling BankWinnings applied.
            _TotalWin = 0;
            foreach (int tally in _ReelSetsWins)
            {
                _TotalWin += tally;
            }
        }

        protected void ClearReelSets()
        {
            foreach (Reelset reel in this._ReelsetList)
            {
                reel.ClearReels();
            }
        }

        /// <summary>
        /// A candidate band with its analyser estimate and strip position.
        /// </summary>
        private struct PotentialReelband
        {
            public readonly int[] ReelSymbols;
            public readonly double PotentialRtp;
            public readonly int ReelPosition;

            public PotentialReelband(int[] symbols, double score, int position)
            {
                this.ReelSymbols = symbols;
                this.PotentialRtp = score;
                this.ReelPosition = position;
            }
        }

        virtual public void SetNextReelBand(int currentReel)
        {
            var possibleSymbols = new List<PotentialReelband>();
            // Compensated path: 15 random positions are scored by Analyser.FindBestRtp and sorted
            // ascending by that estimate. OrderBy is stable, so ties keep draw order.
            // CompensatorLevel then picks the rank, 0 giving the lowest estimate and 14 the
            // highest; a level outside 0..14 throws.
            if (currentReel >= COMP_START_REEL && Compensator.ShouldUseCompensator() && _AnalyserLoaded)
            {
                for (int i = 0; i < 15; i++)
                {
                    var newReelBand = new int[3];
                    var pos = GetRandom(_ReelBand.Length);
                    for (int k = 0; k < REEL_BAND_LENGTH; k++)
                    {
                        newReelBand[k] = GetReelSymbol(pos, k);
                    }
                    double estRtp = 0.0;
                    lock (_AnalyserLoaderLock)
                    {
                        estRtp = Analyser.FindBestRtp(_ReelsetList, pos);
                    }
                    possibleSymbols.Add(new PotentialReelband(newReelBand, estRtp, pos));
                }

                possibleSymbols = possibleSymbols.OrderBy(t => t.PotentialRtp).ToList();
                _NextReelBand = new int[3];
                _NextReelBandPosition = possibleSymbols[Compensator.CompensatorLevel].ReelPosition;
                _NextReelBand = possibleSymbols[Compensator.CompensatorLevel].ReelSymbols;
                return;
            }

            // Both paths assign a new array, so a previously forced array is never written to.
            _NextReelBand = new int[3];
            int newPosition = GetRandom(_ReelBand.Length);
            _NextReelBandPosition = newPosition;
            for (int i = 0; i < REEL_BAND_LENGTH; i++)
            {
                _NextReelBand[i] = GetReelSymbol(newPosition, i);
            }
        }

        /// <summary>
        /// Returns 0..max-1; GetRandom(0) returns 0, and a negative max throws.
        /// </summary>
        public static int GetRandom(int max)
        {
            return NextCryptoInt(0, max);
        }

        /// <summary>
        /// min is inclusive and max exclusive; equal bounds return min.
        /// </summary>
        public static int GetRandom(int min, int max)
        {
            return NextCryptoInt(min, max);
        }

        private static int NextCryptoInt(int min, int max)
        {
            if (min > max)
                throw new ArgumentOutOfRangeException("min");
            // The long casts keep max - min and min + offset from overflowing int, even across the
            // full int range.
            uint range = (uint)((long)max - min);
            if (range == 0)
                return min;
            // limit is a multiple of range, and draws at or above it are redrawn so every result
            // has the same number of source values; for range 100, limit is 4294967200.
            uint limit = uint.MaxValue - (uint.MaxValue % range);
            var bytes = new byte[4];
            uint value;
            do
            {
                lock (_CryptoRng)
                {
                    _CryptoRng.GetBytes(bytes);
                }
                value = BitConverter.ToUInt32(bytes, 0);
            } while (value >= limit);
            return (int)(min + (long)(value % range));
        }

        /// <summary>
        /// Positions wrap with %, so any non-negative bandPos works, while a negative sum gives a
        /// negative index and throws. Characters without a mapping, listed or not, yield
        /// Symbols.EMPTY.
        /// </summary>
        public static int GetReelSymbol(int bandPos, int incrementVal)
        {
            Symbols sym = Symbols.EMPTY;
            switch (_ReelBand[(bandPos + incrementVal) % _ReelBand.Length])
            {
                case 'F':
                    sym = Symbols.FEATURE;
                    break;
                case 'B':
                    sym = Symbols.BELL;
                    break;
                case '7':
                    sym = Symbols.BLUE_SEVEN;
                    break;
                case 'R':
                    sym = Symbols.RED_STAR;
                    break;
                case 'M':
                    sym = Symbols.MELON;
                    break;
                case 'S':
                    sym = Symbols.STRAWBERRY;
                    break;
                case 'V':
                    sym = Symbols.PLUM;
                    break;
                case 'P':
                    sym = Symbols.LEMON;
                    break;
                case 'O':
                    sym = Symbols.ORANGE;
                    break;
                case 'C':
                    sym = Symbols.CHERRIES;
                    break;
                case 'D':
                case 'E':
                case 'N':
                case 'Q':
                case 'T':
                case 'U':
                    break;
            }

            return (int) sym;
        }

        /// <summary>
        /// Values match the _WinValues tiers in FeatureDataCollection; TOMATO and any other
        /// character throw.
        /// </summary>
        public int GetStreakSymbolValue(char symbol)
        {
            switch (symbol)
            {
                case FeatureDataCollection.StreakSymbols.CHERRY:
                    return 10;
                case FeatureDataCollection.StreakSymbols.ORANGE:
                    return 20;
                case FeatureDataCollection.StreakSymbols.PLUM:
                    return 50;
                case FeatureDataCollection.StreakSymbols.WATERMELON:
                    return 100;
                case FeatureDataCollection.StreakSymbols.STRAWBERRY:
                    return 200;
                case FeatureDataCollection.StreakSymbols.BELL:
                    return 500;
                default:
                    throw new Exception("Unknown symbol selected - " + symbol);
            }
        }

        public Currency GetCurrentCredit()
        {
            return PalGateway.ActivePal.GetCreditBank(true);
        }

        public int GetCurrentStake()
        {
            return StakeArray[CurrentStakeIndex];
        }

        virtual public List<Tuple<int, int>> GetScoreThresholds()
        {
            // Builds (score threshold, multiplier) pairs in ascending threshold order: (100, 2),
            // (150, 3) through (1000, 100).
            return _TargetMultipliers.Select((t, i) => new Tuple<int, int>(_OriginalScoreTargets[i], t)).ToList();
        }

        public int GetNumberOfStakes()
        {
            return StakeArray.Length;
        }

        public int[][] GetWinlines()
        {
            return Winlines;
        }

        public int GetGameFeatureCount()
        {
            return _FeatureCount;
        }

        private void CheckWinlines()
        {
            // The previous FeatureModel is disposed on every call, so GetFeatureModel returns one
            // only until the next UpdateVariables.
            _FeatureModel?.Dispose();
            _FeatureModel = null;
            for (int i = 0; i < TOTAL_REELSETS; i++)
            {
                if (!_WinAwarded[i])
                {
                    ReelsetWinSymbols[i].Clear();
                    // Every winline of an unpaid reelset is tested in the same pass, and all
                    // winning lines pay, because _WinAwarded is set without leaving this loop.
                    for (int j = 0; j < Winlines.Length; j++)
                    {
                        var currWinline = Winlines[j];
                        if (this._ReelsetList[i].CheckWin(currWinline))
                        {
                            // A FEATURE line scores no points; it counts once per reelset per
                            // round and creates a FeatureModel for that reelset.
                            if (this._ReelsetList[i].GetSymbol(0, currWinline[0]) == (int)Symbols.FEATURE)
                            {
                                if (!_FeatureDetected[i])
                                    _FeatureCount++;

                                _FeatureDetected[i] = true;
                                _FeatureModel = new FeatureModel(i);
                            }
                            else
                            {
                                _ReelSetsWins[i] += WinAwards[this._ReelsetList[i].GetSymbol(0, currWinline[0])];
                                AnimateWin(i, j, _ReelsetList[i].GetSymbol(0, currWinline[0]), WinAwards[_ReelsetList[i].GetSymbol(0, currWinline[0])]);
                            }

                            ReelsetWinSymbols[i].Add(new Tuple<int, int, int, int>(i, 0, currWinline[0], _ReelsetList[i].GetSymbol(0, currWinline[0])));
                            ReelsetWinSymbols[i].Add(new Tuple<int, int, int, int>(i, 1, currWinline[1], _ReelsetList[i].GetSymbol(1, currWinline[1])));
                            ReelsetWinSymbols[i].Add(new Tuple<int, int, int, int>(i, 2, currWinline[2], _ReelsetList[i].GetSymbol(2, currWinline[2])));

                            _WinAwarded[i] = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empty hook for subclasses, called for each paying non-feature line with its points.
        /// </summary>
        virtual public void AnimateWin(int reelSetID, int winline, int symbol, int winValue)
        {
            
        }

        public bool CheckNineAlike()
        {
            return _ReelsetList[_LastPlacedReel].CheckNineAlike();
        }

        public bool HasNineAlike(int reel)
        {
            return _ReelsetList[reel].CheckNineAlike();
        }

        public bool AreWinsSameSymbol(out List<int> foundSymbols)
        {
            foundSymbols = new List<int>();
            // Only when all four reelsets have paid. Steps through reelset 0 three entries at a
            // time, taking each winning line's reel-0 cell. A symbol is reported if reelsets 1 to
            // 3 each hold it in any winning cell, and each symbol is listed once.
            if (ReelsetMultiplier() == 2.0f)
            {
                for (int i = 0; i < ReelsetWinSymbols[0].Count; i+=3)
                {
                    if (ReelsetWinSymbols[1].Any(c => c.Item4 == ReelsetWinSymbols[0][i].Item4) && ReelsetWinSymbols[2].Any(c => c.Item4 == ReelsetWinSymbols[0][i].Item4) && ReelsetWinSymbols[3].Any(c => c.Item4 == ReelsetWinSymbols[0][i].Item4))
                    {
                        if (!foundSymbols.Contains(ReelsetWinSymbols[0][i].Item4))
                            foundSymbols.Add(ReelsetWinSymbols[0][i].Item4);
                    }
                }

                return foundSymbols.Count > 0;
            }

            return false;
        }
        

        public int GetLastReelIndex()
        {
            return _LastPlacedReel;
        }

        public int GetWinnings()
        {
            int winnings = 0;
            var targets = GetScoreThresholds();
            // Scanning from the top, a non-last threshold matches totals from itself up to the
            // next threshold, and the last matches anything above, giving the highest threshold
            // reached. At stake index 0, 150 points pays 25 × 3 = 75, and under 100 pays 0. Reads
            // _CurrentStakeIndex, not the virtual property.
            for (int i = targets.Count - 1; i >= 0; i--)
            {
                if (i + 1 < targets.Count)
                {
                    if (_TotalWin >= targets[i].Item1 && _TotalWin < targets[i + 1].Item1)
                    {
                        winnings = StakeArray[_CurrentStakeIndex] * targets[i].Item2;
                        break;
                    }
                }
                else
                {
                    if (_TotalWin >= targets[i].Item1)
                    {
                        winnings = StakeArray[_CurrentStakeIndex] * targets[i].Item2;
                        break;
                    }
                }
            }
            return winnings;
        }

        /// <summary>
        /// Same lookup for any given score, without the reelset multiplier.
        /// </summary>
        public int GetPotentialWinnings(int score)
        {
            int winnings = 0;
            var targets = GetScoreThresholds();
            for (int i = targets.Count - 1; i >= 0; i--)
            {
                if (i + 1 < targets.Count)
                {
                    if (score >= targets[i].Item1 && score < targets[i + 1].Item1)
                    {
                        winnings = StakeArray[_CurrentStakeIndex] * targets[i].Item2;
                        break;
                    }
                }
                else
                {
                    if (score >= targets[i].Item1)
                    {
                        winnings = StakeArray[_CurrentStakeIndex] * targets[i].Item2;
                        break;
                    }
                }
            }
            return winnings;
        }


        /// <summary>
        /// Multiplier alone for the current _TotalWin; 0 below the first threshold.
        /// </summary>
        public int WinMultiplier()
        {
            var targets = GetScoreThresholds();
            for (int i = targets.Count - 1; i >= 0; i--)
            {
                if (i + 1 < targets.Count)
                {
                    if (_TotalWin >= targets[i].Item1 && _TotalWin < targets[i + 1].Item1)
                    {
                        return targets[i].Item2;
                    }
                }
                else
                {
                    if (_TotalWin >= targets[i].Item1)
                    {
                        return targets[i].Item2;
                    }
                }
            }
            return 0;
        }

        public int GetLastWin()
        {
            return _LastWin;
        }

        public float ReelsetMultiplier()
        {
            float multi = 1;
            // 1.5 when exactly three reelsets have paid, 2 when all four have, otherwise 1.
            switch (_WinAwarded.Count(t => t))
            {
                case 3:
                    multi = 1.5f;
                    break;
                case 4:
                    multi = 2.0f;
                    break;
            }
            return multi;
        }

        public void AddWinToReelSet(int reelSetID, int winAmount)
        {
            _ReelSetsWins[reelSetID] += winAmount;
        }

        public FeatureModel GetFeatureModel()
        {
            return _FeatureModel;
        }

        public bool FeatureDetected()
        {
            bool detected = false;
            foreach (bool found in _FeatureDetected.Where(t => t))
            {
                detected = true;
            }
            return detected;
        }

        public bool FeatureDetected(int reel)
        {
            return _FeatureDetected[reel];
        }

        public void FeaturePlayed(int reelsetID)
        {
            // Only the flag is cleared; _FeatureCount and _WinAwarded stay, so the reelset's
            // feature is not detected again this round.
            _FeatureDetected[reelsetID] = false;
        }

        /// <summary>
        /// Held by the loader task and around each FindBestRtp call.
        /// </summary>
        private readonly object _AnalyserLoaderLock = new object();
        /// <summary>
        /// Written inside the lock by the loader task; SetNextReelBand reads it before taking the
        /// lock.
        /// </summary>
        private bool _AnalyserLoaded;
    }
}
