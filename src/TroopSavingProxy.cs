/*
 * Keeps a player's saved troop setups in memory, keyed by an integer index, and mirrors them into
 * two SQLite tables. One table holds a row per troop (general and dragon) and the other a row per
 * unit and count, linked by the troop index. The first DbInstance call builds the file path,
 * creates both tables and loads their rows into the dictionary. Each AddTroop or RmvTroop call
 * then rewrites both tables in full through Save. Index -1 is reserved for the troop used last
 * time, and the two properties that expose it go through the same add and remove path.
 */
using System;
using System.Collections.Generic;

using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;
using Microsoft.Data.Sqlite;

public class TroopSavingProxy : Proxy
{
	public new const string NAME = "TroopSavingProxy";
    const string troopTableName = "CustomTroop";
    const string unitTableName = "CustomTroopUnit";

    DbAccess _db = null;
    bool _dbInit = false;
    string _dbPath = null;

    /// <summary>
    /// Maps troop index to its setup. Save writes exactly this dictionary, and the first DbInstance
    /// call replaces its contents with the stored rows.
    /// </summary>
    Dictionary<int, ArenaProxy.ArenaTroopVO> _troops = new Dictionary<int,ArenaProxy.ArenaTroopVO>();
    public Dictionary<int, ArenaProxy.ArenaTroopVO> Troops {
        get { return _troops; }
    }

    public TroopSavingProxy(string name) 
        : base(name)
	{
		
	}

    public TroopSavingProxy()
        : base(NAME)
    {

    }

    // Troops used last time are stored under index -1
    public Dictionary<string, int> TroopsUsedLastTime
    {
        get
        {
            if(_troops.ContainsKey(-1))
            {
                // Returns the stored dictionary itself, so edits made to it reach the database
                // only when a later AddTroop or RmvTroop runs Save.
                return _troops[-1].units;
            }
            return null;
        }
        set
        {
            if(value == null)
            {
                RmvTroop(-1);
            }
            else
            {
                // The new entry carries only units, and its other fields keep whatever
                // ArenaTroopVO starts with. AddTroop replaces any earlier -1 entry and saves at
                // once.
                ArenaProxy.ArenaTroopVO t = new ArenaProxy.ArenaTroopVO();
                t.units = value;
                AddTroop(-1, t);
            }
        }
    }

    public bool SaveTroopsUsedLastTime
    {
        get
        {
            return _troops.ContainsKey(-1);
        }
        set
        {
            // Only false has an effect, dropping the -1 entry and saving. Setting true does
            // nothing, since the entry appears only when TroopsUsedLastTime is assigned.
            if(!value && _troops.ContainsKey(-1))
                RmvTroop(-1);
        }
    }

    public bool UpdatingTroop { get; set; }
    public int CurrentTroopSavingIndex { get; set; }
    public int CurrentSelectedTroopIndex { get; set; }
    public string MarchStateBeforeNewTroop { get; set; }

    /// <summary>
    /// Together with DBFileNameFactoryMethod, this lets a subclass hand DbAccess.GetInstance a
    /// different type key and file.
    /// </summary>
    protected virtual string DBTypeFactoryMethod()
    {
        return "troop_saving";
    }

    protected virtual string DBFileNameFactoryMethod()
    {
        return "troopSavingDb.sqdb";
    }

    public DbAccess DbInstance()
    {
        if (!_dbInit)
        {
            // The flag is set before the setup steps because CreateTables and LoadSaving call
            // DbInstance again. With the flag already true, those nested calls skip this block
            // instead of recursing.
            _dbInit = true;
            CreateDefaultDirectory();
            _db = DbAccess.GetInstance(_dbPath, DBTypeFactoryMethod());
            CreateTables();
            // Loading clears _troops first, so anything added before this first call is replaced
            // by the stored rows.
            LoadSaving();
        }
        _db = DbAccess.GetInstance(_dbPath, DBTypeFactoryMethod());
        return _db;
    }

    void CreateDefaultDirectory()
    {
        String dir = Application.persistentDataPath + "/realm_" + ApplicationVO.realmId.ToString() + "/player_" + ApplicationVO.playerId.ToString() + "/";
        // For realm 3 and player 42 this gives persistentDataPath +
        // "/realm_3/player_42/v011_troopSavingDb.sqdb".
        _dbPath = dir + "v011_" + DBFileNameFactoryMethod();
        
        // It's safe to call CreateDirectory when the named subdirectory already exists
        if (!System.IO.Directory.Exists(dir))
        {
            System.IO.Directory.CreateDirectory(dir);
        }
    }

    void CreateTables()
    {
        CreateTroopTable();
        CreateUnitTable();
    }

    void CreateTroopTable()
    {
        // GenerateTroop reads these columns by position from SELECT *, so id, general and dragon
        // must stay columns 0, 1 and 2.
        string[] fields = { "id",       // troop index
                            "general",  // general index
                            "dragon"    // dragon id
                          };
        string[] types = { "integer",   // index
                            "integer",   // general index
                            "text"
                         };
        // Any exception is only logged, so setup still goes on to the unit table and the load.
        try
        {
            DbInstance().CreateTable(troopTableName, fields, types);
            DbInstance().CloseSqlConnection();
        }
        catch (Exception e)
        {
            Debuger.Log("create table CustomTroop error: " + e.Message);
        }
    }

