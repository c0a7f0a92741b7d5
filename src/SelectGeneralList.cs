/*
 * Builds a filtered, sorted list of generals for a selection table, tracks which one is selected,
 * and exposes the chosen general. CreateGeneralList filters the given dictionary by march type and
 * by AvA march duty, sorts it with GeneralByRare, marks the first entry selected, updates the
 * title count, shows or hides a warning item, and reloads the TableView. The TableView then pulls
 * its rows through CellOfList and GetTotalNum. Selection lives in each UI_GeneralVO's selected
 * flag, and mainGeneral follows it through SetMainGeneral. A selection requested while _inited is
 * false is stored and replayed in BeforeOpen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SelectGeneralList : SwapPanelSubPage {

	public delegate void WarningHandler();
	/// <summary>
	/// Invoked through ClickWarningHandler when the warning item, shown only for an empty list, is
	/// clicked.
	/// </summary>
	public WarningHandler clickWarningHandler;

    public delegate void OnPopupGeneralDetail(GeneralVO vo, bool upgradeAndMerge);
    /// <summary>
    /// Called from OnClickIcon with upgradeAndMerge always false.
    /// </summary>
    public OnPopupGeneralDetail onPopupGeneralDetail;

	List<CityVO> cityList;

    public List<UI_GeneralVO> generallists = new List<UI_GeneralVO>();

    public SelectGeneralListItem generalItemTemplate;

	public WarningItem warningItem;

	public UILabel title;

    public TableView tableView;

	private WarningItem warning;

	/// <summary>
	/// Used only as the denominator of the title count; it stays 0 until SetCapacity is called.
	/// </summary>
	private int capacity;

	/// <summary>
	/// Static, so it is shared by every instance; it is assigned only in Awake, so later selection
	/// changes do not update it.
	/// </summary>
	public static GeneralVO getGeneral;
    public GeneralVO mainGeneral;

    protected virtual void Awake() { 

		title.text = PrivetorUtilities.DI18n.T("dialogs.march.select-general");

        // Wiring these delegates makes every ReloadData read its rows straight from generallists.
        tableView.itemForRowAtIndexPath = CellOfList;
		
		tableView.numOfRows = GetTotalNum;

        getGeneral = General;
        mainGeneral = General;
    }

	public void SetCapacity(int capacity) { 
		this.capacity = capacity;
	}

    /// <summary>
    /// Reports whether the general leads an AvA march or is an assistant of any march's lead
    /// general. For example, with one march led by general 7 whose assistantGeneralList is [12],
    /// both 7 and 12 return true. A missing proxy or delegate yields false.
    /// </summary>
    public bool IsGeneralBusyInAvA(int generalId)
    {
        AvAProxy avaProxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;

        List<AvABattleDelegate.AvAMarch> avaMarchs = null;

        if (avaProxy != null && avaProxy.BattleDelegate != null)
        {
            avaMarchs = avaProxy.BattleDelegate.AvAMarches;
        }

        if (avaMarchs != null)
        {
            for (int i = 0; i < avaMarchs.Count; i++)
            {
                if (avaMarchs[i].general_id == generalId)
                {
                    return true;
                }
                else
                { 
                    GeneralVO mainGV = GeneralProxy.Instance.GetGeneralById(avaMarchs[i].general_id);

                    if(mainGV != null)
                    {
                        if (mainGV.assistantGeneralList.Contains(generalId))
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// The previous entries are discarded and rebuilt as new UI_GeneralVO wrappers, so no old
    /// selected flags carry over.
    /// </summary>
    public virtual void CreateGeneralList(Dictionary<int, GeneralVO> generals, string type)
    {

		generallists.Clear();

        // PVP keeps generals that are not marched, assigned or defending, and not busy in AvA.
        // Arena generals survive only as the current arena troop's main general or its assistants.
        // For example, if troop general 3 has assistants [5], arena generals 3 and 5 stay and
        // arena general 8 is dropped.
        if (MarchType.PVP == type)
        {
            ArenaProxy.ArenaBaseInfoVO arenaBaseInfo = ArenaProxy.Instance.GetBaseInfoVO();
            // The troops dictionary is keyed by the troop index converted to a string.
            int mainGenId = arenaBaseInfo.troops[System.Convert.ToString(arenaBaseInfo.troop_index)].general;
            GeneralVO mainGV = GeneralProxy.Instance.GetGeneralById(mainGenId);

            foreach (KeyValuePair<int, GeneralVO> pair in generals)
            {
                if (pair.Value.is_marched == false &&
                    pair.Value.is_assigned == false &&
                    pair.Value.is_defense == false)
                {
                    if (pair.Value == null)
                    {
                        Debug.LogError("-----pair.Value == null");
                    }
                    if (IsGeneralBusyInAvA(pair.Value.id))
                    {
                        continue;
                    }

                    if (pair.Value.id == mainGenId)
                    {
                        generallists.Add(new UI_GeneralVO(pair.Value));
                    }
                    else if (mainGV != null && mainGV.assistantGeneralList.Contains(pair.Value.id))
                    {
                        generallists.Add(new UI_GeneralVO(pair.Value));
                    }
                    else if (pair.Value.is_arena == false)
                    {
                        generallists.Add(new UI_GeneralVO(pair.Value));
                    }
                }
            }
        }
        else if(type == MarchType.WALL_DEFENSE)
        {
            foreach (KeyValuePair<int, GeneralVO> pair in generals)
            {
                if (pair.Value.is_marched == false &&
                    pair.Value.is_arena == false && 
                    pair.Value.is_assigned == false)
                {
                    if (IsGeneralBusyInAvA(pair.Value.id))
                    {
                        continue;
                    }

                    generallists.Add(new UI_GeneralVO(pair.Value));
                }
            }
        }
        else
        {
            // Every other march type requires all four busy flags to be false.
            foreach (KeyValuePair<int, GeneralVO> pair in generals)
            {
                if (pair.Value.is_marched == false &&
                    pair.Value.is_arena == false &&
                    pair.Value.is_assigned == false && 
                    pair.Value.is_defense == false)
                {
                    if (IsGeneralBusyInAvA(pair.Value.id))
                    {
                        continue;
                    }

                    generallists.Add(new UI_GeneralVO(pair.Value));
                }
            }
        }
        // Highest quality comes first; ties go to lower skill_type, then higher level, then higher
        // id. Because ids break every tie, the order is fully determined.
        generallists.Sort(0, generallists.Count, new GeneralByRare());

		// NGUI colour codes wrap the label. With 5 generals and a capacity of 10, the count reads
		// "5/10".
		title.text = "[000000]" + PrivetorUtilities.DI18n.T("dialogs.general.list.card") + ":[693503]" +
    			(generallists.Count).ToString() + "/" + (capacity).ToString();

        if (generallists.Count == 0)
        {
            // The warning is instantiated once and then only toggled on later calls.
            if (warning == null)
            {
                warning = (WarningItem)GameObject.Instantiate(warningItem);

                warning.Label = PrivetorUtilities.DI18n.T("dialogs.march.no-general-tip");

                warning.transform.parent = transform;

                warning.transform.localPosition = new Vector3(34f, -85f, 0f);

                warning.transform.localScale = new Vector3(1f, 1f, 1f);

                warning.clickHandler = this.ClickWarningHandler;
            }
            else
            {
                warning.gameObject.SetActive(true);
            }
        }
        else
        {
            // The top-sorted general becomes the default selection, but mainGeneral is not changed
            // here.
            generallists[0].selected = true;

            if (warning != null)
            {
                warning.gameObject.SetActive(false);
            }
        }

		// The scroll resets before the reload, so a rebuilt list starts from its first row.
		tableView.ResetPosition();

        tableView.ReloadData();
    }

	public GeneralVO General
    {
        get
        {
            UI_GeneralVO uiGeneral = UIGeneral;

            if(uiGeneral != null)
            {
                return uiGeneral.vo;
            }

            return null;
        }
    }

    public UI_GeneralVO UIGeneral
    {
        get 
        {
            // Returns the first flagged entry; null when nothing is selected or the list is empty.
            foreach (var item in generallists)
            {
                if (item.selected)
                {
                    return item;
                }
            }

            return null;
        }
    }

    private void ClickWarningHandler()
    {
        clickWarningHandler();
    }

	/// <summary>
	/// Reuses a dequeued row when one is available, otherwise clones generalItemTemplate. Data and
	/// click handlers are bound only for indexes inside generallists.
	/// </summary>
	private ListItem CellOfList(TableView tableView, int index)
	{
		SelectGeneralListItem template =
		    tableView.DequeueReusableItem(SelectGeneralListItem.TypeName) as SelectGeneralListItem;
		
		if (template == null )
		{
            template = tableView.CreatNewItem(generalItemTemplate) as SelectGeneralListItem;
		}
		
		if (index >= 0 && index < GetTotalNum(tableView))
		{
            template.onClickHandler = this.OnClickHandler;
            template.onClickIcon = this.OnClickIcon;
            // mainGeneral is passed to each row, so every row is refreshed against the current
            // main general.
            template.updateContent(generallists[index], mainGeneral);
		}
		
		return template;
	}

	private int GetTotalNum(TableView tableView)
    {
		return generallists.Count;
	}

    protected virtual void OnClickHandler(UI_GeneralVO vo)
    {
		// Clearing every flag first keeps exactly one entry selected.
		foreach (var item in generallists)
        {
			item.selected = false;
		}
		
		vo.selected = true;

        SetMainGeneral(vo);

        tableView.ReloadData();
    }

	private void OnClickIcon(UI_GeneralVO vo)
	{
        onPopupGeneralDetail(vo.vo, false);
	}

	/// <summary>
	/// The first entry is forced to be selected. The previous selection is cleared only if it is a
	/// different general, so one selected entry remains.
	/// </summary>
	public void Reset()
    {
        UI_GeneralVO uiGeneral = UIGeneral;

        if (generallists.Count > 0)
        {
            generallists[0].selected = true;

            SetMainGeneral(generallists[0]);

            if(uiGeneral != null)
            {
                if(uiGeneral.vo.id != generallists[0].vo.id)
                {
                    uiGeneral.selected = false;
                }
            }
        }

		tableView.ReloadData();
	}

    /// <summary>
    /// These hold a selection requested before initialisation until BeforeOpen replays it.
    /// </summary>
    bool _lateInit = false;
    int _lateInitGeneralId = 0;

    public void SetCurrentSelectedGeneral(int generalid)
    {
        if(!_inited)
        {
            _lateInit = true;
            _lateInitGeneralId = generalid;
            return;
        }
        _lateInit = false;
        UI_GeneralVO g = UIGeneral;
        // Reselecting the current general returns early without a reload.
        if (g != null && g.vo.id == generalid)
            return;

        bool find = false;
        for (int i = 0; i < generallists.Count; i++)
        {
            if (generalid == generallists[i].vo.id)
            {
                generallists[i].selected = true;
                find = true;

                SetMainGeneral(generallists[i]);

                break;
            }
        }

        // If the id is not in the list, the old selection stays and only a reload happens. If it
        // is found, the old entry is unflagged after the new one is set.
        if(find)
        {
            if (g == null)
            {
                tableView.ReloadData();
                return;
            }

            g.selected = false;
        }

        tableView.ReloadData();
    }

    /// <summary>
    /// Virtual, so subclasses can react whenever the main general changes by click, reset or
    /// explicit selection.
    /// </summary>
    protected virtual void SetMainGeneral(UI_GeneralVO UIGeneral)
    { 
        mainGeneral = UIGeneral.vo;
    }

    public override void BeforeOpen()
    {
        base.BeforeOpen();
        // Replays the deferred request; by now the page is expected to be initialised.
        if(_lateInit)
        {
            SetCurrentSelectedGeneral(_lateInitGeneralId);
        }
    }
    /// <summary>
    /// Compares in ascending order of quality, reversed skill_type, level and id, then negates the
    /// result so the list sorts in the reverse of that order.
    /// </summary>
    class GeneralByRare : IComparer<UI_GeneralVO>
    {
        public int Compare(UI_GeneralVO l, UI_GeneralVO r)
        {
            int result = 0;
            if (l.vo.template.quality > r.vo.template.quality) result = 1;
            else if (l.vo.template.quality < r.vo.template.quality) result = -1;
            else
            {
                if (l.vo.template.skill_type < r.vo.template.skill_type) result = 1;
                else if (l.vo.template.skill_type > r.vo.template.skill_type)
                    result = -1;
                else
                {
                    if (l.vo.level > r.vo.level)
                        result = 1;
                    else if (l.vo.level < r.vo.level)
                        result = -1;
                    else
                    {
                        if (l.vo.id > r.vo.id)
                            result = 1;
                        else if (l.vo.id < r.vo.id)
                            result = -1;
                    }
                }
            }
            // Negating flips the ascending comparison. For example, quality 5 against 3 gives 1
            // and returns -1, so the quality 5 general sorts first.
            return -result;
        }
    }
}
