/*
 * Keeps a client-side cache of dragon armor and answers questions about the current city's
 * dragons, inside a PureMVC facade. Armor packs are cached per dragon type, then per slot.
 * LoadMoreArmors pages in slot lists from the server. Sell, equip and unequip calls reseed the
 * city and merge returned packs through SeedArmorPack, and every pack change sends
 * "updateDragonArmor". The status helpers read GreatDragon entries through CityProxy, feature
 * switches and constants from ManifestProxy, and owned counts from the player and shop proxies.
 * Set-armor configs come from the manifest or, if it has none, from a server fetch.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Patterns;
using KBN.DataTable;
using PrivetorUtilities;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;

public class DragonProxy : Proxy
{
    public const string NAME = "DragonProxy";
	/// <summary>
	/// Built by SetDbDirPath, which must run before CreateDefaultDirectory so dbPath has a
	/// directory to start from.
	/// </summary>
	private string dbPath = string.Empty;
	private string dbDirPath = string.Empty;
	private DbAccess db;
    /// <summary>
    /// Outer key is the dragon type, inner key is the slot name ("helmet", "body", "claw", "tail"
    /// once created by GetArmorPackByDragonType).
    /// </summary>
    private Dictionary<string, Dictionary<string,DragonArmorPack>> armor_packs = new Dictionary<string, Dictionary<string,DragonArmorPack>>();
	private string dbName = "setArmorDb.sqdb";
	/// <summary>
	/// Prepended to dbName, so the file becomes "&lt;dir&gt;v011_setArmorDb.sqdb".
	/// </summary>
	private string dbVersion = "v011_";
    /// <summary>
    /// Stays null until GetSetArmorsConfig finds the manifest list or the server reply arrives;
    /// GetSetArmorByID returns null until then.
    /// </summary>
    private SetArmorConfig[] setArmors;
	
    public DragonProxy() : base(NAME)
    {

    }

    public static DragonProxy Instance
    {
        // Looks the proxy up in the facade on every access; the "as" cast yields null if nothing
        // is registered under NAME.
        get { return ApplicationFacade.Instance.RetrieveProxy(NAME) as DragonProxy; }
    }
	
    public void LoadMoreArmors(string armorType, string dragonType, int page,Action callBack = null)
    {
        // The reply is indexed by the same dragonType and armorType that were sent, so the server
        // must echo both keys back.
        DServerConnection.instance.Get<DragonArmorPackResponse>("cities/" + city.id + "/armors.json", new Dictionary<string,string>{ {"dragon_type",dragonType},{"armor_type",armorType},{"page",page.ToString()} }, delegate(DragonArmorPackResponse response) {
            Dictionary<string, DragonArmorPack> packs = GetArmorPackByDragonType(dragonType);
            // Page 1 empties the cached list, so a fresh load replaces the old entries while later
            // pages append. Example: pages 1, 2, 3 in order give the concatenation of three
            // replies.
            if(page == 1 && packs[armorType].list != null){
                packs[armorType].list.Clear();
            }
            
            packs[armorType].list.AddRange(response.armor_packs[dragonType][armorType].list);
            // total_page is overwritten by each reply, so callers can compare the last page
            // requested against it to stop paging.
            packs[armorType].total_page = response.armor_packs[dragonType][armorType].total_page;
            SendNotification("updateDragonArmor");
            if(callBack != null)callBack();
        }, null, true, true, false);
    }

    public void UseTransform(int format,string dragonType,Action callBack = null)
    {
        PlayerProxy playerProxy = (PlayerProxy)Facade.RetrieveProxy("PlayerProxy");
        Dictionary<string, string> args = new Dictionary<string, string>();
        args.Add("dragon_transform", format.ToString());
        args.Add("city_id", CityProxy.City.id.ToString());
        args.Add("dragon_type", dragonType);
        // The transform is applied by spending the "DragonTransform" item; the reply is ignored
        // and only the callback runs.
        playerProxy.UseItem("DragonTransform",args, (ItemResponse vo) => {
            if (callBack != null) callBack();
        });
    }

    public void SellArmor(string dragonType,DragonArmor armor, int index, Action callBack = null)
    {
        // Issues an HTTP DELETE on the armor id; the dragon type goes along as a parameter.
        DServerConnection.instance.Delete<CityResponse>("cities/"+city.id+"/armors/" + armor.id+".json",
            new Dictionary<string,string>{ {"dragon_type",dragonType}}, delegate (CityResponse response){
            // The city is reseeded before the packs so views refreshed by the notification see
            // both updates.
            CityProxy.Seed(response.result.city);
            SeedArmorPack(response.result.armor_packs);
            SendNotification("updateDragonArmor");
            if(callBack != null) callBack();
            // The toast uses the armor object captured at call time, so it shows the sell price
            // and name known before the sale.
            ToasterProxy.ShowMessage(PrivetorUtilities.DI18n.T("toaster.armorsold",new Dictionary<string,object>(){ {"price",armor.sell_price},{"item_name",armor.Name}}), "toaster_i", false);
        });
    }

    public void EquipArmor(DragonArmor armor,string dragon_type,int index, Action callBack = null) 
    {
        // armor_action "1" equips; UnEquipArmor sends the same PUT with "0".
        DServerConnection.instance.Put<CityResponse>("cities/" + city.id + "/armors/" + armor.id + ".json",
            new Dictionary<string, string>{ { "dragon_type", dragon_type } ,{"armor_action","1"}}, delegate(CityResponse response)
        {
            CityProxy.Seed(response.result.city);
            SeedArmorPack(response.result.armor_packs);
            if (callBack != null) callBack();   
            // The dragon name is read after CityProxy.Seed, so it comes from the refreshed city.
            ToasterProxy.ShowMessage(PrivetorUtilities.DI18n.T("toaster.equiped",new Dictionary<string, object>{{"dragon_name",city.GetDragonByType(dragon_type).name},{"item_name",armor.Name}}), "toaster_i", false);
        });
    }

    public void UnEquipArmor(DragonArmor armor, string dragon_type, Action callBack = null) 
    {
        DServerConnection.instance.Put<CityResponse>("cities/" + city.id + "/armors/" + armor.id + ".json",
            new Dictionary<string, string>{ { "dragon_type", dragon_type } ,{"armor_action","0"}}, delegate(CityResponse response)
        {
            CityProxy.Seed(response.result.city);
            SeedArmorPack(response.result.armor_packs);
            if (callBack != null) callBack();     
            ToasterProxy.ShowMessage(PrivetorUtilities.DI18n.T("toaster.unequiped",new Dictionary<string, object>{{"dragon_name",city.GetDragonByType(dragon_type).name},{"item_name",armor.Name}}), "toaster_i", false);
        });
    }

    /// <summary>
    /// Lazily creates the four slot entries for an unseen dragon type, so callers can index any of
    /// those slots without a key check.
    /// </summary>
    public Dictionary<string, DragonArmorPack> GetArmorPackByDragonType(string dragonType)
    {
        if (!armor_packs.ContainsKey(dragonType))
        {
            armor_packs[dragonType] = new Dictionary<string, DragonArmorPack>();
            armor_packs[dragonType].Add("helmet", DragonArmorPack.empty);
            armor_packs[dragonType].Add("body", DragonArmorPack.empty);
            armor_packs[dragonType].Add("claw", DragonArmorPack.empty);
            armor_packs[dragonType].Add("tail", DragonArmorPack.empty);
        }
        return armor_packs[dragonType];
    }

    /// <summary>
    /// Merges server packs: only slots present in the reply are replaced, and other slots and
    /// dragon types keep their cached values. Example: a reply holding only the "claw" slot for one
    /// dragon leaves that dragon's helmet, body and tail as they were.
    /// </summary>
    public void SeedArmorPack(Dictionary<string, Dictionary<string, DragonArmorPack>> armorPacks)
    {
        foreach (KeyValuePair<string,Dictionary<string,DragonArmorPack>> item in armorPacks)
        {
            string dragonType = item.Key;
            Dictionary<string, DragonArmorPack> packs = item.Value;
            // Goes through GetArmorPackByDragonType so a dragon type seen for the first time still
            // gets all four default slots before merging.
            Dictionary<string, DragonArmorPack> localPacks = GetArmorPackByDragonType(dragonType);
            foreach (KeyValuePair<string,DragonArmorPack> pack in packs)
            {
                localPacks[pack.Key] = pack.Value;
            }
        }
        SendNotification("updateDragonArmor");
    }

    public void SetArmorPackByDragonType(string dragonType,Dictionary<string, DragonArmorPack> armorDic)
    {
        // Unlike SeedArmorPack, this replaces the whole slot dictionary; slots missing from
        // armorDic are not re-added.
        armor_packs[dragonType] = armorDic;
        SendNotification("updateDragonArmor");
    }

    #region helper properties
    /// <summary>
    /// These helpers query the facade on each access and return null if the proxy is not
    /// registered.
    /// </summary>
    protected ToasterProxy ToasterProxy
    {
        get { return Facade.RetrieveProxy("toaster") as ToasterProxy; }
    }

    protected CityProxy CityProxy
    {
        get { return Facade.RetrieveProxy("cityProxy") as CityProxy; }
    }

    protected CityDetail city
    {
        get { return CityProxy.City; }
    }
    #endregion
    public bool IsDragonUnlocked(string dragonType)
    {
        return ManifestProxy.GetBooleanSwitch("dragons", dragonType);
    }

    public bool IsObtainDragonEggUnlocked(string dragonType)
    {
        return ManifestProxy.GetBooleanSwitch("obtain_dragon_egg", dragonType);
    }

    public bool IsHaveDragon(string dragonType)
    {
        // Only dragons above level 1 count as owned; a level 1 or missing dragon returns false.
        GreatDragon greatDragon = CityProxy.GetInstance().City.GetDragonByType(dragonType);
        if (greatDragon != null)
        {
            return greatDragon.level > 1;
        }
        return false;
    }

    public bool IsHaveDragonEgg(string dragonType)
    {
        if (string.IsNullOrEmpty(dragonType)) return false;
        // The "GreatDragon" type counts as always having an egg, so no item lookup is made for it.
        if (dragonType == "GreatDragon") return true;

        List<ItemManifestVO> listItemDragonEgg = new List<ItemManifestVO>();
        Dictionary<string, ItemManifestVO> items = ItemsManifestProxy.itemsManifestVO.GetItemsByType("Items::Types::DragonEgg", true);
        foreach (var item in items.Values)
        {
            // Matches egg items by the string form of ext_args.dragon_type; items without ext_args
            // or a dragon_type are skipped.
            if (item.ext_args != null && item.ext_args.dragon_type != null && item.ext_args.dragon_type.ToString() == dragonType)
            {
                listItemDragonEgg.Add(item);
            }
        }
        bool isHave = false;
        foreach (var item in listItemDragonEgg)
        {
            // Returns true as soon as the player holds at least one of any matching egg item.
            if (PlayerProxy.Instance.PlayerVO.GetItemQuantity(item.name) > 0)
            {
                isHave = true;
                break;
            }
        }
        return isHave;
    }

    public bool IsDragonEggFragmentUnlocked(string dragonType)
    {
        return ManifestProxy.GetBooleanSwitch("dragon_fragments", dragonType);
    }

    public bool IsNpcArmorDropUnlocked(string dragonType)
    {
        return ManifestProxy.GetBooleanSwitch("npc_armor_drop", dragonType);
    }

    public int GetDragonEggFragmentDropLevel(string dragonType)
    {
        return ManifestProxy.GetIntConstant("fragment_drop_level", dragonType);
    }

    public int GetDragonEggFragmentCountLimit(string dragonType)
    {
        return ManifestProxy.GetIntConstant("dragon_fragment_count", dragonType);
    }

    public bool IsDragonIslandSlotLocked(string dragonType)
    {
        bool isLocked = false;

        // Only dragon types mapped to an unlock item can be locked; unmapped types, or a mapped
        // item the shop lookup cannot find, count as unlocked.
        if (ItemConstants.DRAGON_SLOT_UNLOCK.ContainsKey(dragonType))
        {
            // check if there is related ingredient in user's stat
            string itemName = ItemConstants.DRAGON_SLOT_UNLOCK[dragonType];
            ShopItemVO item = ItemProxy.getInstance().GetShopItemByName(itemName);
            if (item != null && item.ownedNum <= 0)
            {
                isLocked = true;
            }
        }
        return isLocked;
    }

    public bool IsDragonIslandSlotLocked(string dragonType, int slotId)
    {
        bool isLocked = false;

        // Slot rules apply only while the whole island is locked for this type. For
        // "NightshadeDragon", slot 9 stays open and slot 10 and higher are locked; all other types
        // return false for every slot.
        if (IsDragonIslandSlotLocked(dragonType))
        {
            switch (dragonType)
            {
                case "NightshadeDragon":
                    isLocked = slotId >= 10;
                    break;
                default:
                    break;
            }
        }
        return isLocked;
    }

    private void SetDbDirPath()
    {
        dbDirPath = Application.persistentDataPath + "/realm_" + ApplicationVO.realmId + "/";
    }

    private void CreateDefaultDirectory()
    {
        // Path layout: persistentDataPath/realm_<realmId>/ followed by the versioned file name.
        dbPath = dbDirPath + dbVersion + dbName;
        if (!System.IO.Directory.Exists(dbDirPath))
        {
            System.IO.Directory.CreateDirectory(dbDirPath);
        }
        Debuger.Log("dbDirPath:==>"+dbPath);
    }

    public DbAccess DbInstance()
    {
        // Opens the database through DbAccess using dbPath as CreateDefaultDirectory built it, and
        // keeps the result in the db field.
        db = DbAccess.GetInstance(dbPath,"setarmor");
        return db;
    }

    public SetArmorConfig GetSetArmorById(int id,bool isRefresh = false)
    {
        // The integer id is concatenated into the SQL text.
        string sql = "SELECT * FROM messages WHERE id = "+ id;
        // The reader is disposed when the using block exits, which happens after the value has
        // been deserialized and returned.
        using (SqliteDataReader reader = DbInstance().ExecuteQuery(sql))
        {
            int ordId = reader.GetOrdinal("id");
            string setArmorJson = reader.GetValue(ordId) as string;
            SetArmorConfig setArmorConfig = JsonConvert.DeserializeObject<SetArmorConfig>(setArmorJson);
            return setArmorConfig;
        }
    }

    public void GetSetArmorsConfig()
    {
        setArmors = ManifestProxy.manifestVO.set_armors;
        // A manifest list takes priority; the server request below runs only when the manifest has
        // none, and it fills setArmors asynchronously.
        if (setArmors != null) return;
        DServerConnection.instance.Get<SetArmorConfig[]>("manifest/set_armors.json", delegate (SetArmorConfig[] response)
        {
            setArmors = response;
        }, null, false, true, true);
    }

    public SetArmorConfig GetSetArmorByID(int id)
    {
        if (setArmors == null) return null;
        // Linear scan that returns the first config whose id matches, or null.
        for(int i = 0; i < setArmors.Length; i++)
        {
            if (id == setArmors[i].id) return setArmors[i];
        }
        return null;
    }


	public bool IsDragonInjured(string dragonType) 
	{
		bool flag = false;
		// Resolves the city through GetCityById with the current city's id and null-checks each
		// step, so a missing city, detail or dragon returns false. IsDragonInCity and
		// IsDragonInDenfense use the same pattern.
		CityVO cityVO = CityProxy.GetCityById(CityProxy.City.id);
		if (cityVO != null) 
		{
			CityDetail cityDetail = cityVO.city;
			if (cityDetail != null) 
			{
				GreatDragon greatDragon = cityDetail.GetDragonByType(dragonType);
				if (greatDragon != null) 
				{
					flag = greatDragon.IsInjured;
				}
			}
		}
		return flag;
	}

	public bool IsDragonInCity(string dragonType) 
	{
		bool flag = false;
		CityVO cityVO = CityProxy.GetCityById(CityProxy.City.id);
		if (cityVO != null) 
		{
			CityDetail cityDetail = cityVO.city;
			if (cityDetail != null) 
			{
				GreatDragon greatDragon = cityDetail.GetDragonByType(dragonType);
				if (greatDragon != null) 
				{
					flag = greatDragon.is_in_city;
				}
			}
		}
		return flag;
	}

	public bool IsDragonInDenfense(string dragonType) 
	{
		bool flag = false;
		CityVO cityVO = CityProxy.GetCityById(CityProxy.City.id);
		if (cityVO != null) 
		{
			CityDetail cityDetail = cityVO.city;
			if (cityDetail != null) 
			{
				GreatDragon greatDragon = cityDetail.GetDragonByType(dragonType);
				if (greatDragon != null) 
				{
					flag = greatDragon.is_in_defense;
				}
			}
		}
		return flag;
	}

	public int GetDragonLevel(string dragonType)
	{
		// A missing dragon reports level 0 here; DragonLevel below reports 1 for the same case.
		int level = 0;
		GreatDragon greatDragon = CityProxy.GetInstance().City.GetDragonByType(dragonType);
		if (greatDragon != null)
		{
			level = greatDragon.level;
		}
		return level;
	}
	
	public int DragonLevel(string dragonType)
	{
		GreatDragon greatDragon = CityProxy.GetInstance().City.GetDragonByType(dragonType);
		if( greatDragon != null )
		{
			return greatDragon.level;
		}
		return 1;
	}
	
	public string GetDragonByDragonQuest()
	{
		// Only "GreatDragon" is ever returned, and only when at least one "dragon" job belongs to
		// it; otherwise an empty string.
		IList<JobVO> joblist = CityProxy.GetJobs("dragon");
		foreach( JobVO jobVO in joblist )
		{
			if( jobVO.dragon_type == "GreatDragon" )
			{
				return "GreatDragon";
			}
		}
		return string.Empty;
	}

	public List<GreatDragon> GetDragonList()
	{
		// Returns the city's own list, so changes made by callers also change the city data.
		return CityProxy.City.Dragons;
	}
}
