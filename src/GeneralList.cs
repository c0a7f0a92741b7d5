/*
 * A Unity list page that shows the player's generals in a TableView and lets the user pick one or
 * several of them for a purpose named by a source string (upgrade, merge, assign, assistant), or
 * just browse them when no source is set. Init binds the table callbacks and creates the shared
 * lists. SetSource then records the purpose, main general and callbacks, and restores or resets
 * the filter. OnOpen builds filtered_lists under that source's eligibility rules, and UpdateUI
 * narrows it by race and skill, sorts it with one of the nested comparers and refreshes the labels
 * and buttons. Cell clicks return through OnClickHandler and OnClickGeneral, and picks are
 * reported through backHandler followed by selectResultHandler. Single mode reports at once, multi
 * mode from OnClickConfirm, and the one UI_General_option instance is handed to every cell, so
 * rows see the current mode and selection count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class GeneralList : MonoBehaviour, IUIPage
{
    public TableView tableView;

    public GeneralListItem itemTemplate;

    /// <summary>
    /// Source of all candidates. OnOpen iterates its values on every open, so it must be set by
    /// Init before SetSource.
    /// </summary>
    public Dictionary<int, GeneralVO> generalList;

    /// <summary>
    /// Receives the chosen generals. It is replaced on each SetSource, and null means picks
    /// complete without being reported.
    /// </summary>
    private SelectResultHandler selectResultHandler;

    /// <summary>
    /// Called by the back button and before each result is reported; nothing else in this class
    /// deactivates the page.
    /// </summary>
    public ClickHandler backHandler;

    /// <summary>
    /// Given the live option and filter objects when the sort button is pressed. A changed filter
    /// can come back through SetFilter, after which UpdateUI must run, since SetFilter only stores
    /// it.
    /// </summary>
    public SortHandler sortHandler;

    /// <summary>
    /// Invoked by RaisePopupGeneralDetail without a null check, so it must be assigned whenever
    /// PopupGeneralDetailEnabled is true.
    /// </summary>
    public PopupGeneralDetail popupGeneralDetail;

    /// <summary>
    /// Fired at the start of every OnOpen, before the list is rebuilt.
    /// </summary>
    public System.Action OpenHandler;

    public delegate void ClickHandler();

    public delegate void SelectResultHandler(List<GeneralVO> lists);

    public delegate void SortHandler(UI_General_option option, UI_Filter_option filter_option);

    public delegate void PopupGeneralDetail(GeneralVO vo, bool upgradeAndMerge);

    /// <summary>
    /// Per-opening mode: source, multi, subGeneral, main general, skill type and selection count.
    /// Created once in Init and mutated by SetSource rather than replaced, so cells holding it see
    /// each update.
    /// </summary>
    private UI_General_option option;

    private UI_Filter_option filter_option;

    /// <summary>
    /// The filter that SetFilter displaced. It stays null until SetFilter is first called, which
    /// makes RestoreFIlterOption reset the filter.
    /// </summary>
    private UI_Filter_option pre_filter_option;

    /// <summary>
    /// Set by any row click and cleared by SetSource, so OnClickConfirm can treat an untouched
    /// confirm as back.
    /// </summary>
    private bool isClicked;

    /// <summary>
    /// Candidates that passed the source rules in OnOpen. Their selected flags live here, and
    /// OnClickConfirm reads this list, so generals hidden by the current filter but selected
    /// earlier are still returned.
    /// </summary>
    private List<UI_GeneralVO> filtered_lists;

    /// <summary>
    /// Generals to pre-mark as selected on the next OnOpen, which consumes the list and sets it to
    /// null.
    /// </summary>
    private List<GeneralVO> init_selected_lists;

    private List<GeneralVO> selected_lists;

    /// <summary>
    /// What the table shows: filtered_lists narrowed and sorted by UpdateUI. It is null until the
    /// first UpdateUI, and GetTotalNum reports that as zero rows.
    /// </summary>
    private List<UI_GeneralVO> sort_lists;

    /// <summary>
    /// Only used for the count label; it is zero until SetCapacity is called.
    /// </summary>
    private int capacity;

    public UIImageButton btBack;

    public UIImageButton btConfirm;

    public UIImageButton btSort;

    public UILabel ui_card;

    public UILabel ui_nogeneral;

    public UILabel ui_title;

    public UILabel ui_sort_lbl;

    public UILabel ui_confirm_lbl;

    /// <summary>
    /// Main general of the previous opening, kept only when that opening was an upgrade sub-general
    /// pick; RestoreFIlterOption compares it with the new main general.
    /// </summary>
    private GeneralVO preMainGeneralvo;

    private object data;

    /// <summary>
    /// When false, RaisePopupGeneralDetail drops detail requests from both click paths.
    /// </summary>
    public bool PopupGeneralDetailEnabled = true;

    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;

    private void RaisePopupGeneralDetail(GeneralVO vo, bool upgradeAndMerge)
    {
        if(this.PopupGeneralDetailEnabled)
        {
            this.popupGeneralDetail(vo, upgradeAndMerge);
        }
    }

    // Use this for initialization
    void Awake()
    {
        // Created here with empty lists so RestoreFIlterOption can clear and refill them in place
        // without null checks.
        this.filter_option = new UI_Filter_option();
        this.filter_option.races = new List<int>();
        this.filter_option.skills = new List<int>();
    }

    void Start()
    {
    }

    /// <summary>
    /// Must run before SetSource, because it creates selected_lists, filtered_lists and option,
    /// which SetSource and OnOpen use without null checks. The table reloads here while sort_lists
    /// is still null, so it starts with zero rows.
    /// </summary>
    public void Init(Dictionary<int, GeneralVO> list)
    {
        this.generalList = list;
        this.selected_lists = new List<GeneralVO>();
        this.filtered_lists = new List<UI_GeneralVO>();
        this.option = new UI_General_option();
        this.tableView.itemForRowAtIndexPath = new TableView.GetItem(this.CellOfList);
        this.tableView.numOfRows = new TableView.NumOfRows(this.GetTotalNum);
        this.tableView.ResetPosition();
        this.tableView.ReloadData();
    }

    /// <summary>
    /// Prepares and opens the page for one use. Only upgradeGeneralId turns subGeneral into
    /// multi-select; mergeGeneralId copies subGeneral as given, and assistantGeneralId sets it from
    /// whether a main general is passed. Every other source ends with multi and subGeneral both
    /// false. Example: ("upgradeGeneralId", true, h, main) gives multi = true and subGeneral =
    /// true; ("assignGeneralId", true) gives both false.
    /// </summary>
    public void SetSource(string source, bool subGeneral = false, SelectResultHandler handler = null, GeneralVO mainGeneralvo = null, List<GeneralVO> init_selected_lists = null, int skill_type = 0)
    {
        //restore before selected vos
        if (this.option.source != null && this.option.source == "upgradeGeneralId" && this.option.subGeneral)
        {
            // Read before option.source and mainGeneralvo are overwritten below; the previous main
            // general survives only when the last opening was a multi upgrade pick.
            this.preMainGeneralvo = this.option.mainGeneralvo;
        }
        else
        {
            this.preMainGeneralvo = null;
        }

        this.option.source = source;
        this.isClicked = false;
        this.option.multi = false;
        this.option.subGeneral = false;
        if (this.option.source == "upgradeGeneralId")
        {
            this.option.multi = subGeneral;
            this.option.subGeneral = this.option.multi ? true : false;
        }
        else if (this.option.source == "assistantGeneralId")
        {
            this.option.subGeneral = mainGeneralvo != null;
        }
        else if (source == "mergeGeneralId")
        {
            this.option.subGeneral = subGeneral;
        }

        this.option.mainGeneralvo = mainGeneralvo;
        this.option.skill_type = skill_type;
        this.selectResultHandler = handler;
        // Cleared even in single mode, so a list handed to an earlier selectResultHandler is
        // emptied here.
        this.selected_lists.Clear();
        this.init_selected_lists = init_selected_lists;

        // restore filter option
        this.RestoreFIlterOption();

        // The filter has to be settled before OnOpen, whose UpdateUI applies it.
        this.OnOpen();
    }

    /// <summary>
    /// Compares rare, time and the race and skill lists. A null on either side counts as different,
    /// so a missing previous filter always forces a reset.
    /// </summary>
    private bool IsEqualFilterOption(UI_Filter_option option1, UI_Filter_option option2)
    {
        if (option1 == null || option2 == null)
        {
            return false;
        }

        // Nullable comparison: null equals only null, so null and false differ.
        bool? rare1 = option1.rare;
        bool? rare2 = option2.rare;
        if (rare1 != rare2)
        {
            return false;
        }

        bool? time1 = option1.time;
        bool? time2 = option2.time;
        if (time1 != time2)
        {
            return false;
        }

        if (!this.IsEqualListInt(option1.races, option2.races))
        {
            return false;
        }

        if (!this.IsEqualListInt(option1.skills, option2.skills))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Equal when both lists are null, or when the counts match and each element of list1 is found
    /// in list2. Order is ignored, so [1,2] equals [2,1].
    /// </summary>
    private bool IsEqualListInt(List<int> list1, List<int> list2)
    {
        if ((list1 == null && list2 != null) || (list1 != null && list2 == null))
        {
            return false;
        }

        if (list1 != null && list2 != null)
        {
            if (list1.Count != list2.Count)
            {
                return false;
            }

            for (int i = 0; i < list1.Count; ++i)
            {
                if (!list2.Contains(list1[i]))
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Keeps the current filter only when reopening a multi upgrade pick for the same main general
    /// whose filter matches the one SetFilter last replaced; in that case option.mainGeneralvo is
    /// dereferenced, so such an open needs a main general. Otherwise the filter is reset in place:
    /// rare false, time null, no skills, and races 0 to 3 unless the source is assignGeneralId with
    /// subGeneral set.
    /// </summary>
    private void RestoreFIlterOption()
    {
        // if one general is selected before, keep selected vos when entr
        if (this.option.source == "upgradeGeneralId" && this.option.subGeneral && this.preMainGeneralvo != null
                && this.option.mainGeneralvo.id == this.preMainGeneralvo.id && this.IsEqualFilterOption(this.pre_filter_option, this.filter_option))
        {
            // Leaving filter_option untouched also keeps its sort choice from the last opening.
            return;
        }

        // reset filter option
        this.filter_option.rare = false;
        // With rare left false rather than null, UpdateUI's rare branch applies, so a fresh
        // opening sorts by the rare comparer with highest quality first.
        this.filter_option.time = null;
        filter_option.races.Clear();
        filter_option.skills.Clear();
        // The race filter in UpdateUI drops every general whose skill_type is not listed, so these
        // four values decide which skill types are shown at first.
        if ((this.option.source == "upgradeGeneralId" && this.option.subGeneral) ||
            !(this.option.source == "assignGeneralId" && this.option.subGeneral))
        {
            filter_option.races.Add(0);
            filter_option.races.Add(1);
            filter_option.races.Add(2);
            filter_option.races.Add(3);
        }
    }

    /// <summary>
    /// Stores the new filter and remembers the displaced one for RestoreFIlterOption; it does not
    /// refresh the list, so UpdateUI must follow. Passing the current object back makes both fields
    /// the same instance, which later compares as unchanged.
    /// </summary>
    public void SetFilter(UI_Filter_option option)
    {
        //save filter option for later restoring
        this.pre_filter_option = this.filter_option;

        this.filter_option = option;
    }

    /// <summary>
    /// Row factory for the TableView. It reuses a dequeued cell or creates one from itemTemplate,
    /// then binds it to sort_lists[index] with the selection callback, the detail callback and the
    /// shared option. An out-of-range index returns the cell unbound.
    /// </summary>
    private ListItem CellOfList(TableView tableView, int index)
    {
        GeneralListItem cellView = tableView.DequeueReusableItem(GeneralListItem.TypeName) as GeneralListItem;
        if (cellView == null)
        {
            cellView = tableView.CreatNewItem(itemTemplate) as GeneralListItem;
        }
        if (index >= 0 && index < this.GetTotalNum(tableView))
        {
            cellView.Init(sort_lists[index], OnClickHandler, option, OnClickGeneral);
        }
        return cellView;
    }

    private int GetTotalNum(TableView tableView)
    {
        return sort_lists == null ? 0 : sort_lists.Count;
    }

    public object Data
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

    /// <summary>
    /// True when the general leads one of the AvA battle's marches or appears in a march leader's
    /// assistantGeneralList; marches whose leader GeneralProxy cannot find are skipped. The
    /// AvAProxy result is dereferenced directly, so the proxy must be registered. OnOpen calls this
    /// once per candidate, and inside the pair loop for the merge main list.
    /// </summary>
    private bool isMarchedInAvA(int generalId)
    {
        AvAProxy avaProxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
        if (avaProxy.BattleDelegate.AvAMarches != null)
        {
            for (int i = 0; i < avaProxy.BattleDelegate.AvAMarches.Count; i++)
            {
                if (avaProxy.BattleDelegate.AvAMarches[i].general_id == generalId)
                {
                    return true;
                }
                else if (GeneralProxy.Instance.GetGeneralById(avaProxy.BattleDelegate.AvAMarches[i].general_id) == null)
                {
                    continue;
                }
                else if (GeneralProxy.Instance.GetGeneralById(avaProxy.BattleDelegate.AvAMarches[i].general_id).assistantGeneralList.Contains(generalId))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Rebuilds filtered_lists from generalList under the rules of option.source, marks
    /// init_selected_lists, then hands off to UpdateUI. The sort button is re-enabled first because
    /// only the assign branch hides it.
    /// </summary>
    private void OnOpen()
    {
        if (this.OpenHandler != null)
        {
            this.OpenHandler();
        }
        //generate filterd list
        this.filtered_lists.Clear();
        btSort.gameObject.SetActive(true);
        if (option.source == "upgradeGeneralId")
        {
            //fill list
            if (!option.multi)
            {
                // Single upgrade pick: every general is offered, with no status checks.
                foreach (var item in generalList)
                {
                    this.filtered_lists.Add(new UI_GeneralVO(item.Value));
                }
            }
            else
            {
                // Multi upgrade pick of feeder generals, which needs option.mainGeneralvo set. It
                // excludes the main general and any general that is marched, assigned, in arena or
                // defense, in an AvA march, or above the main general in template quality.
                foreach (var item in generalList)
                {
                    if (item.Value.id == option.mainGeneralvo.id) continue; //移除主将
                    if (item.Value.is_marched
                        || item.Value.is_assigned
                        || item.Value.is_arena
                        || item.Value.is_defense
                        || item.Value.template.quality > option.mainGeneralvo.template.quality
                        || this.isMarchedInAvA(item.Value.id))
                    {
                        //移除状态不对的武将
                        continue;
                    }

                    var newItem = new UI_GeneralVO(item.Value);
                    // sameSkillsCount counts main-general skills that the candidate also has. Both
                    // loops stop at the first skill whose unlockLevel exceeds its owner's level,
                    // so only the leading unlocked run on each side is compared. Example: main
                    // unlocked A, B and candidate unlocked A, C give 1.
                    newItem.sameSkillsCount = 0;
                    //计算相同技能数
                    for (int i = 0; i < option.mainGeneralvo.skills.Count && option.mainGeneralvo.level >= option.mainGeneralvo.skills[i].unlockLevel; ++i)
                    {
                        var mainGeneralSkillId = option.mainGeneralvo.skills[i].id;
                        for (int j = 0; j < newItem.vo.skills.Count && newItem.vo.level >= newItem.vo.skills[j].unlockLevel; ++j)
                        {
                            if (mainGeneralSkillId == newItem.vo.skills[j].id)
                            {
                                newItem.sameSkillsCount += 1;
                                break;
                            }

                            //排除暂时无法生效的技能卡
                            if (newItem.vo.skills[j].template.category == GeneralConsts.SkillCategory.skillupgrade.ToString() && option.mainGeneralvo.skills.Count >= Convert.ToInt32(newItem.vo.skills[j].template.target))
                            {
                                // A skill-upgrade card whose template target, parsed as an
                                // integer, is at most the main general's skill count ends the scan
                                // for this main skill, so the candidate's later skills are not
                                // matched against it. A non-numeric target makes Convert.ToInt32
                                // throw.
                                break;
                            }
                        }

                    }
                    this.filtered_lists.Add(newItem);
                }
            }

        }
        else if (option.source == "mergeGeneralId")
        {
            // Merge partners match by equal name, or by a template name ending in this suffix
            // together with equal quality.
            string suffix = "merge";
            if (option.subGeneral)
            {
                // Sub-general pick for a merge. Besides the name rule, the candidate needs the
                // same merged_times as the main general and no march, assignment, arena, defense
                // or AvA duty.
                foreach (var item in generalList)
                {
                    if (item.Value.id == option.mainGeneralvo.id) continue; //移除主将
                    if (item.Value.is_marched
                        || item.Value.is_assigned
                        || item.Value.is_arena
                        || item.Value.is_defense)
                    {
                        continue;
                    }

                    if (!(item.Value.name == this.option.mainGeneralvo.name || 
                                (item.Value.template.name.EndsWith(suffix) && 
                                 item.Value.quality == this.option.mainGeneralvo.quality)))
                    {
                        //先可以和主将合体
                        continue;
                    }

                    if (item.Value.merged_times != this.option.mainGeneralvo.merged_times 
                        || this.isMarchedInAvA(item.Value.id))
                    {
                        //主副将可合剂次数不同
                        continue;
                    }

                    this.filtered_lists.Add(new UI_GeneralVO(item.Value));
                }
            }
            else
            {
                // Main-general pick for a merge: a general is listed only if at least one other
                // general could merge into it, which makes the scan quadratic in the number of
                // generals. Example: two same-name generals, each at merged_times 1 of max 3, are
                // both listed.
                foreach (var primaryItem in generalList)
                {
                    //合武将
                    bool shouldAdd = false;
                    foreach (var secondaryItem in generalList)
                    {
                        // Checked inside the inner loop, so a fully merged primary finds no
                        // partner and is never listed.
                        if (primaryItem.Value.merged_times == primaryItem.Value.max_merge_times)
                        {
                            //满级
                            continue;
                        }

                        if (primaryItem.Value.id == secondaryItem.Value.id) continue;
                        if (!(primaryItem.Value.name == secondaryItem.Value.name
                            || (secondaryItem.Value.template.name.EndsWith(suffix) &&
                            primaryItem.Value.quality == secondaryItem.Value.quality)))
                        {
                            //不能合并
                            continue;
                        }

                        if (primaryItem.Value.merged_times != secondaryItem.Value.merged_times
                            || this.isMarchedInAvA(primaryItem.Value.id))
                        {
                            //可合并次数不同
                            continue;
                        }

                        shouldAdd = true;
                        break;
                    }

                    if (shouldAdd)
                    {
                        this.filtered_lists.Add(new UI_GeneralVO(primaryItem.Value));
                    }
                }
            }
        }
        else if (option.source == "assignGeneralId")
        {
            // Assignment pick: sorting is hidden, and candidates must match option.skill_type and
            // have template quality of at least 1. They must also have no march, arena, defense or
            // AvA duty.
            this.btSort.gameObject.SetActive(false);
            foreach (var item in generalList)
            {
                if (item.Value.is_marched
                    || item.Value.is_arena
                    || item.Value.is_defense 
                    || item.Value.template.skill_type != option.skill_type
                    || item.Value.template.quality < 1 //不能选择一星武将
                    || this.isMarchedInAvA(item.Value.id))
                {
                    continue;
                }
                this.filtered_lists.Add(new UI_GeneralVO(item.Value));
            }
        }
        else if (option.source == "assistantGeneralId")
        {
            // Assistant pick with a main general: only quality above 2, and never the main general
            // itself, its current assistants or any busy general.
            if (option.subGeneral)
            {
                foreach (var item in generalList)
                {
                    if (item.Value.quality <= 2 || option.mainGeneralvo.assistantGeneralList.Contains(item.Value.id) ||
                        item.Value.id == option.mainGeneralvo.id || item.Value.is_marched || item.Value.is_assigned ||
                        item.Value.is_arena || item.Value.is_defense || this.isMarchedInAvA(item.Value.id))
                    {
                        continue;
                    }

                    this.filtered_lists.Add(new UI_GeneralVO(item.Value));
                }
            }
            else
            {
                // Without a main general the same quality and duty rules apply, with no
                // assistant-list check.
                foreach (var item in generalList)
                {
                    if (item.Value.quality <= 2 || item.Value.is_marched || item.Value.is_arena ||
                        item.Value.is_defense 
                        || item.Value.is_assigned || this.isMarchedInAvA(item.Value.id))
                    {
                        continue;
                    }
                    this.filtered_lists.Add(new UI_GeneralVO(item.Value));
                }
            }
        }
        else
        {
            // Browse mode or any other source: every general is listed.
            foreach (var item in generalList)
            {
                this.filtered_lists.Add(new UI_GeneralVO(item.Value));
            }
        }

        // filter selected
        this.option.cur_selected_count = 0;
        // Entries whose general equals (==) one in init_selected_lists are marked and counted, so
        // the multi-select count starts from them. Generals excluded above stay unmarked and
        // uncounted.
        if (this.init_selected_lists != null)
        {
            foreach (var vo in filtered_lists)
            {
                foreach (var item in init_selected_lists)
                {
                    if (vo.vo == item)
                    {
                        vo.selected = true;
                        this.option.cur_selected_count += 1;
                        break;
                    }
                }
            }
            // Cleared so the pre-selection applies once per SetSource.
            this.init_selected_lists = null;
        }

        this.UpdateUI();
    }

    /// <summary>
    /// Derives sort_lists from filtered_lists using the current filter, then resets the table and
    /// refreshes labels and buttons. It can run alone after SetFilter to apply a new filter without
    /// rebuilding candidates.
    /// </summary>
    public void UpdateUI()
    {
        // apply filter

        this.sort_lists = this.filtered_lists;
        // With no filter, sort_lists is filtered_lists itself; otherwise FindAll makes a new list,
        // so sorting never reorders filtered_lists.
        if (this.filter_option != null)
        {
            // race
            this.sort_lists = this.sort_lists.FindAll(
                    delegate(UI_GeneralVO l)
            {
                // Keeps a general only if its template skill_type is one of the listed races, so
                // an empty races list hides every general.
                foreach (int race in this.filter_option.races)
                {
                    if (l.vo.template.skill_type == race)
                    {
                        return true;
                    }
                }

                return false;
            }
                );

            // skill
            if (this.filter_option.skills != null && this.filter_option.skills.Count > 0)
            {
                // Requires every listed skill id, matched against each skill's template id, not
                // just one; an empty skill list skips this step.
                this.sort_lists = this.sort_lists.FindAll(
                        delegate(UI_GeneralVO l)
                {
                    foreach (int skill in this.filter_option.skills)
                    {
                        bool hasSkill = false;
                        foreach (GeneralVO.GeneralSkill gs in l.vo.skills)
                        {
                            if (gs.template.id == skill)
                            {
                                hasSkill = true;
                                break;
                            }
                        }

                        if (!hasSkill)
                        {
                            return false;
                        }
                    }

                    return true;
                }
                    );
            }

            //// sort by rare and time
            if (this.option.source == "upgradeGeneralId" && this.option.multi)
            {
                // Multi upgrade picks sort with sameSkillsCount first, other lists with the plain
                // comparers. Rare wins over time, and with both null the filtered order stays as
                // built.
                if (this.filter_option.rare != null)
                {
                    this.sort_lists.Sort(0, this.sort_lists.Count, new GeneralBySameSkillWithRare(this.filter_option.rare));
                }
                else if (this.filter_option.time != null)
                {
                    this.sort_lists.Sort(0, this.sort_lists.Count, new GeneralBySameSkillWithTime(this.filter_option.time));
                }
            }
            else
            {
                if (this.filter_option.rare != null)
                {
                    this.sort_lists.Sort(0, this.sort_lists.Count, new GeneralByRare(this.filter_option.rare));
                }
                else if (this.filter_option.time != null)
                {
                    this.sort_lists.Sort(0, this.sort_lists.Count, new GeneralByTime(this.filter_option.time));

                }
            }

            // move temple to front
            for (int i = 0; i < this.sort_lists.Count; ++i)
            {
                // Entries with id -1 and then -2 move to index 0. Because -2 moves last, it ends
                // first and -1 second when both exist, and only the first match of each moves.
                if (this.sort_lists[i].vo.id == -1)
                {
                    UI_GeneralVO temple = this.sort_lists[i];
                    this.sort_lists.RemoveAt(i);
                    this.sort_lists.Insert(0, temple);
                    break;
                }
            }

            for (int i = 0; i < this.sort_lists.Count; ++i)
            {
                if (this.sort_lists[i].vo.id == -2)
                {
                    UI_GeneralVO temple = this.sort_lists[i];
                    this.sort_lists.RemoveAt(i);
                    this.sort_lists.Insert(0, temple);
                    break;
                }
            }
        }

        if (this.option.multi)
        {
            // Multi-select uses a different clip rectangle than single-select. The panel is then
            // re-adapted and returned to its origin before the data is reloaded.
            this.tableView.dragPanel.GetComponent<UIPanel>().clipRange = new Vector4(320f, -275f, 640f, 550f);
        }
        else
        {
            this.tableView.dragPanel.GetComponent<UIPanel>().clipRange = new Vector4(320f, -315f, 640f, 630f);
        }

        this.tableView.dragPanel.transform.GetComponent<ScreenAdapter>().Adapt();
        this.tableView.dragPanel.transform.localPosition = new Vector3(0, 0, 0);
        this.tableView.ResetPosition();
        this.tableView.ReloadData();
        string color = "[ffffff]";
        // The count is of rows left after filtering, not of all generals. It switches to the
        // second color tag once it exceeds capacity, for example 51 rows with capacity 50.
        if (this.sort_lists.Count > this.capacity)
        {
            color = "[dc0001]";
        }
        ui_card.text = "[f9e1bc]" + DI18n.T("dialogs.general.list.card") + ": " + color + this.sort_lists.Count.ToString() + "/" + this.capacity;

        // Each call resets both buttons: back is hidden in browse mode (no source), and confirm is
        // shown only in multi mode.
        this.btBack.gameObject.SetActive(true);
        this.btConfirm.gameObject.SetActive(false);
        if (string.IsNullOrEmpty(this.option.source))
        {
            this.btBack.gameObject.SetActive(false);
        }

        if (this.option.multi)
        {
            this.btConfirm.gameObject.SetActive(true);
        }

        // An empty result swaps the table for the no-general label.
        if (this.sort_lists.Count == 0)
        {
            this.ui_nogeneral.gameObject.SetActive(true);
            this.tableView.gameObject.SetActive(false);
        }
        else
        {
            this.ui_nogeneral.gameObject.SetActive(false);
            this.tableView.gameObject.SetActive(true);
        }

        this.ui_title.text = DI18n.T("dialogs.general.list.title");
        this.ui_nogeneral.text = DI18n.T("dialogs.general.list.nogeneral");
        this.ui_sort_lbl.text = DI18n.T("dialogs.general.list.sort");
        this.ui_confirm_lbl.text = DI18n.T("common.confirm");
    }

    public void Open()
    {
    }

    public void Close()
    {
    }

    /// <summary>
    /// Ignored in browse mode, where the back button is also hidden.
    /// </summary>
    private void OnClickBack()
    {
        if (!(string.IsNullOrEmpty(this.option.source)))
        {
            if (this.backHandler != null)
            {
                backHandler();
            }
        }
    }

    private void OnClickSort()
    {
        if (this.sortHandler != null)
        {
            this.sortHandler(this.option, this.filter_option);
        }
    }

    // list set
    private void OnClickConfirm()
    {
        //allow canceling multiple selection
        if (!(this.isClicked))
        {
            // No row was clicked since SetSource, so confirm acts as back: the pre-selection is
            // not reported and selectResultHandler is not called.
            this.OnClickBack();
            return;
        }
        // construct selected items
        this.selected_lists.Clear();
        // Reads filtered_lists rather than sort_lists, so selections hidden by the current filter
        // are still included.
        foreach (UI_GeneralVO item in this.filtered_lists)
        {
            if (item.selected)
            {
                this.selected_lists.Add(item.vo);
            }
        }

        // backHandler runs before the result is reported. The handler gets a copy, so later clears
        // of selected_lists do not touch it.
        if (this.backHandler != null)
        {
            this.backHandler();
        }

        if (this.selectResultHandler != null)
        {
            var lists = new List<GeneralVO>();
            lists.AddRange(this.selected_lists);
            this.selectResultHandler(lists);
        }
    }

    private void TurnGrey()
    {
        this.tableView.ReloadData();
    }

    /// <summary>
    /// Row selection. Multi mode toggles the row and keeps option.cur_selected_count in step, and
    /// browse mode opens details. Any other mode completes a single pick, possibly after a warning
    /// dialog.
    /// </summary>
    private void OnClickHandler(GeneralListItem item, UI_GeneralVO vo)
    {
        this.isClicked = true;
        if (this.option.multi)
        {
            // This holds the count before the toggle. The table reloads when the count reaches 6
            // or leaves 6, as in 5 to 6 or 6 to 5, so every cell can redraw against the shared
            // count; other changes refresh only this cell.
            int flage = this.option.cur_selected_count;
            if (vo.selected)
            {
                this.option.cur_selected_count -= 1;
            }
            else 
            {
                this.option.cur_selected_count += 1;
            }

            vo.selected = !vo.selected;

            if (this.option.cur_selected_count == 6)
            {
                this.TurnGrey();
            }

            if (flage == 6)
            {
                this.TurnGrey();
            }
            item.UpdateContent();
        }
        else if (string.IsNullOrEmpty(this.option.source))
        {
            this.RaisePopupGeneralDetail(vo.vo, true);

            return;
        }
        else
        {
            // 大于主将的战法，进行提醒
            bool isSkillLevelGreater = false;
            //check if selected skill is greater than main general 
            if (this.option.subGeneral)
            {
                // Warns when the candidate holds a skill of the main general at a higher level,
                // comparing only each side's leading unlocked skills. Example: main has skill A at
                // level 2 and candidate A at level 3, so the dialog is shown.
                int mainGeneralSkillId = 0;
                for (int i = 0; i < this.option.mainGeneralvo.skills.Count && this.option.mainGeneralvo.level >= this.option.mainGeneralvo.skills[i].unlockLevel; ++i)
                {
                    mainGeneralSkillId = this.option.mainGeneralvo.skills[i].id;
                    for (int j = 0; j < vo.vo.skills.Count && vo.vo.level >= vo.vo.skills[j].unlockLevel; ++j)
                    {
                        if (mainGeneralSkillId == vo.vo.skills[j].id && vo.vo.skills[j].level > this.option.mainGeneralvo.skills[i].level)
                        {
                            isSkillLevelGreater = true;
                            break;
                        }
                    }
                    if (isSkillLevelGreater)
                    {
                        break;
                    }
                }
            }
            // The dialog's callback performs the same back, add and report steps as below, so
            // nothing is selected until that callback runs.
            if (this.option.subGeneral && isSkillLevelGreater) 
            {
                // pop confirm dialog
                ConfirmationVO confirm = new ConfirmationVO(DI18n.T("dialogs.generalevolve.levelhigh"), 
                                                              DI18n.T("dialogs.title.chatrotator"), false, 
                                                              ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT, 
                                                              DI18n.T("common.ok"),
                                                              delegate()
                {
                    if (this.backHandler != null)
                    {
                        this.backHandler();
                    }
                    this.selected_lists.Add(vo.vo);
                    if (this.selectResultHandler != null)
                    {
                        this.selectResultHandler(this.selected_lists);
                    }
                });

                ApplicationFacade.Instance.PopupConfirmDialog(confirm);
                return;
            }


            // Single pick: back first, then the result. The handler receives selected_lists
            // itself, which the next SetSource clears.
            if (this.backHandler != null)
            {
                backHandler();
            }

            this.selected_lists.Add(vo.vo);
            if (this.selectResultHandler != null)
            {
                this.selectResultHandler(this.selected_lists);
            }
        }
    }

    /// <summary>
    /// Detail request from a cell; upgradeAndMerge is true only in browse mode.
    /// </summary>
    private void OnClickGeneral(GeneralListItem item, UI_GeneralVO vo)
    {
        if (string.IsNullOrEmpty(this.option.source))
        {
            this.RaisePopupGeneralDetail(vo.vo, true);
        }
        else
        {
            this.RaisePopupGeneralDetail(vo.vo, false);
        }
    }

    /// <summary>
    /// Sets the limit shown in the count label, which takes effect at the next UpdateUI.
    /// </summary>
    public void SetCapacity(int capacity)
    {
        this.capacity = capacity;
    }

    /// <summary>
    /// Orders by template quality, then skill-card status, merged_times, level and id. desc true
    /// gives ascending order and false or null reverses it, so the rare = false default lists
    /// highest quality first. The id tie-break means generals with different ids never compare
    /// equal.
    /// </summary>
    private class GeneralByRare : IComparer<UI_GeneralVO>
    {
        public bool? desc;

        public GeneralByRare(bool? desc)
        {
            this.desc = desc;
        }

        /// <summary>
        /// A general counts as a skill card if any of its skills is in the skillupgrade category;
        /// the other three comparers carry identical copies.
        /// </summary>
        private bool IsSkillCard(List<GeneralVO.GeneralSkill> skills)
        {
            foreach (var skill in skills)
            {
                if (skill.template.category == GeneralConsts.SkillCategory.skillupgrade.ToString())
                {
                    return true;
                }
            }

            return false;
        }

        public int Compare(UI_GeneralVO l, UI_GeneralVO r)
        {
            int sign = 0;
            if (l.vo.template.quality > r.vo.template.quality)
            {
                sign = 1;
            }
            else if (l.vo.template.quality < r.vo.template.quality)
            {
                sign = -1;
            }
            else if (this.IsSkillCard(l.vo.skills) && !this.IsSkillCard(r.vo.skills))
            {
                sign = 1;
            }
            else if (!this.IsSkillCard(l.vo.skills) && this.IsSkillCard(r.vo.skills))
            {
                sign = -1;
            }
            else if (l.vo.merged_times > r.vo.merged_times)
            {
                sign = 1;
            }
            else if (l.vo.merged_times < r.vo.merged_times)
            {
                sign = -1;
            }
            else if (l.vo.level > r.vo.level)
            {
                sign = 1;
            }
            else if (l.vo.level < r.vo.level)
            {
                sign = -1;
            }
            else if (l.vo.id > r.vo.id)
            {
                sign = 1;
            }
            else if (l.vo.id < r.vo.id)
            {
                sign = -1;
            }

            // Example: qualities 5 and 3 with desc false give -1 for the 5, so it sorts first.
            return this.desc == true ? sign : -sign;
        }
    }

    /// <summary>
    /// Orders by skill-card status, then by id; it has no quality, merge or level key.
    /// </summary>
    private class GeneralByTime : IComparer<UI_GeneralVO>
    {
        public bool? desc;

        public GeneralByTime(bool? desc)
        {
            this.desc = desc;
        }

        private bool IsSkillCard(List<GeneralVO.GeneralSkill> skills)
        {
            foreach (var skill in skills)
            {
                if (skill.template.category == GeneralConsts.SkillCategory.skillupgrade.ToString())
                {
                    return true;
                }
            }

            return false;
        }

        public int Compare(UI_GeneralVO l, UI_GeneralVO r)
        {
            int sign = 0;
            if (this.IsSkillCard(l.vo.skills) && !this.IsSkillCard(r.vo.skills))
            {
                sign = 1;
            }
            else if (!this.IsSkillCard(l.vo.skills) && this.IsSkillCard(r.vo.skills))
            {
                sign = -1;
            }
            else if (l.vo.id > r.vo.id)
            {
                sign = 1;
            }
            else if (l.vo.id < r.vo.id)
            {
                sign = -1;
            }

            return this.desc == true ? sign : -sign;
        }
    }


    /// <summary>
    /// Used for multi upgrade picks. sameSkillsCount from OnOpen leads, then skill-card status,
    /// quality, merged_times, level and id, with the same desc handling as GeneralByRare.
    /// </summary>
    private class GeneralBySameSkillWithRare : IComparer<UI_GeneralVO>
    {
        public bool? desc;

        public GeneralBySameSkillWithRare(bool? desc)
        {
            this.desc = desc;
        }

        private bool IsSkillCard(List<GeneralVO.GeneralSkill> skills)
        {
            foreach (var skill in skills)
            {
                if (skill.template.category == GeneralConsts.SkillCategory.skillupgrade.ToString())
                {
                    return true;
                }
            }

            return false;
        }

        public int Compare(UI_GeneralVO l, UI_GeneralVO r)
        {
            int sign = 0;

            if (l.sameSkillsCount > r.sameSkillsCount)
            {
                sign = 1;//身上携带有我方相同的技能数量」最多
            }
            else if (l.sameSkillsCount < r.sameSkillsCount)
            {
                sign = -1;
            }
            else if (this.IsSkillCard(l.vo.skills) && !this.IsSkillCard(r.vo.skills))
            {
                sign = 1;
            }
            else if (!this.IsSkillCard(l.vo.skills) && this.IsSkillCard(r.vo.skills))
            {
                sign = -1;
            }
            else if (l.vo.template.quality > r.vo.template.quality)
            {
                sign = 1;//「武将头像框的PREMIUM标识数量」最多
            }
            else if (l.vo.template.quality < r.vo.template.quality)
            {
                sign = -1;
            }
            else if (l.vo.merged_times > r.vo.merged_times)
            {
                sign = 1;//「武将合剂次数」最多
            }
            else if (l.vo.merged_times < r.vo.merged_times)
            {
                sign = -1;
            }
            else if (l.vo.level > r.vo.level)
            {
                sign = 1;//「等级」最高
            }
            else if (l.vo.level < r.vo.level)
            {
                sign = -1;
            }
            else if (l.vo.id > r.vo.id)
            {
                sign = 1;
            }
            else if (l.vo.id < r.vo.id)
            {
                sign = -1;
            }

            return this.desc == true ? sign : -sign;
        }
    }

    /// <summary>
    /// Time variant for multi upgrade picks: sameSkillsCount, then skill-card status, then id, with
    /// the same desc handling.
    /// </summary>
    private class GeneralBySameSkillWithTime : IComparer<UI_GeneralVO>
    {
        public bool? desc;

        public GeneralBySameSkillWithTime(bool? desc)
        {
            this.desc = desc;
        }

        private bool IsSkillCard(List<GeneralVO.GeneralSkill> skills)
        {
            foreach (var skill in skills)
            {
                if (skill.template.category == GeneralConsts.SkillCategory.skillupgrade.ToString())
                {
                    return true;
                }
            }

            return false;
        }

        public int Compare(UI_GeneralVO l, UI_GeneralVO r)
        {
            int sign = 0;

            if (l.sameSkillsCount > r.sameSkillsCount)
            {
                sign = 1;
            }
            else if (l.sameSkillsCount < r.sameSkillsCount)
            {
                sign = -1;
            }
            else if (this.IsSkillCard(l.vo.skills) && !this.IsSkillCard(r.vo.skills))
            {
                sign = 1;
            }
            else if (!this.IsSkillCard(l.vo.skills) && this.IsSkillCard(r.vo.skills))
            {
                sign = -1;
            }
            else if (l.vo.id > r.vo.id)
            {
                sign = 1;
            }
            else if (l.vo.id < r.vo.id)
            {
                sign = -1;
            }

            return this.desc == true ? sign : -sign;
        }
    }
}
