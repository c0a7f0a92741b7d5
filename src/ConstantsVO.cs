/*
 * Indexes constant records by their key and reads their int, bool or string value, with each
 * getter returning a default when the key is missing.
 */
#region

using System.Collections;
using System.Collections.Generic;
using privetor;

#endregion

/// <summary>
/// Generic VO to wrap the const resource
/// </summary>
public class ConstantsVO : IEnumerable
{
        /// <summary>
        /// Internal Dictionary to hold the const vo.
        /// </summary>
        private Dictionary<string, StringValuePair> _constDict = new Dictionary<string, StringValuePair>();

        public ConstantsVO(IEnumerable<StringValuePair> protoVO)
        {
            foreach (var temp in protoVO)
            {
                // Dictionary.Add throws ArgumentException on a repeated key, so duplicate keys in
                // the input abort construction.
                _constDict.Add(temp.key, temp);
            }
        }

        public Dictionary<string, StringValuePair> GetDict()
        {
            // Returns the internal dictionary itself, so changes made through it alter this
            // object.
            return _constDict;
        }

        public IEnumerable<string> GetKeys()
        {
            return _constDict.Keys;
        }

        public IEnumerable<StringValuePair> GetValues()
        {
            return _constDict.Values;
        }

        public bool Contains(string key)
        {
            return _constDict.ContainsKey(key);
        }

        public int GetInt(string key)
        {
            if (_constDict.ContainsKey(key))
            {
                return _constDict[key].value_int;
            }

            // A missing key yields -1, which cannot be told apart from a stored -1.
            return -1;
        }

        public bool GetBoolean(string key)
        {
            if (_constDict.ContainsKey(key))
            {
                return _constDict[key].value_bool;
            }

            return false;
        }

        public string GetString(string key)
        {
            if (_constDict.ContainsKey(key))
            {
                return _constDict[key].value_str;
            }

            return null;
        }

    public IEnumerator GetEnumerator()
    {
        // Enumerates KeyValuePair<string, StringValuePair> entries, boxed as object through the
        // non-generic interface.
        return _constDict.GetEnumerator();
    }
}
