/*
 * Parses one delimited row into an alliance sign-in reward record: a group and month, a sign-in
 * reward, and three steps that each carry a count plus player and alliance rewards. LoadFromText
 * splits the row and reads the columns strictly in field order. Numeric cells become ints, and
 * reward cells become AttrValueList objects, which split entries on '|' and each entry on '*'.
 */
using System;
using KBN.DataTable;

/// <summary>
/// Every count column must be numeric, and reward cells use the "attr*value|..." form.
/// </summary>
public class CSV_ALLIANCE_SIGNIN_REWARD : IDataItemParseHelper, IDataItem
{
    public int group;
    public int month;
    public AttrValueList sign_in_reward;
    public int step1_count;
    public AttrValueList step1_player_reward;
    public AttrValueList step1_alliance_reward;
    public int step2_count;
    public AttrValueList step2_player_reward;
    public AttrValueList step2_alliance_reward;
    public int step3_count;
    public AttrValueList step3_player_reward;
    public AttrValueList step3_alliance_reward;

    /// <summary>
    /// An empty cell gives an empty array, never null. Each entry needs a '*', or ss[1] throws.
    /// </summary>
    public class AttrValueList
    {
        public class dataInfo
        {
            public string attr;
            public float value;

            public dataInfo(string text)
            {
                string[] ss = text.Split('*');
                this.attr = ss[0];
                // Culture-dependent float parse.
                this.value = float.Parse(ss[1]);
            }
        }
        public dataInfo[] data;
        public AttrValueList(string text)
        {
            // Only an exactly empty string takes this path. A whitespace-only cell has no '*' and
            // throws.
            if (text == string.Empty)
            {
                this.data = new dataInfo[0];
                return;
            }

            // "a*1|b*2" gives two entries, (a, 1) and (b, 2). A trailing '|' adds an empty entry,
            // which throws.
            string[] ss = text.Split('|');
            int len = ss.Length;
            this.data = new dataInfo[len];
            for (int i = 0; i < len; i++)
            {
                this.data[i] = new dataInfo(ss[i]);
            }
        }
    }

    public void LoadFromText(string text, char splitChar)
    {
        int index = 0;
        // The row needs at least twelve columns. Fewer throws IndexOutOfRangeException, and extra
        // columns are ignored.
        string[] csvArr = text.Split(splitChar);

        this.group = int.Parse(csvArr[index++]);
        this.month = int.Parse(csvArr[index++]);
        this.sign_in_reward = new AttrValueList(csvArr[index++]);
        // Each step takes three columns in order: count, player reward, alliance reward. Adding a
        // column shifts every read after it.
        this.step1_count = int.Parse(csvArr[index++]);
        this.step1_player_reward = new AttrValueList(csvArr[index++]);
        this.step1_alliance_reward = new AttrValueList(csvArr[index++]);
        this.step2_count = int.Parse(csvArr[index++]);
        this.step2_player_reward = new AttrValueList(csvArr[index++]);
        this.step2_alliance_reward = new AttrValueList(csvArr[index++]);
        this.step3_count = int.Parse(csvArr[index++]);
        this.step3_player_reward = new AttrValueList(csvArr[index++]);
        this.step3_alliance_reward = new AttrValueList(csvArr[index++]);
    }
}
