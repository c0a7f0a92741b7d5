/*
 * Builds the alliance research list, one row per research, and keeps the rows in a dictionary
 * keyed by research type so later job updates can find them. The mediator calls CreateContent,
 * which sets the tab labels and then calls CreateList. CreateList writes each row's level, icon,
 * title and a description whose parameters depend on the research category. The tab handlers store
 * a new row count and rebuild the list. Row clicks are passed on through clickItemHandler unless
 * that row's research is in progress. UpdateProgress and UpdateLevel change only rows that are
 * already in itemsDic, so CreateList must run before them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DI18n = PrivetorUtilities.DI18n;

public class AllianceResearchListPanel : DScrollList, IUIPage
{
    public event EventHandler<ListItem.ItemEventArgs> clickItemHandler;
    public event EventHandler OpeningComplete;
	public event EventHandler ClosingComplete;
	public event EventHandler GoBack;
	/// <summary>
	/// Row count for the current tab; below zero means no tab picked yet, so CreateList falls back to
	/// the "resource" count.
	/// </summary>
	private int count = -1;
	public TableView tableView;
    public ListItem itemTemplate;
	/// <summary>
	/// Maps each research type to its row. CreateList fills it, and UpdateProgress and UpdateLevel
	/// read it. It is null until CreateList first runs.
	/// </summary>
	public Dictionary<string, AllianceResearchListItem> itemsDic;
    public UICheckbox GeneralCheckBox;
    public UICheckbox DragonCheckBox;
    public UICheckbox TroopCheckBox;
    public UICheckbox WofReCheckBox;
    public UILabel GeneralLabel;
    public UILabel DragonLabel;
    public UILabel TroopLabel;
    public UILabel WofReLabel;
    public ManifestVO manifestVO;
    public PlayerVO playerVO;
	
    void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// The player and manifest passed in are stored but are not read in this class. The list itself
    /// is built from AllianceBaseProxy.
    /// </summary>
    public void CreateContent(ManifestVO vo, PlayerVO player)
    {
        manifestVO = vo;
        playerVO = player;
        GeneralLabel.text = DI18n.T("allianceresearch.tab.resource");
        DragonLabel.text = DI18n.T("allianceresearch.tab.dragon");
        TroopLabel.text = DI18n.T("allianceresearch.tab.troop");
        WofReLabel.text = DI18n.T("allianceresearch.tab.ava");
        CreateList();
    }

    /// <summary>
    /// Rebuilds every row from scratch. It keeps the count last set by a tab handler, or the
    /// "resource" count if no tab has been picked yet.
    /// </summary>
    public void CreateList()
    {
			// The dictionary is new here, so the Count check below always passes and the old rows
			// are always removed.
			itemsDic = new Dictionary<string, AllianceResearchListItem>();
			if (count < 0)
				count = CurrentTroopNumOfRowss ();
			if (itemsDic.Count == 0) {
				RemoveAll (true);
				AllianceResearchListItem newItem = null;

				// Rows come from the first count entries of ResearchManifest by index. count only
				// decides how many rows are built.
				for (int i = 0; i < count; i ++) {
					newItem = (AllianceResearchListItem)Instantiate (itemTemplate);
					this.AddItem (newItem.gameObject);
					newItem.Data =
						AllianceBaseProxy.Instance.ResearchManifest [i];
					newItem.level = AllianceBaseProxy.Instance.GetReseachLv(AllianceBaseProxy.Instance.ResearchManifest[i].type);
					newItem.UpdateContent ();
					newItem.image.spriteName = "alliancebase_" + AllianceBaseProxy.Instance.ResearchManifest [i].type.ToLower ();
					newItem.clickHandler += ItemPressed;
					// Keyed by type, so a repeated type keeps only the last row built for it.
					itemsDic [AllianceBaseProxy.Instance.ResearchManifest [i].type] = newItem;
					newItem.title.text = DI18n.T (
						"allianceresearch." + AllianceBaseProxy.Instance.ResearchManifest [i].type.ToLower () + ".name");
                    
                    // The description shows the stats of the maximum-level CSV row, looked up by
                    // the pair (type, max level).
                    int maxLevel = AllianceBaseProxy.Instance.GetMaxResearchLv(AllianceBaseProxy.Instance.ResearchManifest[i].type,
                        AllianceBaseProxy.Instance.ResearchManifest[i].max_level);

                    CSV_Research_List researchInfo = AllianceBaseProxy.Instance.FormInfo.allianceResearchInfo.GetItem<CSV_Research_List>(new string[] { AllianceBaseProxy.Instance.ResearchManifest[i].type,
                        maxLevel.ToString()});
					// A category not listed below leaves b empty, so the description is translated
					// with no parameters.
					Dictionary<string, object> b = new Dictionary<string, object>();
                    switch (researchInfo.category)
                    {
                        case "resource":
                            b = new Dictionary<string, object>();
                            b.Add(researchInfo.name.ToLower() + "_level", researchInfo.level);
                            // Fractions become percents: 0.05 is shown as 5, while 3 is shown as
                            // 3. The scaled value is written back into researchInfo.value.
                            researchInfo.value = researchInfo.value < 1 ? researchInfo.value * 100 : researchInfo.value;
                            b.Add(researchInfo.name.ToLower() + "_value", researchInfo.value.ToString());
                            break;
                        case "dragon":
                            b = new Dictionary<string, object>();
                            b.Add(researchInfo.name.ToLower() + "_level", researchInfo.level);
                            b.Add(researchInfo.name.ToLower() + "_value", researchInfo.value.ToString());
                            break;
                        case "troop":
                            b = new Dictionary<string, object>();
                            b.Add(researchInfo.name.ToLower() + "_level", researchInfo.level);
                            string targetNames = string.Empty;
                            // Names are joined with commas, so two targets give "A,B".
                            foreach (string target in researchInfo.target)
                            {
                                targetNames = targetNames + (targetNames.Length > 0 ? "," : "") + DI18n.T("troops." + target.ToLower() + ".name");
                            }
                            b.Add(researchInfo.name.ToLower() + "_target", targetNames);
                            float num = 0;
                            // The first nonzero stat wins, in the order melee, ranged, life,
                            // defense, speed, range. If all of them are zero, num stays 0.
                            do
                            {
                                if (researchInfo.melee != 0)
                                {
                                    num = researchInfo.melee;
                                    break;
                                }
                                if (researchInfo.ranged != 0)
                                {
                                    num = researchInfo.ranged;
                                    break;
                                }
                                if (researchInfo.life != 0)
                                {
                                    num = researchInfo.life;
                                    break;
                                }
                                if (researchInfo.defense != 0)
                                {
                                    num = researchInfo.defense;
                                    break;
                                }
                                if (researchInfo.speed != 0)
                                {
                                    num = researchInfo.speed;
                                    break;
                                }
                                if (researchInfo.range != 0)
                                {
                                    num = researchInfo.range;
                                    break;
                                }
                            }
                            while (false);
                            // Any value below 1 is scaled, including zero and negatives: a melee
                            // of 0.1 is shown as 10.
                            num = num < 1 ? num * 100 : num;
                            b.Add(researchInfo.name.ToLower() + "_value", num.ToString());
                            break;
                        case "ava":
                            b = new Dictionary<string, object>();
                            b.Add(researchInfo.name.ToLower() + "_level", researchInfo.level);
                            // Unlike the troop case, range is not checked here.
                            float val = 0;
                            // Here value is checked first, then the combat stats. val stays 0
                            // if every checked field is zero.
                            do
                            {
                                if (researchInfo.value != 0)
                                {
                                    val = researchInfo.value;
                                    break;
                                }
                                if (researchInfo.melee != 0)
                                {
                                    val = researchInfo.melee;
                                    break;
                                }
                                if (researchInfo.ranged != 0)
                                {
                                    val = researchInfo.ranged;
                                    break;
                                }
                                if (researchInfo.life != 0)
                                {
                                    val = researchInfo.life;
                                    break;
                                }
                                if (researchInfo.defense != 0)
                                {
                                    val = researchInfo.defense;
                                    break;
                                }
                                if (researchInfo.speed != 0)
                                {
                                    val = researchInfo.speed;
                                    break;
                                }
                            }
                            while (false);
                            // Always scaled by 100, whatever the size: 0.2 gives "20" and 3 gives
                            // "300".
                            b.Add(researchInfo.name.ToLower() + "_value", (val*100).ToString());
                            break;
                    }

					// The description key uses the CSV row's name, while the title key uses the
					// manifest type.
					newItem.description.text = DI18n.T (
						"allianceresearch." + researchInfo.name.ToLower () + ".description", b);
		        }
            }
    }

    /// <summary>
    /// Reloads the table view first, then rebuilds the rows with the current count.
    /// </summary>
    public void UpdateList()
    {
    	tableView.ReloadData ();
    	CreateList();
    }

    public void OnSelectGeneral()
    {
    	// Each tab handler sets count to the number of researches of that category and rebuilds
    	// the list.
    	count = CurrentNumOfRows("resource");
    	UpdateList();
    }
    public void OnSelectDragon()
    {
    	count = CurrentNumOfRows("dragon");
		UpdateList();    	
    }
    public void OnSelectTroop()
    {
    	count = CurrentNumOfRows("troop");
		UpdateList();  
    }
    public void OnSelectWofRe()
    {
    	count = CurrentNumOfRows("ava");
    	UpdateList();
    }
	
    /// <summary>
    /// sender must be an AllianceResearchListItem. A row whose research is in progress gives no
    /// click event.
    /// </summary>
    protected void ItemPressed(object sender, ListItem.ItemEventArgs e)
    {
    	if(!(sender as AllianceResearchListItem).inProgress)
    	{
        	this.clickItemHandler(this, e);			
    	}
    }

	public void UpdateProgress(JobVO vo)
	{
		// Reads the research name from the job's args dictionary. A name with no matching row is
		// ignored.
		var name =  (vo.args as Dictionary<string,object>)["research_name"].ToString();
			if(itemsDic.ContainsKey(name))
			{
				itemsDic [name].SetProgress(vo);
			}
	}

    /// <summary>
    /// Refreshes one row's level from AllianceBaseProxy and returns it to its normal state. An
    /// unknown type is ignored.
    /// </summary>
    public void UpdateLevel(JobVO vo)
    {
        if (itemsDic.ContainsKey(vo.research_type))
        {
            itemsDic[vo.research_type].level = AllianceBaseProxy.Instance.GetAllianceResearchlevel(vo.research_type);
            itemsDic[vo.research_type].UpdateContent();
            itemsDic[vo.research_type].ResetNormal();

        }
    }
	/// <summary>
	/// Despite its name, this returns the "resource" count, which is the default row count before
	/// any tab is picked.
	/// </summary>
	int CurrentTroopNumOfRowss()
    {

        return AllianceBaseProxy.Instance.GetResearchListByType("resource").Count;
    }

    int CurrentNumOfRows(string type)
    {
        return AllianceBaseProxy.Instance.GetResearchListByType( type ).Count;
    }

    public virtual object Data
    {
        get { return data; }
        set { data = value; }
    }

    #region DynamicList
    #endregion
    object data;
    public virtual void Open ()
    {
    }

    public virtual void Close ()
    {
    }
    #region Events
    #endregion
}
