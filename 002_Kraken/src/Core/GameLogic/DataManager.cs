/*
 * Keeps a process-wide key/value store for engine, game, ini and PAL settings, kept apart by a
 * prefix added to each key, and saves it to user storage. StaticInit must run first: it creates
 * the lock that every public get and set takes, loads the saved file, then adds values from
 * Engine.ini. Every set goes through SetValue, which disposes a replaced Packet and then calls
 * Save, so each change rewrites the whole file. The saved file is a 4-byte length followed by a
 * Packet holding the IsInitialised flag and then alternating keys and values. Ini and PAL entries
 * are left out of it, so they live only in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kraken.Core.ErrorManagement;
using Kraken.Core.Sys;
using Sbatman.Serialize;

namespace Kraken.Core.GameLogic
{
    /// <summary>
    /// Holds the data behind DataManager: the prefixed key/value dictionary, and a flag that is
    /// written first into the saved file and read back first on load.
    /// </summary>
    internal class EngineData
    {
        internal readonly Dictionary<string, object> DataStore;
        internal bool IsInitialised;

        //constructors
        public EngineData()
        {
            IsInitialised = false;
            DataStore = new Dictionary<string, object>();
        }
    }

    public static class DataManager
    {
        /// <summary>
        /// A value read from Engine.ini is a boxed Single when its text parsed as a number, and the
        /// raw string otherwise. A missing key gives null.
        /// </summary>
        public static object GetINIValue(string keyName)
        {
            lock (_Lock)
            {
                return GetValue(INIPREFIX + keyName);
            }
        }

        public static object GetPALValue(string keyName)
        {
            lock (_Lock)
            {
                return GetValue(PALPREFIX + keyName);
            }
        }

        public static object GetGameValue(string keyName)
        {
            lock (_Lock)
            {
                return GetValue(GAMEPREFIX + keyName);
            }
        }

        /// <summary>
        /// Passing null removes the key. The change is written to user storage before this returns.
        /// </summary>
        public static void SetGameValue(string keyName, object value)
        {
            lock (_Lock)
            {
                SetValue(GAMEPREFIX + keyName, value);
            }
        }

        public static void SetPALValue(string keyName, object value)
        {
            lock (_Lock)
            {
                SetValue(PALPREFIX + keyName, value);
            }
        }

        /// <summary>
        /// Callers must already hold _Lock. A missing key returns null rather than throwing, so a
        /// null result cannot tell "absent" apart from anything else.
        /// </summary>
        private static object GetValue(string keyName)
        {
            if (_EngineData.DataStore.ContainsKey(keyName))
            {
                return _EngineData.DataStore[keyName];
            }
            return null;
        }

        internal static object GetEngineValue(string keyName)
        {
            lock (_Lock)
            {
                return GetValue(ENGINEPREFIX + keyName);
            }
        }

        internal static void SetEngineValue(string keyName, object value)
        {
            lock (_Lock)
            {
                SetValue(ENGINEPREFIX + keyName, value);
            }
        }

        /// <summary>
        /// Callers must hold _Lock. The store owns Packet values: a stored Packet is disposed when
        /// a different object replaces it or a null removes it, while setting the same Packet
        /// instance again leaves it alive. Null is never stored, and a null for a missing key adds
        /// nothing but still saves.
        /// </summary>
        private static void SetValue(string keyName, object value)
        {
            if (_EngineData.DataStore.ContainsKey(keyName))
            {
                // Both sides are typed object, so != compares references; an equal but distinct
                // value still counts as different.
                if (_EngineData.DataStore[keyName] != value && _EngineData.DataStore[keyName] is Packet)
                {
                    ((Packet)_EngineData.DataStore[keyName]).Dispose();
                }
                if (value == null)
                {
                    _EngineData.DataStore.Remove(keyName);
                }
                else
                {
                    _EngineData.DataStore[keyName] = value;
                }
            }
            else if (value != null)
            {
                _EngineData.DataStore.Add(keyName, value);
            }
            // Save takes _Lock again. C# locks are reentrant on the same thread, so this nested
            // call does not block.
            Save();
        }

        /// <summary>
        /// Removes entries under every prefix, ini values included, then saves a file that holds
        /// only the IsInitialised flag.
        /// </summary>
        internal static void Clear()
        {
            _EngineData.DataStore.Clear();
            Save();
        }

        /// <summary>
        /// Niche variables
        /// </summary>
        #region Niche variables

        private static readonly EngineData _EngineData = new EngineData();
        private const string DATFILENAME = "EngineData";
        private const string INIFILENAME = "Engine";
        private const string ENGINEPREFIX = "ENG#";
        private const string GAMEPREFIX = "GME#";
        private const string INIPREFIX = "INI#";
        private const string PALPREFIX = "PAL#";

        /// <summary>
        /// Null until StaticInit runs. A lock on a null object throws ArgumentNullException, so no
        /// get or set works before then.
        /// </summary>
        private static object _Lock;

        #endregion Niche variables

        /// <summary>
        /// Order matters here. The saved file loads into an empty store first, and it holds no INI#
        /// keys, so the Add calls in LoadFromIni cannot clash with it.
        /// </summary>
        internal static void StaticInit()
        {
            _Lock = new object();
            LoadFromUserStorage();
            LoadFromIni();
        }

        /// <summary>
        /// Writes the current store one last time and leaves it in memory.
        /// </summary>
        internal static void StaticDispose()
        {
            Save();
        }

        internal static void LoadFromIni()
        {
            lock (_Lock)
            {
                try
                {
                    // Each line is split on '=' and only lines with exactly one '=' are kept. So
                    // "Width=800" yields the key INI#Width, while "a=b=c" or a line with no '=' is
                    // dropped. Neither the key nor the value is trimmed.
                    IEnumerable<string[]> iniParams = from line in Io.ReadAllText(String.Format("{0}.ini", INIFILENAME)).Split('\n')
                                                      select line.Split('=') into parts
                                                      where parts.Length == 2
                                                      select parts;
                    foreach (var param in iniParams)
                    {
                        Single value;
                        // TryParse uses the current culture. "800" is stored as the float 800, and
                        // "Fullscreen" stays a string.
                        if (Single.TryParse(param[1], out value))
                        {
                            // Add throws on a key already present, such as a key repeated in the
                            // file or a second call to this method. The catch below logs it, and
                            // the remaining lines are not loaded.
                            _EngineData.DataStore.Add(INIPREFIX + param[0], value);
                        }
                        else
                        {
                            _EngineData.DataStore.Add(INIPREFIX + param[0], param[1]);
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Log(Logger.LogType.ERROR, "Loading EngineData failed");
                    Logger.Log(Logger.LogType.ERROR, e);
                }
            }
        }

        internal static void LoadFromUserStorage()
        {
            lock (_Lock)
            {
                try
                {
                    // Bytes 0 to 3 hold the packet length written by Save. A null read means there
                    // is no saved data, and the store is left as it is.
                    var sizeBytes = Io.ReadFromUserStorage(DATFILENAME, 0, 4, false);
                    if (sizeBytes == null)
                        return;

                    // BitConverter uses the machine's byte order, the same order Save used to
                    // write the length.
                    var fileBytes = Io.ReadFromUserStorage(DATFILENAME, 4, BitConverter.ToInt32(sizeBytes, 0), false);

                    if (fileBytes == null || fileBytes.Length == 0)
                        return;

                    var o = Packet.FromByteArray(ref fileBytes).GetObjects();
                    int i = 0;

                    // The first object is the flag. The rest alternate key, value.
                    _EngineData.IsInitialised = (bool)o[i++];
                    // Stopping before Length - 1 ensures that both a key and its value remain, so
                    // a trailing lone key is ignored.
                    while (i < o.Length - 1)
                    {
                        string dataKey = (string)o[i++];
                        object dataValue = o[i++];
                        // Contains matches the prefix anywhere in the key, not only at its start.
                        if (!dataKey.Contains(INIPREFIX))
                        {
                            if (_EngineData.DataStore.ContainsKey(dataKey))
                            {
                                // The first value loaded for a key wins; later ones are only
                                // logged.
                                Logger.Log(Logger.LogType.ERROR, String.Format("The given key already exists in the DataManager when loading: {0}", dataKey));
                            }
                            else
                            {
                                _EngineData.DataStore.Add(dataKey, dataValue);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    Logger.Log(Logger.LogType.ERROR, "Loading EngineData failed");
                    Logger.Log(Logger.LogType.ERROR, e);
                }
            }
        }

        internal static void Save()
        {
            lock (_Lock)
            {
                try
                {
                    var p = new Packet(9968, 128);
                    p.Add(_EngineData.IsInitialised);
                    foreach (var kvp in _EngineData.DataStore)
                    {
                        // Contains is used rather than a start match, so any key with INI# or PAL#
                        // anywhere in it is left out of the file.
                        if (kvp.Key.Contains(INIPREFIX) || kvp.Key.Contains(PALPREFIX))
                            continue;

                        var value = kvp.Value;
                        p.Add(kvp.Key);

                        // Each value is added with its exact type so the packet can restore it.
                        // Only the types listed here can be saved.
                        if (value is string)
                        {
                            p.Add((string)value);
                        }
                        else if (value is byte)
                        {
                            p.Add((byte)value);
                        }
                        else if (value is bool)
                        {
                            p.Add((bool)value);
                        }
                        else if (value is short)
                        {
                            p.Add((short)value);
                        }
                        else if (value is int)
                        {
                            p.Add((int)value);
                        }
                        else if (value is long)
                        {
                            p.Add((long)value);
                        }
                        else if (value is ushort)
                        {
                            p.Add((ushort)value);
                        }
                        else if (value is uint)
                        {
                            p.Add((uint)value);
                        }
                        else if (value is ulong)
                        {
                            p.Add((ulong)value);
                        }
                        else if (value is float)
                        {
                            p.Add((float)value);
                        }
                        else if (value is double)
                        {
                            p.Add((double)value);
                        }
                        else if (value is decimal)
                        {
                            p.Add((decimal)value);
                        }
                        else if (value is TimeSpan)
                        {
                            p.Add((TimeSpan)value);
                        }
                        else if (value is Packet)
                        {
                            p.Add((Packet)value);
                        }
                        else if (value is DateTime)
                        {
                            p.Add((DateTime)value);
                        }
                        else if (value is Guid)
                        {
                            p.Add((Guid)value);
                        }
                        else
                        {
                            // One unsupported value stops the whole save. The catch logs it and
                            // nothing is written, so the previous file stays on disk.
                            throw new NotSupportedException(String.Format("The object type for key {0} is not supported", kvp.Key));
                        }
                    }

                    var fileBytes = p.ToByteArray();
                    p.Dispose();

                    // The length goes at offset 0 and the packet at offset 4, the layout
                    // LoadFromUserStorage reads back.
                    Io.SaveToUserStorage(DATFILENAME, BitConverter.GetBytes(fileBytes.Length), 0, false);
                    Io.SaveToUserStorage(DATFILENAME, fileBytes, 4, false);
                }
                catch (Exception e)
                {
                    Logger.Log(Logger.LogType.ERROR, "Loading EngineData failed");
                    Logger.Log(Logger.LogType.ERROR, e);
                }
            }

        }
    }
}
