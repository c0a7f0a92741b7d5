/*
 * Runs a pairs-matching chest game dialog. The server's game state is a list of boxes, and an
 * opened box carries an item name. That state becomes a per-slot board, a list of collected pairs,
 * a count of remaining boxes and the cost labels. A small JSON save file in the player's
 * persistent data folder records the game id, whether play has begun and the shuffled face-up
 * layout, so reopening the dialog returns to the same phase. Server responses arrive through
 * UpdatePanelState, OnClickRefreshBtn, OpenItemComplate and OpenAllComplate; each rewrites shared
 * fields (dataState, itemStateList, rewardListItems, hideCount, currentTokens, freeRefreshTime)
 * and redraws, while user actions leave through the onClickChestItem, onClickRefreshChest and
 * onClickAllChest callbacks. Data must be set before these run, and timed steps use Invoke with
 * method names as strings.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using Newtonsoft.Json;
using PureMVC.Patterns;

using UnityEngine;


public class LinkGameDialog : DialogContent
{
    public UIDraggablePanel draggablePanel;
    public ScrollView getScrollView;
    public GameObject itemG;
    public GameObject effect;
    public GameObject rewardItem;
    public GameObject effectFly;
    /// <summary>
    /// Both draggable panels get customizeBounds switched off by SetBounds, one second after the
    /// reward grid is rebuilt.
    /// </summary>
    public UIDraggablePanel draggablePanelReward;
    public UIGrid grid;
    public GameObject maskSprite;
    public GameObject itemAnimation;
    public bool isbool;
    public UILabel remainTime;
    public UILabel okbugNumBtn;
    public UILabel rubyNumBtn;
    /// <summary>
    /// Event configuration supplying the id, name keys, token and ruby costs and the free refresh
    /// interval; set through Data before CreateItem or any response handler runs.
    /// </summary>
    private LinkGameEventVO data;
    public UILabel refreshRuby;
    public GameObject btnLabel;
    public UILabel btnDes;
    /// <summary>
    /// True right after a single box open, which keeps ShowLinkGameState from replaying the "Close"
    /// clip; UpdatePanelState and OnClickRefreshBtn reset it to false so their redraws do play it.
    /// </summary>
    private bool isOnclick;
    public LoadTexture rewardItemSprite;
    /// <summary>
    /// One entry per matched pair, built by SetGameRewardList; a count of 10 or more is treated as
    /// a finished board by the refresh, reward and panel-setup logic.
    /// </summary>
    public List<LinkGameListItem> rewardListItems;
    /// <summary>
    /// Server time of the last free refresh, parsed from the string each response carries; the free
    /// refresh unlocks once current server time reaches this plus data.free_refresh_interval.
    /// </summary>
    public int freeRefreshTime;
    public UILabel btnRefreshLabel;
    public GameObject btnRefreshSprite;
    public UILabel currentTokenNum;
    public int currentTokens;
    public UILabel emtryLabel;
    public UILabel ItemOpenDes;
    public UILabel costTokens;
    public UILabel costRubies;
    public UILabel linkGamedes;
    /// <summary>
    /// Board slots sorted by ItemSlotsList, indexed in step with itemStateList (live state) and
    /// itemList (face-up preview).
    /// </summary>
    public LinkGameItem[] ItemSlots;
    public UILabel numTime;
    public UILabel numSprite;
    public UIImageButton freeButton;
    public GameObject maskDialogSprite;
    public Dictionary<string, int> linkGameItems = new Dictionary<string, int>();
    /// <summary>
    /// These three callbacks are the only way user actions leave the dialog; each call site checks
    /// for null, so an unwired callback just does nothing.
    /// </summary>
    public Action<LinkGameItem> onClickChestItem;
    public Action<string> onClickRefreshChest;
    public Action onClickAllChest;
    private CurrentLinkGameState dataState;
    private OpenLinkGameChest dataOpen;
    /// <summary>
    /// Each common then special group item once, built by SetShowRewardItems for the info and
    /// reward panels.
    /// </summary>
    private List<LinkGameListItem> currentItemList;
    /// <summary>
    /// Face-up preview layout holding every group item twice, shuffled and saved by SetShowItem.
    /// </summary>
    private List<LinkGameListItem> itemList;
    /// <summary>
    /// Number of entries in the last game state with a non-null item_name, i.e. boxes already
    /// opened.
    /// </summary>
    private int openBoxCount;
    /// <summary>
    /// Full copy of the last game state, taken before SetGameRewardList removes duplicates from the
    /// server's list.
    /// </summary>
    private List<LinkGameListItem> itemStateList;
    /// <summary>
    /// Unopened box count, recomputed by GetLinkGameListCount and read by the open-all cost logic.
    /// </summary>
    public int hideCount;
    public RefreshLinkGameInfo dataRefresh;
    public OpenAllLinkGameChest openAllLinkGameChest;

    public void CreateItem()
    {
        // ItemSlots must be filled first, because the display methods reached through
        // ShowCurrentPlayerpref index it.
        ItemSlots = ItemSlotsList;
        // Ensures the save file exists before ShowCurrentPlayerpref and SetLinkGamePanelNoOpenItem
        // read keys from it.
        ReviseCachePosition();
        costTokens.text = data.tokens_cost.ToString();
        costRubies.text = data.rubies_cost.ToString();
        refreshRuby.text = data.refresh_rubies_cost.ToString();
        var param = new Dictionary<string, object>();
        // Fills the "rubies" placeholder in the localized tip with the per-box ruby price.
        param.Add("rubies", data.rubies_cost.ToString());
        ItemOpenDes.text = PrivetorUtilities.DI18n.T("linkgame.tip", param);

        SetItemClicked();
        ShowCurrentPlayerpref();
        // Title and description keys are formed from data.name plus a fixed suffix, so each event
        // needs both entries in the localization table.
        Dialog.Title = PrivetorUtilities.DI18n.T(data.name + ".title");
        linkGamedes.text = PrivetorUtilities.DI18n.T(data.name + ".description");
    }

    public LinkGameEventVO Data
    {
        get { return data; }
        set { data = value; }
    }

    public CurrentLinkGameState DataState
    {
        get { return dataState; }
        set { dataState = value; }
    }

    public OpenLinkGameChest DataOpen
    {
        get { return dataOpen; }
        set { dataOpen = value; }
    }

    protected PlayerProxy playerProxy
    {
        get
        {
            // Looked up through the facade registry on every access; the as cast gives null if the
            // registered object is not a PlayerProxy.
            return PureMVC.Patterns.Facade.Instance.RetrieveProxy("PlayerProxy") as PlayerProxy;
        }
    }

    protected PlayerVO player
    {
        get
        {
            return playerProxy.PlayerVO;
        }
    }

    public static string localLinkGameFilePath
    {
        get
        {
            // The path includes realm and player id, so each account on a device keeps its own
            // save; it is rebuilt on each access from ApplicationVO.
            return Application.persistentDataPath + "/realm_" + ApplicationVO.realmId + "/player_" + ApplicationVO.playerId +
                   "/linkgame_saving";
        }
    }

    /// <summary>
    /// Deletes the save when it belongs to a different game id. The next ReviseCachePosition call
    /// then starts a fresh one.
    /// </summary>
    public void IsNewLocalCache()
    {
        if (FileSystem.CacheFileExists(localLinkGameFilePath))
        {
            // Compared as strings because the deserialized value is boxed (JSON numbers come back
            // as long), so comparing it directly to the int id would not match.
            if (GetLocalLinkGameSaving()["LinkGameID"].ToString() != Data.id.ToString())
            {
                CleanLocalCache();
            }
        }
    }

    // 开启新缓存
    private void ReviseCachePosition()
    {
        // 缓存不存在
        if (!FileSystem.CacheFileExists(localLinkGameFilePath))
        {
            int LinkGameIDValue = 0;
            int LinkGameBeginValue = 0;
            string LinkGameSortsValue = string.Empty;

            // An older per-player cache entry keyed by player id may hold a game id; only when it
            // equals Data.id are its begin flag and stored order carried into the new save, and
            // the old entries removed.
            string data = FileSystem.CacheFilePath(player.id.ToString(), player.realm_id.ToString());
            if (FileSystem.CacheFileExists(data))
            {
                string linkGameID = FileSystem.ReadAllText(data);
                if (linkGameID == Data.id.ToString())
                {
                    // int.Parse is safe here only because the text already equals Data.id's string
                    // form.
                    LinkGameIDValue = int.Parse(linkGameID);
                    string path = Application.persistentDataPath + "/cache/";

                    string fileBtn = FileSystem.CacheFilePath("LinkGameBtn", "1");
                    // The LinkGameBtn entry is deleted without reading it; nothing from it is
                    // carried over.
                    if (FileSystem.CacheFileExists(fileBtn))
                    {
                        FileSystem.CleanCacheDir(FileSystem.CacheFileDir("LinkGameBtn"));
                    }

                    string fileBegin = FileSystem.CacheFilePath("LinkGameBegin", "1");
                    if (FileSystem.CacheFileExists(fileBegin))
                    {
                        string linkGameBegin = FileSystem.ReadAllText(fileBegin);
                        // int.Parse throws if the old begin entry holds non-numeric text.
                        LinkGameBeginValue = int.Parse(linkGameBegin);
                        FileSystem.CleanCacheDir(FileSystem.CacheFileDir("LinkGameBegin"));
                    }

                    string fileSorts = FileSystem.CacheFilePath("LinkGameSorts", "1");
                    if (FileSystem.CacheFileExists(fileSorts))
                    {
                        string linkGameSorts = FileSystem.ReadAllText(fileSorts);
                        LinkGameSortsValue = linkGameSorts;
                        FileSystem.CleanCacheDir(FileSystem.CacheFileDir("LinkGameSorts"));
                    }

                    // The per-player entry is removed last, so this carry-over runs at most once;
                    // later calls find the new save file and skip the whole block.
                    FileSystem.CleanCacheDir(FileSystem.CacheFileDir(player.id.ToString()));
                }
            }
            // Always creates the save file, so later GetLocalLinkGameSaving calls can index its
            // keys. With no matching old cache it holds id 0, begin 0 and an empty order.
            WriteToLinkGameFile(localLinkGameFilePath, GetFileContentValue(LinkGameIDValue, LinkGameBeginValue, LinkGameSortsValue));
        }
    }

    /// <summary>
    /// The board counts as in progress only when fewer than 10 pairs have been collected and at
    /// least one box is open. LinkGameBegin 1 means in progress and 0 means showing the face-up
    /// preview.
    /// </summary>
    private void SetLinkGamePanelNoOpenItem()
    {
        int linkBegin = 0;
        // Example: 3 pairs collected and 7 boxes opened means in progress; 0 opened boxes, or 10
        // pairs collected, falls to the preview branch.
        if (rewardListItems.Count < 10 && openBoxCount > 0)
        {
            btnLabel.SetActive(true);
            btnDes.text = PrivetorUtilities.DI18n.T("linkgame.get-all.button");
            linkBegin = 1;
            ShowLinkGameState();
            btnDes.transform.localPosition = new Vector3(18f, -1f, -2f);
        }
        else
        {
            // Opens the same instruction panel as OnHelp before showing the face-up preview.
            DialogsProxy dialogsProxy = (DialogsProxy)PureMVC.Patterns.Facade.Instance.RetrieveProxy("dialogs");
            dialogsProxy.OpenDialog("linkGameFirstPanel");
            btnLabel.SetActive(false);
            btnDes.text = PrivetorUtilities.DI18n.T("minigame.play-now");
            ShowLinkGameItem();
        }
        // Keeps the stored order but records the begin flag that was just decided.
        WriteToLinkGameFile(localLinkGameFilePath, GetFileContentValue(Data.id, linkBegin, GetLocalLinkGameSaving()["LinkGameSorts"]));
    }

    // 显示之前的盘
    public void ShowCurrentPlayerpref()
    {
        // Default label position for the play-now state; the in-progress branches move it back to
        // the right.
        btnDes.transform.localPosition = new Vector3(-18f, -1f, -2f);
        if (FileSystem.CacheFileExists(localLinkGameFilePath))
        {
            if (GetLocalLinkGameSaving()["LinkGameID"].ToString() == Data.id.ToString())
            {
                // Rewrites the file with the same values, which normalizes it to the current
                // Data.id.
                WriteToLinkGameFile(localLinkGameFilePath, GetFileContentValue(Data.id, GetLocalLinkGameSaving()["LinkGameBegin"], GetLocalLinkGameSaving()["LinkGameSorts"]));
                // The flag is compared via ToString so both a stored number 1 and a stored string
                // "1" count as begun.
                if (GetLocalLinkGameSaving()["LinkGameBegin"].ToString() == "1")
                {
                    btnLabel.SetActive(true);
                    btnDes.text = PrivetorUtilities.DI18n.T("linkgame.get-all.button");
                    ShowLinkGameState();
                    btnDes.transform.localPosition = new Vector3(18f, -1f, -2f);
                }
                else
                {
                    btnLabel.SetActive(false);
                    btnDes.text = PrivetorUtilities.DI18n.T("minigame.play-now");
                    ShowLinkGameItem();
                }
            }
            else
            {
                // A save for a different game id is handled like a new board: the begin flag is
                // decided from the server state and then rewritten under the current id.
                SetLinkGamePanelNoOpenItem();
                Utils.IsFirstPlayLink(false);
            }
        }
        else
        {
            // Reached only when the save file is absent, for example after WriteToLinkGameFile
            // failed, since CreateItem creates it first.
            SetLinkGamePanelNoOpenItem();
            Utils.IsFirstPlayLink(false);
        }
    }

    /// <summary>
    /// Values are typed object so callers can pass back values read from the file (long, string)
    /// unchanged; Json.NET writes each in its own JSON type.
    /// </summary>
    public Dictionary<string, object> GetFileContentValue(object linkGameID, object linkGameBeginValue,
        object linkGameSortsValue)
    {
        return new Dictionary<string, object>()
        {
            {
                "LinkGameID", linkGameID
            },
            {
                "LinkGameBegin", linkGameBeginValue
            },
            {
                "LinkGameSorts", linkGameSortsValue
            }
        };
    }

    /// <param name="filePath">目标文件路径</param>
    /// <param name="clearDir">写入之前是否清理目标缓存</param>
    public bool WriteToLinkGameFile(string filePath, Dictionary<string, object> fileContent, bool clearDir = true)
    {
        try
        {
            // With clearDir, any existing file is deleted before the new content is written.
            if (clearDir)
            {
                CleanlocalLinkGameFile(filePath);
            }
            System.IO.File.WriteAllText(filePath, JsonConvert.SerializeObject(fileContent));
            return true;
        }
        catch (Exception)
        {
            // Any I/O or serialization exception is turned into false; no caller in this class
            // checks the result.
            return false;
        }
    }

    private static bool CleanlocalLinkGameFile(string filePath)
    {
        try
        {
            // A missing file is not an error and still returns true.
            if (FileSystem.CacheFileExists(filePath))
            {
                System.IO.File.Delete(filePath);
            }
            return true;
        }
        catch
        {
            return false;
        }
    }

    public static void CleanLocalCache()
    {
        // Static so the save can be dropped without a dialog instance, since the path depends only
        // on ApplicationVO.
        CleanlocalLinkGameFile(localLinkGameFilePath);
    }

    /// <summary>
    /// The free refresh is available once the server time reaches the last free refresh plus the
    /// interval. The cost sprite is hidden in that case and the label is shifted left.
    /// </summary>
    public void InitDataInfo()
    {
        currentTokenNum.text = ": " + currentTokens.ToString();
        // Example: last free refresh at 1000 with an interval of 3600 unlocks the free refresh at
        // server time 4600 or later.
        if (ApplicationVO.CurrentServerTime >= data.free_refresh_interval + freeRefreshTime)
        {
            btnRefreshSprite.gameObject.SetActive(false);
            btnRefreshLabel.transform.localPosition = new Vector3(-18f, 0f, -2f);
            btnRefreshLabel.text = PrivetorUtilities.DI18n.T("common.freerefresh");
        }
        else
        {
            btnRefreshSprite.gameObject.SetActive(true);
            btnRefreshLabel.transform.localPosition = new Vector3(15f, 0f, -2f);
            btnRefreshLabel.text = PrivetorUtilities.DI18n.T("common.refresh");
        }

        // activeSelf reflects the branch just taken: green sprites while refreshing costs rubies,
        // cyan when it is free.
        if (btnRefreshSprite.activeSelf)
        {
            // The sprite name check means the active toggle below runs only when the colour
            // actually changes.
            if (freeButton.normalSprite != "button_green_normal")
            {
                freeButton.normalSprite = "button_green_normal";
                freeButton.hoverSprite = "button_green_normal";
                freeButton.pressedSprite = "button_green_down";

                // Toggling the button's active state forces the new sprite names to take effect
                // right away.
                freeButton.gameObject.SetActive(false);
                freeButton.gameObject.SetActive(true);
            }
        }
        else
        {
            if (freeButton.normalSprite != "button_cyan_normal")
            {
                freeButton.normalSprite = "button_cyan_normal";
                freeButton.hoverSprite = "button_cyan_normal";
                freeButton.pressedSprite = "button_cyan_down";

                freeButton.gameObject.SetActive(false);
                freeButton.gameObject.SetActive(true);
            }
        }
    }

    private void SetShowRewardItems()
    {
        currentItemList = new List<LinkGameListItem>();
        // Common items come first and special items after, each once, in server order.
        for (int i = 0; i < dataState.common_group_items.Count; i++)
        {
            currentItemList.Add(dataState.common_group_items[i]);
        }

        for (int i = 0; i < dataState.special_group_items.Count; i++)
        {
            currentItemList.Add(dataState.special_group_items[i]);
        }
    }

    /// <summary>
    /// Builds the face-up board. Every common and special group item is added twice, so each has
    /// exactly one partner. The shuffled order is saved so that reopening the dialog shows the same
    /// layout.
    /// </summary>
    private void SetShowItem()
    {
        itemList = new List<LinkGameListItem>();
        // The save is read once here so the id and begin flag can be written back unchanged with
        // the new order.
        Dictionary<string, object> fileContent = GetLocalLinkGameSaving();
        // An empty LinkGameSorts means no layout has been saved for this board yet. Example: 3
        // common and 2 special items give 10 slots.
        if (string.IsNullOrEmpty(GetLocalLinkGameSaving()["LinkGameSorts"].ToString()))
        {
            for (int i = 0; i < dataState.common_group_items.Count; i++)
            {
                itemList.Add(dataState.common_group_items[i]);
                itemList.Add(dataState.common_group_items[i]);
            }

            for (int i = 0; i < dataState.special_group_items.Count; i++)
            {
                itemList.Add(dataState.special_group_items[i]);
                itemList.Add(dataState.special_group_items[i]);
            }

            itemList = RandomSortList(itemList);
            // The shuffled list is serialized to a string, so it is stored as a JSON string value
            // nested inside the save's JSON object.
            string objectStreamsList = JsonConvert.SerializeObject(itemList);
            WriteToLinkGameFile(localLinkGameFilePath,
                GetFileContentValue(fileContent["LinkGameID"], fileContent["LinkGameBegin"], objectStreamsList));
        }
        else
        {
            // The whole save file is read as raw bytes only to check its last byte.
            byte[] dataBuff = System.IO.File.ReadAllBytes(localLinkGameFilePath);
            bool isBson = false;
            // A file ending in a zero byte is read as BSON. Otherwise the order is parsed from the
            // JSON string stored under LinkGameSorts.
            if (dataBuff[dataBuff.Length - 1] == 0)
            {
                isBson = true;
            }

            if (isBson)
            {
                Newtonsoft.Json.JsonSerializer serializer = new JsonSerializer();
                System.IO.MemoryStream ms = new System.IO.MemoryStream(dataBuff);
                Newtonsoft.Json.Bson.BsonReader reader = new Newtonsoft.Json.Bson.BsonReader(ms);
                itemList = serializer.Deserialize<List<LinkGameListItem>>(reader);
            }
            else
            {
                // Parses the nested string back into the saved layout, so a reopened preview shows
                // the same positions.
                itemList = JsonConvert.DeserializeObject<List<LinkGameListItem>>(fileContent["LinkGameSorts"].ToString());
            }
        }
    }

    /// <summary>
    /// Insertion shuffle: each element goes to a random index from 0 to the current count, so the
    /// output is a permutation of the input. A new Random is made on each call.
    /// </summary>
    public List<LinkGameListItem> RandomSortList<LinkGameListItem>(List<LinkGameListItem> ListT)
    {

        // The type parameter is itself named LinkGameListItem, so inside this method the name
        // means the element type, not the class. Example with A, B, C: A gives [A], B goes to
        // index 0 or 1, C to index 0, 1 or 2.
        System.Random random = new System.Random();
        List<LinkGameListItem> newList = new List<LinkGameListItem>();

        foreach (LinkGameListItem item in ListT)
        {
            newList.Insert(random.Next(newList.Count + 1), item);
        }
        return newList;
    }

    // 处理礼盒数据
    public void SetGameListItems(List<LinkGameListItem> dataList)
    {
        // Example: 20 entries, 6 of them with item names, gives openBoxCount 6.
        openBoxCount = 0;
        itemStateList = new List<LinkGameListItem>();
        for (int i = 0; i < dataList.Count; i++)
        {
            itemStateList.Add(dataList[i]);

            if (dataList[i].item_name != null)
            {
                openBoxCount++;
            }
        }

        // Called after the copy above, because SetGameRewardList shrinks the list it is given.
        SetGameRewardList(dataList);
    }

    // 已得到的当前物品列表
    private void SetGameRewardList(List<LinkGameListItem> dataList)
    {
        // Each entry i is compared with every later entry j, walking j backwards so RemoveAt does
        // not skip items; a name match records the later entry as one pair. Example: [A, null, A,
        // B] records A and leaves [A, null, B]. Two null entries never match, because at least one
        // side needs a name.
        List<LinkGameListItem> rewardItemList = new List<LinkGameListItem>();
        rewardListItems = new List<LinkGameListItem>();
        // This aliases the caller's list, so the RemoveAt calls below also shrink that list.
        // itemStateList was copied earlier to keep the full board.
        rewardItemList = dataList;
        for (int i = 0; i < rewardItemList.Count; i++)
        {
            for (int j = rewardItemList.Count - 1; j > i; j--)
            {
                if (rewardItemList[i].item_name != null || rewardItemList[j].item_name != null)
                {
                    if (rewardItemList[i].item_name == rewardItemList[j].item_name)
                    {
                        rewardListItems.Add(rewardItemList[j]);
                        rewardItemList.RemoveAt(j);
                    }
                }
            }
        }
    }

    // 进入界面随机初始化游戏物品
    private void ShowLinkGameItem()
    {
        SetShowItem();
        for (int i = 0; i < ItemSlots.Length; i++)
        {
            // Every slot is turned face-up with the box, masks and orange frame hidden before the
            // layout is applied.
            ItemSlots[i].itemContainer.SetActive(true);
            ItemSlots[i].box.gameObject.SetActive(false);
            ItemSlots[i].mask.gameObject.SetActive(false);
            ItemSlots[i].maskSprite.gameObject.SetActive(false);
            ItemSlots[i].boxOrange.gameObject.SetActive(false);
            ItemSlots[i].GetComponent<Animation>().Play("Reset");
            // itemList must hold at least ItemSlots.Length entries, and every name must exist in
            // the item manifest.
            ItemSlots[i].Image.spriteName = GetItemManifestByName(itemList[i].item_name).icon;
            ItemSlots[i].Num.text = "X " + itemList[i].quantity;
            ItemSlots[i].SetManifestLite(itemList[i]);
            for (int j = 0; j < dataState.special_group_items.Count; j++)
            {
                // The orange frame marks special group items, matched on both name and quantity so
                // a common item with the same name but another quantity stays plain.
                if (dataState.special_group_items[j].item_name == itemList[i].item_name && dataState.special_group_items[j].quantity == itemList[i].quantity)
                {
                    ItemSlots[i].boxOrange.gameObject.SetActive(true);
                }
            }
        }
    }

    // 剩余多少盒子
    public void GetLinkGameListCount()
    {
        hideCount = 0;
        for (int i = 0; i < ItemSlots.Length; i++)
        {
            // Counts only the first ItemSlots.Length entries of itemStateList.
            if (itemStateList[i].item_name == null)
            {
                hideCount++;
            }
        }
    }

    // 显示当前状态
    public void ShowLinkGameState()
    {
        // Opened slots show their item and are masked when their name is among the collected
        // pairs. Unopened slots show the box and loop the waiting animation. The "Close" animation
        // plays only on a full redraw, not right after a click.
        hideCount = 0;
        for (int i = 0; i < ItemSlots.Length; i++)
        {
            ItemSlots[i].itemContainer.SetActive(false);
            ItemSlots[i].mask.gameObject.SetActive(false);
            ItemSlots[i].maskSprite.gameObject.SetActive(false);
            ItemSlots[i].boxOrange.gameObject.SetActive(false);
            if (itemStateList[i].item_name != null) //已打开
            {
                ItemSlots[i].itemContainer.SetActive(true);
                ItemSlots[i].itemContainer.transform.localScale = new Vector3(1f, 1f, 1f);
                ItemSlots[i].Image.spriteName = GetItemManifestByName(itemStateList[i].item_name).icon;
                ItemSlots[i].Num.text = "X " + itemStateList[i].quantity;
                ItemSlots[i].SetManifestLite(itemStateList[i]);
                for (int j = 0; j < dataState.special_group_items.Count; j++)
                {
                    if (dataState.special_group_items[j].item_name == itemStateList[i].item_name && dataState.special_group_items[j].quantity == itemStateList[i].quantity)
                    {
                        ItemSlots[i].boxOrange.gameObject.SetActive(true);
                    }
                }

                // Matching by name masks every opened slot holding a collected item, so both
                // halves of a pair appear greyed out.
                for (int j = 0; j < rewardListItems.Count; j++)
                {
                    if (rewardListItems[j].item_name == itemStateList[i].item_name)
                    {
                        ItemSlots[i].mask.gameObject.SetActive(true);
                        ItemSlots[i].maskSprite.gameObject.SetActive(true);
                    }
                }

            }
            else
            {
                ItemSlots[i].box.SetActive(true);
                Animation ani = ItemSlots[i].GetComponent<Animation>();
                if (isOnclick == false)
                {

                    ani.Play("Close");
                }
                // PlayQueued chains the waiting clips after "Close" or after whatever clip is
                // already playing on that slot.
                ani.PlayQueued("PreWaitForOpening");
                ani.PlayQueued("WaitForOpening");
            }
        }
    }

    protected ItemManifestVO GetItemManifestByName(string itemName)
    {
        // Throws KeyNotFoundException for item names missing from the manifest, including null
        // names.
        return ItemsManifestProxy.itemsManifestVO.protoItemsByName[itemName];
    }

    /// <summary>
    /// Slots are ordered by the number after "Item" in each GameObject name, so slot index i
    /// matches state index i. Every child must be named "Item" followed by an integer, or Convert
    /// throws.
    /// </summary>
    public LinkGameItem[] ItemSlotsList
    {
        get
        {
            LinkGameItem[] itemSlotss = GetComponentsInChildren<LinkGameItem>();



            Array.Sort(itemSlotss, (x, y) =>
            {
                // Numeric comparison orders Item2 before Item10 (2 − 10 < 0), which a plain string
                // sort would not.
                return Convert.ToInt32(x.name.Replace("Item", string.Empty)) - Convert.ToInt32(y.name.Replace("Item", string.Empty));
            });
            return itemSlotss;
        }
    }

    // 刷新
    private void RefreshLinkGameClicked()
    {
        // The label is reset to the paid wording at each click; InitDataInfo sets it again after
        // the server replies.
        btnRefreshLabel.text = PrivetorUtilities.DI18n.T("common.refresh");
        // Three cases: a free refresh asks for confirmation and sends "free"; a finished board
        // with 10 or more pairs charges rubies with no confirmation; otherwise it asks first and
        // checks rubies on confirm.
        if (ApplicationVO.CurrentServerTime >= data.free_refresh_interval + freeRefreshTime)
        {
            ConfirmationVO confirMationVO = new ConfirmationVO(
                PrivetorUtilities.DI18n.T("linkgame.refresh-confirm"),
                PrivetorUtilities.DI18n.T("common.confirm"),
                false,
                ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
                string.Empty,
                delegate
                {
                    if (onClickRefreshChest != null)
                    {
                        onClickRefreshChest("free");
                    }
                },
                null, false, false, string.Empty, null, string.Empty);
            ApplicationFacade.Instance.PopupConfirmDialog(confirMationVO);
        }
        else if (rewardListItems.Count >= 10)
        {
            // Passing true makes IsHaveEnough check the ruby balance even before any box is
            // opened.
            if (IsHaveEnough(data.refresh_rubies_cost, true))
            {
                if (onClickRefreshChest != null)
                {
                    onClickRefreshChest("rubies");
                }
            }
        }
        else
        {
            ConfirmationVO confirMationVO = new ConfirmationVO(
                PrivetorUtilities.DI18n.T("linkgame.refresh-confirm"),
                PrivetorUtilities.DI18n.T("common.confirm"),
                false,
                ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
                string.Empty,
                delegate
                {
                    if (IsHaveEnough(data.refresh_rubies_cost, true))
                    {
                        if (onClickRefreshChest != null)
                        {
                            onClickRefreshChest("rubies");
                        }
                    }
                },
                null, false, false, string.Empty, null, string.Empty);
            ApplicationFacade.Instance.PopupConfirmDialog(confirMationVO);
        }
    }

    private void OnHelp()
    {
        // Opens the same instruction panel that SetLinkGamePanelNoOpenItem shows for a new board.
        DialogsProxy dialogsProxy = (DialogsProxy)PureMVC.Patterns.Facade.Instance.RetrieveProxy("dialogs");
        dialogsProxy.OpenDialog("linkGameFirstPanel");
    }

    // 显示获得奖励集合
    public void SetCurrentReward()
    {
        if (rewardListItems.Count > 0)
        {
            emtryLabel.gameObject.SetActive(false);
        }
        else
        {
            emtryLabel.gameObject.SetActive(true);
        }

        // The reward grid is rebuilt from scratch on each call. Bounds customization is switched
        // off after 1 second, once the grid has repositioned.
        foreach (Transform child in grid.transform)
        {
            // Clearing the old entries first keeps each call from stacking duplicate reward icons
            // in the grid.
            Destroy(child.gameObject);
        }
        for (int i = 0; i < rewardListItems.Count; i++)
        {
            var item = Instantiate(rewardItem) as GameObject;
            LinkGameRewardItem rewardItemContainer = item.transform.GetComponent<LinkGameRewardItem>();
            rewardItemContainer.Image.spriteName = GetItemManifestByName(rewardListItems[i].item_name).icon;
            rewardItemContainer.Num.text = "X " + rewardListItems[i].quantity;
            for (int j = 0; j < dataState.special_group_items.Count; j++)
            {
                // On reward entries the mask marks special group pairs, matched by name and
                // quantity as on the board.
                if (dataState.special_group_items[j].item_name == rewardListItems[i].item_name && dataState.special_group_items[j].quantity == rewardListItems[i].quantity)
                {
                    rewardItemContainer.mask.gameObject.SetActive(true);
                }
            }
            item.gameObject.SetActive(true);
            // Setting parent keeps the world scale, so local scale and position are reset right
            // after reparenting.
            item.transform.parent = grid.transform;
            item.transform.localScale = new Vector3(1f, 1f, 1f);
            item.transform.localPosition = new Vector3(1f, 1f, 1f);

        }
        grid.transform.localPosition = new Vector3(100f, -92f, -9f);
        grid.repositionNow = true;
        // Invoke calls by method name, so renaming SetBounds or the other Invoke targets breaks
        // these delays without a compile error.
        Invoke("SetBounds", 1.0f);
    }

    private void SetBounds()
    {
        draggablePanel.customizeBounds = false;
        draggablePanelReward.customizeBounds = false;
    }

    private void RewardEffectComplete()
    {
        // Ends the fly-reward effect begun by OpenComplete, hiding the animated item and the
        // blocking overlay.
        itemAnimation.SetActive(false);
        maskSprite.SetActive(false);
    }

    private void OpenComplete()
    {
        // The overlay goes up before the "FlyReward" clip and the particles start, and stays until
        // RewardEffectComplete runs 2 seconds later.
        maskSprite.SetActive(true);
        itemAnimation.SetActive(true);
        itemAnimation.GetComponent<Animation>().Play("FlyReward");

        // Passing true also collects particle systems on inactive children, so each one under
        // effectFly is started.
        ParticleSystem[] circleParticle = effectFly.GetComponentsInChildren<ParticleSystem>(true);
        foreach (ParticleSystem p in circleParticle)
        {
            p.Play();
        }

        // 时间后开启另外一个效果
        Invoke("RewardEffectComplete", 2f);
    }

    // 获得奖励动画
    public void GetRewardItem(LinkGameListItem gameItem)
    {
        // The icon is set at once, and the fly animation starts 0.8 seconds later.
        rewardItemSprite.spriteName = GetItemManifestByName(gameItem.item_name).icon;
        Invoke("OpenComplete", 0.8f);
    }

    // 分步骤流程
    public void GetRewardItemAni()
    {
        // A pair match flies the opened item to the reward area and rebuilds the reward grid after
        // 3 seconds, after the 0.8 s plus 2 s fly animation has finished.
        if (dataOpen.is_pair)
        {
            GetRewardItem(dataOpen.open_item);
            Invoke("SetCurrentReward", 3.0f);
        }

        // Ten collected pairs end the board. The save is reset to not-begun with no stored order,
        // so the next visit deals a fresh shuffle, and the reward summary opens after 3 seconds.
        if (rewardListItems.Count >= 10)
        {
            WriteToLinkGameFile(localLinkGameFilePath, GetFileContentValue(GetLocalLinkGameSaving()["LinkGameID"], 0, string.Empty));
            Invoke("GetItemsReward", 3.0f);
        }
    }

    public void OnclickAllChestAni()
    {
        // A 1 second delay lets the per-slot open animations begin before the summary panel
        // replaces the dialog.
        Invoke("GetItemsReward", 1f);
    }

    // 一键领取物品
    private void ShowAllLinkGameReward()
    {
        Dictionary<string, object> fileContent = GetLocalLinkGameSaving();
        // Open-all is offered only while the save exists and the in-progress button is visible;
        // otherwise the click starts the game instead.
        if (FileSystem.CacheFileExists(localLinkGameFilePath) && btnLabel.activeSelf)
        {
            // Caps the count at 19, matching the cap in updateOnclickCost so the quoted price
            // equals the button labels.
            if (hideCount > 19)
            {
                hideCount = 19;
            }

            string confirmInfo = string.Empty;
            if (currentTokens <= 0) // 剩余钥匙小于所需时
            {
                var param = new Dictionary<string, object>();
                // Example: 5 hidden boxes at 3 rubies each quotes 15 rubies.
                int rubies = hideCount * data.rubies_cost;
                param.Add("rubies", rubies.ToString());
                confirmInfo = PrivetorUtilities.DI18n.T("linkgame.get-all.confirm", param);
            }
            else if (hideCount * data.tokens_cost > currentTokens)
            {
                var param = new Dictionary<string, object>();
                int tokens = hideCount * data.tokens_cost;
                // data.rubies_cost / data.tokens_cost is taken as a fractional rate, and the total
                // is rounded up by CeilToInt. Example: 12 hidden boxes at 2 tokens and 5 rubies
                // with 10 tokens owned gives (24-10)*2.5 = 35.
                param.Add("rubies", Mathf.CeilToInt((tokens - currentTokens) * ((float)data.rubies_cost / data.tokens_cost)).ToString());
                param.Add("tokens", currentTokens.ToString());
                confirmInfo = PrivetorUtilities.DI18n.T("linkgame.get-all.confirm_2", param);
            }
            else
            {
                var param = new Dictionary<string, object>();
                // Example: 4 hidden boxes at 2 tokens each with 10 tokens owned quotes 8 tokens.
                int tokens = hideCount * data.tokens_cost;
                param.Add("tokens", tokens.ToString());
                confirmInfo = PrivetorUtilities.DI18n.T("linkgame.get-all.confirm_1", param);
            }

            ConfirmationVO confirmationVO = new ConfirmationVO(
                confirmInfo,
                PrivetorUtilities.DI18n.T("common.confirm"),
                false,
                ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
                string.Empty,
                delegate
                {
                    // This test uses < 0 while the message above uses <= 0, so zero tokens ends up
                    // in the mixed branch here.
                    if (currentTokens < 0)
                    {
                        // The delegate runs when the player confirms, so it reads currentTokens
                        // and hideCount as they are then, not as they were when the message was
                        // built.
                        if (IsHaveEnough(data.rubies_cost * hideCount, true))
                        {
                            if (onClickAllChest != null)
                            {
                                onClickAllChest();
                            }
                            // The in-progress button state is set again after the request is sent,
                            // in each branch that sends it.
                            btnLabel.SetActive(true);
                            btnDes.text = PrivetorUtilities.DI18n.T("linkgame.get-all.button");
                            btnDes.transform.localPosition = new Vector3(18f, -1f, -2f);
                        }
                    }
                    else if (currentTokens < hideCount * data.tokens_cost)
                    {
                        if (IsHaveEnough(Mathf.CeilToInt((data.tokens_cost * hideCount - currentTokens) * ((float)data.rubies_cost / data.tokens_cost)), true))  //  次数不够
                        {
                            if (onClickAllChest != null)
                            {
                                onClickAllChest();
                            }
                            btnLabel.SetActive(true);
                            btnDes.text = PrivetorUtilities.DI18n.T("linkgame.get-all.button");
                            btnDes.transform.localPosition = new Vector3(18f, -1f, -2f);
                        }
                    }
                    else
                    {
                        if (onClickAllChest != null)
                        {
                            onClickAllChest();
                        }
                        btnLabel.SetActive(true);
                        btnDes.text = PrivetorUtilities.DI18n.T("linkgame.get-all.button");
                        btnDes.transform.localPosition = new Vector3(18f, -1f, -2f);
                    }
                },
                null, false, false, string.Empty, null, string.Empty);
            ApplicationFacade.Instance.PopupConfirmDialog(confirmationVO);
        }
        else
        {
            OnPlayLinkGame();
        }
    }

    // 活动中用到的流程
    // 显示提示信息
    private void OnPlayButtonMessageClicked()
    {
        // Builds currentItemList, then opens the info panel with the event's display list and its
        // special group.
        SetShowRewardItems();
        DialogsProxy dialogsProxy = (DialogsProxy)PureMVC.Patterns.Facade.Instance.RetrieveProxy("dialogs");
        LinkGameShowInfo linkGameShowInfo = new LinkGameShowInfo();
        linkGameShowInfo.title = data.name;
        linkGameShowInfo.list = dataState.display_items;
        linkGameShowInfo.specialList = dataState.special_group_items;
        dialogsProxy.OpenDialog("linkGameRewardInfoPanel", linkGameShowInfo);
    }

    /// <summary>
    /// When btnOnClick is false and no box is open, this always returns true. With too few rubies
    /// it closes the dialog and opens the payment list.
    /// </summary>
    public bool IsHaveEnough(int ConsumeToken, bool btnOnClick = false)
    {
        if (btnOnClick == false && openBoxCount <= 0)
        {
            // Example: with rubies 30 and a cost of 45, the call closes the current dialog,
            // requests the payment list and returns false.
            return true;
        }

        // Reads the balance through PlayerProxy.Instance, the same static instance the response
        // handlers update.
        if (PlayerProxy.Instance.PlayerVO.rubies < ConsumeToken) //  魔石不够
        {
            DialogsProxy linkGameDialog = (DialogsProxy)PureMVC.Patterns.Facade.Instance.RetrieveProxy("dialogs");
            linkGameDialog.CloseCurrentDialog();
            ApplicationFacade.Instance.SendNotification("requestPaymentList", StoreKitManager.TYPE_CHROME);
            return false;
        }
        return true;
    }

    // 获得本地当前活动的记录
    public Dictionary<string, object> GetLocalLinkGameSaving()
    {
        // Throws if the save file is missing or unreadable. Callers read the LinkGameID,
        // LinkGameBegin and LinkGameSorts keys directly.
        string json = FileSystem.ReadAllText(localLinkGameFilePath);
        Dictionary<string, object> fileContent = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
        return fileContent;
    }

    private void GetItemsReward()
    {
        DialogsProxy dialog = (DialogsProxy)PureMVC.Patterns.Facade.Instance.RetrieveProxy("dialogs");
        // The current dialog is closed before the summary panel opens with each common and special
        // item listed once.
        dialog.CloseCurrentDialog();

        SetShowRewardItems();
        DialogsProxy dialogsProxy = (DialogsProxy)PureMVC.Patterns.Facade.Instance.RetrieveProxy("dialogs");
        LinkGameShowInfo linkGameShowInfo = new LinkGameShowInfo();
        linkGameShowInfo.title = data.name;
        linkGameShowInfo.list = currentItemList;
        linkGameShowInfo.specialList = dataState.special_group_items;
        dialogsProxy.OpenDialog("linkGameRewardPanel", linkGameShowInfo);

        // Lowers the overlay raised by OnPlayLinkGame or OpenAllComplate once the summary is up.
        maskDialogSprite.SetActive(false);
    }

    // 头一次点击开始
    private void OutItemSizeBox()
    {
        // Only a board with no box opened and no in-progress button asks for this start
        // confirmation; other clicks do nothing here.
        if (openBoxCount <= 0 && !btnLabel.activeSelf)
        {
            ConfirmationVO confirmationVO = new ConfirmationVO(
                PrivetorUtilities.DI18n.T("linkegame.click-begin-confirm"),
                PrivetorUtilities.DI18n.T("common.confirm"),
                false,
                ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
                string.Empty,
                delegate
                {
                    OnPlayLinkGame();
                },
                null, false, false, string.Empty, null, string.Empty);
            ApplicationFacade.Instance.PopupConfirmDialog(confirmationVO);
        }
    }

    // 图标点击触发
    private void OnPlayLinkGame()
    {
        // Marks the game as begun and clears the stored order before the start animation runs.
        WriteToLinkGameFile(localLinkGameFilePath, GetFileContentValue(GetLocalLinkGameSaving()["LinkGameID"], 1, string.Empty));

        maskDialogSprite.gameObject.SetActive(true);

        btnLabel.SetActive(true);
        btnDes.text = PrivetorUtilities.DI18n.T("linkgame.get-all.button");
        btnDes.transform.localPosition = new Vector3(18f, -1f, -2f);

        // The start animation component must sit on the same GameObject, otherwise GetComponent
        // returns null and StartAnim throws.
        LinkgameAnimation linkGameAnimation = GetComponent<LinkgameAnimation>();
        linkGameAnimation.StartAnim();
    }

    /// <summary>
    /// Open-all cost labels are capped at 19 boxes. Example: 25 hidden at 2 tokens gives 38.
    /// </summary>
    public void updateOnclickCost(int count)
    {
        if (count > 19)
        {
            count = 19;
        }
        okbugNumBtn.text = (count * data.tokens_cost).ToString();
        // Example: 25 hidden boxes at 3 rubies each shows 57 on the ruby label.
        rubyNumBtn.text = (count * data.rubies_cost).ToString();
    }

    private void SetItemClicked()
    {
        foreach (LinkGameItem item in ItemSlots)
        {
            // The local copy gives each handler its own slot reference to pass to
            // onClickChestItem.
            LinkGameItem clickItem = item;
            item.Clicked += (clickSender, clickE) =>
            {
                // The first-play tip confirmation appears only after at least one box has been
                // opened. Cancelling clears the first-play flag.
                if (Utils.IsFirstPlay && openBoxCount > 0)
                {
                    var param = new Dictionary<string, object>();
                    param.Add("rubies", data.rubies_cost.ToString());
                    // The tip dialog receives both per-box costs and a flag next to the confirm
                    // action, and confirming forwards the same slot as a normal click.
                    ConfirmationAddVO firmationTipVO = new ConfirmationAddVO(
                        PrivetorUtilities.DI18n.T("linkgame.tip", param),
                        PrivetorUtilities.DI18n.T("common.confirm"),
                    false,
                    ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT,
                    string.Empty,
                    delegate
                    {
                        if (onClickChestItem != null)
                        {
                            onClickChestItem(clickItem);
                        }
                    },
                    delegate
                    {
                        Utils.IsFirstPlayLink(false);
                    },
                    false, false, string.Empty, true, data.tokens_cost, data.rubies_cost);
                    DialogsProxy dialogsProxy = (DialogsProxy)PureMVC.Patterns.Facade.Instance.RetrieveProxy("dialogs");
                    dialogsProxy.OpenDialog("isfirstOnclickComfirm", firmationTipVO);
                }
                else
                {
                    if (onClickChestItem != null)
                    {
                        onClickChestItem(clickItem);
                    }
                }
            };
        }
    }


    /// <summary>
    /// Full state load from the server. Order matters: SetGameListItems fills itemStateList and
    /// rewardListItems, which CreateItem reads through ShowCurrentPlayerpref, and
    /// GetLinkGameListCount must run before updateOnclickCost uses hideCount.
    /// </summary>
    public void UpdatePanelState(CurrentLinkGameStateOut dataa)
    {
        dataState = dataa.result;
        // int.Parse throws if the server omits or malforms last_free_refresh_time, stopping the
        // load before any UI is updated.
        freeRefreshTime = int.Parse(dataState.last_free_refresh_time);
        currentTokens = dataState.tokens;

        isOnclick = false;
        // The server's game_state list is shortened by SetGameRewardList, so dataState.game_state
        // holds only deduplicated entries afterwards.
        SetGameListItems(dataState.game_state);
        CreateItem();
        GetLinkGameListCount();
        SetCurrentReward();
        updateOnclickCost(hideCount);
        InitDataInfo();
    }

    /// <summary>
    /// Refresh response. The save is reset to not-begun with an empty order first, so
    /// ShowCurrentPlayerpref below takes the play-now branch and SetShowItem reshuffles the new
    /// groups.
    /// </summary>
    public void OnClickRefreshBtn(
        RefreshLinkGameInfoOut data)
    {
        // Reads the current id from the save, so the file must exist before a refresh response
        // arrives.
        WriteToLinkGameFile(localLinkGameFilePath, GetFileContentValue(GetLocalLinkGameSaving()["LinkGameID"], 0, string.Empty));
        dataRefresh = data.result;
        // Only the two item groups are replaced; the other dataState fields keep their last
        // full-load values.
        dataState.common_group_items = dataRefresh.common_group_items;
        dataState.special_group_items = dataRefresh.special_group_items;
        freeRefreshTime = int.Parse(dataRefresh.last_free_refresh_time);
        InitDataInfo();
        // Ruby balance comes from the server reply, and "updateRuby" tells other views to redraw
        // it.
        PlayerProxy.Instance.PlayerVO.rubies = dataRefresh.rubies;
        ApplicationFacade.Instance.SendNotification("updateRuby");
        isOnclick = false;


        SetGameListItems(dataRefresh.game_state);
        SetCurrentReward();
        GetLinkGameListCount();
        // Must follow SetGameListItems, because its branches read itemStateList, openBoxCount and
        // rewardListItems.
        ShowCurrentPlayerpref();
        updateOnclickCost(hideCount);
    }

    /// <summary>
    /// Applies a single-box open response. The state list, token count, rubies and free-refresh
    /// time all come from the server result, and then the reward animation chain runs.
    /// </summary>
    public void OpenItemComplate(
        OpenLinkGameChestOut responseData,
        LinkGameItem clickItem)
    {
        LinkgameAnimation linkGameAnimation = GetComponent<LinkgameAnimation>();
        // A null result leaves all UI and counters untouched, apart from dataOpen.
        dataOpen = responseData.result;

        if (dataOpen != null)
        {
            // The ticket count in the returned inventory is preferred over the separate tokens
            // field.
            if (dataOpen.items.ContainsKey("LinkGameTicket"))
            {
                currentTokens = dataOpen.items["LinkGameTicket"];
            }
            else
            {
                currentTokens = dataOpen.tokens;
            }
        }
        else
        {
            return;
        }
        // Setting isOnclick before ShowLinkGameState stops the "Close" animation replaying on
        // boxes that are still hidden after a single open.
        isOnclick = true;
        // The player's inventory is replaced by the server's item dictionary, not merged.
        PlayerProxy.Instance.PlayerVO.items = dataOpen.items;
        SetGameListItems(dataOpen.game_state);
        InitDataInfo();
        ShowLinkGameState();
        GetLinkGameListCount();
        // GetLinkGameListCount must run first, so hideCount already reflects the new game_state
        // when the open cost labels are updated below.
        linkGameAnimation.OnItemClicked(clickItem);
        PlayerProxy.Instance.PlayerVO.rubies = dataOpen.rubies;
        freeRefreshTime = int.Parse(dataOpen.last_free_refresh_time);
        ApplicationFacade.Instance.SendNotification("updateRuby");
        // Runs after SetGameListItems so the pair count it checks already includes a match made by
        // this open.
        GetRewardItemAni();
        updateOnclickCost(hideCount);
    }

    /// <summary>
    /// Applies an open-all response. The save file is rewritten with LinkGameBegin 0 and the stored
    /// order kept, before the response is checked for null.
    /// </summary>
    public void OpenAllComplate(OpenAllLinkGameChestOut data)
    {
        WriteToLinkGameFile(localLinkGameFilePath,
            GetFileContentValue(GetLocalLinkGameSaving()["LinkGameID"], 0, GetLocalLinkGameSaving()["LinkGameSorts"]));
        // The overlay blocks input during the open-all animation and is lowered by GetItemsReward
        // or by the null-result branch below.
        maskDialogSprite.SetActive(true);
        openAllLinkGameChest = data.result;
        if (openAllLinkGameChest != null)
        {
            if (openAllLinkGameChest.items.ContainsKey("LinkGameTicket"))
            {
                currentTokens = openAllLinkGameChest.items["LinkGameTicket"];
            }
            else
            {
                // Without a ticket entry the count falls back to DataState.tokens from the last
                // full load, not to a value in this response.
                currentTokens = DataState.tokens;
            }
        }
        else
        {
            maskDialogSprite.SetActive(false);
            return;
        }
        PlayerProxy.Instance.PlayerVO.items = openAllLinkGameChest.items;
        InitDataInfo();
        PlayerProxy.Instance.PlayerVO.rubies = openAllLinkGameChest.rubies;
        freeRefreshTime = int.Parse(openAllLinkGameChest.last_free_refresh_time);
        ApplicationFacade.Instance.SendNotification("updateRuby");
        SetGameListItems(openAllLinkGameChest.game_state);
        SetCurrentReward();
        LinkgameAnimation linkGameAnimation = GetComponent<LinkgameAnimation>();
        foreach (LinkGameItem i in ItemSlots)
        {
            // Plays the open animation on every slot, including slots opened before.
            linkGameAnimation.OnItemOpeClicked(i);
        }
        GetLinkGameListCount();
        ShowLinkGameState();
        // Schedules the summary panel after the per-slot animations start.
        OnclickAllChestAni();
        updateOnclickCost(hideCount);
    }

    private int NumItems
    {
        // Counts only the entries in linkGameItems.
        get { return linkGameItems.Count; }
    }

    public void ShowErr(string err)
    {
        // A warning popup with one confirm button and no action, showing the given text as is.
        ApplicationFacade.Instance.PopupConfirmDialog(
            new ConfirmationVO(
                err,
                PrivetorUtilities.DI18n.T("common.warning"),
                false,
                ConfirmationVO.CONFIRM_BIT,
                PrivetorUtilities.DI18n.T("common.confirm"),
                null, null, false, false, string.Empty, null, string.Empty));
    }
}
