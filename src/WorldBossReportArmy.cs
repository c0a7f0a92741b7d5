/*
 * Builds the world boss battle report for one army by stacking sections into a clip table: an
 * optional general section, a dragon section and a troop section. These are followed by the boss
 * damage and rank summary, then either the report buttons or the troop recovery block. StartBG and
 * EndBG wrap each dragon or troop section: they record the table's y before the rows, then stretch
 * a background sprite down to where the rows end. Troop recovery is wired separately. SetData
 * clears the stored report and message at its end, so SetRecover has to be called after it before
 * the recover panel or its button can use them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldBossReportArmy : ReportTable
{
    public ReportGeneralDetail generalDetail;
    public GameObject bossDetail;
    public UILabel lblBossDamaged;
    public UILabel lblBossRankChanged;
    public GameObject buttonList;
    public GameObject troopDetailHeadbar;
    public GameObject troopDetailTemplate;
    public GameObject dragonDetailTemplate;
    public GameObject dragonDetailHeadbar;
    public ReportClipTable troopDetailTable;
    public ReportItemTitle reportItemTitleTemplate;
    public UILabel lblTroopsTitle;
    public UILabel lblInjuredTitle;
    public UILabel lblSurvivedTitle;
    public UILabel lblFoughtTitle;
    /// <summary>
    /// Table y recorded by StartBG; EndBG uses it as the top edge of the section background.
    /// </summary>
    private float start_bg_pos;
    public UISprite bgTemplate;
    public UIButton btnGeneralFold;
    public UISprite sprBackground;
    public GameObject TroopRecoverPanelPrefab;
    public GameObject btnRecover;
    public GameObject btnOk;
    public GameObject recoverTemplate;
    /// <summary>
    /// battleReport and message are set by SetRecover and read by the recovery handlers; SetData
    /// leaves both null when it returns.
    /// </summary>
    private WorldBossBattleReportVO battleReport;
    private MessageVO message;

    public event EventHandler<ListItem.ItemEventArgs> GeneralDetailClickHandler;
    private void StartBG()
    {
        start_bg_pos = troopDetailTable.GetCurrentPosY();
    }

    /// <summary>
    /// Clones the background template into the table without changing its bounds and places it at x
    /// 320 and the recorded start y. It is stretched 552 wide and as tall as the rows added since
    /// StartBG. For example, a start of -100 and a current y of -400 give a height of 300.
    /// </summary>
    private void EndBG()
    {
        UnityEngine.Object @object = UnityEngine.Object.Instantiate(bgTemplate.gameObject);
        GameObject gameObject = @object as GameObject;
        troopDetailTable.AddWithNoBounds(gameObject.gameObject);
        Vector3 localPosition = gameObject.transform.localPosition;
        localPosition.x = 320f;
        localPosition.y = start_bg_pos;
        gameObject.transform.localPosition = localPosition;
        Vector3 localScale = gameObject.transform.localScale;
        localScale.x = 552f;
        localScale.y = start_bg_pos - troopDetailTable.GetCurrentPosY();
        localScale.z = 1f;
        gameObject.transform.localScale = localScale;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Builds the whole report in layout order: general, dragons, troop table, boss detail, then
    /// the recovery block or the button list. self controls whether injured counts are shown and
    /// whether the background is fully opaque; attacker and win are not read here.
    /// </summary>
    public void SetData(BaseReportVO.BattleArmy army, WorldBossBattleReportVO report, bool attacker, bool win, bool self, bool InMessage, bool bRecover)
    {
        battleReport = report;
        // The templates are hidden so only the rows cloned from them appear in the table.
        troopDetailTemplate.gameObject.SetActive(false);
        dragonDetailTemplate.gameObject.SetActive(false);
        troopDetailHeadbar.gameObject.SetActive(false);
        dragonDetailHeadbar.gameObject.SetActive(false);
        recoverTemplate.gameObject.SetActive(false);
        AddGeneral(army);
        lblTroopsTitle.text = PrivetorUtilities.DI18n.T("common.troops");
        // The injured column title is shown only for the player's own army, matching the injured
        // cells written in AddTroops.
        lblInjuredTitle.text = ((!self) ? string.Empty : PrivetorUtilities.DI18n.T("common.injured"));
        lblSurvivedTitle.text = PrivetorUtilities.DI18n.T("common.survived");
        lblFoughtTitle.text = PrivetorUtilities.DI18n.T("common.fought");
        AddDragons(army);
        // The troop section, with its title, header row and background, is built only when the
        // army has units.
        if (army.units != null && army.units.Count > 0)
        {
            AddItemTitleInTable(PrivetorUtilities.DI18n.T("dialog.battlereport.troop"));
            StartBG();
            troopDetailTable.Create(troopDetailHeadbar);
            // Hidden again after cloning, as at the top of this method.
            troopDetailHeadbar.gameObject.SetActive(false);
            AddAttacker(army, self);
            EndBG();
        }

        // The clip height is set to the full content height so no troop rows are cut off.
        troopDetailTable.ClipHeight = troopDetailTable.TotalHeight();
        Add(troopDetailTable.gameObject);
        Add(bossDetail);
        // The recovery block is visible only inside a message with recovery allowed; outside a
        // message the button list is added instead.
        recoverTemplate.SetActive(InMessage && bRecover);
        if (InMessage)
        {
            if (bRecover)
            {
                Add(recoverTemplate);
            }
        }
        else
        {
            Add(buttonList);
        }

        buttonList.SetActive(!InMessage);
        // The recover button starts hidden; SetRecover decides what the recovery block shows.
        btnRecover.SetActive(false);
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("damage", PrivetorUtilities.Utils.NumSimlify(report.world_boss_data.world_boss_lose_hp));
        lblBossDamaged.text = PrivetorUtilities.DI18n.T("worldboss.battle_report_damage", dictionary);
        Dictionary<string, object> rankParams = new Dictionary<string, object>();
        rankParams.Add("rank", report.world_boss_data.current_world_boss_rank.ToString());
        // Joins the rank text and the leaderboard text with a space and draws the label in red.
        lblBossRankChanged.text = PrivetorUtilities.DI18n.T("worldboss.battle_report_rank", rankParams) + " " + PrivetorUtilities.DI18n.T("worldboss.battle_report_leaderboard");
        lblBossRankChanged.color = Color.red;
        Vector3 localScale = sprBackground.transform.localScale;
        // Background height is the total content height minus the sprite's own offset from the
        // top, minus LayoutYInit. Since LayoutYInit is -10, this adds 10 units. Refresh repeats
        // the same sizing after relayout.
        localScale.y = TotalHeight() - Mathf.Abs(sprBackground.transform.localPosition.y) - LayoutYInit;
        sprBackground.transform.localScale = localScale;
        // Another army's report is drawn with a translucent background.
        sprBackground.alpha = ((!self) ? 0.50980395f : 1f);
        btnGeneralFold.gameObject.SetActive(generalDetail.foldable);
        // Drops the report and message kept from this call; SetRecover sets them again for the
        // recovery buttons.
        battleReport = null;
        message = null;
    }

    /// <summary>
    /// Clears the troop table, the general detail and this table's own rows so the component can be
    /// filled again.
    /// </summary>
    public void Release()
    {
        troopDetailTable.Clear();
        generalDetail.Clear();
        Clear();
    }

    /// <summary>
    /// After the base relayout, the background is resized with the same formula as in SetData so it
    /// keeps matching the content height.
    /// </summary>
    public override void Refresh()
    {
        base.Refresh();
        Vector3 localScale = sprBackground.transform.localScale;
        localScale.y = TotalHeight() - Mathf.Abs(sprBackground.transform.localPosition.y) - LayoutYInit;
        sprBackground.transform.localScale = localScale;
    }

    private void AddAttacker(BaseReportVO.BattleArmy army, bool self)
    {
        AddTroops(army.units, self, army.unit_levels);
    }

    private void AddDragons(BaseReportVO.BattleArmy army)
    {
        // The dragon title, header row and background start are added lazily on the first non-null
        // dragon, so an army holding only null entries adds no dragon section.
        if (army.dragons != null && army.dragons.Count > 0)
        {
            bool headerAdded = false;
            int dragonNumber = 1;
            foreach (BaseReportVO.DragonStatus dragon in army.dragons)
            {
                if (dragon == null)
                {
                    continue;
                }
                if (!headerAdded)
                {
                    headerAdded = true;
                    AddItemTitleInTable(PrivetorUtilities.DI18n.T("dialog.battlereport.dragon"));
                    StartBG();
                    GameObject obj = troopDetailTable.Create(dragonDetailHeadbar);
                    dragonDetailHeadbar.gameObject.SetActive(false);
                    obj.transform.Find("lblDragonsTitle").GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T("dialog.battlereport.dragon");
                }

                // The number counts every non-null dragon, including ones AddDragon skips for
                // having no maximum life, so the visible ids can have gaps.
                AddDragon(dragon, dragonNumber.ToString());
                dragonNumber++;
            }

            if (headerAdded)
            {
                EndBG();
            }
        }
    }

    private void AddItemTitleInTable(string name)
    {
        GameObject obj = troopDetailTable.Create(reportItemTitleTemplate.gameObject);
        ReportItemTitle component = obj.GetComponent<ReportItemTitle>();
        component.SetData(name);
    }

    private void AddDragon(BaseReportVO.DragonStatus dragon, string id)
    {
        // A dragon with no positive maximum life gets no row; this also keeps the life ratio below
        // from dividing by zero.
        if (dragon.maximum_life <= 0)
        {
            return;
        }
        GameObject gameObject = troopDetailTable.Create(dragonDetailTemplate);
        UITexture icon = gameObject.transform.Find("sprIcon").GetComponent<UITexture>();
        // The icon loads asynchronously from a path built from the lowercased dragon type and is
        // assigned only if a texture arrives.
        AssetManager.Instance.LoadTexture("UITextures/dragon_quest/dragon_quest_" + dragon.type.ToLower(), delegate (Texture2D tex)
        {
            if ((bool)tex)
            {
                icon.mainTexture = tex;
            }
        }, icon);
        gameObject.transform.Find("status").GetComponent<UILabel>().text = (DragonConstants.IsDragonInjuredBadly(dragon.maximum_life, dragon.life, dragon.level) ? PrivetorUtilities.DI18n.T("common.injured") : string.Empty);
        gameObject.transform.Find("name").GetComponent<UILabel>().text = dragon.name + " (" + PrivetorUtilities.DI18n.T("common.level-abbreviation") + " " + dragon.level + ")";
        // Remaining life as a fraction of maximum; 300 of 1200 gives 0.25.
        gameObject.transform.Find("slider").GetComponent<UISlider>().sliderValue = (float)dragon.life / (float)dragon.maximum_life;
        gameObject.transform.Find("id").GetComponent<UILabel>().text = id;
    }

    /// <summary>
    /// Initial layout offset, also subtracted when sizing the background sprite.
    /// </summary>
    public override float LayoutYInit
    {
        get { return -10f; }
    }
    /// <summary>
    /// Builds a GeneralVO from the report's general data and its assistant lists, configures it
    /// from the manifest, and shows it with SetFold(false). Without a general, the detail view is
    /// hidden and no title is added.
    /// </summary>
    private void AddGeneral(BaseReportVO.BattleArmy army)
    {
        if (army.new_general != null)
        {
            AddItemTitle(PrivetorUtilities.DI18n.T("dialog.battlereport.general"));
            generalDetail.gameObject.SetActive(true);
            GeneralVO generalVO = new GeneralVO();
            generalVO.LoadFromJson(army.new_general);
            generalVO.assistant_list = army.assistant_general;
            generalVO.assistantGeneralList = army.g_slot;
            GeneralManifestProxy.Instance.ConfigureTemplate(generalVO);
            generalDetail.SetData(generalVO);
            Add(generalDetail.gameObject);
            FoldGeneral();
            // Clicks on the general icon are forwarded through GeneralDetailClickHandler.
            generalDetail.generalIcon.GeneralClickHandler = GeneralClickHandler;
        }
        else
        {
            generalDetail.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Raises GeneralDetailClickHandler with the clicked general and an index of 1, if anyone has
    /// subscribed.
    /// </summary>
    private void GeneralClickHandler(GeneralVO obj)
    {
        if (this.GeneralDetailClickHandler != null)
        {
            this.GeneralDetailClickHandler(this, new ListItem.ItemEventArgs(obj, 1));
        }
    }
    /// <summary>
    /// Calls SetFold(false) on the general detail; AddGeneral calls it once when the general is
    /// added.
    /// </summary>
    public void FoldGeneral()
    {
        generalDetail.SetFold(false);
    }

    private void AddItemTitle(string name)
    {
        ReportItemTitle reportItemTitle = Create<ReportItemTitle>(reportItemTitleTemplate.gameObject);
        reportItemTitle.SetData(name);
    }

    /// <summary>
    /// Adds one row per unit type, skipping keys listed in DragonConstants.DRAGONS. Each value
    /// array is read by position: 0 is fought and 1 is survived. Position 2 is injured, if present.
    /// Position 4 is the advance level, if the array has at least five entries.
    /// </summary>
    private void AddTroops(Dictionary<string, int[]> units, bool self, Dictionary<string, int> unit_levels = null)
    {
        foreach (KeyValuePair<string, int[]> unit in units)
        {
            if (!DragonConstants.DRAGONS.Contains(unit.Key))
            {
                GameObject gameObject = troopDetailTable.Create(troopDetailTemplate);
                gameObject.transform.Find("name").GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T("troops." + unit.Key + ".name");
                PrivetorUtilities.Utils.Trunk(gameObject.transform.Find("name").GetComponent<UILabel>(), 120f);
                // The level label is shown only when a level is given for this unit. A level of 0
                // or less leaves it empty, while its color still comes from
                // TroopConstants.ColorByLv.
                if (unit_levels != null && unit_levels.ContainsKey(unit.Key))
                {
                    int troopLevel = unit_levels[unit.Key];
                    gameObject.transform.Find("level").GetComponent<UILabel>().gameObject.SetActive(true);
                    gameObject.transform.Find("level").GetComponent<UILabel>().text = ((troopLevel <= 0) ? string.Empty : (PrivetorUtilities.DI18n.T("common.level-abbreviation") + troopLevel));
                    gameObject.transform.Find("level").GetComponent<UILabel>().color = NGUITools.ParseColor(TroopConstants.ColorByLv(troopLevel));
                }
                else
                {
                    gameObject.transform.Find("level").GetComponent<UILabel>().gameObject.SetActive(false);
                }

                // Injured counts are shown only for the player's own army; without an injured
                // entry, the own army shows 0.
                if (unit.Value.Length > 2)
                {
                    gameObject.transform.Find("injured").GetComponent<UILabel>().text = ((!self) ? string.Empty : PrivetorUtilities.Utils.FormattedNumber(unit.Value[2]));
                }
                else
                {
                    gameObject.transform.Find("injured").GetComponent<UILabel>().text = (self ? "0" : string.Empty);
                }

                gameObject.transform.Find("survived").GetComponent<UILabel>().text = PrivetorUtilities.Utils.FormattedNumber(unit.Value[1]);
                gameObject.transform.Find("fought").GetComponent<UILabel>().text = PrivetorUtilities.Utils.FormattedNumber(unit.Value[0]);
                Transform transform = gameObject.transform.Find("adv");
                if (unit.Value.Length >= 5)
                {
                    // An advance of -1 hides the badge. Otherwise the shown level is one higher,
                    // and every five levels step up the quality sprite: advance 7 shows 8 with
                    // troop_quanlity_2.
                    int troopAdvance = unit.Value[4];
                    if (troopAdvance != -1)
                    {
                        transform.gameObject.SetActive(true);
                        int qualityIndex = troopAdvance / 5 + 1;
                        transform.Find("troop_adv_lv").GetComponent<UILabel>().text = (troopAdvance + 1).ToString();
                        transform.Find("troop_adv").GetComponent<UISprite>().spriteName = "troop_quanlity_" + qualityIndex;
                    }
                    else
                    {
                        transform.gameObject.SetActive(false);
                    }
                }
                else
                {
                    transform.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Stores the message and report for the recovery handlers. The block then shows either the
    /// recover button or, when recovery is not offered, the label in its place.
    /// </summary>
    public void SetRecover(MessageVO message, WorldBossBattleReportVO battleReport, bool showRecoverBtn)
    {
        this.message = message;
        this.battleReport = battleReport;
        recoverTemplate.SetActive(true);
        recoverTemplate.transform.Find("BtnRecover").gameObject.SetActive(showRecoverBtn);
        recoverTemplate.transform.Find("Label").gameObject.SetActive(!showRecoverBtn);
    }

    /// <summary>
    /// Offers every troop type from the report's recoverable units, with its full count
    /// preselected. Opens the generic popup with the recover panel, whose recover action calls
    /// OnPressTroopRecoverButton. Needs SetRecover to have set the report and message.
    /// </summary>
    public void OnPressShowTroopRecoverPanelButton()
    {
        List<SelectedTroopsVO> list = new List<SelectedTroopsVO>();
        Dictionary<string, int> dictionary = battleReport.RecoverTroopUnits();
        foreach (KeyValuePair<string, int> item in dictionary)
        {
            list.Add(new SelectedTroopsVO(item.Value, item.Value, item.Key));
        }

        TroopRecoverPanel.TroopRecoverPanelVO tPanelVO = new TroopRecoverPanel.TroopRecoverPanelVO(message.id, list);
        Dictionary<string, Action<object>> actionList = new Dictionary<string, Action<object>>();
        actionList.Add("recover", OnPressTroopRecoverButton);
        GenericPopData data = new GenericPopData(TroopRecoverPanelPrefab, tPanelVO, typeof(TroopRecoverPanel), actionList, PrivetorUtilities.DI18n.T("dialogs.report.recover-title"));
        (ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy).OpenDialog("GENERIC_POP_DIALOG", data);
    }

    public void OnPressTroopRecoverButton(object data)
    {
        // The popup data must carry rubies as an int and message_id as a long; unboxing a
        // different numeric type throws.
        Dictionary<string, object> dictionary = data as Dictionary<string, object>;
        int gemNum = (int)dictionary["rubies"];
        long messageId = (long)dictionary["message_id"];
        List<SelectedTroopsVO> troopsList = dictionary["troops"] as List<SelectedTroopsVO>;
        MessageProxy.GetInstance().RecoverTroop(messageId, troopsList, gemNum, delegate (TroopRecoverResponse response)
        {
            // On response, the message's recovery state is updated and broadcast so message lists
            // can refresh. A non-zero state hides the recovery controls, and the popup is closed
            // either way.
            message.troop_recovery_state = response.result.recovery_state;
            Hashtable hashtable = new Hashtable();
            hashtable["itemIndex"] = message.id;
            hashtable["itemVo"] = message;
            ApplicationFacade.Instance.SendNotification("MESSAGE_VO_UPDATED", hashtable);
            if (message.troop_recovery_state != 0)
            {
                btnRecover.gameObject.SetActive(false);
                recoverTemplate.SetActive(false);
            }

            (ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy).CloseCurrentDialog();
        });
    }

    public void OnPressOkButton()
    {
        DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        dialogsProxy.CloseCurrentDialog();
    }

    /// <summary>
    /// Shows the report's attacker army as the player's own army.
    /// </summary>
    public void SetData(WorldBossBattleReportVO vo, bool inMesage, bool bRecover)
    {
        SetData(vo.attacker, vo, true, vo.isWin, true, inMesage, bRecover);
    }
}
