/*
 * Filter dialog for a list of generals. SetOption stores the caller's options and criteria and
 * redraws the race toggles, skill slots and sort buttons from them, using one of three layouts
 * chosen by general_option.source. Clicks after that change only the visible UI. OnClickConfirm
 * reads the final state back from which selection sprites are active and from the sign of each
 * sort arrow's y scale, writes it into filter_option and passes it to onClickConfirm. Open only
 * fills localized labels, so SetOption must run before any click handler, since they all read
 * general_option.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GeneralFilterDialog : MonoBehaviour, IUIPage
{
    public delegate void ClickConfirm(UI_Filter_option filter_option);

    /// <summary>
    /// Invoked by both Confirm and Back with no null check, so the owner must assign it before
    /// either can fire.
    /// </summary>
    public ClickConfirm onClickConfirm;

    //event handler
    public event EventHandler OpeningComplete;
    public event EventHandler ClosingComplete;
    public event EventHandler GoBack;

    //ui
    public UIImageButton[] ui_races;
    public UIImageButton ui_btConfirm;
    /// <summary>
    /// Parallel to ui_races by index. A race counts as selected exactly when its sprite is active
    /// in the hierarchy, and that is the only place race selection is stored.
    /// </summary>
    public UISprite[] ui_race_selected;

    /// <summary>
    /// Skill slots, indexed in parallel with ui_skill_selected and ui_skill_desc. Loops over
    /// ui_skills index those arrays too, so they need at least as many entries.
    /// </summary>
    public GameObject[] ui_skills;
    public UISprite[] ui_skill_selected;

    public UISprite ui_rare_bt;
    public UISprite ui_rare_sort;
    public UILabel ui_rare_text;
    public UISprite ui_time_bt;
    public UISprite ui_time_sort;
    public UILabel ui_time_text;
    /// <summary>
    /// Per-race description labels, indexed by race in UpdateSkillDesc but by skill slot in the
    /// show/hide loops. OnClickConfirm treats the first one being hidden as the sign that the skill
    /// layout is shown.
    /// </summary>
    public UILabel[] ui_skill_desc;
    public UISprite[] ui_skill_desc_selected;
    public GameObject ui_descs;
    public UILabel ui_confirm_lbl;
    public UISprite ui_bg;
    public UISprite ui_bg_skill;
    public GameObject ui_rare_go;
    public GameObject ui_time_go;
    private object data;

	public object Data
	{
		get{ return data; }
		set{ data = value; }
	}

	//data
	private UI_General_option general_option;
    /// <summary>
    /// May be null until OnClickConfirm creates one. UpdateUIByFilterOption dereferences it
    /// directly, so SetOption needs a non-null value despite its default parameter.
    /// </summary>
    private UI_Filter_option filter_option;

    //buiness
    private bool rare_selected;
    /// <summary>
    /// Mirror which sort button is highlighted. The rare and time click handlers keep these two
    /// exclusive, and the sort direction itself lives only in the sign of the matching arrow's y
    /// scale.
    /// </summary>
    private bool time_selected;

    // Use this for initialization
    public void Open()
    {

        // Only text is set here; all state-dependent layout happens in SetOption.
        ui_rare_text.text = PrivetorUtilities.DI18n.T("dialogs.general.filter.rare");
        ui_time_text.text = PrivetorUtilities.DI18n.T("dialogs.general.filter.time");

        // Keys are one-based: index 0 reads the race1 key and index 3 the race4 key, matching the
        // per-race role these labels have in UpdateSkillDesc.
        for (int i = 0; i < ui_skill_desc.Length; i++)
            ui_skill_desc[i].text = PrivetorUtilities.DI18n.T("dialogs.general.filter.race" + (i + 1));

        ui_confirm_lbl.text = PrivetorUtilities.DI18n.T("common.ok");
    }

	public void Close()
	{
		// Reports the current filter_option to the owner without reading the UI, so race, skill
		// and sort clicks made since the last confirm are dropped.
		this.OnClickBack ();
	}

    public void SetOption(UI_General_option opt, UI_Filter_option filter_option = null)
    {
        this.general_option = opt;
        this.filter_option = filter_option;
        UpdateUIByFilterOption();
    }

    private void UpdateUIByFilterOption()
    {
        // Reverse marks a true rare or time value, which is drawn as an arrow with negative y
        // scale.
        const bool Reverse = true;
        // Starts from the skill background; each source branch below then decides which background
        // stays visible.
        ui_bg.gameObject.SetActive(false);
        ui_bg_skill.gameObject.SetActive(true);
		//稀有度
		if (filter_option.rare == null)
        {
            rare_selected = false;
            ui_rare_text.color = NGUITools.ParseColor("000000",0);
            ui_rare_sort.color = NGUITools.ParseColor("000000",0);
            ui_rare_bt.spriteName = "btn_yellow_norma2";
        }
        else
        {
            rare_selected = true;
            ui_rare_text.color = NGUITools.ParseColor("ffffff",0);
            ui_rare_sort.color = NGUITools.ParseColor("ffffff",0);
            ui_rare_bt.spriteName = "btn_yellow_normal1";
        }
        Vector3 scale = ui_rare_sort.transform.localScale;
        // Comparing a bool? with true sends both null and false to the else branch, so only true
        // flips the arrow. For example, rare=false gives scale.y=+|y| and rare=true gives -|y|.
        if (filter_option.rare == Reverse)
			scale.y = -Mathf.Abs(scale.y);
		else
			scale.y = Mathf.Abs(scale.y);
        ui_rare_sort.transform.localScale=scale;

		//时间
        if (filter_option.time == null)
        {
            time_selected = false;
            ui_time_text.color = NGUITools.ParseColor("000000",0);
            ui_time_sort.color = NGUITools.ParseColor("000000",0);
            ui_time_bt.spriteName = "btn_yellow_norma2";
        }
        else
        {
            time_selected = true;
            ui_time_text.color = NGUITools.ParseColor("ffffff",0);
            ui_time_sort.color = NGUITools.ParseColor("ffffff",0);
            ui_time_bt.spriteName = "btn_yellow_normal1";
        }
        scale = ui_time_sort.transform.localScale;
		if (filter_option.time == Reverse)
			scale.y = -Mathf.Abs(scale.y);
		else
			scale.y = Mathf.Abs(scale.y);
        ui_time_sort.transform.localScale = scale;
		//种族
		for (int i = 0; i < ui_races.Length; i++)
        {
            // Resets every race to shown, clickable and unselected before a branch reselects some.
            // This also undoes isEnabled=false left by an earlier assignGeneralId layout.
            ui_races[i].gameObject.SetActive(true);
            ui_races[i].isEnabled = true;
            ActiveRace(i, false);
        }
		//技能
		for (int i = 0; i < ui_skills.Length; i++)
		{
			// All skill slots start hidden; only the upgrade branch shows any.
			ui_skills[i].SetActive(false);
			ui_skill_selected[i].gameObject.SetActive(false);
		}

        // Skill layout, used when choosing a sub-general to upgrade a main general that has
        // skills. The same three-part test is repeated in ClickRace and ClickSkill, so all three
        // must agree.
        if (general_option.source == "upgradeGeneralId" && general_option.subGeneral && general_option.mainGeneralvo.skills.Count > 0)
        {
            ui_descs.gameObject.SetActive(false);
            Vector3 local_pos = ui_rare_go.transform.localPosition;
            local_pos.y = -195.6f;
            ui_rare_go.transform.localPosition = local_pos;
            local_pos = ui_time_go.transform.localPosition;
            local_pos.y = -195.6f;
            ui_time_go.transform.localPosition = local_pos;
            //武将详情点击副将升星，筛选界面只需要显示技能栏，不需要显示种族
            ui_bg_skill.gameObject.SetActive(true);
            ui_bg.gameObject.SetActive(false);
            // Race ids from the caller are used directly as ui_races indices, so each one must be
            // below ui_races.Length.
            for (int i = 0; i < filter_option.races.Count; i++)
                ActiveRace(filter_option.races[i], true);
            // Shows every slot first; the loop after the unlock loop hides the slots beyond the
            // last unlocked skill again.
            for (int i = 0; i < ui_skills.Length; i++)
            {
                ui_skills[i].SetActive(true);
                ui_skill_desc[i].gameObject.SetActive(false);
            }
            // skill_count outlives the loop so that the following loop can hide the remaining
            // slots from where this one stopped.
            int skill_count = 0;
            for (skill_count = 0; skill_count < general_option.mainGeneralvo.skills.Count; skill_count++)
            {
                // Stops at the first skill whose unlockLevel is above the main general's level, so
                // later skills stay hidden whatever their own unlock level is. For example, level
                // 10 with unlock levels 1, 5, 20 shows slots 0 and 1 and hides 2 and 3.
                if (general_option.mainGeneralvo.level < general_option.mainGeneralvo.skills[skill_count].unlockLevel)
                    break;
                ui_skills[skill_count].gameObject.SetActive(true);
                ui_skill_selected[skill_count].gameObject.SetActive(false);
                ui_skills[skill_count].transform.FindChild("icon").GetComponent<UISprite>().spriteName = general_option.mainGeneralvo.skills[skill_count].icon;
                ui_skills[skill_count].transform.FindChild("name").GetComponent<UILabel>().text = general_option.mainGeneralvo.skills[skill_count].name;
                //技能是否已选中
                for (int j = 0; j < filter_option.skills.Count; j++)
                {
                    if (filter_option.skills[j] == general_option.mainGeneralvo.skills[skill_count].template.id)
                    {
                        ui_skill_selected[skill_count].gameObject.SetActive(true);
                    }
                }
            }
            for (; skill_count < ui_skills.Length; skill_count++)
            {
                ui_skills[skill_count].gameObject.SetActive(false);
                ui_skill_selected[skill_count].gameObject.SetActive(false);
            }

        }
        else if (general_option.source == "assignGeneralId")
        {
            //武将详情点副将称号，进入筛选面板只能查询和武将种族相同的副将，并且副将选项不能取消点击(隐藏其他种族选项和副将种族介绍)
            ui_descs.SetActive(true);
            ui_bg.gameObject.SetActive(true);
            ui_bg_skill.gameObject.SetActive(false);
            Vector3 local_pos = ui_rare_go.transform.localPosition;
            local_pos.y = -195.6f;
            ui_rare_go.transform.localPosition = local_pos;
            local_pos = ui_time_go.transform.localPosition;
            local_pos.y = -195.6f;
            ui_time_go.transform.localPosition = local_pos;
            // Only the race equal to general_option.skill_type stays selected; the others are
            // disabled and dimmed. The caller's races list is ignored here, and with skill_type at
            // its default of -1 no race is selected.
            for (int i = 0; i < ui_races.Length; i++)
            {
                if (general_option.skill_type == i)
                {
                    ui_races[i].gameObject.SetActive(true);
                    ActiveRace(i, true);
                }
                else
                {
                    ui_races[i].isEnabled = false;
                    ActiveRace(i, false);
                }
            }
            // Showing the descriptions also makes OnClickConfirm leave the skills list untouched.
            for (int i = 0; i < ui_skills.Length; i++)
            {
                ui_skill_desc[i].gameObject.SetActive(true);
            }
        }
        else
        {
            // Default layout: the caller's races are reapplied, can be toggled freely, and no
            // skill slots are shown.
            ui_bg.gameObject.SetActive(true);
            ui_bg_skill.gameObject.SetActive(false);
            Vector3 local_pos = ui_rare_go.transform.localPosition;
            local_pos.y = -195.6f;
            ui_rare_go.transform.localPosition = local_pos;
            local_pos = ui_time_go.transform.localPosition;
            local_pos.y = -195.6f;
            ui_time_go.transform.localPosition = local_pos;
            //武将更多，显示技能栏
            ui_descs.SetActive(true);
            for (int i = 0; i < filter_option.races.Count; i++)
                ActiveRace(filter_option.races[i], true);
            for (int i = 0; i < ui_skills.Length; i++)
            {
                ui_skill_desc[i].gameObject.SetActive(true);
            }
        }

        // Syncs each race's description highlight with its selection sprite after the branch has
        // finished.
        for (int i = 0; i < ui_races.Length; i++)
        {
            UpdateSkillDesc(i);
        }
    }

    /// <summary>
    /// Reads selection from activeInHierarchy, so it must run after ActiveRace and while the dialog
    /// is active; an inactive parent makes every race look unselected. ui_skill_desc is indexed by
    /// race here, so it needs one entry per race.
    /// </summary>
    private void UpdateSkillDesc(int i)
    {
        if (ui_race_selected[i].gameObject.activeInHierarchy)
        {
            ui_skill_desc[i].color = NGUITools.ParseColor("892d00",0);
            ui_skill_desc_selected[i].gameObject.SetActive(true);
        }
        else
        {
            ui_skill_desc[i].color = NGUITools.ParseColor("000000",0);
            ui_skill_desc_selected[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fixed-index click targets for the four race buttons, all funnelling into ClickRace.
    /// </summary>
    private void OnClickRace1()
    {
        this.ClickRace(0);
    }

    private void OnClickRace2()
    {
        this.ClickRace(1);
    }

    private void OnClickRace3()
    {
        this.ClickRace(2);
    }

    private void OnClickRace4()
    {
        this.ClickRace(3);
    }

    private void ClickRace(int race_idx)
    {
        // Races are fixed in the assign layout, so clicks are ignored.
        if (general_option.source == "assignGeneralId")
            return;

        // In the skill layout, any race click clears every skill mark and keeps the descriptions
        // hidden.
        if (general_option.source == "upgradeGeneralId" && general_option.subGeneral && general_option.mainGeneralvo.skills.Count > 0)
        {
            for (int i = 0; i < ui_skills.Length; i++)
            {
                ui_skill_desc[i].gameObject.SetActive(false);
                ui_skill_selected[i].gameObject.SetActive(false);
            }
        }

        // Toggles the race; the selection sprite's active state is the only record of the choice.
        if (ui_race_selected[race_idx].gameObject.activeInHierarchy)
        {
            ActiveRace(race_idx, false);
        }
        else
        {
            ActiveRace(race_idx, true);
        }
        UpdateSkillDesc(race_idx);
    }

    private void OnClickSkill1()
    {
        this.ClickSkill(0);
    }

    private void OnClickSkill2()
    {
        this.ClickSkill(1);
    }

    private void OnClickSkill3()
    {
        this.ClickSkill(2);
    }

    private void OnClickSkill4()
    {
        this.ClickSkill(3);
    }

    /// <summary>
    /// Does nothing outside the skill layout.
    /// </summary>
    private void ClickSkill(int skill_idx)
    {
        //武将详情界面内的副将升星，主将已经有技能时，筛选副将
        if (general_option.source == "upgradeGeneralId" && general_option.subGeneral && general_option.mainGeneralvo.skills.Count > 0)
        {
            if (ui_skill_selected[skill_idx].gameObject.activeInHierarchy)
            {
                ui_skill_selected[skill_idx].gameObject.SetActive(false);
            }
            else
            {
                ui_skill_selected[skill_idx].gameObject.SetActive(true);
            }
            //刷新武将种族状态
            for (int i = 0; i < ui_races.Length; i++)
            {
                // Recomputes the races from scratch: all start selected, then each race whose
                // index differs from the skill_type of any marked skill is deselected. Marked
                // skills of types 1 and 2 deselect every race; a single marked type-2 skill leaves
                // only race 2; no marks leave all races selected.
                ActiveRace(i, true);
            }
            // Only the first skills.Count slots are checked, so ui_skill_selected needs at least
            // that many entries.
            for (int i = 0; i < general_option.mainGeneralvo.skills.Count; i++)
            {
                for (int j = 0; j < ui_races.Length; j++)
                {
                    if (ui_skill_selected[i].gameObject.activeInHierarchy)
                    {
                        if (general_option.mainGeneralvo.skills[i].template.skill_type != j)
                        {
                            ActiveRace(j, false);
                        }
                    }
                    
                }
            }
        }
    }

    private void OnClickConfirm()
    {
        //武将详情点击称号或者副将界面右上角更多
        if (filter_option == null)
        {
            // Created here when SetOption was given none.
            filter_option = new UI_Filter_option();
        }
		// Rebuilt from scratch as the indices of race buttons that are both active in the
		// hierarchy and marked selected.
		filter_option.races=new List<int>();
		for (int i=0;i<ui_races.Length;i++)
        {
            if (ui_races[i].gameObject.activeInHierarchy && ui_race_selected[i].gameObject.activeInHierarchy)
            {
				filter_option.races.Add(i);
            }
		}
		// A hidden first description means the skill layout was shown. Only then are skills
		// rebuilt; otherwise the skills list is passed back as it was, which is null for a newly
		// created object.
		if (!ui_skill_desc[0].gameObject.activeInHierarchy)
		{	//武将详情点击升星
			filter_option.skills=new List<int>();
			for(int i=0;i<general_option.mainGeneralvo.skills.Count;i++)
			{
                // Slot i maps to skills[i] because UpdateUIByFilterOption filled the slots in the
                // same order. Hidden locked slots fail the activeInHierarchy test and are skipped.
                if (ui_skills[i].gameObject.activeInHierarchy && ui_skill_selected[i].gameObject.activeInHierarchy)
                {
					filter_option.skills.Add( general_option.mainGeneralvo.skills[i].template.id);
                }
			}
		}
        // Clears both sorts, then sets at most one of them; rare wins when both flags are true.
        filter_option.rare = null;
        filter_option.time = null;

        if (rare_selected)
        {
            // Positive y scale gives false and negative gives true, mirroring
            // UpdateUIByFilterOption, so a value passed through SetOption and then Confirm comes
            // back unchanged.
            if (ui_rare_sort.transform.localScale.y > 0)
            {
                filter_option.rare = false;
            }
            else
            {
                filter_option.rare = true;
            }
        }

        else if (time_selected)
        {
            if (ui_time_sort.transform.localScale.y > 0)
            {
                filter_option.time = false;
            }
            else
            {
                filter_option.time = true;
            }
        }

        // filter_option is mutated in place, so a caller that passed its own object to SetOption
        // sees the changes there as well.
        onClickConfirm(filter_option);
    }

    private void OnClickBack()
    {
        onClickConfirm(filter_option);
    }

    private void OnClickRare()
    {
        // A second click on the active sort flips its direction by negating the arrow's y scale.
        // The first click only highlights it and clears the time sort, keeping the arrow's current
        // direction.
        if (rare_selected)
        {
            Vector3 scale = ui_rare_sort.transform.localScale;
            scale.y = -scale.y;
            ui_rare_sort.transform.localScale = scale;
        }
        else
        {
            rare_selected = true;
            ui_rare_bt.spriteName = "btn_yellow_normal1";
            ui_rare_text.color = NGUITools.ParseColor("ffffff",0);
            ui_rare_sort.color = NGUITools.ParseColor("ffffff",0);
            time_selected = false;
            ui_time_bt.spriteName = "btn_yellow_norma2";
            ui_time_text.color = NGUITools.ParseColor("000000",0);
            ui_time_sort.color = NGUITools.ParseColor("000000",0);
        }
    }

    private void OnClickTime()
    {
        // Mirror of OnClickRare for the time sort; selecting time clears rare.
        if (time_selected)
        {
            Vector3 scale = ui_time_sort.transform.localScale;
            scale.y = -scale.y;
            ui_time_sort.transform.localScale = scale;
        }
        else
        {
            rare_selected = false;
            ui_rare_bt.spriteName = "btn_yellow_norma2";
            ui_rare_text.color = NGUITools.ParseColor("000000",0);
            ui_rare_sort.color = NGUITools.ParseColor("000000",0);
            time_selected = true;
            ui_time_bt.spriteName = "btn_yellow_normal1";
            ui_time_text.color = NGUITools.ParseColor("ffffff",0);
            ui_time_sort.color = NGUITools.ParseColor("ffffff",0);
        }
    }

    /*
     * 激活种族背景
     * 
     * 
    **/ 
    private void ActiveRace(int idx, bool active)
    {
        // When off, the button's Background child is drawn at alpha 0.5 and scale 75; when on, at
        // alpha 1 and scale 84. The child is looked up by name on every call, so it must be named
        // Background.
        if (!active)
        {
            ui_race_selected[idx].gameObject.SetActive(false);
            ui_races[idx].transform.FindChild("Background").GetComponent<UISprite>().alpha = 0.5f;
            Transform sp = ui_races[idx].transform.FindChild("Background").GetComponent<UISprite>().transform;
            sp.localScale = new Vector3(75, 75, 1);
        }
        else
        {
            ui_race_selected[idx].gameObject.SetActive(true);
            ui_races[idx].transform.FindChild("Background").GetComponent<UISprite>().alpha = 1;
            Transform sp = ui_races[idx].transform.FindChild("Background").GetComponent<UISprite>().transform;
            sp.localScale = new Vector3(84, 84, 1);
        }
    }
}
