/*
 * Shows a pop-up for one map tile: its coordinates, owner, alliance, diplomacy and description, a
 * bookmark editing page, and up to three action buttons. SetData is the entry point: it stores the
 * tile, picks a button layout from the tile's ownership and type, fills the labels through
 * SetTitle, and, when a field boss is on the tile, asks for boss data whose callback lists the
 * drop items and moves the layout around. Awake must run first, because it builds the per-state
 * label, position and method-name tables that ShowButtons reads by index. Button presses come back
 * by method name and raise events that carry the current tile to outside listeners.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class MapPop : PVERecommendedTroopsDialogContent
{
    public const string ADD_BOOKMARK = "attackWildConfirmationAddBookmark";
    public const string REMOVE_BOOKMARK = "attackWildConfirmationRemoveBookmark";

    public const string ATTACK = "confirmAttack";
    public const string SPY = "confirmSpy";
    public const string REINFORCE_ALLY = "reinforceAlly";
    public const string SEND_RESOURCES = "sendResources";
    public const string CHOICE = "confirmChoice";
    public const string VIEW_CITY = "viewCity";
    public const string REINFORCE = "viewReinforcements";
    public const string ABANDON = "abandon";
	public const string OUTPOST = "outpost";
    public const string CLICK_RECALL = "CLICK_RECALL";
    public const string CLICK_VIEW_TROOPS = "CLICK_VIEW_TROOPS";
    public const string MESSAGE = "MESSAGE";
    public const string DEBUFF = "DEBUFF_CITY";
    public const string ADD_AS_FRIEND = "ADD_AS_FRIEND";
    public const string REMOVE_AS_FRIEND = "REMOVE_AS_FRIEND";


    public UIImageButton btnBookMark;
	public UIImageButton btnEmail;


    public UILabel lblcoor;
    public UILabel lblName;
    public UILabel txtName;
    public UISprite rankIco;
    public UILabel lblAlliance;
    public UILabel txtAlliance;
    public UILabel lblPower;
    public UILabel txtPower;
    public UILabel lblDiplomacy;
    public UILabel txtDiplomacy;

    public UILabel lblMapDetails;
    public UILabel lblAllianceWarning;
    public UIImageButton btnAttack;
    public UIImageButton btnSpy;
    public UIImageButton btnCurse;
    public UISprite btnArrow;
    public UIButton btnAlliance;

    public GameObject dropItemsList;
    public DropItempanel droplistitems;
    public UILabel fieldBossLbl;

    public UILabel lblPlayerInfo;
    public UILabel txtPlayerInfo;
    public UIInput txtMapTypeName;
    public UILabel lblComment;
    public UIInput txtComment;
    public UILabel lblSelectType;

    public UICheckbox cbxStar;
    public UICheckbox cbxSword;
    public UICheckbox cbxBird;

    public UIImageButton btnSave;
    public SliderSwapPanel swapPanel;

    public GameObject InfoGroup;
    public GameObject BookMarkGroup;
    public UIImageButton btnBackHome;
    public GameObject detailsGroup;

    public UISprite dropItemsListBg;
    public UIGrid dropGrid;
    public UILabel dropItemCDLbl;
    public UILabel dropItemCD;
    public UILabel AttTimes;
    public UILabel AttTimesLbl;

    /// <summary>
    /// Count of distinct drop-item icons from the last field boss response. OnGoBackButtonPressed
    /// reuses it to put the recommended troops list back at the same tier that EventInfoCallBack
    /// chose.
    /// </summary>
    public int currentVout = 0;

    public MapTerrainVO _vo;

    /// <summary>
    /// The three action buttons in slot order: attack, spy, curse. Slot i of every layout entry is
    /// applied to buttons[i].
    /// </summary>
    List<UIImageButton> buttons = new List<UIImageButton>();
    /// <summary>
    /// The three tables below are parallel and indexed by the integer value of a ButtonState. Entry
    /// n holds the labels, local positions and method names for state n, so all three must keep the
    /// same entry order and, within an entry, the same length.
    /// </summary>
    List<List<string>> btnLables = new List<List<string>>();
    List<List<Vector3>> btnPosition = new List<List<Vector3>>();
    List<List<string>> funcs = new List<List<string>>();
    public static bool IsShow = false;
    public static int i;
    private string o;

    public event EventHandler AttackHandler;
    public event EventHandler SpyHandler;
    public event EventHandler ReinForceHandler;
    public event EventHandler SupplyHandler;
    public event EventHandler ViewHandler; 
    public event EventHandler AbondanHandler;
    public event EventHandler OutPostHandler;
    public event EventHandler RelocateHandler;
    public event EventHandler OpenAllianceHandler;
    public event EventHandler CloseHandler;
    public event EventHandler<ListItem.ItemEventArgs> EmailHandler;
    public event EventHandler<ListItem.ItemEventArgs> BookMarkHandler;
    public event EventHandler<ListItem.ItemEventArgs> SaveBookMarkHandler;

    public FieldBossInfoVO fieldBossInfoVO = null;

    public MapTerrainVO vo
    {
        get
        {
            return _vo;
        }
        set 
        {
            _vo = value;
        }
    }
    #region unity base
    /// <summary>
    /// Sets the fixed localized captions and builds the button layout tables plus the two
    /// swap-panel pages. ShowButtons and SetData depend on these tables existing.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        // Outside play mode nothing below runs, so the layout tables stay empty.
        if (Application.isPlaying)
        {
            lblName.text = PrivetorUtilities.DI18n.T("common.name");
            lblAlliance.text = PrivetorUtilities.DI18n.T("common.alliance");
            lblPower.text = PrivetorUtilities.DI18n.T("common.power");
            if(lblDiplomacy != null)
            {
                lblDiplomacy.text = PrivetorUtilities.DI18n.T("dialogs.mappop.alliance-diplomacy");
            }
            lblPlayerInfo.text = PrivetorUtilities.DI18n.T("common.bookmarkname") + ":";
            lblComment.text = PrivetorUtilities.DI18n.T("common.comments") + ":";
            lblSelectType.text = PrivetorUtilities.DI18n.T("common.selecttype") + ":";
            txtMapTypeName.text = PrivetorUtilities.DI18n.T("common.typeheretip");
            txtComment.label.text = PrivetorUtilities.DI18n.T("common.typeheretip");
            lblAllianceWarning.text = PrivetorUtilities.DI18n.T("dialogs.mappop.alliance-no-attack");
            btnSave.GetComponentInChildren<UILabel>().text = PrivetorUtilities.DI18n.T("common.save");
            
            buttons.Add(btnAttack);
            buttons.Add(btnSpy);
            buttons.Add(btnCurse);
            // Each name in funcs is written into a button's UIButtonMessage.functionName, so it
            // must match a public method of this class exactly, for example "Abondan" or
            // "ReinForce"; renaming one of those methods without updating these strings breaks the
            // button.
            btnLables.Add(new List<string>(){PrivetorUtilities.DI18n.T("common.attack"), PrivetorUtilities.DI18n.T("common.spy")});
            btnPosition.Add(new List<Vector3>(){new Vector3(40, -350, 0), new Vector3(270, -350, 0)});
            funcs.Add(new List<string>(){"Attack", "Spy"});

            btnLables.Add(new List<string>(){ PrivetorUtilities.DI18n.T("common.view") });
            btnPosition.Add(new List<Vector3>() { new Vector3(155, -350, 0) });
            funcs.Add(new List<string>() { "View" });
			
			btnLables.Add(new List<string>(){PrivetorUtilities.DI18n.T("common.attack"), PrivetorUtilities.DI18n.T("common.spy"), PrivetorUtilities.DI18n.T("common.outpost")});
            btnPosition.Add(new List<Vector3>(){new Vector3(40, -350, 0), new Vector3(270, -350, 0), new Vector3(-121, 145, 0)});
            funcs.Add(new List<string>(){"Attack", "Spy", "OutPost"});

            btnLables.Add(new List<string>(){ PrivetorUtilities.DI18n.T("common.abondan"), PrivetorUtilities.DI18n.T("common.reinforce") });
            btnPosition.Add(new List<Vector3>(){ new Vector3(40, -350, 0), new Vector3(270, -350, 0)});
            funcs.Add(new List<string>() { "Abondan", "ReinForce" });

            btnLables.Add(new List<string>() { PrivetorUtilities.DI18n.T("common.abondan"), PrivetorUtilities.DI18n.T("common.reinforce"), PrivetorUtilities.DI18n.T("common.outpost") });
            btnPosition.Add(new List<Vector3>() { new Vector3(40, -350, 0), new Vector3(270, -350, 0), new Vector3(-121, 145, 0) });
            funcs.Add(new List<string>() { "Abondan", "ReinForce", "OutPost" });

            btnLables.Add(new List<string>(){ PrivetorUtilities.DI18n.T("common.reinforce"), PrivetorUtilities.DI18n.T("common.supply") });
            btnPosition.Add(new List<Vector3>() { new Vector3(40, -350, 0), new Vector3(270, -350, 0) });
            funcs.Add(new List<string>(){ "ReinForce", "Supply" });

            btnLables.Add(new List<string>(){ PrivetorUtilities.DI18n.T("common.warp") });
            btnPosition.Add(new List<Vector3>() { new Vector3(155, -350, 0) });
            funcs.Add(new List<string>() { "Warp" });

            // None
            btnLables.Add(new List<string>());
            btnPosition.Add(new List<Vector3>());
            funcs.Add(new List<string>());
            btnLables.Add(new List<string>());
            btnPosition.Add(new List<Vector3>());
            funcs.Add(new List<string>());

            // With the two empty entries above at positions 7 and 8, this entry sits at position
            // 9; inserting or removing an entry anywhere shifts every later state onto the wrong
            // layout.
            btnLables.Add(new List<string>() { PrivetorUtilities.DI18n.T("common.attack"), PrivetorUtilities.DI18n.T("common.spy") });
            btnPosition.Add(new List<Vector3>() { new Vector3(40, -350, 0), new Vector3(270, -350, 0) });
            funcs.Add(new List<string>() { "Attack", "Spy" });

            btnLables.Add(new List<string>() { PrivetorUtilities.DI18n.T("common.reinforce"), PrivetorUtilities.DI18n.T("common.view") });
            btnPosition.Add(new List<Vector3>() { new Vector3(40, -350, 0), new Vector3(270, -350, 0) });
            funcs.Add(new List<string>() { "ReinForce", "View" });

            // The third slot gets an empty caption while still calling Abondan, at a position away
            // from the other two.
            btnLables.Add(new List<string>() { PrivetorUtilities.DI18n.T("common.reinforce"), PrivetorUtilities.DI18n.T("common.view"), string.Empty });
            btnPosition.Add(new List<Vector3>() { new Vector3(40, -360, 0), new Vector3(270, -360, 0), new Vector3(430, -20, 0) });
            funcs.Add(new List<string>() { "ReinForce", "View", "Abondan" });

            btnLables.Add(new List<string>() );
            btnPosition.Add(new List<Vector3>() );
            funcs.Add(new List<string>() );

            btnLables.Add(new List<string>() { PrivetorUtilities.DI18n.T("common.warp") });
            btnPosition.Add(new List<Vector3>() { new Vector3(155, -350, 0) });
            funcs.Add(new List<string>() { "Warp" });

            // Page 0 shows the tile information and page 1 shows the bookmark editor; Reset,
            // OnSummary and OnGoBackButtonPressed return to page 0.
            swapPanel.AddPageAt(0, "pageGroup0", InfoGroup);
            swapPanel.AddPageAt(1, "pageGroup1", BookMarkGroup);

            lblAllianceWarning.gameObject.SetActive(false);
            btnArrow.gameObject.SetActive(false);
        }
    }

    void Start()
    {
        // NGUI's clipRange holds centre x, centre y, width and height, so the visible area is 510
        // by 900 around (260, -180).
        swapPanel.clipping = UIDrawCall.Clipping.HardClip;
        swapPanel.clipRange = new Vector4(260, -180, 510, 900);
    }

    /// <summary>
    /// Clears the bookmark inputs and the alliance warning and returns to the info page, so that a
    /// reused pop-up starts from the same state.
    /// </summary>
    public void Reset()
    {
        cbxBird.isChecked = false;
        cbxStar.isChecked = false;
        cbxSword.isChecked = false;
        txtComment.text = string.Empty;
        lblAllianceWarning.gameObject.SetActive(false);
        if (swapPanel.CurrentPageIndex != 0)
            swapPanel.OpenPageAt(0, null, false);
    }

    /// <summary>
    /// Leaves the bookmark page. On a field boss tile it puts the troops list back at the height
    /// EventInfoCallBack used, with the same tiers: fewer than 5 icons gives -440, 5 to 8 gives
    /// -600, 9 or more gives -670.
    /// </summary>
    public void OnGoBackButtonPressed()
    {
        btnBackHome.gameObject.SetActive(false);
        swapPanel.OpenPageAt(0);
        if (FieldBossProxy.Instance.JudgeFieldBossForCurrentMap(vo.x, vo.y))
        {
            if (currentVout < 5)
            {
                RecommendedTroopsList.transform.localPosition = new Vector3(12f, -440f, -1f);
            }
            else if (currentVout >= 5 && currentVout < 9)
            {
                RecommendedTroopsList.transform.localPosition = new Vector3(12f, -600f, -1f);
            }
            else
            {
                RecommendedTroopsList.transform.localPosition = new Vector3(12f, -670f, -1f);
            }
        }
    }

    /// <summary>
    /// This and the handlers below are the methods reached through UIButtonMessage. Each raises its
    /// event with a TileEventArgs wrapping the tile currently held in vo.
    /// </summary>
    public void Attack()
    {
        AttackHandler(this, new TileEventArgs(vo));
    }

    public void Spy()
    {
        SpyHandler(this, new TileEventArgs(vo));
    }

    public void View()
    {
        ViewHandler(this, new TileEventArgs(vo));
    }

    public void ReinForce()
    {
        ReinForceHandler(this, new TileEventArgs(vo));
    }

    public void Supply()
    {
        SupplyHandler(this, new TileEventArgs(vo));
    }

    public void OutPost()
    {
        OutPostHandler(this, new TileEventArgs(vo));
    }

    public void Abondan()
    {
        AbondanHandler(this, new TileEventArgs(vo));
    }

    public void Warp()
    {
        // Warp is reported through RelocateHandler.
        RelocateHandler(this, new TileEventArgs(vo));
    }

    /// <summary>
    /// Does nothing for a tile without an alliance; SetBtnArrow also disables the alliance button
    /// in that case.
    /// </summary>
    public void OpenAlliance()
    {
        if(vo.HasAlliance)
            OpenAllianceHandler(this, new TileEventArgs(vo));
    }

    public void Close()
    {
        CloseHandler(this, new TileEventArgs(vo));
    }

    void OnEmail()
    {
        EmailHandler(this, new ListItem.ItemEventArgs(vo, 1));
    }

    /// <summary>
    /// Hides the alliance warning and moves the troops list to the bookmark-page height before
    /// listeners handle the event.
    /// </summary>
    void OnBookMarks()
    {
        lblAllianceWarning.gameObject.SetActive(false);
        BookMarkHandler(this, new ListItem.ItemEventArgs(vo, 1));
        RecommendedTroopsList.transform.localPosition = new Vector3(12f, -490f, -1f);
    }

    void OnSummary()
    {
        swapPanel.OpenPageAt(0);
    }

    /// <summary>
    /// Builds a bookmark from the tile coordinates, the name field, the three tag checkboxes and
    /// the comment. It raises SaveBookMarkHandler with that bookmark, not with the tile.
    /// </summary>
    void OnSaveBookMark()
    {
        BookmarksVO.CustomBookmarkVO item = new BookmarksVO.CustomBookmarkVO();
        // The name field holds the tile title that SetData wrote unless the player edited it, so
        // saving without typing stores that title.
        string bookmarkName = txtMapTypeName.text;
        bool star = cbxStar.isChecked;
        bool sword = cbxSword.isChecked;
        bool bird = cbxBird.isChecked;
        item.x = vo.x;
        item.y = vo.y;
        item.name = bookmarkName;
        item.tag_pigeon = bird;
        item.tag_sword = sword;
        item.tag_star = star;
        item.comment = txtComment.text;
        SaveBookMarkHandler(this, new ListItem.ItemEventArgs(item, 1));
    }
    #endregion

    /// <summary>
    /// Chooses the button layout from the tile. The incoming state is ignored and reset to
    /// ATTACK_SPY. A city or outpost not owned by the player gives REINFORCE_SUPPLY when it belongs
    /// to the player's alliance and ATTACK_SPY otherwise. An occupied allied non-city gives
    /// ALLIANCE_NO_ATTACK. The player's own city gives VIEW_CITY. Other tiles owned by the player
    /// give ABONDAN_REINFORCE. Bog, Fog, Plain and Reserved give NO_BUTTON.
    /// </summary>
    protected virtual ButtonState handleButtonState(MapTerrainVO vo, PlayerVO player, ButtonState state)
    {
        // Because this starting value stays in place whenever no branch overwrites it, a damaged
        // city and an outpost held by the player both end up as ATTACK_SPY.
        state = ButtonState.ATTACK_SPY;
        if (!vo.IsOccupiedByPlayer && (vo.type == "City" || vo.type == "Outpost"))
        {
            if (vo.allianceId == 0 || vo.allianceId == -1 || player.alliance == null || vo.allianceId != player.alliance.id)
            {
                if (!vo.IsDamaged)
                {
                    state = ButtonState.ATTACK_SPY;
                }
            }
            else if (vo.allianceId != 0 && vo.allianceId > -1 && player.alliance != null && vo.allianceId == player.alliance.id)
            {
                state = ButtonState.REINFORCE_SUPPLY;
            }
        }
        else if (vo.IsAlliedToPlayer && vo.IsOccupied && vo.type != "City")
        {
            state = ButtonState.ALLIANCE_NO_ATTACK;
        }
        else if (vo.IsOccupiedByPlayer && vo.type == "City")
        {
            state = ButtonState.VIEW_CITY;
        }
        else if (vo.IsOccupiedByPlayer)
        {
            if (vo.IsOutpost && vo.IsOutPostOccupiedByPlayer)
            {
            }
            else
            {
                state = ButtonState.ABONDAN_REINFORCE;
            }
        }
        else if (vo.type == "Bog" || vo.type == "Fog" || vo.type == "Plain" || vo.type == "Reserved")
        {
            state = ButtonState.NO_BUTTON;
        }

        // Runs after the chain, so any Bog or Plain tile becomes RELOCATE even though it was set
        // to NO_BUTTON above.
        if (vo.type == "Bog" || vo.type == "Plain")
        {
            state = ButtonState.RELOCATE;
        }
        return state;
    }

    /// <summary>
    /// Fills the pop-up for one tile. The order matters: vo must be set before SetTitle and the
    /// field boss check read it, and SetFieldBoss comes last because its asynchronous callback
    /// replaces the button layout chosen here.
    /// </summary>
    public void SetData(MapTerrainVO vo, CityDetail cityVo, PlayerVO player, BookmarksVO.CustomBookmarkVO bookmark, ButtonState state = ButtonState.ATTACK_SPY)
    {
        this.vo = vo;
        // The enum value is converted to int and used directly as the index into the layout tables
        // built in Awake.
        state = this.handleButtonState(vo, player, state);
        ShowButtons(Convert.ToInt32(state));
		lblcoor.text = "[" + this.vo.x + ", " + this.vo.y + "]";

        // The title uses the owner's name for an occupied city, the localized boss name on a field
        // boss tile, and otherwise the localized type name from KeyPrefix() + lowercase type +
        // ".name".
        if (vo.type == "City" && vo.playerInfo != null)
        {
            txtMapTypeName.text = vo.playerInfo.player_name + "'s " + PrivetorUtilities.DI18n.T(KeyPrefix() + vo.type.ToLower() + ".name");
        }
        else if (FieldBossProxy.Instance.JudgeFieldBossForCurrentMap(vo.x, vo.y))
        {
            txtMapTypeName.text = PrivetorUtilities.DI18n.T(FieldBossProxy.Instance.fieldBossVO.result.name.ToLower());
        }
        else
        {
            string typeName = vo.type;
            // Under the wild production feature flag a Bog tile is named as a Plain, and a
            // Reserved tile is always named as a Bog.
            if (typeName == "Bog" && ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.WILD_PRODUCTION_CHANGE))
            {
                typeName = "Plain";
            }
            if (vo.type == "Reserved")
            {
                typeName = "Bog";
            }
            txtMapTypeName.text = PrivetorUtilities.DI18n.T(KeyPrefix() + typeName.ToLower() + ".name");
        }

        // On the player's own city the bookmark button is hidden and the email button moves to x =
        // 40 to fill the gap; on other tiles it sits at x = 106 next to the bookmark button.
        Vector3 pos = btnEmail.transform.localPosition;
        if (vo.x == CityProxy.GetInstance().City.x && vo.y == CityProxy.GetInstance().City.y)
        {
            if (btnBookMark != null)
            {
                btnBookMark.gameObject.SetActive(false);
            }
            pos.x = 40;
        }
		else
        {
    		if (btnBookMark!= null)
            {
    			btnBookMark.gameObject.SetActive (true);
    		}        
            pos.x = 106;
        }
        btnEmail.transform.localPosition = pos;

        SetTitle();

        // Without a saved bookmark the tags are cleared, so no tags carry over from the previously
        // shown tile.
        if (bookmark != null)
        {
            cbxBird.isChecked = bookmark.tag_pigeon;
            cbxStar.isChecked = bookmark.tag_star;
            cbxSword.isChecked = bookmark.tag_sword;
        }
        else
        {
            cbxBird.isChecked = false;
            cbxStar.isChecked = false;
            cbxSword.isChecked = false;
        }

        SetFieldBoss(vo);
    }

    /// <summary>
    /// Only field boss tiles trigger a request. Its result arrives later in EventInfoCallBack.
    /// </summary>
    public void SetFieldBoss(MapTerrainVO vo)
    {
        if (FieldBossProxy.Instance.JudgeFieldBossForCurrentMap(vo.x, vo.y))
        {
            fieldBossLbl.text = PrivetorUtilities.DI18n.T("map.wildboss.item_drop");
            FieldBossProxy.Instance.RequestFieldBossPanelInfo(vo, EventInfoCallBack);
        }
    }

    /// <summary>
    /// Returns the bounds of the pop-up background in the item pop-up frame's space. It measures
    /// the background relative to its parent, then shifts the centre by the parent's offset from
    /// that frame.
    /// </summary>
    public Bounds GetItemPopuBounds()
    {
        Transform backgroundTransform = (Dialog as PopupDialog).Background.transform;
        Vector3 offset = PrivetorUtilities.Utils.LocalPositionRelativeToTarget(backgroundTransform.parent, MainContainer.Instance.itemPopuFrame.transform);
        Bounds frameBound = NGUIMath.CalculateRelativeWidgetBounds(backgroundTransform.parent, backgroundTransform, false);
        frameBound.center -= offset; 
        return frameBound;
    }

    /// <summary>
    /// Fills the drop-item panel from a field boss response and lays out the pop-up for the number
    /// of distinct drop icons.
    /// </summary>
    void EventInfoCallBack(FieldBossInfoVO response)
    {
         fieldBossInfoVO = response;
         detailsGroup.SetActive(false);
         dropItemsList.SetActive(true);
         lblMapDetails.gameObject.SetActive(false);
        droplistitem.DesLbl.transform.localPosition = new Vector3(246f, -78f, -1f);
        long cd = fieldBossInfoVO.result.cd;
        // A cd of 0 means no cooldown, so the countdown labels are hidden.
        if (cd == 0)
        {
            dropItemCD.gameObject.SetActive(false);
            dropItemCDLbl.gameObject.SetActive(false);
        }
        else
        {
            // The remaining seconds are cd minus the current server time. For example, cd 1000
            // with server time 900 shows 100 seconds and disables attack. An already expired
            // cooldown, with a negative difference, hides the countdown; a difference of exactly 0
            // still shows it and disables attack.
            int i = Convert.ToInt32(cd) - ApplicationVO.CurrentServerTime;
            if (i < 0)
            {
                dropItemCD.gameObject.SetActive(false);
                dropItemCDLbl.gameObject.SetActive(false);
            }
            else
            {
                dropItemCD.gameObject.SetActive(true);
                dropItemCDLbl.gameObject.SetActive(true);
                dropItemCD.text = StringFormatter.FormatTime(i);
                btnAttack.isEnabled = false;
            }
        }
        // With no attacks left, spy and attack are both disabled. The count is read from
        // FieldBossProxy's stored boss data rather than from response.
        if (FieldBossProxy.Instance.fieldBossVO.result.times <= 0)
        {
            btnSpy.isEnabled = false;
            btnAttack.isEnabled = false;
        }
        AttTimes.text = PrivetorUtilities.DI18n.T("wildboss.attack_number");
        AttTimesLbl.text = FieldBossProxy.Instance.fieldBossVO.result.times.ToString();
        List<string> icons = new List<string>();
        int amount = FieldBossProxy.Instance.fieldBossVO.result.items.Length;
        int itemCount = amount;
        // Creates one panel per distinct icon. For example, item names mapping to icons A, B, A
        // give two panels, the second A being skipped. Each panel is parented to dropGrid, reset
        // to zero position and unit scale, and given the player's held quantity for its click
        // pop-up.
        for (int i = 0; i < itemCount; i++)
        {
            ItemManifestVO itemVO = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(FieldBossProxy.Instance.fieldBossVO.result.items[i]);
            if (!icons.Contains(itemVO.icon))
            {
                DropItempanel dropitem = (DropItempanel)GameObject.Instantiate(droplistitems);
                dropitem.itemspr.spriteName = itemVO.icon;
                Transform x = dropitem.transform;
                x.parent = dropGrid.transform;
                dropitem.transform.localPosition = new Vector3(0f, 0f, 0f);
                dropitem.transform.localScale = new Vector3(1f, 1f, 1f);
                icons.Add(itemVO.icon);

                ItemPopuPanel.ItemVO item = new ItemPopuPanel.ItemVO();
                item.count = PlayerProxy.Instance.PlayerVO.GetItemQuantity(itemVO.name); ;
                item.icon = itemVO.icon;
                item.name = itemVO.title;
                item.id = itemVO.name;
                // The final argument marks chest-type items.
                dropitem.SetClickParam(GetItemPopuBounds(), item, dropitem.transform, itemVO.type == ItemConstants.TYPE_CHEST);
            }
            else
            {
                amount--;
            }
        }

        currentVout = icons.Count;
        // The count of distinct icons replaces the per-item decrements above and drives the layout
        // tiers below.
        amount = icons.Count;
        dropGrid.Reposition();
        // Forces the attack and spy layout whatever handleButtonState chose in SetData.
        ShowButtons(Convert.ToInt32(ButtonState.ATTACK_SPY));
        // ShowButtons shows the map details label again through SetHeaderGroup(true), so it has to
        // be hidden a second time here.
        lblMapDetails.gameObject.SetActive(false);
        // Three layout tiers by icon count: fewer than 5 icons gives a 140-high background with
        // buttons at y -300; 5 to 8 gives 280 high at y -440; 9 or more gives 380 high at y -536.
        // For example, 6 icons takes the middle tier. The troops list heights must stay in step
        // with OnGoBackButtonPressed.
        if (amount < 5)
        {
            dropItemsListBg.transform.localScale = new Vector3(500f, 140f, 1f);
            btnAttack.transform.localPosition = new Vector3(44f, -300f, 0f);
            btnSpy.transform.localPosition = new Vector3(270f, -300f, 0f);
            RecommendedTroopsList.transform.localPosition = new Vector3(12f, -440f, -1f);
            dropItemCD.transform.localPosition = new Vector3(449f, -300f, -1f);
            dropItemCDLbl.transform.localPosition = new Vector3(325f, -300f, -1f);
            AttTimes.transform.localPosition = new Vector3(120f, -300f, 0f);
            AttTimesLbl.transform.localPosition = new Vector3(240f, -300f, 0f);
        }
        else if (amount >= 5 && amount < 9)
        {
            dropItemsListBg.transform.localScale = new Vector3(500f, 280f, 1f);
            btnAttack.transform.localPosition = new Vector3(44f, -440f, 0f);
            btnSpy.transform.localPosition = new Vector3(270f, -440f, 0f);
            RecommendedTroopsList.transform.localPosition = new Vector3(12f, -600f, -1f);
            dropItemCD.transform.localPosition = new Vector3(428f, -440f, 0f);
            dropItemCDLbl.transform.localPosition = new Vector3(325f, -440f, 0f);
            AttTimes.transform.localPosition = new Vector3(120f, -440f, 0f);
            AttTimesLbl.transform.localPosition = new Vector3(240f, -440f, 0f);
        }
        else
        {
            dropItemsListBg.transform.localScale = new Vector3(500f, 380f, 1f);
            btnAttack.transform.localPosition = new Vector3(44f, -536f, 0f);
            btnSpy.transform.localPosition = new Vector3(270f, -536f, 0f);
            RecommendedTroopsList.transform.localPosition = new Vector3(12f, -670f, -1f);
            dropItemCD.transform.localPosition = new Vector3(428f, -537f, 0f);
            dropItemCDLbl.transform.localPosition = new Vector3(325f, -537f, 0f);
            AttTimes.transform.localPosition = new Vector3(120f, -537f, 0f);
            AttTimesLbl.transform.localPosition = new Vector3(240f, -537f, 0f);
        }
    }

    /// <summary>
    /// A subclass that overrides this changes the translation keys used for tile names in SetData
    /// and for descriptions in SetTitle.
    /// </summary>
    protected virtual string KeyPrefix()
    {
        return "map.";
    }

    /// <summary>
    /// Suffix for description keys while the wild production feature flag is on, used for every
    /// type except City and Fog.
    /// </summary>
    protected virtual string KeyPostfixNewDesc()
    {
        return "_new.description";
    }

    /// <summary>
    /// Fills the description label and the owner, power, alliance and diplomacy fields, then sets
    /// the alliance button state.
    /// </summary>
    protected virtual void SetTitle()
    {
        string mapDetailsStr = string.Empty;
        string vo_type = vo.type.ToLower();
        // Reserved tiles are described with the Bog text, and under the feature flag a Bog tile
        // uses the Plain text.
        if (vo.type == "Reserved")
        {
            vo_type = "Bog";
        }

        if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.WILD_PRODUCTION_CHANGE))
        {
            if (vo.type == "Bog")
            {
                vo_type = "Plain";
            }
            Dictionary<string, object> wildCapacityPurty = new Dictionary<string, object>();
            wildCapacityPurty["number"] = vo.WildCapacity;

            // With the flag on, City and Fog use the plain ".description" key, while for example a
            // Lake tile looks up "map.lake_new.description" with the tile's wild capacity as the
            // number parameter.
            if (vo.type == "City" || vo.type == "Fog")
            {
                mapDetailsStr = PrivetorUtilities.DI18n.T(KeyPrefix() + vo_type + ".description", wildCapacityPurty);

            }
            else 
            {
                mapDetailsStr = PrivetorUtilities.DI18n.T(KeyPrefix() + vo_type + KeyPostfixNewDesc(), wildCapacityPurty);
            }
        }
        else
        {
            Dictionary<string, object> wildCapacityPurty = new Dictionary<string, object>();
            wildCapacityPurty["number"] = vo.WildCapacity.ToString();

            // With the flag off, these five types use a "2.description" key, so a Forest tile
            // looks up "map.forest2.description"; every other type uses ".description".
            if (vo.type.ToLower() == "lake" || vo.type.ToLower() == "grassland" || vo.type.ToLower() == "forest"
                || vo.type.ToLower() == "hill" || vo.type.ToLower() == "mountain") 
            {
                mapDetailsStr = PrivetorUtilities.DI18n.T(KeyPrefix() + vo_type + "2.description", wildCapacityPurty);
            }
            else 
            {
                mapDetailsStr = PrivetorUtilities.DI18n.T(KeyPrefix() + vo_type + ".description", wildCapacityPurty);
            }

        }
        // An empty or null translation leaves the previous description in place.
        if (mapDetailsStr != string.Empty && mapDetailsStr != null)
            lblMapDetails.text = mapDetailsStr;

        if (vo == null)
            return;

        // The email button is shown only for occupied tiles other than the player's own city.
        if (vo.IsOccupied)
        {
            if (vo.x == CityProxy.GetInstance().City.x && vo.y == CityProxy.GetInstance().City.y)
            {
                btnEmail.gameObject.SetActive(false);
            }
            else
            {
                btnEmail.gameObject.SetActive(true);
            }
                
            if (vo.playerInfo != null)
            {
                SetTxtName(vo.playerInfo);
                txtPower.text = PrivetorUtilities.Utils.FormattedNumber(vo.playerInfo.might);
            }
            if (vo.HasAlliance && ApplicationVO.postLoginData != null)
            {
                // The diplomacy index is 0 for a friendly alliance, 2 for a foe, and 1 for any
                // other alliance; AllianceDiplomacyGroup turns it into the displayed text.
                int relationByAllianceVO = 1;
                if (ApplicationVO.postLoginData.result.alliance_friend_ids.Contains(vo.allianceId))
                {
                    relationByAllianceVO = 0;
                }
                else if (ApplicationVO.postLoginData.result.alliance_foe_ids.Contains(vo.allianceId))
                {
                    relationByAllianceVO = 2;
                }
                else
                {
                    relationByAllianceVO = 1;
                }
                if (txtDiplomacy != null)
                {
                    txtDiplomacy.text = AllianceDiplomacyGroup.GetAllianceDiplomacyByIndex(relationByAllianceVO);
                }
                if (vo.allianceInfo != null)
                {
                    txtAlliance.text = vo.allianceInfo.name;
                }
            }
            else
            {
                if (txtDiplomacy != null)
                {
                    txtDiplomacy.text = PrivetorUtilities.DI18n.T("common.no-value");
                }
                txtAlliance.text = PrivetorUtilities.DI18n.T("common.no-value");
            }
        }
        else
        {
            btnEmail.gameObject.SetActive(false);
            SetTxtName(null);
            txtPower.text = PrivetorUtilities.DI18n.T("common.no-value");
            txtAlliance.text = PrivetorUtilities.DI18n.T("common.no-value");
            if (txtDiplomacy != null)
            {
                txtDiplomacy.text = PrivetorUtilities.DI18n.T("common.no-value");
            }
        }

        SetBtnArrow(vo.HasAlliance);
    }

    /// <summary>
    /// Shows the owner's name, or a no-value text when player is null, and places the rank icon to
    /// the left of the name.
    /// </summary>
    void SetTxtName(NewMapResponse.PlayerInfo player)
    {
        rankIco.gameObject.SetActive(false);
        if (player != null)
        {
            txtName.text = player.player_name;
            rankIco.gameObject.SetActive(true);

            float dectWidth = PrivetorUtilities.Utils.GetUILabelScreenWidth(txtName);
            // Names wider than 320 are wrapped at 320, and the icon is placed using that capped
            // width.
            if (dectWidth > 320)
            {
                txtName.lineWidth = 320;
                dectWidth = 320;
            }

            Vector3 ptrank = rankIco.transform.localPosition;
            // For example, a name at x 300 with width 200 and an icon 40 wide puts the icon at x
            // 60. ArenaConstants.SetRank is then called with the label and its position.
            ptrank.x = txtName.transform.localPosition.x - dectWidth - rankIco.transform.localScale.x;
            rankIco.transform.localPosition = ptrank;
            ArenaConstants.SetRank(rankIco, player.arena_title, txtName, txtName.transform.localPosition);
        }
        else
        {
            txtName.text = PrivetorUtilities.DI18n.T("common.no-value");
            rankIco.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The alliance text is always pinned to x = 464. The alliance button is enabled only when the
    /// tile has an alliance; the arrow is hidden when it has none.
    /// </summary>
    void SetBtnArrow(bool visible)
    {
        Vector3 pos = txtAlliance.transform.localPosition;
        pos.x = 464;
        if (visible)
        {
            btnAlliance.isEnabled = true;
        }
        else
        {
            btnAlliance.isEnabled = false;
            btnArrow.gameObject.SetActive(false);
        }

        txtAlliance.transform.localPosition = pos;
    }

    /// <summary>
    /// Shows or hides the details text together with all three action buttons.
    /// </summary>
    void SetHeaderGroup(bool isShow)
    {
        lblMapDetails.gameObject.SetActive(isShow);
        btnAttack.gameObject.SetActive(isShow);
        btnSpy.gameObject.SetActive(isShow);
        btnCurse.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Index 8 shows only the alliance warning with the header group hidden, and returns without
    /// reading the tables. Any other index shows the header group, then configures the first
    /// labels.Count buttons from the tables and hides the rest; an empty entry hides all three.
    /// </summary>
    void ShowButtons(int index)
    {
        if (index == 8)
        {
            lblAllianceWarning.gameObject.SetActive(true);
            SetHeaderGroup(false);
            return;
        }
        lblAllianceWarning.gameObject.SetActive(false);
        SetHeaderGroup(true);
        List<string> labels = btnLables[index];
        List<Vector3> positions = btnPosition[index];
        List<string> btnfunc = funcs[index];
        for (int i = 0; i < buttons.Count; i++ )
        {
            if (i < labels.Count)
            {
                buttons[i].gameObject.SetActive(true);
                buttons[i].GetComponentInChildren<UILabel>().text = labels[i];
                buttons[i].transform.localPosition = positions[i];
                // The button calls the method with this name when pressed, which is how Attack,
                // Spy and the other handlers here are reached.
                buttons[i].GetComponent<UIButtonMessage>().functionName = btnfunc[i];
            }
            else
            {
                buttons[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Event data carrying the tile a pop-up action refers to. The parameterless constructor leaves
    /// vo null.
    /// </summary>
    public class TileEventArgs : System.EventArgs
    {
		 public TileEventArgs(MapTerrainVO vo)
        {
            this.vo = vo;
        }

        public TileEventArgs()
        {
        }

        public MapTerrainVO vo;
    }

}
