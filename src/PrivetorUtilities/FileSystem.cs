using System.IO;
using UnityEngine;

namespace PrivetorUtilities
{
    /// <summary>
    /// The game's download cache: one folder per kind of file (e.g. "items_manifest") under
    /// Application.persistentDataPath/game_cache, one file per cache id in it. A new cache id (cachebreaker)
    /// means a new file; WriteToCacheFile can clear the older files of the kind first.
    /// </summary>
    public static class FileSystem
    {
        private const string CacheRoot = "game_cache";

        public static string CacheFileDir(string kind)
        {
            return Path.Combine(Path.Combine(Application.persistentDataPath, CacheRoot), kind);
        }

        public static string CacheFilePath(string kind, string cacheId)
        {
            return Path.Combine(CacheFileDir(kind), cacheId);
        }

        public static bool CacheFileExists(string path)
        {
            return File.Exists(path);
        }

        public static string ReadAllText(string path)
        {
            return File.ReadAllText(path);
        }

        /// <summary>
        /// Writes contents to path (in the folder of kind); with cleanOld, the other files of the
        /// kind are deleted first.
        /// </summary>
        public static void WriteToCacheFile(string kind, string path, string contents, bool cleanOld)
        {
            string dir = CacheFileDir(kind);
            if (cleanOld)
            {
                CleanCacheDir(dir);
            }
            Directory.CreateDirectory(dir);
            File.WriteAllText(path, contents);
        }

        /// <summary>
        /// Deletes the files in the folder (the folder stays).
        /// </summary>
        public static void CleanCacheDir(string dir)
        {
            if (!Directory.Exists(dir)) return;
            foreach (string file in Directory.GetFiles(dir))
            {
                File.Delete(file);
            }
        }

        public static void CleanAllCache()
        {
            string root = Path.Combine(Application.persistentDataPath, CacheRoot);
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
        }
    }
}
