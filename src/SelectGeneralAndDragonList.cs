/*
 * Scroll list for choosing what goes with a march. CreateContent clears old entries and appends
 * sections in order, each starting with a title bar: generals always, dragons unless the march
 * type is spy or reinforce, and boosts unless it is spy. The General property returns the checked
 * general. Boost items' use and buy-and-use events are passed on through this list's own events.
 * Open rebuilds from the last CreateContent arguments.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectGeneralAndDragonList : DScrollList, IUIPage {
    private CityDetail city;
    private List<CityVO> cityList;
    public List<SelectGeneralListItem> generalList = new List<SelectGeneralListItem>();
    public List<SelectDragonListItem> dragonList = new List<SelectDragonListItem>();
    public List<SelectBoostListItem> buffList = new List<SelectBoostListItem>();
    public SelectGeneralListItem generalItemTemplate;
    public SelectDragonListItem dragonItemTemplate;
    public SelectBoostListItem boostItemTemplate;
    public SelectTitleBar titleBar;
    public WarningItem warningItem;
    private GameObject generalContainer;
    private GameObject dragonContainer;
    private object data;
    public event System.EventHandler<SelectBoostListItem.BoostItemEventArgs> useHandler;
    public event System.EventHandler<SelectBoostListItem.BoostItemEventArgs> buyAndUseHandler;
    public event System.EventHandler OpeningComplete;
    public event System.EventHandler ClosingComplete;
    public event System.EventHandler GoBack;
    protected override void Awake() {
        base.Awake();
    }
    public void CreateContent(CityDetail city, List<CityVO> list) {
        this.city = city;
        this.cityList = list;
        // Clear comes first so that a rebuild does not stack new sections on top of old ones.
        Clear();
        CreateGeneralList();
        if (SelectMarchTypeContent.selected != MarchType.SPY && SelectMarchTypeContent.selected != MarchType.REINFORCE) {
            CreateDragonList();
        }
        if (SelectMarchTypeContent.selected != MarchType.SPY) {
            CreateBuffList();
        }
    }

    void CreateGeneralList() {
        generalList = new List<SelectGeneralListItem>();
        SelectTitleBar titlebar = (SelectTitleBar)Instantiate(titleBar);
        titlebar.Label = "select general";
        AddItem(titlebar.gameObject);
        SelectGeneralListItem item;
        int num = 0;
        foreach (GeneralVO vo in city.generals) {
            // Marched generals are left out. The first available one starts checked, so General
            // has a default.
            if (!vo.is_marched) {
                item = (SelectGeneralListItem)Instantiate(generalItemTemplate);
                num++;
                if (num == 1) {
                    item.checkBox.isChecked = true;
                }
                item.updateContent(vo);
                generalList.Add(item);
            }
        }
        // With no available general, no container is built and a warning item takes its place.
        if (num != 0) {
            generalContainer = new GameObject();
            generalContainer.name = "SelectGeneralContainer";
            QueuePosition(generalContainer, generalList, null);
        } else {
            WarningItem warningTips = (WarningItem)Instantiate(warningItem);
            warningTips.Label = "click here to hire generals";
            AddItem(warningTips.gameObject);
        }
    }
    void CreateDragonList() {
        SelectTitleBar titlebar = (SelectTitleBar)Instantiate(titleBar);
        titlebar.Label = "select dragon";
        AddItem(titlebar.gameObject);
        SelectDragonListItem item;
        // One dragon item is made per city in the list, and the items get no content here.
        foreach (CityVO vo in cityList) {
            item = (SelectDragonListItem)Instantiate(dragonItemTemplate);
            dragonList.Add(item);
        }
        dragonContainer = new GameObject();
        dragonContainer.name = "SelectDragonContainer";
        QueuePosition(dragonContainer, null, dragonList);
    }
    void CreateBuffList() {
        SelectTitleBar titlebar = (SelectTitleBar)Instantiate(titleBar);
        titlebar.Label = "select boosts";
        AddItem(titlebar.gameObject);
        // Only attack and reinforce marches set items; any other march type leaves it empty and no
        // boosts are listed.
        List<string> items = new List<string>();
        if (SelectMarchTypeContent.selected == MarchType.ATTACK) {
            // Copies the constant array so the loop works on its own list.
            items = new List<string>(ItemConstants.ATTACK_BOOSTS);
        } else if (SelectMarchTypeContent.selected == MarchType.REINFORCE) {
            items = new List<string>(ItemConstants.REINFORCE_BOOSTS);
        }
        SelectBoostListItem boostListItem;
        for (int i = 0; i < items.Count; i++) {
            boostListItem = (SelectBoostListItem)Instantiate(boostItemTemplate);
            AddItem(boostListItem.gameObject);
            boostListItem.UpdateContent(items[i]);
            // Each boost item's events are routed through this list, so one subscriber on
            // useHandler or buyAndUseHandler hears all of them.
            boostListItem.useHandler += new System.EventHandler<SelectBoostListItem.BoostItemEventArgs>(this.UseBoostHandler);
            boostListItem.buyAndUseHandler += new System.EventHandler<SelectBoostListItem.BoostItemEventArgs>(this.BuyAndUseBoostHandler);
            buffList.Add(boostListItem);
        }
    }
    public void UpdateBuff() {
        // Refreshes each boost item's progress without rebuilding the list.
        for (int i = 0; i < buffList.Count; i++) {
            buffList[i].UpdateProgress();
        }
    }
    void UseBoostHandler(object sender, SelectBoostListItem.BoostItemEventArgs e) {
        useHandler(sender, e);
    }
    void BuyAndUseBoostHandler(object sender, SelectBoostListItem.BoostItemEventArgs e) {
        buyAndUseHandler(sender, e);
    }
    public void Open() {
        // city is null until CreateContent has run, so an Open before that builds nothing.
        if (city != null) {
            CreateContent(city, cityList);
        }
    }
    public void Close() {
    }
    public object Data {
        get {
            return data;
        }
        set {
            data = value;
        }
    }
    public GeneralVO General {
        get {
            // Returns the first checked item, or null when none is checked or the list is empty.
            foreach (SelectGeneralListItem item in generalList) {
                if (item.checkBox.isChecked) {
                    return item.vo;
                }
            }
            return null;
        }
    }
    public void Clear() {
        generalList.Clear();
        dragonList.Clear();
        buffList.Clear();
        foreach (GameObject go in wp) {
            Destroy(go);
        }
        RemoveAll(true);
    }
    /// <summary>
    /// Stacks the given items top to bottom inside one container, then adds the whole container as
    /// a single entry. It uses generalList when that is given and dragonList otherwise. Each item
    /// is placed below the previous one by its widget bounds height: heights 80 and 60 put three
    /// items at y 0, -80 and -140.
    /// </summary>
    void QueuePosition(GameObject container, List<SelectGeneralListItem> generalList = null, List<SelectDragonListItem> dragonList = null) {
        float currentY = 0f;
        MonoBehaviour mb;
        GameObject item;
        int num = 0;
        if (generalList != null) {
            num = generalList.Count;
        } else {
            num = dragonList.Count;
        }
        for (int i = 0; i < num; i++) {
            if (generalList != null) {
                mb = generalList[i];
            } else {
                mb = dragonList[i];
            }
            item = mb.gameObject;
            // BETA hack to fix positing
            Vector3 itemLp = item.transform.localPosition;
            Vector3 itemLs = item.transform.localScale;
            item.transform.parent = container.transform;
            item.transform.localPosition = itemLp;
            item.transform.localScale = itemLs;
            item.transform.localPosition = new Vector3(0f, currentY, 0f);
            currentY -= NGUIMath.CalculateRelativeWidgetBounds(item.transform).size.y;
        }
        UIPanel panel = container.GetComponent<UIPanel>();
        if (panel != null) {
            Destroy(panel);
        }
        AddItem(container);
    }
}