    void CreateUnitTable()
    {
        DbInstance();

        // GenerateUnit reads these by position as well: id, unit, count.
        string[] fields = { "id",       // troop index
                            "unit",     // unit id
                            "count"     // number of soldiers      
                          };
        string[] types = { "integer",   // index
                            "text",     // unit id
                            "integer"   // number of soldiers
                         };
        try
        {
            DbInstance().CreateTable(unitTableName, fields, types);
            DbInstance().CloseSqlConnection();
        }
        catch (Exception e)
        {
            Debuger.Log("create table CustomTroopUnit error: " + e.Message);
        }
    }

    void LoadSaving()
    {
        LoadTroop();
        LoadUnit();
    }

    void GenerateTroop(SqliteDataReader sqReader)
    {
        _troops.Clear();
        while (sqReader.Read())
        {
            int id = sqReader.GetInt32(0);
            int general = sqReader.GetInt32(1);
            // GetValue plus ToString lets a NULL dragon column load without throwing, unlike a
            // typed getter.
            string dragon = sqReader.GetValue(2).ToString();

            ArenaProxy.ArenaTroopVO troop = new ArenaProxy.ArenaTroopVO();
            troop.general = general;
            troop.dragon = dragon;

            // A repeated id throws. LoadTroop catches and logs it, and the remaining rows are not
            // read.
            _troops.Add(id, troop);
        }
    }

    void LoadTroop()
    {
        string queryString = "SELECT * FROM " + troopTableName;

        SqliteDataReader sqReader = null;
        try
        {
            sqReader = DbInstance().ExecuteQuery(queryString);
            GenerateTroop(sqReader);
            sqReader.Close();
        }
        catch (Exception e)
        {
            Debuger.Log("error load troop: " + e.Message);
        }
        
        // This sits outside the try, so the connection is closed whether or not the query failed.
        DbInstance().CloseSqlConnection();
    }

    void GenerateUnit(SqliteDataReader sqReader)
    {
        while (sqReader.Read())
        {
            int id = sqReader.GetInt32(0);
            string unit = sqReader.GetValue(1).ToString();
            int count = sqReader.GetInt32(2);

            // if troop don't exist, ignore this unit
            if (!_troops.ContainsKey(id))
                continue;

            // The units dictionary is created only when a troop has at least one unit row.
            if (_troops[id].units == null)
            {
                _troops[id].units = new Dictionary<string, int>();
            }

            // Add throws if one troop lists the same unit twice. LoadUnit logs the exception, and
            // the rows after it are skipped.
            _troops[id].units.Add(unit, count);
        }
    }

    void LoadUnit()
    {
        string queryString = "SELECT * FROM " + unitTableName;
        
        SqliteDataReader sqReader = null;
        try
        {
            sqReader = DbInstance().ExecuteQuery(queryString);
            GenerateUnit(sqReader);
            sqReader.Close();
        }
        catch (Exception e)
        {
            Debuger.Log("error load unit: " + e.Message);
        }

        DbInstance().CloseSqlConnection();
    }

    /// <summary>
    /// Rewrites the whole store rather than single rows: both tables are emptied, then every entry,
    /// including -1, is inserted again. For example, {2: general 1, units {archer: 5, knight: 3}}
    /// gives troop row (2, 1, dragon) and unit rows (2, archer, 5) and (2, knight, 3). None of this
    /// is inside a try, so a database exception reaches the caller of AddTroop or RmvTroop.
    /// </summary>
    void Save()
    {
        // Clear all data first
        string queryString = "DELETE FROM " + troopTableName;
        DbInstance().ExecuteNonQuery(queryString);

        queryString = "DELETE FROM " + unitTableName;
        DbInstance().ExecuteNonQuery(queryString);

        // Save again
        foreach (KeyValuePair<int, ArenaProxy.ArenaTroopVO> pair in _troops)
        {
            // Save troop
            string[] troopFields = { "id",       // troop index
                               "general",  // general index
                                "dragon"   // dragon id
                          };
            string[] troopValues = { pair.Key.ToString(),
                                     pair.Value.general.ToString(),
                                     pair.Value.dragon        
                                    };
            DbInstance().InsertIntoSpecific(troopTableName, troopFields, troopValues);

            // A troop without units gets only its troop row.
            if (pair.Value.units == null)
                continue;

            // Save units
            foreach (KeyValuePair<string, int> pair2 in pair.Value.units)
            {
                string[] unitFields = { "id",       // troop index
                               "unit",  // unit id
                                "count"   // number of soldiers
                          };
                string[] unitValues = { pair.Key.ToString(),
                                     pair2.Key,
                                     pair2.Value.ToString()        
                                    };
                DbInstance().InsertIntoSpecific(unitTableName, unitFields, unitValues);
            }
        }

        DbInstance().CloseSqlConnection();
    }

    /// <summary>
    /// Inserts or replaces the entry at id, then saves everything, so every call costs a full
    /// rewrite of both tables.
    /// </summary>
    public void AddTroop(int id, ArenaProxy.ArenaTroopVO troop)
    {
        if (_troops.ContainsKey(id))
            _troops[id] = troop;
        else
            _troops.Add(id, troop);

        Save();
    }

    public void RmvTroop(int id)
    {
        // Removing an absent id leaves the dictionary unchanged, but Save still rewrites the
        // tables.
        _troops.Remove(id);

        Save();
    }
}
