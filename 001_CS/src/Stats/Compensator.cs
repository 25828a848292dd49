/*
 * Tracks totals won and staked to keep a running return percentage, and steers CompensatorLevel,
 * which its updates keep within 0 to 14, toward a target of 88 percent. StartNewGame records the
 * stake and draws whether this round may use compensation. ShouldUseCompensator combines that draw
 * with the RTP and loss-streak test and a second draw, and UpdateCompensatorLevel then records the
 * result. Init restores or resets the state, and Save persists it in the layout Load reads.
 */
using System;
using Kraken.Core;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Sys;
using Sbatman.Serialize;

namespace CS.Stats
{
    public static class Compensator
    {
        public static bool CompensatorActive
        {
            get { return _CompensatorActive; }
        }

        private const double LOWER_RTP_THRESHOLD = 75;
        private const double UPPER_RTP_THRESHOLD = 88;
        private const double TARGET_RTP = 88;
        public const int MAX_COMP_LEVEL = 15;
        private const int NUM_ATTRIBUTES = 5;

        private static int _ConsecutiveWins;
        private static int _ConsecutiveLosses;
        private static long _TotalWon;
        private static long _TotalPaidIn;
        private static double _CurrentRtp;
        private static bool _UseCompensatorThisRound;
        private static bool _CompensatorActive;
        /// <summary>
        /// -1 until Init runs; later updates clamp it to between 0 and MAX_COMP_LEVEL - 1.
        /// </summary>
        public static int CompensatorLevel = -1;

        public static void Init(bool shouldLoad)
        {
            if (!shouldLoad || !Load())
            {
                CompensatorLevel = 7;
                _ConsecutiveWins = 0;
                _ConsecutiveLosses = 0;
                _TotalWon = 0;
                _TotalPaidIn = 0;
                _CurrentRtp = 0;
            }
            // With nothing staked this is 0 / 0, which is NaN. Every comparison with NaN is false,
            // so only the loss streak can make CompensatorValid true until a stake is counted.
            _CurrentRtp = (double) _TotalWon/_TotalPaidIn*100;
        }

        public static void StartNewGame(int stake)
        {
            _TotalPaidIn += stake;
            // Drawn once per round. The RTP is not recomputed here, only on the next
            // IncreaseTotalWon.
            _UseCompensatorThisRound = GameModel.GetRandom(100) > 10;
        }

        private static bool CompensatorValid()
        {  
            return _CurrentRtp < LOWER_RTP_THRESHOLD || _ConsecutiveLosses >= 10 || _CurrentRtp > UPPER_RTP_THRESHOLD;
        }

        public static bool ShouldUseCompensator()
        {
            // Refreshes _CompensatorActive on every call, each time with a new random draw.
            _CompensatorActive = CompensatorValid() && _UseCompensatorThisRound;
            _CompensatorActive &= (GameModel.GetRandom(100) > 10);
            return _CompensatorActive;
        }
         public static double GetRtp()
        {
            return _CurrentRtp;
        }

         public static void IncreaseTotalWon(double amountToAdd)
        {
            _TotalWon += (long)amountToAdd;
            _CurrentRtp = (double)_TotalWon / _TotalPaidIn * 100;
        }

        internal static void Save()
        {
            var p = new Packet(0x130B, 128);
            p.Add(_TotalWon);
            p.Add(_TotalPaidIn);
            p.Add(_ConsecutiveLosses);
            p.Add(_ConsecutiveWins);
            p.Add(CompensatorLevel);
            byte[] arr = p.ToByteArray();
            p.Dispose();

            // Layout: a 4-byte length at offset 0, then the packet bytes from offset 4; Load reads
            // it back the same way.
            Io.SaveToUserStorage("CompensatorData", BitConverter.GetBytes(arr.Length), 0);
            Io.SaveToUserStorage("CompensatorData", arr, 4);
        }

        private static bool Load()
        {
            try
            {
                byte[] arrLength = Io.ReadFromUserStorage("CompensatorData", 0, 4);
                if (arrLength == null) return false;
                byte[] data = Io.ReadFromUserStorage("CompensatorData", 4, BitConverter.ToInt32(arrLength, 0));
                if (data == null || data.Length == 0) return false;
                var p = Packet.FromByteArray(ref data);
                object[] obj = p.GetObjects();
                if (obj.Length != NUM_ATTRIBUTES) return false;
                // The casts must match the order and types Save wrote; a mismatch throws and is
                // caught below.
                _TotalWon = (long)obj[0];
                _TotalPaidIn = (long)obj[1];
                _ConsecutiveLosses = (int)obj[2];
                _ConsecutiveWins = (int)obj[3];
                CompensatorLevel = (int)obj[4];
                return true;
            }
            catch (Exception e)
            {
                Logger.Log(Logger.LogType.DEBUG, "Loading CompensatorData failed");
                Logger.Log(Logger.LogType.DEBUG, e);
                return false;
            }
        }

        public static void UpdateCompensatorLevel(long winnings, int stake)
        {
            IncreaseTotalWon(winnings);

            if (winnings > 0)
            {
                _ConsecutiveLosses = 0;
                _ConsecutiveWins++;
            }
            else
            {
                _ConsecutiveLosses++;
                _ConsecutiveWins = 0;
            }
            // Example: level 13 below target becomes 14 and stays at the 14 cap; an RTP of exactly
            // 88 leaves the level unchanged.
            if (_CurrentRtp < TARGET_RTP)
            {
                CompensatorLevel++;
                if (CompensatorLevel > MAX_COMP_LEVEL - 1)
                {
                    CompensatorLevel = MAX_COMP_LEVEL - 1;
                }
            }
            else if (_CurrentRtp > TARGET_RTP)
            {
                CompensatorLevel--;
                if (GameModel.GetRandom(100) < 40)
                {
                    CompensatorLevel--;
                }
                if (CompensatorLevel < 0)
                    CompensatorLevel = 0;
            }
            // A win above ten stakes lowers the level once more, floored at 0.
            if (winnings > 10 * stake)
            {
                CompensatorLevel--;
                if (CompensatorLevel < 0)
                    CompensatorLevel = 0;
            }

            // Because of the else, a streak of exactly 10 adds 10, not 17. Resetting the count
            // then starts the streak over.
            if (_ConsecutiveLosses == 5)
            {
                CompensatorLevel += 7;
                if (CompensatorLevel > MAX_COMP_LEVEL - 1)
                {
                    CompensatorLevel = MAX_COMP_LEVEL - 1;
                }
            }
            else if (_ConsecutiveLosses == 10)
            {
                CompensatorLevel += 10;
                _ConsecutiveLosses = 0;
                if (CompensatorLevel > MAX_COMP_LEVEL - 1)
                {
                    CompensatorLevel = MAX_COMP_LEVEL - 1;
                }
            }
        }
    }
}
