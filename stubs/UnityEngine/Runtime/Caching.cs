// Stand-in for UnityEngine.Caching (engine not rebuilt): the download cache that WWW.LoadFromCacheOrDownload fills,
// a folder <Application.persistentDataPath>/UnityCache holding one file per url (SHA-256 of it) and version.
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Caching
    {
        public static bool IsVersionCached(string url, int version)
        {
            return File.Exists(EntryPath(url, version));
        }

        /// <summary>Deletes every cached download; true when the cache is empty afterwards.</summary>
        public static bool CleanCache()
        {
            var folder = CacheFolder();
            try
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        internal static string EntryPath(string url, int version)
        {
            var key = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(url ?? string.Empty))).ToLowerInvariant();
            return Path.Combine(CacheFolder(), key, version.ToString(CultureInfo.InvariantCulture));
        }

        private static string CacheFolder()
        {
            return Path.Combine(Application.persistentDataPath, "UnityCache");
        }
    }
}
