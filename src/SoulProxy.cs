/*
 * Keeps the player's soul state on the client: the soul in each slot, the count of each soul in
 * the ware, the soul piece count and an auto-upgrade table assigned from outside. Request methods
 * send protobuf messages through MainContainer's socket, and HandleSocketMessageResponse decodes
 * each reply by function code, rewrites the dictionaries, sends two notifications and calls the
 * success callback. A soul is a uint with the type in the high 16 bits and the level in the low
 * 16, and 0 stands for no soul. Slots 0 to 23 form circles of six, and slot % 6 gives a slot's
 * type.
 */
using System.Collections.Generic;
using System.IO;
using KBN;
using KBN.DataTable;
using soul;
//玩家的战魂数据
public class SoulProxy : PureMVC.Patterns.Proxy
{
    /// <summary>
    /// Highest soul level; the level loops run from 1 through this value, and GetNextLvSoul returns
    /// 0 at it.
    /// </summary>
    public const int MAXLEVEL = 10;
    public static string NAME = "soulproxy";
    // key : slot; value: soul
    // 我的插槽中的战魂  
    private Dictionary<int, uint> slotSoulList;

    // key : soul; value: 数量    //魂窟中的战魂列表
    private Dictionary<uint, long> wareSoulList;

    //魂片数量
    private uint soulPieceQuantity;
    //自动合成计算表
    //key:目标soul
    private Dictionary<uint, Dictionary<uint, long>> slotUpgradeRequirementList;

    // key : slot index; value: 解锁所需建筑等级
    private Dictionary<int, int> slotUnLockLevelList;

    //将soule类型转化成string的字典  KEY:index
    public static Dictionary<int, string> SoulType = new Dictionary<int, string>
	{
		{0, "melee_attack"},
		{1, "speed"},
		{2, "life"},
		{3, "defense"},
		{4, "range"},
		{5, "ranged_attack"}
	};

    //这个是对应到icon中的类型的String类型
    public static Dictionary<int, string> SoulTypeIcon = new Dictionary<int, string>
	{
		{0, "meleeattack"},
		{1, "speed"},
		{2, "life"},
		{3, "defense"},
		{4, "range"},
		{5, "rangedattack"}
	};
    /// <summary>
    /// Creates the slot, ware and unlock-level dictionaries. slotUpgradeRequirementList stays null
    /// until its setter assigns it, and of its readers only IsNavigationHasRedPoint checks for
    /// null, so the others expect it to be set first.
    /// </summary>
    public SoulProxy() : base(NAME)
    {
        slotSoulList = new Dictionary<int, uint>();
        wareSoulList = new Dictionary<uint, long>();
        slotUnLockLevelList = new Dictionary<int, int>();

    }
    #region property
    /// <summary>
    /// Holds the last piece count received with soul_piece_qtySpecified set, and 0 before any such
    /// reply.
    /// </summary>
    public uint SoulPieceQuantity
    {
        get
        {
            return this.soulPieceQuantity;
        }
    }

    /// <summary>
    /// Returns the live dictionary rather than a copy, so edits by callers change the proxy's
    /// state.
    /// </summary>
    public Dictionary<uint, long> WareSoulList
    {
        get
        {
            return wareSoulList;
        }
    }

    /// <summary>
    /// Keys are target souls; each value is the soul-to-quantity map that
    /// GetSoulsFromWareForAutoComposite hands out.
    /// </summary>
    public Dictionary<uint, Dictionary<uint, long>> SlotUpgradeRequirementList
    {
        get
        {
            return slotUpgradeRequirementList;
        }
        set { slotUpgradeRequirementList = value; }
    }

