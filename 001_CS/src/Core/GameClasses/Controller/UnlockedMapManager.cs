namespace CS.Core.GameClasses.Controller
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using CS.Core.GameClasses.Objects.Map;

    using Kraken.Core.ErrorManagement;
    using Kraken.Core.Platform;
    using Kraken.Core.Sys;

    using Sbatman.Serialize;

    /// <summary>
    ///     Unlocked map manager.
    /// </summary>
    public static class UnlockedMapManager
    {
        #region Static Fields

        /// <summary>
        ///     Levels which a new map is unlocked -- Capacity == maps count
        /// </summary>
        private static readonly List<int> _MapLevels = new List<int>(Map.AllMaps.Count) { 2, 5, 10, 20, 30, 45, 60, 75 };

        /// <summary>
        ///     Current list of maps
        /// </summary>
        private static List<MapObject> _MapList = new List<MapObject>();

        /// <summary>
        /// Map order is random on each fresh install. The result is persisted, so it only changes
        /// when the maps are re-initialised.
        /// </summary>
        private static readonly Random _Rng = new Random();

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Gets map list.
        /// </summary>
        /// <returns>Returns the current map list.</returns>
        public static List<MapObject> GetMapList()
        {
            // If the saved list count differs from the number of known maps, it is either extended
            // with the new maps or trimmed of removed ones.
            if (_MapList.Count <= 0)
            {
                Load();

                if (_MapList.Count <= 0)
                {
                    InitialiseMaps();
                }
                else if (_MapList.Count < Map.AllMaps.Count)
                {
                    UpdateMaps();
                }
                else if (_MapList.Count > Map.AllMaps.Count)
                {
                    RemoveMaps();

                    // Update map
                    Game.MapType = _MapList[0].Type;
                    PalGateway.ActivePal.SetSavedSetting("PlayerMap", (int)Game.MapType);
                    Game.MainSceneInstance.MapInstance.ChangeType(_MapList[0].Type, false);
                }
            }

            return _MapList;
        }

        /// <summary>
        ///     Initialises the maps to the first unlocked level of 0, the rest randomly mapped to the remaining levels
        /// </summary>
        public static void InitialiseMaps()
        {
            // Copies are used because AddMaps removes entries from both lists as it consumes them.
            var maps = Map.OriginalMaps.ToList(); // Make a copy of the maps, dont want to alter the originals
            var levels = _MapLevels.ToList(); // Clone the map levels, so we dont permanently alter it

            // Add the first one, this is the original one which is always unlocked from the start
            _MapList.Add(new MapObject(Map.MapType.ORIGINAL, 0, true));
            maps.Remove(Map.MapType.ORIGINAL);

            AddMaps(maps, levels);

            // Now add the extra maps
            for (var i = 0; i < Map.ExtraMaps.Count; ++i)
            {
                AddMaps(Map.ExtraMaps[i].ToList(), levels);
            }

            _MapList = _MapList.OrderBy(s => s.Level).ToList(); // Make sure they are ordered by level
            Save();
        }

        /// <summary>
        ///     Loads the stored map order and levels
        /// </summary>
        public static void Load()
        {
            try
            {
                var header = Io.ReadFromUserStorage("MapLevels", 0, 4);
                if (header == null)
                {
                    return;
                }

                // Get length
                var length = BitConverter.ToInt32(header, 0);
                var data = Io.ReadFromUserStorage("MapLevels", 4, length);
                if (data == null || data.Length == 0)
                {
                    return;
                }

                var obj = Packet.FromByteArray(ref data).GetObjects();
                var count = (int)obj[0];

                // The stored values are laid out as a count, followed by (type, level, unlocked)
                // triples. Triple i is at indices 3i+1, 3i+2 and 3i+3.
                for (var i = 0; i < count; ++i)
                {
                    var type = (int)obj[(i * 3) + 1];
                    var level = (int)obj[(i * 3) + 2];
                    var unlocked = (bool)obj[(i * 3) + 3];

                    _MapList.Add(new MapObject((Map.MapType)type, level, unlocked));
                }
            }
            catch (Exception e)
            {
                Logger.Log(Logger.LogType.ERROR, "Loading map levels failed");
                Logger.Log(Logger.LogType.ERROR, e);
            }
        }

        /// <summary>
        ///     Removes the maps which have been deleted
        /// </summary>
        public static void RemoveMaps()
        {
            var superMaps = Map.AllMaps;

            // The loop iterates over a copy, so removing items from _MapList inside it is allowed.
            var maps = _MapList.ToList();

            for (var i = 0; i < maps.Count; ++i)
            {
                if (!superMaps.Contains(maps[i].Type))
                {
                    _MapList.Remove(maps[i]);
                }
            }

            Save();
        }

        /// <summary>
        ///     Saves the map list
        /// </summary>
        public static void Save()
        {
            var p = new Packet((ushort)5018, 128);

            p.Add(_MapList.Count);
            foreach (var i in _MapList)
            {
                p.Add((int)i.Type);
                p.Add(i.Level);
                p.Add(i.IsUnlocked);
            }

            var cdata = p.ToByteArray();
            p.Dispose();

            Io.SaveToUserStorage("MapLevels", BitConverter.GetBytes(cdata.Length), 0);
            Io.SaveToUserStorage("MapLevels", cdata, 4);
        }

        /// <summary>
        ///     Updates the maps, if a new map has been added, or of it a map level has been changed
        /// </summary>
        public static void UpdateMaps()
        {
            var levels = _MapLevels.ToList();

            // Check to see if levels are the same
            foreach (var mapObject in _MapList)
            {
                levels.Remove(mapObject.Level);
            }

            // Order the levels, because we want lowest first
            levels = levels.OrderBy(s => s).ToList();

            // The running total assumes saved maps cover the original maps, then each extra group
            // in order. Any group whose end lies beyond the saved count is added.
            var count = Map.OriginalMaps.Count;
            foreach (var extras in Map.ExtraMaps)
            {
                if (count + extras.Count > _MapList.Count)
                {
                    AddMaps(extras.ToList(), levels);
                }

                count += extras.Count;
            }

            _MapList = _MapList.OrderBy(s => s.Level).ToList(); // Make sure they are ordered by level
            Save();
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Adds the given maps to the maps list
        /// </summary>
        /// <param name="maps">The maps to add to the list</param>
        /// <param name="levels">The available levels</param>
        private static void AddMaps(List<Map.MapType> maps, List<int> levels)
        {
            var cnt = maps.Count;
            for (var i = 0; i < cnt; ++i)
            {
                // Each map in the given list gets a random position and consumes the lowest
                // remaining level. Both lists shrink by one per iteration.
                var tempMapType = maps[_Rng.Next(maps.Count)]; // Choose a random map
                _MapList.Add(new MapObject(tempMapType, levels[0], false));
                maps.Remove(tempMapType);
                levels.RemoveAt(0);
            }
        }
        #endregion
    }

    /// <summary>
    ///     Map of a given waves and wether its unlocked
    /// </summary>
    public class MapObject
    {
        #region Fields

        /// <summary>
        ///     The level the map is unlocked on
        /// </summary>
        public readonly int Level;

        /// <summary>
        ///     Type of map
        /// </summary>
        public readonly Map.MapType Type;

        /// <summary>
        ///     Wether the map is unlocked
        /// </summary>
        public bool IsUnlocked;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="MapObject" /> class.
        /// </summary>
        /// <param name="type">
        ///     The type of map
        /// </param>
        /// <param name="level">
        ///     The level
        /// </param>
        /// <param name="isUnlocked">
        ///     The is unlocked.
        /// </param>
        public MapObject(Map.MapType type, int level, bool isUnlocked)
        {
            this.Type = type;
            this.Level = level;
            this.IsUnlocked = isUnlocked;
        }
        #endregion
    }
}
