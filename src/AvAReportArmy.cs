/*
 * Fills one army's section of an AvA battle report. SetData hides the row templates and writes the
 * header labels. It optionally adds a general block, then builds rows in troopDetailTable:
 * dragons, then troops for an attacker, or defending troops plus reinforcement participants for a
 * defender. Last it appends the table and bottom bar and stretches the background to the total
 * height. StartBG and EndBG bracket each row group and share start_bg_pos to size a backdrop
 * behind it. SetData clears message and battleReport, so SetRecover has to be called after it
 * before the recovery buttons can work.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AvAReportArmy : ReportTable
{
    public UILabel lblTitle; // Fought title
    public UILabel lblPlayerName; // Player name
    public UISprite rankIco;
    public UILabel lblCityName; // Location name
	public UISprite sprAllianceIcon;
    public UILabel lblAllianceName; // Player alliance name
    public UISprite icoResult; // Victory / Defeaded icon
    public UILabel lblWinLoss; // V / D
    public UILabel lblAttackerCoordnation;
    public UIButton btnAttackerCoord;
    public UIButton btnFold;
    public UIButton btnGeneralFold;

    public UISprite sprBackground;

    public GameObject bottomBar;
    public GameObject head;

    // General
    public ReportGeneralDetail generalDetail;

    public UILabel lblTroopsTitle;
    public UILabel lblInjuredTitle;
    public UILabel lblSurvivedTitle;
    public UILabel lblFoughtTitle;

    public GameObject troopDetailHeadbar;
    public GameObject dragonDetailHeadbar;

    public ReportClipTable troopDetailTable;

    public GameObject troopDetailTemplate;
    public GameObject dragonDetailTemplate;

    // Troop
    public GameObject ParticipantsHead;
    public GameObject ParticipantsPlayerTemplate;
    public UISprite ParticipantsBackground;

	public BattleReportVO battleReport;
	public MessageVO message;

    public UIButton btnRecover;
    public GameObject TroopRecoverPanelPrefab;
    public GameObject RecoverTemplate;

    // Title
    public ReportItemTitle reportItemTitleTemplate;
	
	/// <summary>
	/// Y position in troopDetailTable where the current row group began; StartBG writes it and
	/// EndBG reads it, so groups cannot be nested.
	/// </summary>
	private float start_bg_pos ;

    public UISprite bgTemplate;

    /// <summary>
    /// Raised from GeneralClickHandler with the clicked GeneralVO when the general icon is clicked.
    /// </summary>
    public event EventHandler<ListItem.ItemEventArgs> GeneralDetailClickHandler;
    /// <summary>
    /// Raised from OnLinkButtonClicked with the coordinate button's UIButtonLink as the item.
    /// </summary>
    public event EventHandler<ListItem.ItemEventArgs> LinkButtonCLicked;

    /// <summary>
    /// Empties the troop table, the general block and this table's own rows so SetData can rebuild
    /// from scratch.
    /// </summary>
    public void Release()
    {
        troopDetailTable.Clear();
        generalDetail.Clear();
        Clear();
    }

    /// <summary>
    /// attacker picks the row layout and enables the coordinate link; win picks the result icon and
    /// text; self picks the title and background opacity.
    /// </summary>
    public void SetData(BaseReportVO.BattleArmy army, BattleReportVO report, bool attacker, bool win, bool self, bool recover)
    {
        // The templates are hidden so only the clones created below appear.
        ParticipantsHead.SetActive(false);
        ParticipantsBackground.gameObject.SetActive(false);
        ParticipantsPlayerTemplate.SetActive(false);

        dragonDetailTemplate.SetActive(false);
        troopDetailTemplate.gameObject.SetActive(false);
        btnRecover.gameObject.SetActive(false);
        RecoverTemplate.SetActive(false);
        // The head is added first, and the later Add calls stack below it in call order: general,
        // troop table, bottom bar.
        Add(head, false);

        lblTitle.text = (self ? PrivetorUtilities.DI18n.T("dialog.battlereport.myresult") : PrivetorUtilities.DI18n.T("dialog.battlereport.enemyresult"));
        icoResult.spriteName = (win ? "report_win_icon" : "report_lose_icon");
        lblWinLoss.text = (win ? PrivetorUtilities.DI18n.T("common.win").ToUpper() : PrivetorUtilities.DI18n.T("common.loss").ToUpper());

        lblAttackerCoordnation.text = string.Empty;

        rankIco.gameObject.SetActive(false);
        // When ava_alliance_id is 0, the name shows a localized location key instead of the army
        // name, and the link gets no target (0, 0). For example, a location named "Fort" gives the
        // key "ava.map.fort.name".
        if (army.ava_alliance_id == 0)
        {
            lblPlayerName.text = PrivetorUtilities.DI18n.T("ava.map." + army.location.name.ToLower() + ".name") + " (" + PrivetorUtilities.DI18n.T("common.level-abbreviation") + " " + army.player_level + ")";
            ReportView.SetLinkButtonData(false, btnAttackerCoord, 0, 0);
        }
        else
        {
            lblPlayerName.text = army.name + " (" + PrivetorUtilities.DI18n.T("common.level-abbreviation") + " " + army.player_level + ")";
            lblAttackerCoordnation.text = string.Format("[{0}, {1}]", army.location.x, army.location.y);
            // The link is enabled only on the attacker side, and its view is set to "AVA".
            ReportView.SetLinkButtonData(attacker ? true : false, btnAttackerCoord, army.location.x, army.location.y);
            btnAttackerCoord.GetComponent<UIButtonLink>().view = "AVA";
        }
        // A null alliance gives an empty label and a hidden alliance icon.
        lblAllianceName.text = army.alliance != null ? army.alliance : string.Empty;

        sprAllianceIcon.gameObject.SetActive(army.alliance != null);

        if (army.ava_alliance_id == 0)
        {
            lblCityName.text = PrivetorUtilities.DI18n.T("ava.map." + army.location.name.ToLower() + ".name");
        }
        else
        {
            lblCityName.text = army.location.name;
        }

        // Builds a GeneralVO from the raw general JSON and attaches the assistant lists.
        // GeneralManifestProxy configures it before the detail view is filled, and FoldGeneral
        // leaves it unfolded.
        if (army.general != null)
        {
            AddItemTitle(PrivetorUtilities.DI18n.T("dialog.battlereport.general"));
	    	generalDetail.gameObject.SetActive(true);


            GeneralVO basic = new GeneralVO();
            basic.LoadFromJson(army.general);


            basic.assistant_list = army.assistant_general;

            basic.assistantGeneralList = army.g_slot;

			GeneralManifestProxy.Instance.ConfigureTemplate (basic);

            generalDetail.SetData(basic);
            Add(generalDetail.gameObject, false);
			FoldGeneral ();

            // Icon clicks go through GeneralClickHandler and on to the GeneralDetailClickHandler
            // listeners.
            generalDetail.generalIcon.GeneralClickHandler = GeneralClickHandler;
        }
        else
        {
            generalDetail.gameObject.SetActive(false);
        }

        lblTroopsTitle.text = PrivetorUtilities.DI18n.T("common.troops");
        // The injured column stays blank here, and AddTroops blanks each row's injured cell too.
        lblInjuredTitle.text = "";
        lblSurvivedTitle.text = PrivetorUtilities.DI18n.T("common.survived");
        lblFoughtTitle.text = PrivetorUtilities.DI18n.T("common.fought");

        // Attacker: dragons, then, only if there are units, a title, headbar and troop rows in one
        // background group. Defender: dragons, then, if HasUnitDefending, defender and
        // reinforcement rows in one group.
        if (attacker)
        {
            AddDragons(army);
            if (army.units.Count > 0)
            {
                AddItemTitleInTable(PrivetorUtilities.DI18n.T("dialog.battlereport.troop"));
                StartBG();
                troopDetailTable.Create(troopDetailHeadbar);
                AddAttacker(army, self);
                EndBG();
            }
        }
        else
            {
            AddDragons(army);
            {
                if (army.HasUnitDefending())
                {
                    AddItemTitleInTable(PrivetorUtilities.DI18n.T("dialog.battlereport.troop"));
                    StartBG();
                    AddDefender(army, self);
                    AddReinforcements(army);
                    EndBG();
                }
            }
        }

        // The clip height is set to the full content height, so the table starts fully shown.
        troopDetailTable.ClipHeight = troopDetailTable.TotalHeight();

        Add(troopDetailTable.gameObject, false);
        Add(bottomBar, false);

        // The background fills from its own offset to the bottom. For example, a TotalHeight of
        // 900 with the sprite at y -60 gives a scale of 840.
        Vector3 scale = sprBackground.transform.localScale;
        scale.y = TotalHeight() - Mathf.Abs(sprBackground.transform.localPosition.y);
        sprBackground.transform.localScale = scale;

        // The player's own report is fully opaque; the other side's is translucent.
        sprBackground.alpha = self ? 1f : 0.50980395f;
        // Each fold button appears only when its section reports itself foldable.
        btnFold.gameObject.SetActive(troopDetailTable.foldable);
        btnGeneralFold.gameObject.SetActive(generalDetail.foldable);
        btnRecover.gameObject.SetActive(false);
        RecoverTemplate.SetActive(false);
        // Recovery state is cleared on every SetData; SetRecover restores it afterwards.
        battleReport = null;
        message = null;
    }

    /// <summary>
    /// Puts the title in this table above the troop table, whereas AddItemTitleInTable puts it
    /// inside troopDetailTable.
    /// </summary>
    private void AddItemTitle(string name)
    {
        ReportItemTitle title = Create<ReportItemTitle>(reportItemTitleTemplate.gameObject);
        title.SetData(name);
    }

    private void AddItemTitleInTable(string name)
    {
        ReportItemTitle title = troopDetailTable.Create(reportItemTitleTemplate.gameObject).GetComponent<ReportItemTitle>();
        title.SetData(name);
    }

    /// <summary>
    /// Each unit value holds fought at index 0, survived at index 1 and, when the array has five or
    /// more entries, an advancement level at index 4. Keys in DragonConstants.DRAGONS are skipped
    /// because AddDragons renders dragons.
    /// </summary>
    protected void AddTroops(Dictionary<string, int[]> units, bool self, Dictionary<string, int> unit_levels = null)
    {
        foreach (KeyValuePair<string, int[]> unit in units)
        {

            if (DragonConstants.DRAGONS.Contains(unit.Key))
            {
                continue;
            }

            GameObject row = troopDetailTable.Create(troopDetailTemplate);

            row.transform.Find("name").GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T("troops." + unit.Key + ".name");
            // Truncates the troop name to a width of 120.
            PrivetorUtilities.Utils.Trunk(row.transform.Find("name").GetComponent<UILabel>(), 120.0f);
            if (unit_levels != null && unit_levels.ContainsKey(unit.Key))
            {
                int level = unit_levels[unit.Key];
                row.transform.Find("level").GetComponent<UILabel>().gameObject.SetActive(true);
                // A level of 0 or less leaves the label active but empty, and its colour still
                // comes from ColorByLv.
                row.transform.Find("level").GetComponent<UILabel>().text = level <= 0 ? string.Empty : PrivetorUtilities.DI18n.T("common.level-abbreviation") + level;
                row.transform.Find("level").GetComponent<UILabel>().color = NGUITools.ParseColor(TroopConstants.ColorByLv(level), 0);
            }
            else
            {
                row.transform.Find("level").GetComponent<UILabel>().gameObject.SetActive(false);
            }
            row.transform.Find("injured").GetComponent<UILabel>().text = string.Empty;
            row.transform.Find("survived").GetComponent<UILabel>().text = PrivetorUtilities.Utils.FormattedNumber(unit.Value[1]);
            row.transform.Find("fought").GetComponent<UILabel>().text = PrivetorUtilities.Utils.FormattedNumber(unit.Value[0]);

            
            Transform tran = row.transform.Find ("adv");
            // An advancement of -1 hides the badge. Otherwise, for example, adv 7 gives quality
            // 7/5+1 = 2, the sprite "troop_quanlity_2" and the label "8".
            if (unit.Value.Length >= 5) 
            {
                int adv = unit.Value [4];
                if (adv != -1) 
                {
                    tran.gameObject.SetActive (true);
                    int quanlityLv = adv / 5 + 1;
                    tran.Find ("troop_adv_lv").GetComponent<UILabel> ().text = (adv + 1).ToString ();
                    tran.Find ("troop_adv").GetComponent<UISprite> ().spriteName = "troop_quanlity_" + quanlityLv;
                } 
                else
                {
                    tran.gameObject.SetActive (false);
                }
            } 
            else
            {
                tran.gameObject.SetActive(false);
            }
        }
    }

    private void AddAttacker(BaseReportVO.BattleArmy army, bool self)
    {
        AddTroops(army.units, self , army.unit_levels);
    }

    /// <summary>
    /// A single dragon field overwrites army.dragons with a one-item list. The title, background
    /// group and headbar are created lazily at the first non-null dragon, so an empty or all-null
    /// list adds nothing. i counts only non-null dragons.
    /// </summary>
    private void AddDragons(BaseReportVO.BattleArmy army)
    {
        if (army.dragon != null)
        {
            army.dragons = new List<BaseReportVO.DragonStatus>(){ army.dragon };
        }

        if (army.dragons != null && army.dragons.Count > 0)
        {
            bool hasDragon = false;
            int i = 1;
            foreach (var d in army.dragons)
            {
                if (d != null)
                {
                    if (!hasDragon)
                    {
                        hasDragon = true;
                        AddItemTitleInTable(PrivetorUtilities.DI18n.T("dialog.battlereport.dragon"));
                        StartBG();
                        // Dragons head bar
                        var hg    = troopDetailTable.Create(dragonDetailHeadbar);
                        var lblDragonsTitle = hg.transform.Find("lblDragonsTitle").GetComponent<UILabel>();

                        lblDragonsTitle.text = PrivetorUtilities.DI18n.T("dialog.battlereport.dragon");

                    }
                    AddDragon(d, i.ToString());
                    i++;
                }
            }

            if (hasDragon)
            {
                EndBG();
            }
        }
    }

    /// <summary>
    /// Skips null dragons and those with a maximum_life of 0 or less, which also keeps the life
    /// ratio from dividing by zero.
    /// </summary>
    private void AddDragon(BaseReportVO.DragonStatus dragon, string id = null)
    {
        if (dragon == null)
        {
            return;
        }

        if (dragon.maximum_life > 0)
        {
            var row       = troopDetailTable.Create(dragonDetailTemplate);
            UITexture icon   = row.transform.Find("sprIcon").GetComponent<UITexture>();

            const string namePrefix = "UITextures/dragon_quest/dragon_quest_";
            // The texture loads through a callback, which assigns it only when a texture arrives.
            AssetManager.Instance.LoadTexture(namePrefix + dragon.type.ToLower(), delegate(Texture2D tex)
                                              {
                if(tex)
                {
                    icon.mainTexture = tex;                    
                }
            }, icon, string.Empty);

            var status    = row.transform.Find("status").GetComponent<UILabel>();
            status.text = DragonConstants.IsDragonInjuredBadly(dragon.maximum_life,dragon.life,dragon.level) ? PrivetorUtilities.DI18n.T("common.injured") : string.Empty;

            var lblName   = row.transform.Find("name").GetComponent<UILabel>();
            lblName.text = dragon.name + " (" + PrivetorUtilities.DI18n.T("common.level-abbreviation") + " " + dragon.level + ")";

            var slider    = row.transform.Find("slider").GetComponent<UISlider>();
            // For example, life 300 of 1200 gives a slider value of 0.25; the float casts keep
            // this from becoming integer division.
            slider.sliderValue = (float)dragon.life / (float)dragon.maximum_life;

            var lblId     = row.transform.Find("id").GetComponent<UILabel>();
            lblId.text        = string.Empty;
        }
    }

    /// <summary>
    /// The headbar and rows are added only when units is non-null and non-empty.
    /// </summary>
    private void AddDefender(BaseReportVO.BattleArmy army, bool self)
    {
        Dictionary<string, int[]> units = army.units;
        Dictionary<string, int> unit_levels = army.unit_levels;
        if (units != null && units.Count > 0)
        {
            troopDetailTable.Create(troopDetailHeadbar);
            AddTroops(units, self, unit_levels);
        }
    }

    /// <summary>
    /// Adds participant rows for stationed march casualties: a header, a headbar with the injured
    /// title hidden, then a name row with an arena rank icon and troop rows for each participant.
    /// </summary>
    private void AddReinforcements(BaseReportVO.BattleArmy army)
    {
        if (army.stationed_march_casualties != null && army.stationed_march_casualties.Count > 0)
        {
            ParticipantsHead.SetActive(true);
            ParticipantsBackground.gameObject.SetActive(true);

            // The heights before and after the rows place and size the participants background.
            // For example, 400 before and 700 after give y -400 and scale 300.
            float height = troopDetailTable.TotalHeight();

            troopDetailTable.Add(ParticipantsHead, false);

            var row = troopDetailTable.Create(troopDetailHeadbar);
            row.transform.Find("lblInjuredTitle").GetComponent<UILabel>().gameObject.SetActive(false);
            foreach (BaseReportVO.StationedUnits participant in army.stationed_march_casualties)
            {
                var row2 = troopDetailTable.Create(ParticipantsPlayerTemplate);
                var lblParticipantsPlayerName = row2.transform.Find("name").GetComponent<UILabel>();
                lblParticipantsPlayerName.text = participant.player_name;
                var icon = row2.transform.Find("icon").GetComponent<UISprite>();

                ArenaConstants.SetRank(icon, participant.arena_title, null, Vector3.zero); 

                AddTroops(participant.casualties, false, participant.unit_levels);
            }

            float height2 = troopDetailTable.TotalHeight();

            Vector3 pos = ParticipantsBackground.transform.localPosition;
            pos.y = - height;
            ParticipantsBackground.transform.localPosition = pos;

            Vector3 sc = ParticipantsBackground.transform.localScale;
            sc.y = height2 - height;
            ParticipantsBackground.transform.localScale = sc;
        }
    }

    /// <summary>
    /// Re-stretches the background after base.Refresh so it keeps matching TotalHeight.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();

        Vector3 scale = sprBackground.transform.localScale;
        scale.y = TotalHeight() - Mathf.Abs(sprBackground.transform.localPosition.y);
        sprBackground.transform.localScale = scale;
    }

    /// <summary>
    /// Toggles the troop table fold; when done, the callback sets the fold button graphic's y scale
    /// negative while folded and positive while open.
    /// </summary>
    public void Fold()
    {
        troopDetailTable.SetFold(!troopDetailTable.fold, () =>
        {
            Vector3 scale = btnFold.tweenTarget.transform.localScale;
            float s = Mathf.Abs(scale.y);
            scale.y = s * (troopDetailTable.fold ? -1 : 1);
            btnFold.tweenTarget.transform.localScale = scale;
        });
    }

    /// <summary>
    /// Always passes false, so the general block ends up unfolded.
    /// </summary>
    public void FoldGeneral()
    {
        generalDetail.SetFold(false);
    }
	
	/// <summary>
	/// Stores the data that both recovery handlers read and shows the recovery controls.
	/// </summary>
	public void SetRecover(MessageVO message, BattleReportVO battleReport)
	{
		this.message = message;
		this.battleReport = battleReport;
        RecoverTemplate.SetActive(true);
	}
	
	/// <summary>
	/// Needs SetRecover first. Builds one SelectedTroopsVO per RecoverTroopUnits entry, with its
	/// value used for both counts and its key as the troop. It then opens a generic pop dialog
	/// whose "recover" action calls OnPressTroopRecoverButton.
	/// </summary>
	public void OnPressShowTroopRecoverPanelButton()
	{
        List<SelectedTroopsVO> recoverList = new List<SelectedTroopsVO>();
		foreach(var tp in battleReport.RecoverTroopUnits()){
			recoverList.Add(new SelectedTroopsVO(tp.Value,tp.Value,tp.Key));
		}
		TroopRecoverPanel.TroopRecoverPanelVO troopRecoverPanelVo = new TroopRecoverPanel.TroopRecoverPanelVO(message.id,recoverList);
		Dictionary<string, Action<object>> actionList = new Dictionary<string, Action<object>>();
		actionList.Add("recover",OnPressTroopRecoverButton);
		GenericPopData genericPopData = new GenericPopData(TroopRecoverPanelPrefab,troopRecoverPanelVo,typeof(TroopRecoverPanel),actionList, PrivetorUtilities.DI18n.T("dialogs.report.recover-title"));
        DialogsProxy dProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		dProxy.OpenDialog("GENERIC_POP_DIALOG",genericPopData,false);
	}
	
	/// <summary>
	/// data must be a dictionary holding "rubies" as a boxed int, "message_id" as a boxed long and
	/// "troops" as a list, since the unboxing casts need the exact types. On response it stores the
	/// recovery state and broadcasts MESSAGE_VO_UPDATED. A non-zero state hides the recovery
	/// controls, and the dialog is closed in either case.
	/// </summary>
	public void OnPressTroopRecoverButton(object data)
	{
		var d = data as Dictionary<string, object>;
		var rubies = (int) d["rubies"];
		var message_id	= (long) d["message_id"];
		List<SelectedTroopsVO> troops = d["troops"] as List<SelectedTroopsVO>;
		MessageProxy.GetInstance().RecoverTroop(message_id, troops, rubies, response => {
			message.troop_recovery_state = response.result.recovery_state;
			Hashtable htData = new Hashtable();
			htData["itemIndex"] = message.id;
			htData["itemVo"] = message;
            ApplicationFacade.Instance.SendNotification("MESSAGE_VO_UPDATED", htData);
			if(message.troop_recovery_state != 0)
			{
				btnRecover.gameObject.SetActive(false);
				RecoverTemplate.SetActive(false);
			}
            DialogsProxy dProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
            dProxy.CloseCurrentDialog();
		});
	}

    private void GeneralClickHandler(GeneralVO obj)
    {
        if (GeneralDetailClickHandler != null)
        {
            GeneralDetailClickHandler(this, new ListItem.ItemEventArgs(obj, 1));
        }
    }

    /// <summary>
    /// Raises the event only when there are listeners and the coordinate button has a UIButtonLink.
    /// </summary>
    public void OnLinkButtonClicked()
    {
        
        if (LinkButtonCLicked != null)
        {
            UIButtonLink lb = btnAttackerCoord.GetComponent<UIButtonLink>();
            if (lb != null)
            {
                Debuger.LogWarning("Link Button Clicked.");
                LinkButtonCLicked(this, new ListItem.ItemEventArgs(lb, 1));
            }
        }
    }


    /// <summary>
    /// Marks the top of a background group; EndBG must follow once the group's rows are created.
    /// </summary>
    private void StartBG()
    {
        start_bg_pos = troopDetailTable.GetCurrentPosY();
    }

    /// <summary>
    /// Clones bgTemplate into the table outside its bounds, at start_bg_pos, with a height of start
    /// minus the current Y. For example, a start of -100 and a current Y of -400 give 300.
    /// </summary>
    private void EndBG()
    {
        GameObject bg = Instantiate(bgTemplate.gameObject) as GameObject;
        troopDetailTable.AddWithNoBounds(bg.gameObject);
        Vector3 sp = bg.transform.localPosition;
        sp.x = 320;
        sp.y = start_bg_pos;
        bg.transform.localPosition = sp;

        Vector3 vec = bg.transform.localScale;
        vec.x = 552f;
        vec.y = start_bg_pos - troopDetailTable.GetCurrentPosY();
        vec.z = 1;
        bg.transform.localScale = vec;
        bg.SetActive(true);
    }
}
