/*
 * Game-specific stake, scoring and persistence rules layered over CS.Stats.GameModel. Stake limits
 * are loaded from DataManager on construction and saved again on every assignment, and each stake
 * change raises GameEvents.OnStakeChange. PlaceReelSet saves every reel set into nested Packets
 * under AllReelsets, and StartPreviousRound rebuilds a round from those values and the saved next
 * reel band position. EndRound computes the final winnings from the PAL banks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CS.Core.Global;
using CS.Core.GameClasses.Objects;
using CS.Core.GameClasses.ProgressionWheel;
using Kraken.Core;
using Kraken.Core.Audio;
using Kraken.Core.Events;
using Kraken.Core.Platform;
using Kraken.Core.Platform.Analytics;
using Sbatman.Serialize;
using Kraken.Core.GameLogic;
using CS.Core.GameClasses.Objects.Map;
using CS.Stats;
using CashBox = CS.Core.GameClasses.Objects.CashBox;

namespace CS.Core.Stats
{
    public class GameModel : CS.Stats.GameModel
    {
        /// <summary>
        /// Nine score targets per map theme, paired index by index with _TargetMultipliers in
        /// GetScoreThresholds, so each array needs at least as many entries as that list.
        /// </summary>
        protected readonly int[] _DesertScoreTargets = {100, 160, 210, 250, 300, 380, 450, 650, 950};
        protected readonly int[] _ForestScoreTargets = {110, 130, 160, 220, 280, 420, 540, 720, 1050};
        protected readonly int[] _SnowScoreTargets = {100, 150, 190, 230, 280, 380, 540, 720, 1000};
        protected readonly int[] _SpaceScoreTargets = {90, 160, 200, 260, 320, 390, 520, 750, 1000};
        protected readonly int[] _WaterScoreTargets = {120, 150, 220, 270, 300, 350, 400, 600, 900};
        protected readonly int[] _CavemanScoreTargets = { 90, 170, 240, 290, 340, 420, 450, 700, 900 };
        protected readonly int[] _RainbowScoreTargets = { 120, 140, 160, 250, 360, 460, 580, 750, 1000 };
        protected readonly int[] _DragonsScoreTargets = { 100, 130, 220, 250, 280, 350, 460, 760, 950 };
        protected int _CurrentMaxStakeIndex;

        private Currency _FinalWinnings;

        public TimeSpan ShareCreditWaitDuration = TimeSpan.FromHours(24);

        protected int _NextLevelUnlockStake; //level to unlock the next two stake levels
        /// <summary>
        /// GetWheelResult passes this to GetRandom and uses the result as an index into the ring's
        /// segment list.
        /// </summary>
        protected const int NUM_SEGMENTS = 14;


        /// <summary>
        /// A missing saved value comes back null, so the (int?) casts fall through to the defaults
        /// 2 and 3; assigning through the properties writes the loaded or default values straight
        /// back to DataManager.
        /// </summary>
        public GameModel()
        {
            NextLevelUnlockStake = (int?) DataManager.GetGameValue("NextLevelUnlock") ?? 2;
            CurrentMaxStakeIndex = (int?) DataManager.GetGameValue("CurrentMaxStake") ?? 3;
        }

        public int CurrentMaxStakeIndex
        {
            get { return _CurrentMaxStakeIndex; }
            set
            {                
                _CurrentMaxStakeIndex = value;
                DataManager.SetGameValue("CurrentMaxStake", _CurrentMaxStakeIndex);
            }
        }

        public override int CurrentStakeIndex
        {
            get { return base.CurrentStakeIndex; }
            // The event fires on every assignment, even when the value is unchanged, and only
            // after the base value is set, so listeners read the new index.
            set
            {
                base.CurrentStakeIndex = value;
                EventsService.TriggerEvent(GameEvents.OnStakeChange);
            }
        }

        /// <summary>
        /// The checks run from the top band down: above 75 gives 260, 61 to 75 gives 240, 46 to 60
        /// gives 180, below 4 gives 70, and 4 to 45 gives 120; level 50 returns 180.
        /// </summary>
        public int GetPointsForLevel(int level)
        {
            if (level > 75)
                return 260;
            if (level > 60)
                return 240;
            if (level > 45)
                return 180;
            if (level < 4)
                return 70;

            return 120;
        }
        public Currency FinalWinnings { get { return _FinalWinnings; } }

        public int NextLevelUnlockStake
        {
            get { return _NextLevelUnlockStake; }
            set
            {                
                _NextLevelUnlockStake = value;
                DataManager.SetGameValue("NextLevelUnlock", _NextLevelUnlockStake);
            }
        }

        public int GetNextStakeLevel(int level)
        {
            return level > 41 ? 6 : 3;
        }

        /// <summary>
        /// Awards the base points and then a further 200 on the main scene; StartPreviousRound
        /// calls the base method directly, which skips these extra 200.
        /// </summary>
        public override void AddNineAlikePoints(int reelToAdd)
        {
            base.AddNineAlikePoints(reelToAdd);
            Game.MainSceneInstance.IncreasePoints(200);
        }

        public void AddToCompensator(int toAdd)
        {
            CS.Stats.Compensator.IncreaseTotalWon(toAdd);
            Game.MainSceneInstance.UpdateCompensatorText();
        }

        public override void AnimateWin(int reelSetID, int winline, int symbol, int winValue)
        {
            TimeSpan animationTime = TimeSpan.FromSeconds(Game.TurboActive ? 0.3 : 0.5);
            Game.MainGWinAnimationController.AddAnimation(GlobalGameElements.Reelsets[reelSetID], winline, animationTime,
                                                          symbol, winValue);
        }

        /// <summary>
        /// When the PAL has no game open, the bank is wrapped in StartGame and EndGame; in both
        /// paths the same amount is then added to the compensator's total won.
        /// </summary>
        public void BankLevelUpWinnings(int toAdd)
        {
            if (PalGateway.ActivePal.IsInGame())
            {
                PalGateway.ActivePal.NormalBankWin(toAdd, true);               
            }
            else
            {
                PalGateway.ActivePal.StartGame();
                PalGateway.ActivePal.NormalBankWin(toAdd, true);             
                PalGateway.ActivePal.EndGame(null);
            }
            AddToCompensator(toAdd);
        }

        /// <summary>
        /// After the base bank, the round's total win is added to the map score, the compensator is
        /// saved and its text is refreshed.
        /// </summary>
        public override void BankWinnings()
        {
            base.BankWinnings();

            Game.MainSceneInstance.MapInstance.IncreaseScore(_TotalWin);
            SaveCompensator();
            Game.MainSceneInstance.UpdateCompensatorText();
        }


        public override void CalculateTotalPoints()
        {
            base.CalculateTotalPoints();
            // Adds the same total win to the map score as BankWinnings, but passes false as the
            // second argument.
            Game.MainSceneInstance.MapInstance.IncreaseScore(_TotalWin, false);
        }

        /// <summary>
        /// Stops at index 0; the stake-down sound plays even when the stake cannot go lower.
        /// </summary>
        public virtual void DecreaseStake()
        {
            if (CurrentStakeIndex > 0)
                CurrentStakeIndex--;
            AudioManager.PlayAudio("Button-StakeDown");
        }

        public override void EndRound()
        {
            EventsService.TriggerEvent(Game.OnGameEnd);

            // Final winnings are the winnings bank minus the gamble stake plus the gamble bank;
            // for example 500 - 100 + 200 gives 600, the value passed to CashBox.CreateCoins after
            // the cast to int.
            _FinalWinnings = PalGateway.ActivePal.GetWinningsBank() -
                                    PalGateway.ActivePal.GetGambleStake() +
                                    PalGateway.ActivePal.GetGambleBank();
            CashBox.CreateCoins((int)_FinalWinnings);
            AnalyticsManager.LogEvent("CompletedGame",
                new List<Tuple<string, string>>{
                                new Tuple<string, string>("Win", _FinalWinnings.ToString()), 
                                new Tuple<string, string>("Stake", Game.GameModel.GetCurrentStake().ToString())});
            base.EndRound();
            DataManager.SetGameValue("UnclaimedCredit", null);
        }

        public int GetCompensatorLevel() { return CS.Stats.Compensator.CompensatorLevel; }

        /// <summary>
        /// Returns the stake amount at the highest unlocked index, not the index itself.
        /// </summary>
        public int GetCurrentMaxStake()
        {
            return StakeArray[_CurrentMaxStakeIndex];
        }

        public int GetMaxStakeIndex()
        {
            return StakeArray.Length - 1;
        }

        /// <summary>
        /// Takes the first tuple's score target, which is 110 on the forest map; an empty threshold
        /// list would throw.
        /// </summary>
        public int GetMinScoreThreshold()
        {
            return GetScoreThresholds()[0].Item1;
        }

        public double GetRtp()
        {
            return CS.Stats.Compensator.GetRtp();
        }

        /// <summary>
        /// Each tuple pairs a map's score target with the multiplier at the same position, so the
        /// forest map's first entry is (110, _TargetMultipliers[0]); ORIGINAL uses the base
        /// thresholds, IRISH the rainbow targets, ASIAN the dragon targets, and any other map type
        /// throws.
        /// </summary>
        public override List<Tuple<int, int>> GetScoreThresholds()
        {
            switch (Game.MapType)
            {
                case Map.MapType.ORIGINAL:
                    return base.GetScoreThresholds();
                case Map.MapType.FOREST:
                    return _TargetMultipliers.Select((t, i) => new Tuple<int, int>(_ForestScoreTargets[i], t)).ToList();
                case Map.MapType.DESERT:
                    return _TargetMultipliers.Select((t, i) => new Tuple<int, int>(_DesertScoreTargets[i], t)).ToList();
                case Map.MapType.SNOW:
                    return _TargetMultipliers.Select((t, i) => new Tuple<int, int>(_SnowScoreTargets[i], t)).ToList();
                case Map.MapType.WATER:
                    return _TargetMultipliers.Select((t, i) => new Tuple<int, int>(_WaterScoreTargets[i], t)).ToList();
                case Map.MapType.CAVEMAN:
                    return _TargetMultipliers.Select((t, i) => new Tuple<int, int>(_CavemanScoreTargets[i], t)).ToList();
                case Map.MapType.IRISH:
                    return _TargetMultipliers.Select((t, i) => new Tuple<int, int>(_RainbowScoreTargets[i], t)).ToList();
                case Map.MapType.ASIAN:
                    return _TargetMultipliers.Select((t, i) => new Tuple<int, int>(_DragonsScoreTargets[i], t)).ToList();
                case Map.MapType.SPACE:
                    return _TargetMultipliers.Select((t, i) => new Tuple<int, int>(_SpaceScoreTargets[i], t)).ToList();
                default:
                    throw new ArgumentException("MapType given is not defined!");
            }
        }

        /// <summary>
        /// While the XP bar's previous level is 1, the wheel always unlocks a fruit: one of cherry,
        /// lemon and orange other than the current Game.FruitType, returned as the enum cast to
        /// int. If FruitType is none of those three, Remove changes nothing and all three stay
        /// eligible.
        /// </summary>
        public Tuple<WheelTypes.SegmentType, int> GetWheelResult(WheelTypes.RingType ringLoc)
        {
            if (Game.MainSceneInstance.XpBar.PreviousLevel == 1)
            {
                var fruits = new List<Map.SymbolType>
                    {
                        Map.SymbolType.CHERRY,
                        Map.SymbolType.LEMON,
                        Map.SymbolType.ORANGE
                    };
                fruits.Remove(Game.FruitType);
                return new Tuple<WheelTypes.SegmentType, int>(WheelTypes.SegmentType.UNLOCK_FRUIT,
                                                              (int)
                                                              fruits[
                                                                  CS.Stats.GameModel.GetRandom(fruits.Count)]);
            }
            var resultIndex = CS.Stats.GameModel.GetRandom(NUM_SEGMENTS);

            return WheelTypes.GetSegments(ringLoc)[resultIndex];
        }

        /// <summary>
        /// True only when level has reached NextLevelUnlockStake and a stake above the current
        /// maximum still exists; with NextLevelUnlockStake 2, level 2 and maximum index 3 out of
        /// seven stakes, it returns true.
        /// </summary>
        public bool HasReachedStakeLevel(int level)
        {
            return NextLevelUnlockStake <= level && _CurrentMaxStakeIndex < GetMaxStakeIndex();
        }

        public virtual void IncreaseStake()
        {
            // The cap is one above the unlocked maximum, clamped to the last stake: with
            // _CurrentMaxStakeIndex 3 and ten stakes, the stake can rise to index 4.
            var maxIndex = Math.Min(_CurrentMaxStakeIndex + 1, GetNumberOfStakes() - 1);
            if (CurrentStakeIndex < maxIndex)
                CurrentStakeIndex++;
            AudioManager.PlayAudio("Button-StakeUp");
        }

        public bool IsCompensatorActive()
        {
            return CS.Stats.Compensator.CompensatorActive;
        }

        public override void NewRound()
        {
            base.NewRound();
            EventsService.TriggerEvent(Game.OnGameStart);
            // Records that a round is running and which stake index it uses; final winnings are
            // reset to 0 until EndRound sets them.
            DataManager.SetGameValue("GameInProgress", true);
            DataManager.SetGameValue("LastStake", CurrentStakeIndex);
            _FinalWinnings = 0;
        }

        public override void PlaceReelSet(int reelSet)
        {
            base.PlaceReelSet(reelSet);

            // Saved layout: one packet per main reel set, each holding one packet per reel when
            // any reel is filled (otherwise empty), and each reel packet holding the reel position
            // followed by its symbols.
            var packet = new Packet(1234, 128);

            for (int i = 0; i < GetMainReelSets().Count; ++i)
            {
                var reelsetPacket = new Packet(1234, 128);
                var reelset = GetMainReelSets()[i];
                if (reelset.GetNumberOfFilledReels() > 0)
                {
                    for (int j = 0; j < reelset.Reels.Count; ++j)
                    {
                        var reelPacket = new Packet(1234, 128);
                        reelPacket.Add(reelset.Reels[j].ReelPosition);

                        foreach (int symbol in GetMainReelSets()[i].Reels[j].ReelSymbols)
                        {
                            reelPacket.Add(symbol);
                        }

                        reelsetPacket.Add(reelPacket);
                    }
                }
                
                packet.Add(reelsetPacket);

                // Feature Stuff
                if (FeatureDetected(i))
                {
                    // A detected feature's total win is saved under a key built from the reel set
                    // index, such as Reelset0FeatureValue, and StartPreviousRound awards it again.
                    DataManager.SetGameValue("Reelset" + i + "FeatureValue", GetFeatureModel().TotalFeatureWin);
                    
                }
                
            }

            DataManager.SetGameValue("AllReelsets", packet);
            Game.MainGGameForcerController.SetPreviousReel(_NextReelBand);
            Game.MainSceneInstance.UpdateCompensatorText();
        }

        public override void SetNextReelBand(int currentReel)
        {
            base.SetNextReelBand(currentReel);

            // Saving the position lets StartPreviousRound rebuild the same next reel band.
            DataManager.SetGameValue("NextReelBandPosition", _NextReelBandPosition);
        }


        public void StartPreviousRound()
        {
            // The per-round counters and arrays are recreated at their fixed sizes before any
            // saved reel set is replayed.
            _FeatureCount = 0;
            _TotalWin = 0;

            _ReelSetsWins = new int[GlobalGameElements.NUM_OF_REELSETS];
            _NextReelBand = new int[3];
            _WinAwarded = new bool[GlobalGameElements.NUM_OF_REELSETS];
            _FeatureDetected = new bool[GlobalGameElements.NUM_OF_REELSETS];


            ClearReelSets();

            if (DataManager.GetGameValue("AllReelsets") != null)
            {
                var packet = (Packet) DataManager.GetGameValue("AllReelsets");

                object[] reelsets = packet.GetObjects();

                for (int i = 0; i < GetMainReelSets().Count; ++i)
                {
                    object[] reels = ((Packet) reelsets[i]).GetObjects();
                    for (int j = 0; j < reels.Length; ++j)
                    {
                        // Each reel packet is read as the position at index 0 and the symbols at 1
                        // to 3, so it must hold at least four values.
                        object[] reelValues = ((Packet) reels[j]).GetObjects();                        
                        var symbols = new int[]
                                          {(int) reelValues[1], (int) reelValues[2], (int) reelValues[3]};
                        base.PlaceReelSet(i, (int) reelValues[0], symbols);


                        // After the third reel of a set is placed, the set is checked again: a
                        // detected feature awards its saved win again, and the base nine-alike
                        // method skips the extra 200 scene points.
                        if (j == 2)
                        {
                            if (FeatureDetected(i))
                            {
                                var featurevalue = DataManager.GetGameValue("Reelset" + i + "FeatureValue");

                                FeaturePlayed(i);
                                AddWinToReelSet(i, (int) featurevalue);
                            }

                            if (HasNineAlike(i))
                            {
                                base.AddNineAlikePoints(i);
                            }
                        }
                    }                    
                }
            }

            // The base total is used here, so the map score is not raised again the way the
            // CalculateTotalPoints override would raise it.
            base.CalculateTotalPoints();
            object nextreelbandposition = DataManager.GetGameValue("NextReelBandPosition");

            if (nextreelbandposition != null)
            {
                _NextReelBandPosition = (int) nextreelbandposition;
                // Rebuilds the three next-band symbols from the saved position, one for each index
                // 0 to 2; with no saved position, a new band is chosen from CurrentReelsPlaced.
                for (int i = 0; i < 3; ++i)
                {
                    _NextReelBand[i] = CS.Stats.GameModel.GetReelSymbol(_NextReelBandPosition, i);
                }
            }
            else
            {
                base.SetNextReelBand(CurrentReelsPlaced);
            }

            Game.MainSceneInstance.UpdateCompensatorText();

            ForcerUsed = false;
        }
    }
}
