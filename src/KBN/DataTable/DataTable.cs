using System;
using System.Collections.Generic;

namespace KBN.DataTable
{
    /// <summary>
    /// A table of game data read from CSV text: the first line is the header, each other line is
    /// one row, read by a new T (IDataItem) from the line with ',' as separator. A row is found by
    /// its key: the texts of the key columns (keyIndices) of its line, e.g. keys {0, 1} of
    /// "fire,3,..." give GetItem&lt;T&gt;("fire", "3"). Rows keep the order of the text; a later
    /// row with the same key replaces the earlier one in its place.
    /// </summary>
    public class DataTable
    {
        public const char SplitChar = ',';

        private readonly List<IDataItem> rows = new List<IDataItem>();
        private readonly Dictionary<string, int> rowByKey = new Dictionary<string, int>();

        /// <summary>
        /// Reads the rows of csvText (after its header line) into the table; blank lines are
        /// skipped.
        /// </summary>
        public void UpdateItemsFromString<T>(string csvText, params int[] keyIndices) where T : IDataItem, new()
        {
            string[] lines = csvText.Split('\n');
            for (int i = 1; i < lines.Length; i++)
            {
                string line = lines[i].TrimEnd('\r');
                if (line.Trim().Length == 0)
                {
                    continue;
                }
                T item = new T();
                item.LoadFromText(line, SplitChar);
                string[] fields = line.Split(SplitChar);
                string[] keys = new string[keyIndices.Length];
                for (int k = 0; k < keyIndices.Length; k++)
                {
                    keys[k] = fields[keyIndices[k]];
                }
                string key = Key(keys);
                int index;
                if (rowByKey.TryGetValue(key, out index))
                {
                    rows[index] = item;
                }
                else
                {
                    rowByKey[key] = rows.Count;
                    rows.Add(item);
                }
            }
        }

        /// <summary>
        /// The row with these key texts, as a T; null when there is none (or it is no T).
        /// </summary>
        public T GetItem<T>(params string[] keys) where T : class, IDataItem
        {
            int index;
            return rowByKey.TryGetValue(Key(keys), out index) ? rows[index] as T : null;
        }

        public bool Contains(params string[] keys)
        {
            return rowByKey.ContainsKey(Key(keys));
        }

        /// <summary>
        /// Calls action for each row, in the order of the text.
        /// </summary>
        public void Each(Action<IDataItem> action)
        {
            foreach (IDataItem row in rows.ToArray())
            {
                action(row);
            }
        }

        public int Count()
        {
            return rows.Count;
        }

        private static string Key(string[] keys)
        {
            return string.Join("\u0001", keys);
        }
    }
}
