/*
 * Loads the sanctuary feature's CSV tables into static KBN DataTables and defines the row types
 * they parse into. Each CSV_ class fills its fields from one delimited line by column position in
 * LoadFromText. ReadCSVS starts every load at once, counts finished tables in a shared counter and
 * calls the success callback when that count reaches the total; the alliance hospital bonus table
 * is reused when it is already loaded elsewhere. Clear empties all six fields so the next ReadCSVS
 * loads again. SelectedSanctuaryTroopsVO holds one troop type's selection for the revive rows.
 */
using System;
using KBN.DataTable;
using KBN;
using UnityEngine;

//////////////////////////////////////////////////////////////

public class CSV_SANCTUARY_REVIVEDATA : IDataItem
{
	// ATTRIBUTE_LIST///////////////
	public int lv;
	public int max_revive;
	public float revive_buf;
	public int queue_len;
////////////////////////////////////
	public void LoadFromText(string text, char splitChar)
	{
		// Columns are read in order: level, max revive, revive buff, queue length. A missing
		// column throws IndexOutOfRangeException and a non-numeric one throws FormatException.
		int idx = 0;
		string[] token = text.Split(splitChar);
		lv = int.Parse( token[idx++] );
		max_revive = int.Parse( token[idx++] );
		revive_buf = float.Parse( token[idx++] );
		queue_len = int.Parse( token[idx++] );
	}
}

public class CSV_HOSPITAL_FOR_SANCTUARY : IDataItem
{
    public int lv;
    public int max_revive;
    public void LoadFromText(string text, char splitChar)
    {
        int idx = 0;
        string[] token = text.Split(splitChar);
        lv = int.Parse(token[idx++]);
        max_revive = int.Parse(token[idx++]);
    }
}

public class CSV_UNIT_SANCTUARY: IDataItem
{
    public string unit_type;
    public int altar_blue_stone;
    public int altar_purple_stone;
    public float revive_time;
    public void LoadFromText(string text, char splitChar)
    {
        // Column 1 holds unit_type; the reader then jumps to column 38 for the two stone costs and
        // revive_time, so a row needs at least 41 columns.
        int idx = 1;
        string[] token = text.Split(splitChar);
        this.unit_type = token[idx++];
        idx = 38;
        altar_blue_stone = int.Parse(token[idx++]);
        altar_purple_stone = int.Parse(token[idx++]);
        revive_time = float.Parse(token[idx++]);
    }
}
    
    

public class CSV_SANCTUARY_EXCHANGE_STONE : IDataItem
{
    public string res_type;
    public int stone_qty;
    public int max_res;
    public void LoadFromText(string text, char splitChar)
    {
        int idx = 0;
        string[] token = text.Split(splitChar);
        // Columns in order: resource type, stone quantity, maximum resource.
        this.res_type = token[idx++];
        this.stone_qty = int.Parse(token[idx++]);
        this.max_res = int.Parse(token[idx++]);
    }
}

public class CSV_SANCTUARY_BUY_STONE : IDataItem
{
   
    public int buy_id;
    public int stone_id;
    public string stone_name;
    public int qty;
    public int ruby;
    public void LoadFromText(string text, char splitChar)
    {
        int idx = 0;
        string[] token = text.Split(splitChar);
        // Columns in order: buy id, stone id, stone name, quantity, ruby price.
        this.buy_id = int.Parse(token[idx++]);
        this.stone_id = int.Parse(token[idx++]);
        this.stone_name = token[idx++];
        this.qty = int.Parse(token[idx++]);
        this.ruby = int.Parse(token[idx++]);
    }
}

public class SanctuaryTables
{
    public static KBN.DataTable.DataTable DT_AltarReviveData;
    public static KBN.DataTable.DataTable DT_HospitalForAltar;   
    public static KBN.DataTable.DataTable DT_AltarUnitReqData;
    public static KBN.DataTable.DataTable DT_AltarBuyStone;
    public static KBN.DataTable.DataTable DT_AltarExchange;
    public static KBN.DataTable.DataTable DT_AllianceHospital;

    public SanctuaryTables()
    {
    }
    
    public static bool IsLoaded()
    {
        // True only when all six tables are set, the shared alliance hospital one included.
        return (DT_AltarReviveData != null && DT_HospitalForAltar != null && DT_AltarUnitReqData != null && DT_AltarBuyStone != null && DT_AltarExchange != null && DT_AllianceHospital != null);
    }

