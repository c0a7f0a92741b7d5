/*
 * Base class for table rows that decode "key*count|key*count" text into a dictionary.
 */
using System.Collections.Generic;

public class IDataItemParseHelper
{
    public Dictionary<string, int> GetStringIntValue(string strValue)
    {
        // Null or empty text gives an empty dictionary, never null.
        if (string.IsNullOrEmpty(strValue))
            return new Dictionary<string, int>();

        string[] pairs = strValue.Split('|');
        Dictionary<string, int> result = new Dictionary<string, int>();
        for (int i = 0; i < pairs.Length; i++)
        {
            string[] kv = pairs[i].Split('*');
            // Pairs without exactly one '*' are skipped. A non-numeric count still makes int.Parse
            // throw, and a repeated key makes Add throw.
            if (kv.Length == 2)
            {
                string key = kv[0];
                int count = int.Parse(kv[1]);
                result.Add(key, count);
            }
        }
        return result;
    }
}
