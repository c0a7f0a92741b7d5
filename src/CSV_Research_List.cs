/*
 * Reads one research row of twenty-five columns into typed fields. Parsing the name also triggers
 * AllianceBaseProxy.Instance.UpdateResearchLevel for that name. The nested AttrValueList parses
 * the three requirement columns of "name*value|name*value" into name/value pairs. Unlike the other
 * alliance-base rows, no numeric column here accepts an empty cell: each goes straight to
 * int.Parse or float.Parse, which throw on empty text.
 */
using System;
using KBN.DataTable;

public class CSV_Research_List : IDataItem {
    public string name; // 科技name
    public int level; // 科技等级
    public string type; // 科技类型
    public string category; // 科技类别
    public string[] target; // 科技影响对象集合
    public float value; // 科技数值
    public float melee; // 近战数值
    public float ranged; // 远程数值
    public float life; // 生命数值
    public float defense; // 防御数值
    public float speed; // 速度数值
    public float range; // 远程距离数值
    public float time; // 研究时间
    public int food; // 粮食
    public int wood; // 木材
    public int ore; // 矿石
    public int stone; // 石材
    public int gold; // 金币
    public int water; // 水资源
    public int nightshade; // 夜之草
    public int earth; // 地之魂
    public int fire; // 火之魂
    public AttrValueList req_researches; // 需求科技
    public AttrValueList req_buildings; // 需求建筑
    public AttrValueList req_items; // 需求道具

    /// <summary>
    /// Stays with data == null for an empty column, so code reading data must check for null before
    /// indexing.
    /// </summary>
    public class AttrValueList {
        public class dataInfo {

            public string attr;
            public float value;

            /// <summary>
            /// Expects exactly "name*number". For example, "defense_mastery*2" gives attr
            /// "defense_mastery" and value 2f. Text without '*' throws IndexOutOfRangeException.
            /// </summary>
            public dataInfo(string text)
            {
                string[] ss = text.Split('*');
                this.attr = ss[0];
                this.value = float.Parse(ss[1]);
            }
        }
        public dataInfo[] data;

        public AttrValueList (string text) {
            if (text == string.Empty)
                return;
            
            // For example, "attribute_speed*1|defense_mastery*2" gives two entries with values 1f
            // and 2f.
            string[] ss = text.Split('|');
            int len = ss.Length;
            data = new dataInfo[len];
            for (int i = 0; i < len; i++) {
                data[i] = new dataInfo(ss[i]);
            }
        }
    }
    public void LoadFromText(string text, char splitChar)
    {
        int index = 0;
        string[] csvArr = text.Split(splitChar);
        this.name = csvArr[index++];
        this.level = int.Parse(csvArr[index++]);
        this.type = csvArr[index++];
        this.category = csvArr[index++];

        // Runs once for each parsed row, before the remaining columns are read. So it runs even
        // for a row that later throws while its numbers are being parsed.
        AllianceBaseProxy.Instance.UpdateResearchLevel(this.name);

        // This split is applied even to an empty target cell, giving one empty-string target.
        this.target = csvArr[index++].Split('|');
        this.value = float.Parse(csvArr[index++]);
        this.melee = float.Parse(csvArr[index++]);
        this.ranged = float.Parse(csvArr[index++]);
        this.life = float.Parse(csvArr[index++]);
        this.defense = float.Parse(csvArr[index++]);
        this.speed = float.Parse(csvArr[index++]);
        this.range = float.Parse(csvArr[index++]);
        this.time = float.Parse(csvArr[index++]);
        this.food = int.Parse(csvArr[index++]);
        this.wood = int.Parse(csvArr[index++]);
        this.ore = int.Parse(csvArr[index++]);
        this.stone = int.Parse(csvArr[index++]);
        this.gold = int.Parse(csvArr[index++]);
        this.water = int.Parse(csvArr[index++]);
        this.nightshade = int.Parse(csvArr[index++]);
        this.earth = int.Parse(csvArr[index++]);
        this.fire = int.Parse(csvArr[index++]);
        // The three requirement lists follow the nine resource columns in this order: researches,
        // buildings, items.
        this.req_researches = new AttrValueList(csvArr[index++]);
        this.req_buildings = new AttrValueList(csvArr[index++]);
        this.req_items = new AttrValueList(csvArr[index++]);
    }
}
