/*
 * Keeps running totals of play time, score and game outcomes across sessions, persisted as one
 * Packet under the "StatsTracker" game value. The constructor tries Load and, when nothing is
 * stored, zeroes every counter and saves so later loads find a packet. During play, StartGame
 * stamps the start time and UpdateStats, called once a game ends, reads the finished game's
 * results from Game.GameModel, Game.MapType and Game.FruitType, bumps the matching counters and
 * saves straight away. Save and Load must list the fields in the same order, because Load reads
 * them back purely by position.
 */
namespace CS.Core.GameClasses.Controller
{
    using System;

    using CS.Core.GameClasses.Objects.Map;

    using Kraken.Core;
    using Kraken.Core.GameLogic;

    using Sbatman.Serialize;

    /// <summary>
    ///     Record the different stats of the user
    /// </summary>
    public class StatsTracker : Kraken.Core.Object
    {
        #region Private Fields

        private int _BellPlayed;

        private int _CherryPlayed;

        private int _DesertMapPlayed;

        private int _EightPrize;

        private int _FivePrize;

        private int _ForestMapPlayed;

        private int _FourPrize;

        /// <summary>
        /// Only in memory and never saved, so a game in progress when the app closes adds no time;
        /// it stays at the default DateTime until StartGame runs.
        /// </summary>
        private DateTime _GameStartTime;

        private int _HundPrize;

        private int _LemonPlayed;

        private int _Losses;

        private int _MelonPlayed;

        private int _NumFeatures;

        private int _NumFourMultipliers;

        private int _NumGames;

        private int _NumNineAlike;

        private int _NumThreeMultipliers;

        private int _OrangePlayed;

        private int _OriginalMapPlayed;

        private int _PlumPlayed;

        private int _SevenPlayed;

        private int _SixPrize;

        private int _SixtyPrize;

        private int _SnowMapPlayed;

        private int _SpaceMapPlayed;

        private int _StarPlayed;

        private int _StrawberryPlayed;

        private int _ThreePrize;

        /// <summary>
        /// Accumulated play time in milliseconds; stored at position 0 of the packet, ahead of the
        /// score at position 1.
        /// </summary>
        private long _TotalMs;

        private long _TotalScore;

        private int _TwentyPrize;

        private int _TwoPrize;