    private static SoulProxy _instance;
    /// <summary>
    /// The proxy is fetched from the facade on first use and cached. While it is unregistered the
    /// lookup yields null and is retried on the next access, and Clear resets the cache.
    /// </summary>
    public static SoulProxy Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = ApplicationFacade.Instance.RetrieveProxy(SoulProxy.NAME) as SoulProxy;
            }
            return _instance;
        }
    }

    #endregion

    #region SOCKET

    /// <summary>
    /// Sends a request with no body for the full soul state; the SOUL_INFO_REQ case below decodes
    /// the reply as a SoulInfoRes.
    /// </summary>
    public void RequireSoulInfo(SocketRequestVO.OnSucCallBack callBack, SocketRequestVO.OnFailCallBack failCallBack)
    {
        MainContainer.Instance.socket.SendProtobufNotCommonRequest((int)(proto_df.PARENT_TYPE.GAME_SOUL),
            (int)(proto_df.GAME_SOUL_FUNC_DF.SOUL_INFO_REQ), callBack, failCallBack, true, false, false);
    }
    //将战魂数据给转变为slotsoulList 和ware列表。 更新信息
    public void HandleSoulInfo(soul.SoulInfoRes soulInfoRes)
    {
        //先更新魂片数量
        if (soulInfoRes.soul_piece_qtySpecified)
            this.soulPieceQuantity = soulInfoRes.soul_piece_qty;

        //清空槽位插槽
        this.slotSoulList.Clear();
        //设置插槽
        List<soul.SlotSoul> slotsList = soulInfoRes.slot_soul_list;
        // Slots missing from the reply stay empty after the Clear above, and a slot listed twice
        // keeps the last soul listed.
        for (int i = 0, count = slotsList.Count; i < count; i++)
        {
            this.slotSoulList[(int)slotsList[i].slot] = slotsList[i].soul;
        }

        //更新魂窟列表
        UpdateWareList(soulInfoRes.soul_list);
    }

    /// <summary>
    /// Replaces the whole ware map with the server list, so a soul absent from it counts as 0.
    /// Quantities are widened to long, and a repeated soul keeps its last quantity.
    /// </summary>
    public void UpdateWareList(List<SoulPair> soulList)
    {
        this.wareSoulList.Clear();
        for (int i = 0, count = soulList.Count; i < count; i++)
        {
            this.wareSoulList[soulList[i].soul] = (long)soulList[i].quantity;
        }
    }

    /// <summary>
    /// Sends an upgrade request for targetSoul with the given quantity and no failure callback. On
    /// reply only the ware list is replaced, and the callback receives the target soul from the
    /// response.
    /// </summary>
    public void ManuUpdateSoul(uint targetSoul, long quantity, SocketRequestVO.OnSucCallBack callBack)
    {
        soul.UpgradeSoulReq upgradeSoulReq = new soul.UpgradeSoulReq();
        upgradeSoulReq.target_soul = targetSoul;
        upgradeSoulReq.quantity = (ulong)quantity;
        MainContainer.Instance.socket.SendProtobufRequest<soul.UpgradeSoulReq>((int)(proto_df.PARENT_TYPE.GAME_SOUL),
            (int)(proto_df.GAME_SOUL_FUNC_DF.UPGRADE_SOUL_REQ), upgradeSoulReq, callBack, null, true, true, false);
    }

    /// <summary>
    /// Requests an automatic upgrade of the soul in the slot. The reply patches that slot locally,
    /// replaces the ware list, and passes the slot number to the callback.
    /// </summary>
    public void AutoUpdateSoul(int slot, SocketRequestVO.OnSucCallBack callBack)
    {
        soul.AutoUpgradeSoulReq autoUpgradeSoulReq = new soul.AutoUpgradeSoulReq();
        autoUpgradeSoulReq.target_slot = (uint)slot;
        MainContainer.Instance.socket.SendProtobufRequest<soul.AutoUpgradeSoulReq>((int)(proto_df.PARENT_TYPE.GAME_SOUL),
            (int)(proto_df.GAME_SOUL_FUNC_DF.AUTO_UPGRADE_SOUL_REQ), autoUpgradeSoulReq, callBack, null, true, true, false);
    }

    /// <summary>
    /// Requests that selectedSoul go into the slot. The reply carries full soul info, so slots,
    /// ware and piece count are all reloaded.
    /// </summary>
    public void SwapSlotSoul(int slot, uint selectedSoul, SocketRequestVO.OnSucCallBack callBack)
    {
        soul.SwapSlotSoulReq swapSlotSoulReq = new soul.SwapSlotSoulReq();
        swapSlotSoulReq.target_slot = (uint)slot;
        swapSlotSoulReq.selected_soul = selectedSoul;
        MainContainer.Instance.socket.SendProtobufRequest<soul.SwapSlotSoulReq>((int)(proto_df.PARENT_TYPE.GAME_SOUL),
            (int)(proto_df.GAME_SOUL_FUNC_DF.SWAP_SLOT_SOUL_REQ), swapSlotSoulReq, callBack, null, true, true, false);
    }

    /// <summary>
    /// Requests that the slot be cleared; the reply reloads the full soul info just as a swap does.
    /// </summary>
    public void RemoveSlotSoul(int slot, SocketRequestVO.OnSucCallBack callBack)
    {
        soul.RemoveSlotSoulReq removeSlotSoulReq = new soul.RemoveSlotSoulReq();
        removeSlotSoulReq.target_slot = (uint)slot;
        MainContainer.Instance.socket.SendProtobufRequest<soul.RemoveSlotSoulReq>((int)(proto_df.PARENT_TYPE.GAME_SOUL),
            (int)(proto_df.GAME_SOUL_FUNC_DF.REMOVE_SLOTS_SOUL_REQ), removeSlotSoulReq, callBack, null, true, true, false);
    }

    //直接在插槽数据上进行装卸
    public void UpdateSlotSoul(int slot, uint soul)
    {
        // Writes the local map only and sends nothing; the auto-upgrade reply uses this to patch a
        // single slot.
        this.slotSoulList[slot] = soul;
    }

    /// <summary>
    /// Dispatches on message.featureFunCode and ignores unknown codes. Each handled case updates
    /// state before it sends command_redpoint_soul and soul_update_ware, so listeners read fresh
    /// data. It calls onSucCallBack last, with a case-specific argument: null, the target soul, or
    /// the target slot as an int.
    /// </summary>
    public void HandleSocketMessageResponse(NetMessage message, SocketRequestVO request, MemoryStream stream)
    {
        switch (message.featureFunCode)
        {
            case (int)proto_df.GAME_SOUL_FUNC_DF.SOUL_INFO_REQ:
            {
                soul.SoulInfoRes soulInfoRes = ProtoBuf.Serializer.Deserialize<soul.SoulInfoRes>(stream);
                SoulProxy.Instance.HandleSoulInfo(soulInfoRes);
                ApplicationFacade.Instance.SendNotification("command_redpoint_soul");
                ApplicationFacade.Instance.SendNotification("soul_update_ware");
                if (request.onSucCallBack != null)
                    request.onSucCallBack(null);
                break;
            }
            case (int)proto_df.GAME_SOUL_FUNC_DF.UPGRADE_SOUL_REQ:
            {
                soul.UpgradeSoulRes upgradeSoulRes = ProtoBuf.Serializer.Deserialize<soul.UpgradeSoulRes>(stream);
                uint targetSoul = upgradeSoulRes.target_soul;
                SoulProxy.Instance.UpdateWareList(upgradeSoulRes.soul_list);
                ApplicationFacade.Instance.SendNotification("command_redpoint_soul");
                ApplicationFacade.Instance.SendNotification("soul_update_ware");
                if (request.onSucCallBack != null)
                    request.onSucCallBack(targetSoul);
                break;
            }
            case (int)proto_df.GAME_SOUL_FUNC_DF.AUTO_UPGRADE_SOUL_REQ:
            {
                soul.AutoUpgradeSoulRes autoUpgradeSoulRes = ProtoBuf.Serializer.Deserialize<soul.AutoUpgradeSoulRes>(stream);
                uint targetSoul = autoUpgradeSoulRes.upgrade_soul_res.target_soul;
                // The response does not carry the slot, so it is read back from request.param cast
                // to AutoUpgradeSoulReq.
                soul.AutoUpgradeSoulReq autoUpgradeSoulReq = request.param as soul.AutoUpgradeSoulReq;
                // Only this slot is patched, instead of a reload of all soul info as in the swap
                // and remove cases.
                SoulProxy.Instance.UpdateSlotSoul((int)autoUpgradeSoulReq.target_slot, targetSoul);
                SoulProxy.Instance.UpdateWareList(autoUpgradeSoulRes.upgrade_soul_res.soul_list);
                ApplicationFacade.Instance.SendNotification("command_redpoint_soul");
                ApplicationFacade.Instance.SendNotification("soul_update_ware");
                if (request.onSucCallBack != null)
                    request.onSucCallBack((int)autoUpgradeSoulReq.target_slot);
                break;
            }
            case (int)proto_df.GAME_SOUL_FUNC_DF.SWAP_SLOT_SOUL_REQ:
            {
                soul.SwapSlotSoulRes swapSlotSoulRes = ProtoBuf.Serializer.Deserialize<soul.SwapSlotSoulRes>(stream);
                SoulProxy.Instance.HandleSoulInfo(swapSlotSoulRes.soul_info);
                ApplicationFacade.Instance.SendNotification("command_redpoint_soul");
                ApplicationFacade.Instance.SendNotification("soul_update_ware");
                // HandleSoulInfo above has already rebuilt the slots, so the request object is
                // read only to get the slot for the callback.
                soul.SwapSlotSoulReq swapSlotSoulReq = request.param as soul.SwapSlotSoulReq;
                if (request.onSucCallBack != null)
                    request.onSucCallBack((int)swapSlotSoulReq.target_slot);
                break;
            }
            case (int)proto_df.GAME_SOUL_FUNC_DF.REMOVE_SLOTS_SOUL_REQ:
            {
                soul.RemoveSlotSoulRes removeSlotSoulRes = ProtoBuf.Serializer.Deserialize<soul.RemoveSlotSoulRes>(stream);
                SoulProxy.Instance.HandleSoulInfo(removeSlotSoulRes.soul_info);
                ApplicationFacade.Instance.SendNotification("command_redpoint_soul");
                ApplicationFacade.Instance.SendNotification("soul_update_ware");
                soul.RemoveSlotSoulReq removeSlotSoulReq = request.param as soul.RemoveSlotSoulReq;
                if (request.onSucCallBack != null)
                    request.onSucCallBack((int)removeSlotSoulReq.target_slot);
                break;
            }
        }
    }

    #endregion

    #region BUFF
    //得到这个插槽的buff数值
    public float GetSlotBuff(int slot)
    {
        // An empty slot gives a buff of 0. Otherwise the soul is split into type and level, and
        // the buff row is looked up by type name and level.
        if (!this.slotSoulList.ContainsKey(slot))
            return 0;
        uint slotSoul = slotSoulList[slot];
        uint buffType = SoulProxy.GetSoulType(slotSoul);
        uint buffLevel = SoulProxy.GetSoulLevel(slotSoul);
        // Example: soul 0x00050002 is type 5 at level 2, so row ("ranged_attack", "2") is read.
        CSV_Soul_Buf buf = SoulProxy.GetSoulBuffItem(SoulProxy.SoulType[(int)buffType], (int)buffLevel);
        return buf.value;
    }

    #endregion

    #region TABLE
    /// <summary>
    /// Rows are keyed by the type name from SoulType plus the level written as text.
    /// </summary>
    public static CSV_Soul_Buf GetSoulBuffItem(string type, int level)
    {
        return SoulDataTables.TSoulBuff.GetItem<CSV_Soul_Buf>(new string[] { type, level.ToString() });
    }

    public static CSV_Soul_Set GetSoulSetItem(int level)
    {
        return SoulDataTables.TSoulSet.GetItem<CSV_Soul_Set>(new string[] { level.ToString() });
    }

    /// <summary>
    /// TSoulSlot rows are keyed by basilica level as text; GetUnLockLevel also scans these rows in
    /// order.
    /// </summary>
    public static CSV_Soul_Slot GetSoulSlotItem(int level)
    {
        return SoulDataTables.TSoulSlot.GetItem<CSV_Soul_Slot>(new string[] { level.ToString() });
    }
    #endregion

    // 高16位为类型，低16位为等级
    public static void ParseTypeAndLevel(uint soul, out uint type, out uint level)
    {
        // Example: soul 0x00030004 gives type 3 and level 4.
        type = (soul & 0xFFFF0000u) >> 16;
        level = soul & 0xFFFFu;
    }

    public static uint GetSoulLevel(uint soul)
    {
        return soul & 0xFFFFu;
    }

    public static uint GetSoulType(uint soul)
    {
        return (soul & 0xFFFF0000u) >> 16;
    }

    public static uint CreateSoul(uint type, uint level)
    {
        // Inverse of ParseTypeAndLevel: CreateSoul(2, 3) is 0x00020003. The level is not masked,
        // so it must fit in 16 bits or it changes the type bits.
        return type << 16 | level;
    }

    /// <summary>
    /// Results are cached in slotUnLockLevelList. On a miss every TSoulSlot row is visited in Each
    /// order, and the first row whose slots count reaches slotIndex + 1 supplies building_level;
    /// for example, slot index 6 needs a row with at least 7 slots.
    /// </summary>
    public int GetUnLockLevel(int slotIndex)
    {
        if (slotUnLockLevelList.ContainsKey(slotIndex))
            return slotUnLockLevelList[slotIndex];

        // bFind keeps later matching rows from calling Add again, which would throw on the
        // duplicate key.
        bool bFind = false;
        SoulDataTables.TSoulSlot.Each(delegate (IDataItem item)
        {
            CSV_Soul_Slot slotItem = item as CSV_Soul_Slot;
            if (!bFind && slotItem.slots >= slotIndex + 1)
            {
                bFind = true;
                slotUnLockLevelList.Add(slotIndex, slotItem.building_level);
            }
        });
        // If no row has enough slots, nothing was cached and this lookup throws
        // KeyNotFoundException.
        return slotUnLockLevelList[slotIndex];
    }

    /// <summary>
    /// The soul level cap comes from the TSoulSlot row for the city's current basilica level.
    /// </summary>
    public int GetCurrentSoulCeilLv()
    {
        int basilicaLv = CityProxy.instance.City.GetBasilicaLv();
        return GetSoulSlotItem(basilicaLv).max_level;
    }

    /// <summary>
    /// A slot is open once the basilica level reaches its unlock level, and an equal level counts
    /// as unlocked.
    /// </summary>
    public bool IsUnlocked(int slotIndex)
    {
        int unlockLevel = GetUnLockLevel(slotIndex);
        int basilicaLv = CityProxy.instance.City.GetBasilicaLv();
        return basilicaLv >= unlockLevel;
    }

    public bool IsSlotEmpty(int slot)
    {
        return !slotSoulList.ContainsKey(slot);
    }

    public uint GetSoul(int slot)
    {
        // An empty slot reads as 0, the same value that HandleToast and IsHaveHighLevelSoul treat
        // as no soul.
        if (IsSlotEmpty(slot))
            return 0;
        return slotSoulList[slot];
    }

    public bool IsHaveUpgradeRedPoint(uint soul)
    {
        // True when the auto-upgrade table has an entry for this soul and its level does not
        // exceed the current cap.
        uint level = GetSoulLevel(soul);
        return slotUpgradeRequirementList.ContainsKey(soul) && level <= GetCurrentSoulCeilLv();
    }

    public bool IsEmptySlotAbleEquip(int slot)
    {
        // Equipping needs an unlocked, empty slot and at least one ware soul of the slot's type,
        // slot % 6; for example, slot 13 takes type 1.
        if (!IsUnlocked(slot))
            return false;
        if (!IsSlotEmpty(slot))
            return false;
        int type = slot % 6;
        return GetSoulsFromWareByType(type).Count > 0;
    }

    public bool IsEnableAutoUpgrade(uint soul)
    {
        return slotUpgradeRequirementList.ContainsKey(soul);
    }

    public bool IsHaveSlotEnableEquip()
    {
        // Scans the fixed 24 slots and stops at the first one that can take a soul.
        for (int slot = 0; slot < 24; slot++)
        {
            if (IsEmptySlotAbleEquip(slot))
                return true;
        }
        return false;
    }

    public bool IsNavigationHasRedPoint()
    {
        // Checks in order: an empty slot with an equippable soul, a slotted soul with a higher
        // level of its type in the ware, and any auto-upgrade target at or below the level cap.
        if (IsHaveSlotEnableEquip())
            return true;
        if (IsHaveHighLevelReplaceSoul())
            return true;
        if (slotUpgradeRequirementList == null)
            return false;

        // The keys are copied to a list so they can be indexed, and the cap is read once before
        // the loop.
        List<uint> souls = new List<uint>(slotUpgradeRequirementList.Keys);
        int ceilLv = GetCurrentSoulCeilLv();
        for (int i = 0, count = souls.Count; i < count; i++)
        {
            uint level = GetSoulLevel(souls[i]);
            if (level <= ceilLv)
                return true;
        }
        return false;
    }

    public bool IsHaveHighLevelReplaceSoul()
    {
        for (int slot = 0; slot < 24; slot++)
        {
            // An empty slot gives soul 0, which IsHaveHighLevelSoul rejects.
            uint slotSoul = GetSoul(slot);
            if (IsHaveHighLevelSoul(slotSoul))
                return true;
        }
        return false;
    }

    public bool IsHaveHighLevelSoul(uint soul)
    {
        if (soul == 0)
            return false;
        uint type = GetSoulType(soul);
        uint level = GetSoulLevel(soul);
        // Any ware entry of the same type above the current level counts, whatever its stored
        // quantity; for example, type 3 at level 4 checks levels 5 to 10.
        for (uint lv = level + 1; lv <= MAXLEVEL; lv++)
        {
            uint higherSoul = CreateSoul(type, lv);
            if (wareSoulList.ContainsKey(higherSoul))
                return true;
        }
        return false;
    }

    public static string GetSoulIconName(int type, int level)
    {
        // Uses the SoulType names: type 0 at level 3 gives "soul_melee_attack_3". A type outside 0
        // to 5 makes the dictionary indexer throw.
        return "soul_" + SoulType[type] + "_" + level;
    }

    public static string GetSoulItemIcon(int type, int level)
    {
        // Uses the SoulTypeIcon names, which drop the underscores: type 5 at level 2 gives
        // "soulrangedattacklv2".
        return "soul" + SoulTypeIcon[type] + "lv" + level;
    }

    public static string GetSoulItemIcon(uint soul)
    {
        uint type = GetSoulType(soul);
        uint level = GetSoulLevel(soul);
        return "soul" + SoulTypeIcon[(int)type] + "lv" + level;
    }

    public static string GetSoulTranslationPrefix(uint soul)
    {
        uint type = GetSoulType(soul);
        // Builds the translation key prefix: a type 1 soul gives "items.soul.speed.", and
        // HandleToast appends "name" to it.
        return "items.soul." + SoulType[(int)type] + ".";
    }

    public static string GetSoulTranslationPrefix(int soulType)
    {
        return "items.soul." + SoulType[soulType] + ".";
    }

    // 一圈6个插槽中的最低等级，有空槽则为0
    public int GetCircleSoulMiniLv(int circleIndex)
    {
        // Circle 2 covers slots 12 to 17; if those hold levels 3, 5, 2, 4, 6 and 3, the result is
        // 2. minLevel starts at 0 as a not-yet-set marker, so the first slot's level is always
        // taken.
        int startSlot = circleIndex * 6;
        uint minLevel = 0;
        for (int i = 0; i < 6; i++)
        {
            int slot = startSlot + i;
            if (IsSlotEmpty(slot))
                return 0;
            uint level = GetSoulLevel(GetSoul(slot));
            if (minLevel == 0 || minLevel > level)
                minLevel = level;
        }
        return (int)minLevel;
    }

    public Dictionary<uint, long> GetSoulsFromWareByType(int type)
    {
        // Collects the ware entries of one type for levels 1 to MAXLEVEL into a new dictionary, so
        // edits to the result leave the ware untouched.
        Dictionary<uint, long> result = new Dictionary<uint, long>();
        for (uint level = 1; level <= MAXLEVEL; level++)
        {
            uint soul = CreateSoul((uint)type, level);
            if (wareSoulList.ContainsKey(soul))
                result.Add(soul, wareSoulList[soul]);
        }
        return result;
    }

    public Dictionary<uint, long> GetSoulsFromWareForAutoComposite(uint targetSoul)
    {
        // Returns the stored inner dictionary itself, or null when the table has no entry for
        // targetSoul.
        if (slotUpgradeRequirementList.ContainsKey(targetSoul))
            return slotUpgradeRequirementList[targetSoul];
        return null;
    }

    public long GetSoulCountInWare(uint soul)
    {
        long count = 0;
        // A soul absent from the ware counts as 0, because TryGetValue leaves count at its
        // default.
        wareSoulList.TryGetValue(soul, out count);
        return count;
    }

    public long GetSoulCountInWare(uint type, uint level)
    {
        return GetSoulCountInWare(CreateSoul(type, level));
    }

    public long[] GetSoulQuantityByType(uint type)
    {
        // Index i holds the count for level i + 1, so quantities[0] is level 1 and quantities[9]
        // is level 10; missing levels stay 0.
        long[] quantities = new long[MAXLEVEL];
        for (int i = 0; i < MAXLEVEL; i++)
        {
            quantities[i] = GetSoulCountInWare(type, (uint)(i + 1));
        }
        return quantities;
    }

    public static uint GetNextLvSoul(uint soul)
    {
        uint type;
        uint level;
        ParseTypeAndLevel(soul, out type, out level);
        // At MAXLEVEL this returns 0, the no-soul value. Otherwise the level goes up by one: type
        // 4 at level 3 gives type 4 at level 4.
        if (level == MAXLEVEL)
            return 0;
        return CreateSoul(type, level + 1);
    }

    public void HandleToast(SoulState oldState, SoulState newState)
    {
        // Picks one toast from the two states. No soul to a soul is inlaid, and a soul to no soul
        // is remove. A change between two force-replace states is exchange. A level rise is
        // upgrade when the old slot is not -1 and combine when it is -1. Any other pair, such as
        // equal levels or both empty, shows nothing.
        string text = string.Empty;
        if (oldState.Soul == 0 && newState.Soul != 0)
        {
            // The soul name is translated first, with its level filled in, and then inserted as
            // the item of the toast text.
            string soulName = PrivetorUtilities.DI18n.T(GetSoulTranslationPrefix(newState.Soul) + "name",
                new Dictionary<string, object> { { "level", GetSoulLevel(newState.Soul) } });
            text = PrivetorUtilities.DI18n.T("dragonessence.toaster.inlaid", new Dictionary<string, object> { { "item", soulName } });
        }
        else if (oldState.Soul != 0 && newState.Soul == 0)
        {
            string soulName = PrivetorUtilities.DI18n.T(GetSoulTranslationPrefix(oldState.Soul) + "name",
                new Dictionary<string, object> { { "level", GetSoulLevel(oldState.Soul) } });
            text = PrivetorUtilities.DI18n.T("dragonessence.toaster.remove", new Dictionary<string, object> { { "item", soulName } });
        }
        else if (oldState.Soul != 0 && newState.Soul != 0)
        {
            if (oldState.ForceReplace && newState.ForceReplace && oldState.Soul != newState.Soul)
            {
                string soulName = PrivetorUtilities.DI18n.T(GetSoulTranslationPrefix(newState.Soul) + "name",
                    new Dictionary<string, object> { { "level", GetSoulLevel(newState.Soul) } });
                text = PrivetorUtilities.DI18n.T("dragonessence.toaster.exchange", new Dictionary<string, object> { { "item", soulName } });
            }
            else if (oldState.Level < newState.Level)
            {
                string soulName = PrivetorUtilities.DI18n.T(GetSoulTranslationPrefix(newState.Soul) + "name",
                    new Dictionary<string, object> { { "level", GetSoulLevel(newState.Soul) } });
                string key = oldState.Slot != -1 ? "dragonessence.toaster.upgrade" : "dragonessence.toaster.combine";
                text = PrivetorUtilities.DI18n.T(key, new Dictionary<string, object> { { "item", soulName } });
            }
        }

        if (!string.IsNullOrEmpty(text))
        {
            ToasterProxy toaster = Facade.RetrieveProxy(ToasterProxy.NAME) as ToasterProxy;
            toaster.ShowMessage(text, "toaster_i", false);
        }
    }

    public static void Clear()
    {
        // Drops the cached instance, so the next Instance call asks the facade again, and also
        // clears the soul data tables.
        _instance = null;
        SoulDataTables.Clear();
    }

    /// <summary>
    /// Plain carrier of a slot and a soul; RequestExVO adds a soul-to-quantity map.
    /// </summary>
    public class RequestVO
    {
        public int slot;
        public uint soul;
    }
    public class RequestExVO : RequestVO
    {
        public Dictionary<uint, long> soulList;
    }
    //玩家的战魂属性
    public class SoulState
    {
        /// <summary>
        /// Fixed snapshot of one slot and soul, as used by HandleToast. type and Level are decoded
        /// from the soul on each read, and forceReplace defaults to false.
        /// </summary>
        public SoulState(int slot, uint soul,bool forceReplace = false)
        {
            this.slot = slot;
            this.soul = soul;
            this.forceReplace = forceReplace;
        }
        private int slot;
        private uint soul;
        private bool forceReplace;
        public int Slot { get { return this.slot; } }

        public uint Soul { get { return this.soul; } }

        public uint type { get { return SoulProxy.GetSoulType(this.soul); } }

        public uint Level { get { return SoulProxy.GetSoulLevel(this.soul); } }

        public bool ForceReplace { get { return forceReplace; } }

    }
}
