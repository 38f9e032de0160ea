using System.Collections.Generic;

namespace Valnenix.General.ActiveDirectory
{
    /// <summary>
    /// Process-wide cache of directory look-ups, keyed by distinguished name, SID or a fixed
    /// query name. Entries live until Clear.
    /// </summary>
    public static class ADCache
    {
        private static readonly Dictionary<string, object> myCache = new Dictionary<string, object>();

        /// <summary>
        /// The object stored under the key, or null.
        /// </summary>
        public static object GetCachedObject(string key)
        {
            if (key == null)
            {
                return null;
            }
            lock (myCache)
            {
                object result;
                return myCache.TryGetValue(key, out result) ? result : null;
            }
        }

        /// <summary>
        /// Stores the object under the key, replacing an earlier one.
        /// </summary>
        public static void PutCachedObject(string key, object value)
        {
            if (key == null)
            {
                return;
            }
            lock (myCache)
            {
                myCache[key] = value;
            }
        }

        public static void Clear()
        {
            lock (myCache)
            {
                myCache.Clear();
            }
        }
    }
}
