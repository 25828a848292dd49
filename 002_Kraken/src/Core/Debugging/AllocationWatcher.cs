/*
 * Keeps a per-type count of live objects while GameCore.Debug is on, and records timestamped
 * snapshots of those counts for a comma-separated report. RegisterObject and UnRegisterObject
 * raise and lower the count for a type. SnapShot copies the current counts, in the dictionary's
 * value order, into an array stamped with the time. ReadOut takes one more snapshot and prints one
 * column per snapshot and one row per type. One lock guards all shared state, so the calls may
 * come from any thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;

namespace Kraken.Core.Debugging
{
    public static class AllocationWatcher
    {
        #region Variables

        /// <summary>
        /// Live count per type. An entry is created on a type's first registration and is only ever
        /// added, never removed.
        /// </summary>
        private static readonly Dictionary<Type, int> _UpdateablesRegister =
            new Dictionary<Type, int>();

        /// <summary>
        /// Each entry pairs a capture time with the counts, in the order the dictionary's values
        /// enumerated at that moment. A snapshot is shorter than later ones if types were
        /// registered after it was taken.
        /// </summary>
        private static readonly List<Tuple<DateTime, int[]>> _DataSnapShot =
            new List<Tuple<DateTime, int[]>>();

        private static readonly object _LockingObject = new object();

        #endregion

        #region Methods

        internal static void RegisterObject(Type type)
        {
            if (!GameCore.Debug)
            {
                return;
            }
            lock (_LockingObject)
            {
                if (!_UpdateablesRegister.ContainsKey(type))
                {
                    _UpdateablesRegister.Add(type, 0);
                }
                _UpdateablesRegister[type]++;
            }
        }


        internal static void UnRegisterObject(Type type)
        {
            if (!GameCore.Debug)
            {
                return;
            }
            lock (_LockingObject)
            {
                // Unregistering an unknown type, or one already at zero, only logs a warning, so a
                // count never goes below zero.
                if (!_UpdateablesRegister.ContainsKey(type) || _UpdateablesRegister[type] <= 0)
                {
                    Logger.Log(Logger.LogType.WARNING,
                        string.Format(
                            "AllocationWatcher : Updateables - Attempted to unregister a {0} that wasnt registered",
                            type.FullName));
                    return;
                }
                _UpdateablesRegister[type]--;
            }
        }

        public static void SnapShot()
        {
            lock (_LockingObject)
            {
                // A full, blocking, compacting collection runs before the debug check, so it
                // happens on every call even when nothing is recorded.
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced, true);

                if (!GameCore.Debug)
                {
                    return;
                }
                var counts = new int[_UpdateablesRegister.Count];
                for (var i = 0; i < _UpdateablesRegister.Count; i++)
                {
                    counts[i] = _UpdateablesRegister.Values.ToList()[i];
                }

                _DataSnapShot.Add(new Tuple<DateTime, int[]>(DateTime.Now, counts));
            }
        }

        internal static int Count()
        {
            lock (_LockingObject)
            {
                // Total of all live counts across every type; zero when nothing is registered.
                return _UpdateablesRegister.Sum(a => a.Value);
            }
        }



        public static string ReadOut()
        {
            var builder = new StringBuilder();
            if (!GameCore.Debug)
            {
                return "";
            }
            SnapShot();
            lock (_LockingObject)
            {
                foreach (var snapshot in _DataSnapShot)
                {
                    builder.AppendFormat(",{0}", snapshot.Item1.ToString("HH-mm-ss.f"));
                }
                builder.AppendLine();

                // Rows are matched to snapshot columns by position: row i reads element i of each
                // snapshot. A snapshot taken before the i-th type existed is too short and prints
                // 0. For example, if type B first appeared after the first snapshot and now has 3
                // live objects, its row reads "B,0,3".
                for (var i = 0; i < _UpdateablesRegister.Count; i++)
                {
                    builder.AppendFormat("{0}", _UpdateablesRegister.Keys.ToList()[i]);
                    foreach (var snapshot in _DataSnapShot)
                    {
                        builder.AppendFormat(",{0}",
                            snapshot.Item2.Length <= i
                                ? 0
                                : snapshot.Item2[i]);
                    }
                    builder.AppendLine();
                }
            }

            return builder.ToString();
        }

        #endregion
    }
}
