/*
 * Builds one army's section of a battle report as a vertical stack of rows. The rows are a header
 * with name, city, alliance, result and coordinates, a gains-and-losses block for the viewer's own
 * side, an optional general panel, and a clipped, foldable table of dragons, troops, a boss or
 * reinforcements. SetData does all the building and ends by clearing the stored report and message
 * and hiding the recover row. SetRecover must therefore run after SetData before the recover
 * handlers can work. StartBG and EndBG share one saved Y position, so each pair has to close
 * before the next one opens, and clicks are passed on to subscribers through the two events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class ReportArmy : ReportTable
{
    public UILabel lblTitle;
    public UILabel lblPlayerName;
    public UISprite rankIco;
    public UILabel lblCityName;
    public UISprite sprAllianceIcon;
    public UILabel lblAllianceName;
    public UISprite icoResult;
    public UILabel lblWinLoss;
    public UILabel lblAttackerCoordnation;
    public UIButton btnAttackerCoord;
    public UIButton btnFold;
    public UIButton btnGeneralFold;
    public UISprite sprBackground;
    public GameObject bottomBar;
    public GameObject head;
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
    public ReportResource reportResourceTemplate;
    public GameObject ParticipantsHead;
    public GameObject ParticipantsPlayerTemplate;
    public UISprite ParticipantsBackground;
    
    public BattleReportVO battleReport;
    public MessageVO message;

    public UIButton btnRecover;
    public GameObject TroopRecoverPanelPrefab;
    public GameObject RecoverTemplate;

    public ReportItemTitle reportItemTitleTemplate;
    
    /// <summary>
    /// Y of the troop table saved by StartBG and read by EndBG to size a background behind the rows
    /// added in between.
    /// </summary>
    private float start_bg_pos;
    public UISprite bgTemplate;

    /// <summary>
    /// Raised by GeneralClickHandler and OnLinkButtonClicked; this view handles neither click
    /// itself.
    /// </summary>
    public event EventHandler<ListItem.ItemEventArgs> GeneralDetailClickHandler;
    public event EventHandler<ListItem.ItemEventArgs> LinkButtonCLicked;

    /// <summary>
    /// Empties the inner troop table and the general panel, then this list itself, before the view
    /// is filled again.
    /// </summary>
    public void Release()
    {
        troopDetailTable.Clear();
        generalDetail.Clear();
        Clear();
    }

    /// <summary>
    /// self turns on the own-side extras: the resource block, the injured column and a fully opaque
    /// background. attacker and army.IsBoss choose the troop layout. recover only decides whether
    /// the recover row is placed in the stack; that row stays hidden until SetRecover.
    /// </summary>
    public void SetData(BaseReportVO.BattleArmy army, BattleReportVO report, bool attacker, bool win, bool self, bool recover )
    {    
        // Templates and the reinforcement header start hidden; AddReinforcements reactivates the
        // header only when stationed casualties exist.
        ParticipantsHead.SetActive(false);
        ParticipantsBackground.gameObject.SetActive(false);
        ParticipantsPlayerTemplate.SetActive(false);
        dragonDetailTemplate.SetActive(false);
        troopDetailTemplate.gameObject.SetActive(false);
        
        btnRecover.gameObject.SetActive(false);
        RecoverTemplate.SetActive(false);
        
        Add(head);

        // Gains and losses from the whole report are shown only for the viewer's own army.
        if (self)
        {
            AddItemTitle(DI18n.T("dialog.battlereport.gainlose"));
            ReportResource resource = Create<ReportResource>(reportResourceTemplate.gameObject);
            resource.SetData(report);
        }
        
        lblTitle.text = self ? 
            DI18n.T("dialog.battlereport.myresult") : 
            DI18n.T("dialog.battlereport.enemyresult");
        // The same win flag drives both the icon sprite and the upper-cased result text.
        icoResult.spriteName = win ? "report_win_icon" : "report_lose_icon";
        lblWinLoss.text = win ? DI18n.T("common.win").ToUpper() : DI18n.T("common.loss").ToUpper();

        // Cleared here so NPC armies, which take the first branch below, show no coordinates.
        lblAttackerCoordnation.text = string.Empty;

        rankIco.gameObject.SetActive(false);
        
        // An NPC with a known terrain is named by that terrain's localized map name plus its
        // level, and its coordinate link is switched off with 0, 0.
        if(army.IsNpc && army.location.terrain != null)
        {
            lblPlayerName.text = DI18n.T("map." + army.location.terrain.ToLower() + ".name") + 
                " (" + DI18n.T("common.level-abbreviation") + " " + army.player_level + ")";

            ReportView.SetLinkButtonData(false, btnAttackerCoord, 0, 0);
        }
        else
        {
            lblPlayerName.text = army.name + 
                " (" + DI18n.T("common.level-abbreviation") + " " + army.player_level + ")";

            // WildBoss terrains replace the name-and-level text with the bare army name.
            if (army.location.terrain != null && army.location.terrain.Contains("WildBoss"))
            {
                lblPlayerName.text = army.name;
            }
            
            lblAttackerCoordnation.text = string.Format("[{0}, {1}]", army.location.x, army.location.y);
            // Only the attacker's coordinates are made active as a link, though every non-NPC army
            // shows them as text.
            ReportView.SetLinkButtonData(attacker ? true : false, btnAttackerCoord, army.location.x, army.location.y);

            // Only players with a positive id get an arena rank icon. The icon takes the label's
            // old spot and the label shifts right by the icon's X scale plus 14, e.g. a label at x
            // 100 with icon scale 30 ends at 144 with the icon at 100.
            if (army.player_id > 0)
            {
                rankIco.gameObject.SetActive(true);

                Vector3 rankIcoDefaultPos = rankIco.transform.localPosition;
                Vector3 pos = lblPlayerName.transform.localPosition;
                rankIcoDefaultPos = pos;
                pos.x = rankIcoDefaultPos.x + rankIco.transform.localScale.x + 14;
                lblPlayerName.transform.localPosition = pos;
                rankIco.transform.localPosition = rankIcoDefaultPos;
                ArenaConstants.SetRank(rankIco, army.arena_title, lblPlayerName, rankIcoDefaultPos);
            }
        }
        
        // A null alliance gives an empty name and hides the alliance icon.
        lblAllianceName.text = army.alliance != null ? army.alliance : string.Empty;
        sprAllianceIcon.gameObject.SetActive(army.alliance != null);

        // A player on any terrain other than Bog, Plain or Reserved shows the terrain's map name
        // with the army name in brackets. Otherwise an NPC with terrain shows the map name alone,
        // and every other case falls back to the location title.
        if(army.player_id > 0 && army.location.terrain != null && army.location.terrain != "Bog" && army.location.terrain != "Plain" && army.location.terrain != "Reserved")
        {
            lblCityName.text = DI18n.T("map." + 
                army.location.terrain.ToLower() +
                ".name") + "(" + army.name + ")";
        }
        else
        {
            if(army.IsNpc && army.location.terrain != null)
            {
                lblCityName.text = DI18n.T("map."+ army.location.terrain.ToLower() + ".name");
            }
            else
            {
                lblCityName.text = army.location.title;
            }
        }

        if (army.new_general != null)
        {
            AddItemTitle(DI18n.T("dialog.battlereport.general"));
            
            generalDetail.gameObject.SetActive(true);
            
            // The general is rebuilt from raw JSON, then given its assistant lists before the
            // manifest configures it and the panel is filled.
            GeneralVO general = new GeneralVO();
            general.LoadFromJson(army.new_general);
            general.assistant_list = army.assistant_general;
            general.assistantGeneralList = army.g_slot;
            GeneralManifestProxy.Instance.ConfigureTemplate(general);
            generalDetail.SetData(general);
            Add(generalDetail.gameObject);
            // The panel is added unfolded, and clicks on its icon are forwarded through
            // GeneralDetailClickHandler.
            FoldGeneral();

            generalDetail.generalIcon.GeneralClickHandler = GeneralClickHandler;
        }
        else
        {
            generalDetail.gameObject.SetActive(false);
        }

        lblTroopsTitle.text = DI18n.T("common.troops");
        // The injured column header is blank for the enemy, matching the blank injured cells
        // AddTroops writes when self is false.
        lblInjuredTitle.text = self ? DI18n.T("common.injured") : string.Empty;
        lblSurvivedTitle.text = DI18n.T("common.survived");
        lblFoughtTitle.text = DI18n.T("common.fought");

        // Attackers list dragons, then their troops if any. Bosses get a single life-bar row.
        // Other defenders list dragons, then their own troops and reinforcements under one shared
        // background.
        if (attacker)
        {
            AddDragons(army);

            if (army.units.Count > 0)
            {
                AddItemTitleInTable(DI18n.T("dialog.battlereport.troop"));
                // Each StartBG/EndBG pair wraps one group of rows so EndBG can size a background
                // behind exactly that group.
                StartBG();
                troopDetailTable.Create(troopDetailHeadbar);
                AddAttacker(army, self);
                EndBG();
            }
        }
        else if (army.IsBoss)
        {
            AddItemTitleInTable(DI18n.T("dialog.battlereport.troop"));
            StartBG();
            troopDetailTable.Create(troopDetailHeadbar);
            AddBoss(army);
            EndBG();
        }
        else
        {
            // Defender
            
            AddDragons(army);

            // HasUnitDefending decides whether the troop title and background are added at all;
            // AddDefender and AddReinforcements each check their own lists again.
            if (army.HasUnitDefending())
            {
                AddItemTitleInTable(DI18n.T("dialog.battlereport.troop"));
                StartBG();
                AddDefender(army, self);
                AddReinforcements(army);
                EndBG();
            }
        }

        // A clip height equal to the full content height leaves the table open.
        troopDetailTable.ClipHeight = troopDetailTable.TotalHeight();
        Add(troopDetailTable.gameObject);
       
        if(recover)
        {
            Add(RecoverTemplate);
        }
        
        Add(bottomBar);
        
        // The background stretches from its own offset down to the bottom of the stack, e.g. a
        // total of 900 with the sprite at y -40 gives height 860. Enemy sections draw it at
        // 130/255 alpha.
        var scale = sprBackground.transform.localScale;
        scale.y = TotalHeight() - Mathf.Abs(sprBackground.transform.localPosition.y);
        sprBackground.transform.localScale = scale;
        sprBackground.alpha = self ? 1f : 130f / 255f;
        
        // Fold buttons appear only when the content is taller than the fold height.
        btnFold.gameObject.SetActive(troopDetailTable.foldable);
        btnGeneralFold.gameObject.SetActive(generalDetail.foldable);

        // Every fill hides the recover row and clears the stored report and message; SetRecover
        // restores them.
        btnRecover.gameObject.SetActive(false);
        RecoverTemplate.SetActive(false);
        battleReport = null;
        message = null;
    }

    void AddItemTitle(string name)
    {
        var title = Create<ReportItemTitle>(reportItemTitleTemplate.gameObject);
        title.SetData(name);
    }

    void AddItemTitleInTable(string name)
    {
        // Title rows created inside the troop table fold and clip along with it, unlike those from
        // AddItemTitle.
        var title = troopDetailTable.Create(reportItemTitleTemplate.gameObject).GetComponent<ReportItemTitle>();
        title.SetData(name);
    }

    /// <summary>
    /// Each unit array is read as fought at index 0, survived at 1, an optional injured count at 2
    /// and an optional quality at 4, where -1 means none. Dragon keys are skipped because
    /// AddDragons shows dragons in their own rows.
    /// </summary>
    void AddTroops(Dictionary<string, int[]> units, bool self, Dictionary<string, int> unit_levels = null)
    {
        foreach (KeyValuePair<string, int[]> unit in units)
        {
            if (!DragonConstants.DRAGONS.Contains(unit.Key))
            {
                GameObject line = troopDetailTable.Create(troopDetailTemplate);
                line.transform.Find("name").GetComponent<UILabel>().text = DI18n.T("troops." + unit.Key + ".name");
                line.transform.Find("name").GetComponent<UILabel>().Trunk(120);

                // The level label is hidden when no level is known, and its text is blank for
                // levels of 0 or below. The colour still comes from TroopConstants.ColorByLv.
                if (unit_levels != null && unit_levels.ContainsKey(unit.Key))
                {
                    int level = unit_levels[unit.Key];
                    line.transform.Find("level").GetComponent<UILabel>().gameObject.SetActive(true);
                    line.transform.Find("level").GetComponent<UILabel>().text = 
                        level <= 0 ? string.Empty : DI18n.T("common.level-abbreviation") + level;
                    line.transform.Find("level").GetComponent<UILabel>().color = NGUITools.ParseColor(TroopConstants.ColorByLv(level), 0);
                }
                else
                {
                    line.transform.Find("level").GetComponent<UILabel>().gameObject.SetActive(false);
                }

                // For the owner, arrays with no injured entry show 0; for others the cell is
                // always blank.
                if (unit.Value.Length > 2)
                {
                    line.transform.Find("injured").GetComponent<UILabel>().text = self ? unit.Value[2].FormattedNumber() : string.Empty;
                }
                else
                {
                    line.transform.Find("injured").GetComponent<UILabel>().text = self ? "0" : string.Empty;
                }
                line.transform.Find("survived").GetComponent<UILabel>().text = unit.Value[1].FormattedNumber();
                line.transform.Find("fought").GetComponent<UILabel>().text = unit.Value[0].FormattedNumber();

                var adv = line.transform.Find("adv");
                // The quality badge needs at least five entries and a value other than -1;
                // otherwise it is hidden.
                if (unit.Value.Length >= 5)
                {
                    int quanlity = unit.Value[4];
                    if (quanlity != -1)
                    {
                        adv.gameObject.SetActive(true);
                        // One badge sprite covers every five quality steps, and the number is
                        // shown one-based, e.g. quality 7 gives sprite troop_quanlity_2 and label
                        // 8.
                        int spriteId = quanlity / 5 + 1;
                        adv.Find("troop_adv_lv").GetComponent<UILabel>().text = (quanlity + 1).ToString();
                        adv.Find("troop_adv").GetComponent<UISprite>().spriteName = "troop_quanlity_" + spriteId;
                    }
                    else
                    {
                        adv.gameObject.SetActive(false);
                    }
                }
                else
                {
                    adv.gameObject.SetActive(false);
                }
            }
        }
    }

    void AddAttacker(BaseReportVO.BattleArmy army, bool self)
    {
        AddTroops(army.units, self, army.unit_levels);
    }

    /// <summary>
    /// The boss row reuses the dragon template: a localized boss name and a life bar set from
    /// army.BossLife.
    /// </summary>
    void AddBoss(BaseReportVO.BattleArmy army)
    {
        GameObject line = troopDetailTable.Create(dragonDetailTemplate);
        line.transform.Find("name").GetComponent<UILabel>().text = DI18n.T("troops." + BaseReportVO.BattleArmy.BOSS_NAME + ".name");
        line.transform.Find("slider").GetComponent<UISlider>().sliderValue = army.BossLife;
    }

    /// <summary>
    /// The title, headbar and background start only at the first non-null dragon, so a list of only
    /// nulls adds nothing. Numbering counts every non-null dragon, including any that AddDragon
    /// then leaves out.
    /// </summary>
    void AddDragons(BaseReportVO.BattleArmy army)
    {
        if (army.dragons != null && army.dragons.Count > 0)
        {
            bool flag = false;
            
            int i = 1;
            foreach (BaseReportVO.DragonStatus d in army.dragons)
            {
                if (d != null)
                {
                    if (!flag)
                    {
                        flag = true;
                        AddItemTitleInTable(DI18n.T("dialog.battlereport.dragon"));
                        StartBG();
                        GameObject t = troopDetailTable.Create(dragonDetailHeadbar);
                        t.transform.Find("lblDragonsTitle").GetComponent<UILabel>().text = DI18n.T("dialog.battlereport.dragon");
                    }
                    AddDragon(d, i.ToString());
                    i = i + 1;
                }
            }
            
            if (flag)
            {
                EndBG();
            }
        }
        
    }
    
    void AddDragon(BaseReportVO.DragonStatus dragon, string id)
    {
        // A maximum life of zero or less adds no row, which also keeps the life ratio from
        // dividing by zero. For example, life 300 of 1200 sets the slider to 0.25.
        if (dragon.maximum_life > 0)
        {
            GameObject line = troopDetailTable.Create(dragonDetailTemplate);
            UITexture icon = line.transform.Find("sprIcon").GetComponent<UITexture>();
            // The icon texture loads asynchronously, and a null result leaves the icon unchanged.
            AssetManager.Instance.LoadTexture("UITextures/dragon_quest/dragon_quest_" + dragon.type.ToLower(), (Texture2D tex) => {
                if(tex)
                {
                    icon.mainTexture = tex;
                }
                
            }, icon);
            
            // Whether to mark the dragon as injured is left to DragonConstants, from maximum life,
            // current life and level.
            line.transform.Find("status").GetComponent<UILabel>().text = DragonConstants.IsDragonInjuredBadly(dragon.maximum_life, dragon.life, dragon.level) ?
                 DI18n.T("common.injured") : string.Empty;
            line.transform.Find("name").GetComponent<UILabel>().text = dragon.name + 
                " (" + DI18n.T("common.level-abbreviation") + " " + dragon.level + ")";
            line.transform.Find("slider").GetComponent<UISlider>().sliderValue = (float)dragon.life / (float)dragon.maximum_life;
            line.transform.Find("id").GetComponent<UILabel>().text = id;
        }
    }

    /// <summary>
    /// The headbar is added only when there are units, and their levels come from SelfUnits_levels.
    /// </summary>
    void AddDefender(BaseReportVO.BattleArmy army, bool self)
    {
        var units = army.units;
        if (units != null && units.Count > 0)
        {
            troopDetailTable.Create(troopDetailHeadbar);
            AddTroops(units, self, army.SelfUnits_levels);
        }
    }

    /// <summary>
    /// Each stationed player gets a name row with an arena rank icon, followed by their casualties.
    /// Casualties are passed as not self, so the injured cells stay blank.
    /// </summary>
    void AddReinforcements(BaseReportVO.BattleArmy army)
    {
        if (army.stationed_march_casualties != null && army.stationed_march_casualties.Count > 0)
        {
            ParticipantsHead.SetActive(true);
            ParticipantsBackground.gameObject.SetActive(true);

            // The table height before and after these rows places ParticipantsBackground behind
            // them, e.g. 400 and 700 give y -400 and height 300.
            float startBgPos = troopDetailTable.TotalHeight();
            
            troopDetailTable.Add(ParticipantsHead);

            GameObject troopDetailLine = troopDetailTable.Create(troopDetailHeadbar);
            // This headbar copy hides its injured title to match the blank injured cells below it.
            troopDetailLine.transform.Find("lblInjuredTitle").GetComponent<UILabel>().gameObject.SetActive(false);

            foreach (BaseReportVO.StationedUnits stationedUnit in army.stationed_march_casualties)
            {
                GameObject line = troopDetailTable.Create(ParticipantsPlayerTemplate);
                line.transform.Find("name").GetComponent<UILabel>().text = stationedUnit.player_name; 
                ArenaConstants.SetRank(line.transform.Find("icon").GetComponent<UISprite>(), stationedUnit.arena_title);
            
                AddTroops(stationedUnit.casualties, false, stationedUnit.unit_levels);
            }
            
            float endBgPos = troopDetailTable.TotalHeight();
            
            Vector3 pos = ParticipantsBackground.transform.localPosition;
            pos.y = -startBgPos;
            ParticipantsBackground.transform.localPosition = pos;
            
            pos = ParticipantsBackground.transform.localScale;
            pos.y = endBgPos - startBgPos;
            ParticipantsBackground.transform.localScale = pos;
        }
    }
    
    /// <summary>
    /// Refits the background to the new total height in the same way SetData does.
    /// </summary>
    public override void Refresh ()
    {
        base.Refresh ();

        var scale = sprBackground.transform.localScale;
        scale.y = TotalHeight() - Mathf.Abs(sprBackground.transform.localPosition.y);
        sprBackground.transform.localScale = scale;
    }
    
    /// <summary>
    /// Toggles the troop table. The callback sets the arrow's Y scale negative while folded and
    /// positive while open. SetFold runs the callback even when nothing changes, so the arrow
    /// always matches the table.
    /// </summary>
    public void Fold()
    {
        troopDetailTable.SetFold(!troopDetailTable.fold, () =>
        {
            Vector3 scale = btnFold.tweenTarget.transform.localScale;
            var foldArrowValue = Mathf.Abs(scale.y);
            scale.y = foldArrowValue * (troopDetailTable.fold ? -1 : 1);
            btnFold.tweenTarget.transform.localScale = scale;
        });
    }
    
    /// <summary>
    /// Requests the unfolded state from the general panel.
    /// </summary>
    public void FoldGeneral()
    {
        generalDetail.SetFold(false);
    }

    /// <summary>
    /// Stores the message and report that the recover handlers read. It shows the recover row with
    /// either its button or its label, never both.
    /// </summary>
    public void SetRecover(MessageVO message, BattleReportVO battleReport, bool showRecoverBtn)
    {
        this.message = message;
        this.battleReport = battleReport;

        RecoverTemplate.SetActive(true);
        RecoverTemplate.transform.Find("BtnRecover").gameObject.SetActive(showRecoverBtn);
        RecoverTemplate.transform.Find("Label").gameObject.SetActive(!showRecoverBtn);
    }


    /// <summary>
    /// Offers every recoverable unit at its full count, passing the count as both values, and opens
    /// a generic popup whose "recover" callback is OnPressTroopRecoverButton. It reads battleReport
    /// and message, so SetRecover must have run since the last SetData.
    /// </summary>
    public void OnPressShowTroopRecoverPanelButton()
    {
        List<SelectedTroopsVO> troopList = new List<SelectedTroopsVO>();
        Dictionary<string, int> troopUnits = battleReport.RecoverTroopUnits();
        foreach(KeyValuePair<string, int> troops in troopUnits)
        {
            troopList.Add(new SelectedTroopsVO(troops.Value, troops.Value, troops.Key));
        }
        

        TroopRecoverPanel.TroopRecoverPanelVO vo = new TroopRecoverPanel.TroopRecoverPanelVO (message.id, troopList);
        
        Dictionary<string, Action<object>> callbacks = new Dictionary<string, Action<object>> ();
        callbacks.Add("recover", OnPressTroopRecoverButton);
        GenericPopData data = new GenericPopData (TroopRecoverPanelPrefab, vo, typeof(TroopRecoverPanel), callbacks, PrivetorUtilities.DI18n.T("dialogs.report.recover-title"));
        (ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy).OpenDialog ("GENERIC_POP_DIALOG", data);
    }

    public void OnPressTroopRecoverButton(object data)
    {
        // The unboxing casts need rubies boxed as int and message_id as long; any other boxed type
        // throws InvalidCastException.
        Dictionary<string, object> retriveData = data as Dictionary<string, object>;
        int rubies = (int)retriveData["rubies"];

        long messageId = (long)retriveData["message_id"];
        List<SelectedTroopsVO> troops = retriveData["troops"] as List<SelectedTroopsVO>;
        // When the response arrives, the new recovery state is stored on the message and broadcast
        // as MESSAGE_VO_UPDATED keyed by the message id. Any nonzero state hides the recover row
        // before the dialog closes.
        MessageProxy.GetInstance().RecoverTroop(messageId, troops, rubies, (TroopRecoverResponse response) => {
            message.troop_recovery_state = response.result.recovery_state;
            Hashtable itemData = new Hashtable();
            itemData["itemIndex"] = message.id;
            itemData["itemVo"] = message;
            ApplicationFacade.Instance.SendNotification("MESSAGE_VO_UPDATED", itemData);

            if(message.troop_recovery_state != 0)
            {
                btnRecover.gameObject.SetActive(false);   
                RecoverTemplate.SetActive(false);   
            }

            (ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy).CloseCurrentDialog();
        });
    }

    /// <summary>
    /// Passes the clicked general on with item index 1, only when a subscriber exists.
    /// </summary>
    private void GeneralClickHandler(GeneralVO obj)
    {
        if(GeneralDetailClickHandler != null)
        {
            GeneralDetailClickHandler(this, new ListItem.ItemEventArgs(obj,1));
        }
    }
    
    /// <summary>
    /// The link object comes from the coordinate button and is sent only when someone listens and
    /// that button has a UIButtonLink.
    /// </summary>
    public void OnLinkButtonClicked()
    {
        if(LinkButtonCLicked != null)
        {
            UIButtonLink link = btnAttackerCoord.GetComponent<UIButtonLink>();
            if(link != null)
            {
                LinkButtonCLicked(this, new ListItem.ItemEventArgs(link,1));
            }
        }
    }

    /// <summary>
    /// Must be paired with EndBG before any other StartBG, since both share start_bg_pos.
    /// </summary>
    private void StartBG()
    {
        start_bg_pos = troopDetailTable.GetCurrentPosY();
    }

    /// <summary>
    /// A background copy is added to the table at x 320, 552 wide, from the saved Y down to the
    /// current Y. For example, a start of -100 and a current Y of -400 give height 300.
    /// </summary>
    private void EndBG()
    {
        GameObject ts = UnityEngine.Object.Instantiate (bgTemplate.gameObject) as GameObject;
        troopDetailTable.AddWithNoBounds (ts.gameObject);

        Vector3 v = ts.transform.localPosition;
        v.x = 320;
        v.y = start_bg_pos;

        ts.transform.localPosition = v;

        Vector3 vt = ts.transform.localScale;
        vt.x = 552;
        vt.y = start_bg_pos - troopDetailTable.GetCurrentPosY();
        vt.z = 1;
        
        ts.transform.localScale = vt;

        ts.SetActive (true);

    }
}
