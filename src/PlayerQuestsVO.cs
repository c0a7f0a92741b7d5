/*
 * Encodes a player's quests as a hex string over the manifest's recommended_quests list. Each
 * recommended quest is one bit, and bit 0 is the rightmost. The two print helpers join an array or
 * list and log it.
 */
using System;
using System.Collections.Generic;
public class PlayerQuestsVO
{
    public string completed;
    public string claimed;

    public static string questsToBitStr(List<string> quests)
    {
        // A null list yields an empty string rather than all-zero hex.
        if (quests == null) { return string.Empty; }
        string[] defv = ManifestProxy.manifestVO.recommended_quests;
        int len = defv.Length;
        // Rounds up to a multiple of 4 so the bits split evenly into hex digits; a length of 5
        // becomes 8.
        if (len % 4 != 0) { len = (len / 4 + 1) * 4; }
        var bitArray = new string[len];
        for (int i = 0; i < bitArray.Length; i++) { bitArray[i] = "0"; }

        foreach (var questId in quests)
        {
            // Quests missing from the recommended list have index -1 and are skipped.
            int index = System.Array.IndexOf<string>(defv, questId);
            if (index < 0 || index >= len) { continue; }
            bitArray[index] = "1";
        }

        // After reversal, recommended quest 0 is the last bit. With len 8 and quests at indexes 0
        // and 5, the bits become 00100001, giving the digits "2" and "1", so the result is "21".
        System.Array.Reverse(bitArray);
        var questHexs = new List<string>();
        var questHex = new List<string>(4);
        int i2 = 0;
        foreach (var b in bitArray)
        {
            questHex.Add(b);
            if ((i2+1) % 4 == 0)
            {
                questHexs.Add(listToStr(questHex));
                questHex = new List<string>(4);
            }
            i2++;
        }
        if (questHex.Count > 0) { questHexs.Add(listToStr(questHex)); }
        return string.Join(string.Empty, questHexs.ToArray());
    }

    public static string listToStr(List<string> questHex)
    {
        // Parses the four-character group as binary and writes it as one lowercase hex digit;
        // "1010" becomes "a".
        var questDec = Convert.ToInt32(string.Join(string.Empty, questHex.ToArray()), 2);
        return Convert.ToString(questDec, 16);
    }

    public static void printArray(string msg, string[] l)
    {
        var ll = new List<string>();
        foreach (var li in l)
        {
            ll.Add(li);
        }
        var s = string.Join(",", ll.ToArray());
        Debuger.Log(s);
    }

    public static void printList(string msg, List<string> l)
    {
        var s = string.Join(string.Empty, l.ToArray());
        Debuger.Log(s);
    }
}
