using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

using Kraken.Core.ErrorManagement;
using Kraken.Core.GameLogic;
using Kraken.Core.Sys;

namespace Kraken.Core.Assets
{
    public static class ContentManager
    {
        private static readonly List<string> _ContentDirectories = new List<string>()
                                                                       {
                                                                           "",
#if !WINDOWS_PHONE
                                                                           "Content"
#endif
                                                                       };

        public static void AddContentDirectory(string directory)
        {
            lock (_ContentDirectories)
            {
                _ContentDirectories.Add(directory);
            }
        }

        public static void RemoveContentDirectory(string directory)
        {
            lock (_ContentDirectories)
            {
                _ContentDirectories.Remove(directory);
            }
        }
        public static Stream GetFileStream(string fileName)
        {
            return

                _ContentDirectories
                    .Where(directory => Io.Exists(string.IsNullOrEmpty(directory) ? fileName : directory + "/" + fileName))
                    .Select(directory => Io.Open(string.IsNullOrEmpty(directory) ? fileName : directory + "/" + fileName))
                    .FirstOrDefault(stream => stream != null);
        }

        public static byte[] GetAllData(string fileName)
        {
            if (GameCore.Debug)
                Logger.LogDebug(string.Format("Loading All Data For {0}", fileName));
            return GameCore.Debug
                       ? GetAllDataDebug(fileName)
                       :
                           _ContentDirectories
                           .Where(
                               directory =>
                               Io.Exists(string.IsNullOrEmpty(directory) ? fileName : directory + "/" + fileName))
                           .Select(
                               directory =>
                               Io.ReadAllBytes(string.IsNullOrEmpty(directory) ? fileName : directory + "/" + fileName))
                           .FirstOrDefault(
                               data => data != null);
        }

        public static byte[] GetAllDataDebug(string fileName)
        {
            Stopwatch sw = Stopwatch.StartNew();
            foreach (byte[] res in _ContentDirectories
                .Where(directory => Io.Exists(string.IsNullOrEmpty(directory) ? fileName : directory + "/" + fileName))
                .Select(directory => Io.ReadAllBytes(string.IsNullOrEmpty(directory) ? fileName : directory + "/" + fileName))
                .Where(data => data != null))
            {
                Logger.LogDebug(string.Format("Loaded {0} in {1}", fileName, sw.Elapsed.TotalMilliseconds));
                return res;
            }
            Logger.LogDebug(string.Format("Failed Loading {0} in {1}", fileName, sw.Elapsed.TotalMilliseconds));
            return null;
        }
    }
}
