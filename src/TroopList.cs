/*
 * Feeds a TableView in one of two modes set by the TROOP_TIER flag: one foldable row per
 * TroopTierVO, or a flat list of capital troops filtered by the General checkbox. CreateContent
 * builds the row data and stores the manifest that the row callbacks read, and until then the
 * table has no rows. Folding runs an iTween value tween whose steps rewrite one tier's item_height
 * and reload the table; foldTier, bTierFolded and bAnimating hold the tween state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TroopList : MonoBehaviour, IUIPage
{
    public TableView tableView;
    protected ManifestVO manifestVO;
    public ListItem itemTemplate;
    public ListItem foldableitemTemplate;
	
	public UICheckbox GeneralCheckBox;
	public UICheckbox TacticsCheckBox;
    public UILabel GeneralLabel;
    public UILabel TacticsLabel;
    
    public List<TroopManifestVO> troopListData;
    public delegate void ShowGeneralHandler(bool showAll);
    public ShowGeneralHandler showGeneralHandler;

    private int foldTier = -1;
    private bool bTierFolded = false;
    private bool bAnimating = false;
    private object data;

	public event EventHandler<ListItem.ItemEventArgs> clickItemHandler;
    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;
    
	private void Awake()
    {
        tableView.itemForRowAtIndexPath = ItemForRowAtIndexPath;        
        tableView.numOfRows = TroopNumOfRows;
        if(GeneralLabel)
        {
            GeneralLabel.text = PrivetorUtilities.DI18n.T("dialogs.tab.common");
            TacticsLabel.text = PrivetorUtilities.DI18n.T("dialogs.tab.avatroop");
        }
        
        // In tier mode rows take their height from each tier's item_height, and the tab checkboxes
        // are hidden. GameObject.Find looks up tabBg by name across the scene.
        if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.TROOP_TIER))
        {
            tableView.heightForRowAtIndexPath = HeightForRowAtIndexPath;
            GeneralCheckBox.gameObject.SetActive(false);
            TacticsCheckBox.gameObject.SetActive(false);
            GameObject.Find("tabBg").SetActive(false);
        }
        else if (ApplicationVO.IsEsServer())
        {
            tableView.dragPanel.transform.localPosition= Vector3.zero;
            GeneralCheckBox.gameObject.SetActive(false);
            TacticsCheckBox.gameObject.SetActive(false);
            GameObject.Find("tabBg").SetActive(false);
        }
    }
    
    protected virtual IListItem ItemForRowAtIndexPath(TableView tableView, int index)
    {
        if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.TROOP_TIER))
        {
            // Handlers are attached only on creation, so rows reused from the queue are not
            // subscribed twice. The index picks a key from city_trooptiers_list, and that key
            // selects the tier.
            TroopFoldableListItem item = tableView.DequeueReusableItem(ListItem.TypeName) as TroopFoldableListItem;
            if (item == null)
            {
                item = tableView.CreatNewItem(foldableitemTemplate) as TroopFoldableListItem;
                item.clickHandler += ItemPressed;
                item.foldAnimHandler += InvokeFoldAnim;
            }
            item.Data = manifestVO.city_trooptiers[manifestVO.city_trooptiers_list[index]];
            item.UpdateContent();
            return item;
        }
        else
        {
            TroopListItem item = tableView.DequeueReusableItem(TroopListItem.TypeName) as TroopListItem;
            if (item == null)
            {
                item = tableView.CreatNewItem(itemTemplate) as TroopListItem;
                item.clickHandler += ItemPressed;
            }

            item.Data = troopListData[index];
            item.UpdateContent();
            return item;
        }
    }

    private float HeightForRowAtIndexPath(TableView tableView, int index)
    {
        // Returns 0 while the manifest or either tier collection is missing.
        if (manifestVO != null && manifestVO.city_trooptiers_list != null && manifestVO.city_trooptiers != null)
        {
            return manifestVO.city_trooptiers[manifestVO.city_trooptiers_list[index]].item_height;
        }
        return 0;
    }

    private int TroopNumOfRows(TableView tableView)
    {
        int rowCount = 0;
        if (manifestVO != null)
        {
            if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.TROOP_TIER))
            {
                rowCount = manifestVO.city_trooptiers_list.Count;
            }
            else
            {
                rowCount = troopListData.Count;
            }
        }
        return rowCount;
    }

    public void CreateContent(ManifestVO vo)
	{
        int downIndex = 0;
        if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.TROOP_TIER))
        {
            downIndex = InitTroopTierList(vo);
        }
        else
        {
            selectTroopList(vo);
        }

		// The row data is built before manifestVO is stored, and ReloadData runs after both. In
		// tier mode the table then focuses downIndex.
		manifestVO = vo;
        tableView.ResetPosition();
        tableView.ReloadData();
        if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.TROOP_TIER))
        {
            tableView.Focus(downIndex, 0f, true);
        }
	}

    protected virtual int InitTroopTierList(ManifestVO vo)
    {
        // Without a foldable template no heights are computed and the focus index is 0.
        if (foldableitemTemplate == null) return 0;
        TroopFoldableListItem foldInfo = foldableitemTemplate as TroopFoldableListItem;
        foreach (KeyValuePair<int, TroopTierVO> pair in vo.city_trooptiers)
        {
            // Folded tiers keep only the header and bottom. With header 60, bottom 10, cell 100
            // and 3 items, a tier is 370 unfolded and 70 folded.
            pair.Value.item_height = pair.Value.bFolded ? foldInfo.header_size + foldInfo.bottom_size : foldInfo.header_size + foldInfo.bottom_size + foldInfo.cellitem_size * pair.Value.items.Count;
        }

        int downIndex = 0;
        for (int i = 0; i < vo.city_trooptiers_list.Count; i++)
        {
            if (!vo.city_trooptiers[vo.city_trooptiers_list[i]].bFolded)
            {
                // Focuses one row above the first unfolded tier. A first unfolded tier at index 4
                // gives 3, and one at index 0 or 1 gives 0; if every tier is folded it stays 0.
                downIndex = i > 1 ? i - 1 : 0;
                break;
            }
        }
        return downIndex;
    }

    public virtual void selectTroopList(ManifestVO vo)
    {
		troopListData = new List<TroopManifestVO>();
		
        // A checked General box keeps capital troops without ava_troop_flag. Otherwise only troops
        // with that flag are kept.
        if(GeneralCheckBox.isChecked)
		{
			foreach(TroopManifestVO vo1 in vo.city_troops_list["capital"])
			{
				if(!vo1.ava_troop_flag)
				{
					troopListData.Add(vo1);
				}
			}
		}
		else
		{
			foreach(TroopManifestVO vo1 in vo.city_troops_list["capital"])
			{
				if(vo1.ava_troop_flag)
				{
					troopListData.Add(vo1);
				}
			}
		}
    }

    public void InvokeFoldAnim(int tierId, bool bFolded, float fromVal, float toVal, float time)
    {
        // Calls made while a tween runs are dropped. iTween calls onupdate with each interpolated
        // value and updatecomplete at the end, finding both by name, so those methods must match
        // the strings below.
        if (bAnimating == true) return;
        foldTier = tierId;
        bTierFolded = bFolded;

        Hashtable param = new Hashtable();
        param.Add("from", fromVal);
        param.Add("to", toVal);
        param.Add("time", time);
        param.Add("onupdate", "onupdate");
        param.Add("oncomplete", "updatecomplete");

        iTween.ValueTo(this.gameObject, param);

        bAnimating = true;

        // Unfolding clears bFolded at the start, so the rows exist while the height grows. Folding
        // sets it only in updatecomplete, after the height has shrunk.
        if (bTierFolded == false)
        {
            manifestVO.city_trooptiers[foldTier].bFolded = false;
        }
    }

    private void updatecomplete()
    {
        bAnimating = false;
        if (bTierFolded == true)
        {
            manifestVO.city_trooptiers[foldTier].bFolded = true;
        }
        UpdateList();
    }

    private void onupdate(float v)
    {
        // Each tween step writes the tier's height and reloads the whole table.
        manifestVO.city_trooptiers[foldTier].item_height = v;
        UpdateList();
    }

    public void UpdateList()
    {
        // Tier mode reloads without resetting the position, which keeps the scroll place during
        // fold tweens.
        if (!ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.TROOP_TIER))
        {
            tableView.ResetPosition();
        }
        tableView.ReloadData();
    }

	public void OnSelectGeneral()
	{	        
        // Reports the checkbox state through showGeneralHandler and then reloads. troopListData
        // itself is rebuilt only by selectTroopList.
        showGeneralHandler(GeneralCheckBox.isChecked);
        UpdateList();
    }
	
	protected void ItemPressed(object sender, ListItem.ItemEventArgs e)
	{
		clickItemHandler(this, e);
	}
	
	protected void ItemRefresh(object sender, ListItem.ItemEventArgs e)
	{
        UpdateList();
    }

    protected void ItemDataChanged(object sender, ListItem.ItemEventArgs e)
    {
        TroopTierVO troopTier = e.body as TroopTierVO;
        if (troopTier != null)
        {
            // Replaces the stored tier under its tier number. Bodies that are not a TroopTierVO
            // are ignored.
            manifestVO.city_trooptiers[troopTier.tier] = troopTier;
        }
    }

    public virtual object Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
        }
    }
    public virtual void Open()
    { }
    public virtual void Close()
    { }
}
