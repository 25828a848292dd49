/*
 * Static front for file access. Every call goes to one IIo instance, created on first use from the
 * type in SystemTypes.IO, so that type must be set before the first call. The instance is kept
 * until Dispose frees and clears it, and a later call then creates a fresh one.
 */
using System;
using System.IO;

namespace Kraken.Core.Sys
{
    /// <summary>
    /// The platform's file access: read-only assets and the user's own storage.
    /// </summary>
    public interface IIo : System.IDisposable
    {
        bool Exists(String filename);
        Stream Open(String filename);
        byte[] ReadAllBytes(String filename);
        String ReadAllText(String filename);
        Char ConsoleReadKey();
        void SaveToUserStorage(String fileIdetifier, byte[] data, Int32 filePosition, Boolean requiresLock = false);
        byte[] ReadFromUserStorage(String fileIdetifier, Int32 filePosition, Int32 dataLength, Boolean requiresLock = false);
    }

    /// <summary>
    /// File access for the engine, handed on to the platform's <see cref="IIo"/> named by SystemTypes.IO.
    /// </summary>
    public static class Io
    {
        private static IIo _Instance;

        /// <summary>
        /// The instance is built with the type's public parameterless constructor. A null
        /// SystemTypes.IO makes the creation throw instead of returning null.
        /// </summary>
        private static IIo Instance => _Instance ?? (_Instance = (IIo)Activator.CreateInstance(SystemTypes.IO));

        public static bool Exists(String filename) => Instance.Exists(filename);

        public static Stream Open(String filename) => Instance.Open(filename);

        public static byte[] ReadAllBytes(String filename) => Instance.ReadAllBytes(filename);

        public static String ReadAllText(String filename) => Instance.ReadAllText(filename);

        public static Char ConsoleReadKey() => Instance.ConsoleReadKey();

        public static void SaveToUserStorage(String fileIdetifier, byte[] data, Int32 filePosition, Boolean requiresLock = false)
        {
            Instance.SaveToUserStorage(fileIdetifier, data, filePosition, requiresLock);
        }

        public static byte[] ReadFromUserStorage(String fileIdetifier, Int32 filePosition, Int32 dataLength, Boolean requiresLock = false)
        {
            return Instance.ReadFromUserStorage(fileIdetifier, filePosition, dataLength, requiresLock);
        }

        public static void Dispose()
        {
            // The null-conditional call lets Dispose run before any file access without creating
            // an instance. Clearing the field afterwards means the next call builds a new IIo.
            _Instance?.Dispose();
            _Instance = null;
        }
    }
}
