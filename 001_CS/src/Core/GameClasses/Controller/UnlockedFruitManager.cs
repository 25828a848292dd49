/*
 * Holds the lock state of each fruit symbol in one static list, shared process-wide and built
 * lazily by GetFruitList. The first call fills the defaults and then overlays any flags found in
 * user storage; LockFruit and UnlockFruit flip a flag and save at once. Storage under
 * "UnlockedFruit" is a 4-byte length header followed by packet bytes holding a count and then a
 * type and locked flag for each fruit.
 */
namespace CS.Core.GameClasses.Controller
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CS.Core.GameClasses.Objects;
    using CS.Core.GameClasses.Objects.Map;

    using Kraken.Core.ErrorManagement;
    using Kraken.Core.Sys;

    using Sbatman.Serialize;

    /// <summary>
    ///     Fruit Manager
    /// </summary>
    public static class UnlockedFruitManager
    {
        #region Static Fields

        /// <summary>
        ///     List of known fruit and wether they are unlocked jet or not
        /// </summary>
        private static readonly List<FruitCharacter> _FruitList = new List<FruitCharacter>();

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Gets fruit list
        /// </summary>
        /// <returns>Returns the list of known fruit</returns>
        public static List<FruitCharacter> GetFruitList()
        {
            // An empty list means not yet built, so defaults are created before Load so stored
            // flags have entries to update.
            if (_FruitList.Count == 0)
            {
                InitialiseFruit();
                Load();
            }

            return _FruitList;
        }

        /// <summary>
        ///     Initialises fruit
        /// </summary>
        public static void InitialiseFruit()
        {
            // Clearing first keeps repeated calls from adding duplicate entries.
            _FruitList.Clear();
            // Cherry, lemon and orange start unlocked (IsLocked false); the other six start
            // locked.
            _FruitList.Add(new FruitCharacter(false, Map.SymbolType.CHERRY));
            _FruitList.Add(new FruitCharacter(false, Map.SymbolType.LEMON));
            _FruitList.Add(new FruitCharacter(false, Map.SymbolType.ORANGE));

            _FruitList.Add(new FruitCharacter(true, Map.SymbolType.PLUM));
            _FruitList.Add(new FruitCharacter(true, Map.SymbolType.STRAWBERRY));
            _FruitList.Add(new FruitCharacter(true, Map.SymbolType.MELON));
            _FruitList.Add(new FruitCharacter(true, Map.SymbolType.SEVEN));
            _FruitList.Add(new FruitCharacter(true, Map.SymbolType.STAR));
            _FruitList.Add(new FruitCharacter(true, Map.SymbolType.BELL));
        }

        /// <summary>
        ///     Checks wether fruit is unlocked or not
        /// </summary>
        /// <param name="type">Type of fruit to check</param>
        public static bool IsFruitUnlocked(Map.SymbolType type)
        {
            // Needs the list already filled by GetFruitList; First throws
            // InvalidOperationException when no entry has the given type.
            return !_FruitList.First(a => a.Type == type).IsLocked;
        }

        /// <summary>
        ///     Loads the specified _fruit list.
        /// </summary>
        public static void Load()
        {
            try
            {
                // Reads the 4-byte length that Save writes at offset 0; a null result means
                // nothing was saved yet and the defaults stay.
                var header = Io.ReadFromUserStorage("UnlockedFruit", 0, 4);
                if (header == null)
                {
                    return;
                }

                // Get length
                var length = BitConverter.ToInt32(header, 0);
                // The packet bytes start at offset 4, right after the length header.
                var data = Io.ReadFromUserStorage("UnlockedFruit", 4, length);
                if (data == null || data.Length == 0)
                {
                    return;
                }

                var obj = Packet.FromByteArray(ref data).GetObjects();
                var count = (int)obj[0];

                // Entry i sits at positions 2i+1 (type) and 2i+2 (locked flag): for i = 1 that is
                // positions 3 and 4.
                for (var i = 0; i < count; ++i)
                {
                    var typeAsInt = (int)obj[(i * 2) + 1];
                    // Stored types with no matching list entry are skipped, and list entries
                    // missing from storage keep their defaults.
                    var fruit = _FruitList.FirstOrDefault(t => (int)t.Type == typeAsInt);
                    if (fruit != null)
                    {
                        fruit.IsLocked = (bool)obj[(i * 2) + 2];
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged rather than thrown, leaving whatever flags were applied
                // before the error.
                Logger.Log(Logger.LogType.ERROR, "Loading unlocked fruit failed");
                Logger.Log(Logger.LogType.ERROR, e);
            }
        }

        /// <summary>
        ///     Locks the fruit
        /// </summary>
        /// <param name="type">Type of fruit to lock</param>
        public static void LockFruit(Map.SymbolType type)
        {
            // Saves straight away so the change survives a restart.
            _FruitList.First(a => a.Type == type).IsLocked = true;
            Save();
        }

        /// <summary>
        ///     Saves the Fruit
        /// </summary>
        public static void Save()
        {
            var p = new Packet((ushort)4625, 128);

            p.Add(_FruitList.Count);
            foreach (var i in _FruitList)
            {
                p.Add((int)i.Type);
                p.Add(i.IsLocked);
            }

            var cdata = p.ToByteArray();
            p.Dispose();

            // The length goes first at offset 0 so Load knows how many bytes to read from offset
            // 4.
            Io.SaveToUserStorage("UnlockedFruit", BitConverter.GetBytes(cdata.Length), 0);
            Io.SaveToUserStorage("UnlockedFruit", cdata, 4);
        }

        /// <summary>
        ///     Unlocks the fruit.
        /// </summary>
        /// <param name="type">Type of fruit to unlock</param>
        public static void UnlockFruit(Map.SymbolType type)
        {
            _FruitList.First(a => a.Type == type).IsLocked = false;
            Save();
        }
        #endregion
    }
}
