/*
 * Implements IIo over two static dictionaries, one for read-only assets and one for user storage.
 * Tests seed and inspect them directly, and every instance sees the same data. Asset reads use the
 * dictionary indexer, so a name that was never served throws KeyNotFoundException, while Exists
 * reports false for it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Kraken.Core.Sys;

namespace Tests.Engine
{
    /// <summary>
    /// Test helper: an Io over in-memory assets and user storage, for engine rules that need no platform.
    /// </summary>
    public class MemoryIo : IIo
    {
        public static readonly Dictionary<string, byte[]> Assets = new Dictionary<string, byte[]>();
        public static readonly Dictionary<string, byte[]> Storage = new Dictionary<string, byte[]>();

        public bool Exists(string filename) => Assets.ContainsKey(filename);
        public Stream Open(string filename) => new MemoryStream(Assets[filename]);
        public byte[] ReadAllBytes(string filename) => Assets[filename];
        public string ReadAllText(string filename) => Encoding.UTF8.GetString(Assets[filename]);
        public char ConsoleReadKey() => ' ';
        public void Dispose() { }

        /// <summary>
        /// Keeps the stored bytes before filePosition, pads any gap with zeros, then appends data
        /// and drops whatever followed. With [1,2,3] stored, writing [9] at 5 gives [1,2,3,0,0,9],
        /// and writing [9] at 1 gives [1,9].
        /// </summary>
        public void SaveToUserStorage(string fileIdetifier, byte[] data, int filePosition, bool requiresLock = false)
        {
            Storage.TryGetValue(fileIdetifier, out var old);
            var file = (old ?? new byte[0]).Take(filePosition).ToList();
            file.AddRange(Enumerable.Repeat((byte)0, Math.Max(0, filePosition - file.Count)));
            file.AddRange(data);
            Storage[fileIdetifier] = file.ToArray();
        }

        public byte[] ReadFromUserStorage(string fileIdetifier, int filePosition, int dataLength, bool requiresLock = false)
        {
            // Returns null for an unknown identifier. A range that runs past the end comes back
            // shorter than dataLength.
            return Storage.TryGetValue(fileIdetifier, out var file) ? file.Skip(filePosition).Take(dataLength).ToArray() : null;
        }
    }
}