    public static void ReadCSVS(Action sucCallBack, Action failCallBack)
    {
        if (IsLoaded())
        {
            // When everything is already loaded, success is reported at once and nothing is read
            // again.
            if (sucCallBack != null)
                sucCallBack();
            return;
        }

        int loadedIndex = 0;
        // A fresh load reads five sanctuary tables; the total becomes six when the alliance
        // hospital table must be loaded too.
        int totalTables = 5;
        Action loadCompleted = () =>
        {
            // Success fires when the last callback brings the counter to the total: with the
            // alliance table missing, the sixth completion triggers it.
            if (loadedIndex == totalTables)
            {
                if (sucCallBack != null)
					sucCallBack();
			}
        };

        if (AllianceBaseCSV.DT_ALLIANCEBASE_HOSPITAL_BONUS == null)
        {
            // The total is raised before any load starts, so a load that finishes early cannot
            // meet the old total of five.
            totalTables++;
            // This table is read with ApplicationVO.gds_group, while the sanctuary tables pass an
            // empty string.
            CSVReader.ReadCSV<CSV_AllianceBase_HospitalBonus> ("alliance_hospital_bonus", ApplicationVO.gds_group, (KBN.DataTable.DataTable table) => {
                DT_AllianceHospital = table;
                loadedIndex++;
                loadCompleted ();
            },
            failCallBack, true, new int[] { 0 });
        }
        else
            DT_AllianceHospital = AllianceBaseCSV.DT_ALLIANCEBASE_HOSPITAL_BONUS;

        CSVReader.ReadCSV<CSV_SANCTUARY_REVIVEDATA> ("altar", string.Empty, (KBN.DataTable.DataTable table) => {
            DT_AltarReviveData = table;
            loadedIndex++;
            loadCompleted ();
        },
        failCallBack, true, new int[] { 0 });

        CSVReader.ReadCSV<CSV_HOSPITAL_FOR_SANCTUARY> ("hospital_for_altar", string.Empty, (KBN.DataTable.DataTable table) => {
            DT_HospitalForAltar = table;
            loadedIndex++;
            loadCompleted ();
        },
        failCallBack, true, new int[] { 0 });
        
        //unit.csv
        CSVReader.ReadCSV<CSV_UNIT_SANCTUARY> ("unit", string.Empty, (KBN.DataTable.DataTable table) => {
            DT_AltarUnitReqData = table;
            loadedIndex++;
            loadCompleted ();
        },
        failCallBack, true, new int[] { 1 });

        //altar_buy_stone.csv
        CSVReader.ReadCSV<CSV_SANCTUARY_BUY_STONE> ("altar_buy_stone", string.Empty, (KBN.DataTable.DataTable table) => {
            DT_AltarBuyStone = table;
            loadedIndex++;
            loadCompleted ();
        },
        failCallBack, true, new int[] { 0 });

        //altar_exchange_stone.csv
        CSVReader.ReadCSV<CSV_SANCTUARY_EXCHANGE_STONE> ("altar_exchange_stone", string.Empty, (KBN.DataTable.DataTable table) => {
            DT_AltarExchange = table;
            loadedIndex++;
            loadCompleted ();
        },
        failCallBack, true, new int[] { 0 });

    }

    
    
    public static void Clear()
    {
        DT_AltarReviveData = null;
        DT_HospitalForAltar = null;
        DT_AltarUnitReqData = null;
        DT_AltarBuyStone = null;
        DT_AltarExchange = null;
        // Only this class's reference is dropped; AllianceBaseCSV keeps its own.
        DT_AllianceHospital = null;
    }
}

/// <summary>
/// One troop type's revive selection: max_limit and reviveLimit are the two caps shown on the row,
/// and you_want is the chosen count.
/// </summary>
public class SelectedSanctuaryTroopsVO
{
    public long max_limit;
    public long you_want;
    public string troop_name;
    public long reviveLimit;
    public SelectedSanctuaryTroopsVO(long limit, long want, string name, long reviveLimit)
    {
        max_limit = limit;
        you_want = want;
        troop_name = name;
        this.reviveLimit = reviveLimit;
    }
   
}