        private int _WaterMapPlayed;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="StatsTracker" /> class.
        /// </summary>
        public StatsTracker()
        {
            // Load returns false only when no packet is stored; any stored packet is read field by
            // field, so this branch runs just on a first launch.
            if (!this.Load())
            {
                this._TotalMs = 0;
                this._TotalScore = 0;

                this._NumGames = 0;
                this._NumThreeMultipliers = 0;
                this._NumFourMultipliers = 0;
                this._NumFeatures = 0;
                this._HundPrize = 0;
                this._SixtyPrize = 0;
                this._TwentyPrize = 0;
                this._EightPrize = 0;
                this._SixPrize = 0;
                this._FivePrize = 0;
                this._FourPrize = 0;
                this._ThreePrize = 0;
                this._TwoPrize = 0;
                this._Losses = 0;
                this._OriginalMapPlayed = 0;
                this._ForestMapPlayed = 0;
                this._DesertMapPlayed = 0;
                this._SnowMapPlayed = 0;
                this._WaterMapPlayed = 0;
                this._SpaceMapPlayed = 0;
                this._OrangePlayed = 0;
                this._LemonPlayed = 0;
                this._CherryPlayed = 0;
                this._PlumPlayed = 0;
                this._StrawberryPlayed = 0;
                this._StarPlayed = 0;
                this._SevenPlayed = 0;
                this._MelonPlayed = 0;
                this._BellPlayed = 0;
                this._NumNineAlike = 0;

                // Writes the zeroed counters immediately so the stored value exists before the
                // first game is recorded.
                this.Save();
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets the total game m s.
        /// </summary>
        /// <value>The total m s played.</value>
        public long TotalGameMs => this._TotalMs;

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Gets the games count.
        /// </summary>
        /// <returns>The games count.</returns>
        public long GetGamesCount()
        {
            return this._NumGames;
        }

        /// <summary>
        ///     Gets the minimum played.
        /// </summary>
        /// <returns>The minimum played.</returns>
        public int GetMinPlayed()
        {
            // Converts milliseconds to whole minutes, truncating toward zero: 150000 ms is 2.5
            // minutes and returns 2.
            return (int)(this._TotalMs / 1000d / 60d);
        }

        /// <summary>
        ///     Load this instance.
        /// </summary>
        public bool Load()
        {
            // A null result means no stats have been stored yet, which the constructor treats as a
            // fresh start.
            var p = (Packet)DataManager.GetGameValue("StatsTracker");
            if (p == null)
            {
                return false;
            }

            var objs = p.GetObjects();

            // Positions are fixed: 0 and 1 hold the two long totals and 2 through 31 hold the int
            // counters, in exactly the order Save adds them; the casts require each stored object
            // to have that type.
            this._TotalMs = (long)objs[0];
            this._TotalScore = (long)objs[1];

            this._NumGames = (int)objs[2];
            this._NumThreeMultipliers = (int)objs[3];
            this._NumFourMultipliers = (int)objs[4];
            this._NumFeatures = (int)objs[5];
            this._HundPrize = (int)objs[6];
            this._SixtyPrize = (int)objs[7];
            this._TwentyPrize = (int)objs[8];
            this._EightPrize = (int)objs[9];
            this._SixPrize = (int)objs[10];
            this._FivePrize = (int)objs[11];
            this._FourPrize = (int)objs[12];
            this._ThreePrize = (int)objs[13];
            this._TwoPrize = (int)objs[14];
            this._Losses = (int)objs[15];
            this._OriginalMapPlayed = (int)objs[16];
            this._ForestMapPlayed = (int)objs[17];
            this._DesertMapPlayed = (int)objs[18];
            this._SnowMapPlayed = (int)objs[19];
            this._WaterMapPlayed = (int)objs[20];
            this._SpaceMapPlayed = (int)objs[21];
            this._OrangePlayed = (int)objs[22];
            this._LemonPlayed = (int)objs[23];
            this._CherryPlayed = (int)objs[24];
            this._PlumPlayed = (int)objs[25];
            this._StrawberryPlayed = (int)objs[26];
            this._StarPlayed = (int)objs[27];
            this._SevenPlayed = (int)objs[28];
            this._MelonPlayed = (int)objs[29];
            this._BellPlayed = (int)objs[30];
            this._NumNineAlike = (int)objs[31];

            return true;
        }

        /// <summary>
        ///     Save this instance.
        /// </summary>
        public void Save()
        {
            // The packet carries 32 values, and their order here defines the layout Load depends
            // on, so a new counter must be appended at the same position in both methods.
            var p = new Packet((ushort)3443, 128);

            p.Add(this._TotalMs);
            p.Add(this._TotalScore);

            p.Add(this._NumGames);
            p.Add(this._NumThreeMultipliers);
            p.Add(this._NumFourMultipliers);
            p.Add(this._NumFeatures);
            p.Add(this._HundPrize);
            p.Add(this._SixtyPrize);
            p.Add(this._TwentyPrize);
            p.Add(this._EightPrize);
            p.Add(this._SixPrize);
            p.Add(this._FivePrize);
            p.Add(this._FourPrize);
            p.Add(this._ThreePrize);
            p.Add(this._TwoPrize);
            p.Add(this._Losses);
            p.Add(this._OriginalMapPlayed);
            p.Add(this._ForestMapPlayed);
            p.Add(this._DesertMapPlayed);
            p.Add(this._SnowMapPlayed);
            p.Add(this._WaterMapPlayed);
            p.Add(this._SpaceMapPlayed);
            p.Add(this._OrangePlayed);
            p.Add(this._LemonPlayed);
            p.Add(this._CherryPlayed);
            p.Add(this._PlumPlayed);
            p.Add(this._StrawberryPlayed);
            p.Add(this._StarPlayed);
            p.Add(this._SevenPlayed);
            p.Add(this._MelonPlayed);
            p.Add(this._BellPlayed);
            p.Add(this._NumNineAlike);

            // Overwrites the previously stored packet under the same key.
            DataManager.SetGameValue("StatsTracker", p);
        }

        /// <summary>
        ///     Starts the game.
        /// </summary>
        public void StartGame()
        {
            // Local time is used both here and in UpdateStats, so the elapsed span is measured on
            // one clock.
            this._GameStartTime = DateTime.Now;
        }

        /// <summary>
        ///     Updates the stats.
        /// </summary>
        public void UpdateStats()
        {
            // Elapsed time since StartGame; if StartGame was never called the start is the default
            // DateTime and the span is huge, which the year check below filters out.
            var timeSpan = DateTime.Now - this._GameStartTime;
            // A start time never set by StartGame has year 1 and fails this check, so that game
            // adds no time while its score and counters are still recorded.
            if (this._GameStartTime.Year >= 2015)
            {
                // The milliseconds are truncated to an int before being added to the long total.
                this._TotalMs += (int)timeSpan.TotalMilliseconds;
            }

            // Adds the finished game's total winnings to the lifetime score.
            this._TotalScore += Game.GameModel.GetTotalWins();
            ++this._NumGames;

            // Exact float comparison: a multiplier of 1.5 counts toward _NumThreeMultipliers and 2
            // toward _NumFourMultipliers, while any other value counts toward neither.
            if (Game.GameModel.ReelsetMultiplier() == 1.5f)
            {
                ++this._NumThreeMultipliers;
            }
            else if (Game.GameModel.ReelsetMultiplier() == 2f)
            {
                ++this._NumFourMultipliers;
            }

            // Checks reelsets 0 through 3 independently, so one game can add to the feature and
            // nine-alike counters several times.
            for (var i = 0; i < 4; ++i)
            {
                if (Game.GameModel.FeatureDetected(i))
                {
                    // The same game-wide feature count is added once for each reelset with a
                    // detected feature; with two such reelsets and a count of 3, the total rises
                    // by 6.
                    this._NumFeatures += Game.GameModel.GetGameFeatureCount();
                }

                if (Game.GameModel.HasNineAlike(i))
                {
                    ++this._NumNineAlike;
                }
            }

            // Prize won or losses
            switch (Game.GameModel.WinMultiplier())
            {
                case 100:
                    ++this._HundPrize;
                    break;
                case 60:
                    ++this._SixtyPrize;
                    break;
                case 20:
                    ++this._TwentyPrize;
                    break;
                case 8:
                    ++this._EightPrize;
                    break;
                case 6:
                    ++this._SixPrize;
                    break;
                case 5:
                    ++this._FivePrize;
                    break;
                case 4:
                    ++this._FourPrize;
                    break;
                case 3:
                    ++this._ThreePrize;
                    break;
                case 2:
                    ++this._TwoPrize;
                    break;
                case 0:
                    ++this._Losses;
                    break;
            }

            // Map type played
            switch (Game.MapType)
            {
                case Map.MapType.ORIGINAL:
                    ++this._OriginalMapPlayed;
                    break;
                case Map.MapType.FOREST:
                    ++this._ForestMapPlayed;
                    break;
                case Map.MapType.DESERT:
                    ++this._DesertMapPlayed;
                    break;
                case Map.MapType.SNOW:
                    ++this._SnowMapPlayed;
                    break;
                case Map.MapType.WATER:
                    ++this._WaterMapPlayed;
                    break;
                case Map.MapType.SPACE:
                    ++this._SpaceMapPlayed;
                    break;

            }

            // Fruit type played
            switch (Game.FruitType)
            {
                case Map.SymbolType.ORANGE:
                    ++this._OrangePlayed;
                    break;
                case Map.SymbolType.LEMON:
                    ++this._LemonPlayed;
                    break;
                case Map.SymbolType.CHERRY:
                    ++this._CherryPlayed;
                    break;
                case Map.SymbolType.PLUM:
                    ++this._PlumPlayed;
                    break;
                case Map.SymbolType.STRAWBERRY:
                    ++this._StrawberryPlayed;
                    break;
                case Map.SymbolType.STAR:
                    ++this._StarPlayed;
                    break;
                case Map.SymbolType.SEVEN:
                    ++this._SevenPlayed;
                    break;
                case Map.SymbolType.MELON:
                    ++this._MelonPlayed;
                    break;
                case Map.SymbolType.BELL:
                    ++this._BellPlayed;
                    break;
            }

            // Save it
            this.Save();
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Disposes this instance.
        /// </summary>
        public override void Dispose()
        {
        }
        #endregion
    }
}
