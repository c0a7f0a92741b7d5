/*
 * Drives the troop evolution detail screen. It shows a troop's icon, level and stage, a grid of
 * attribute rows whose count depends on the stage, and the current power with the change a draft
 * would bring. Below that it shows either the item needed to upgrade to the next level or the
 * items needed to refresh attributes. Init stores the troop data and server response, then starts
 * SetTroopAttrList, which fills the grid and, at the end of the frame, calls LayOut to size
 * backgrounds, place the item block and set button states. IsAlreadyMaxLv both answers the
 * max-level question and caches the two table rows (csvItem, csvItemQty) that the item display,
 * refresh, upgrade and tip handlers read afterward. Button handlers check item counts or raise
 * confirmation dialogs, then pass the refresh, save, upgrade and back actions to the onRefresh,
 * onSave, onUpgrade and onGoBack callbacks set by the owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;
using adv;

public class NewTroopEvolutionPanel : MonoBehaviour
{
    public UITexture bg;
    public ScrollView scrollView;

    public UILabel lblTroopName;
    public UITexture troopPhoto;

    public UISprite troopLvStage;
    public UILabel lblTroopLv;

	public XUILabel troopPower;
	
	public GameObject upgradeToNextLevelObj;
	public UILabel lblToNextIns;

	public GameObject advObj;
	public LoadTexture upgradeNeedItem;
    public UILabel lblNeedItemOwned;
	public LoadTexture advNeedItem;
	public UILabel lblAdvNeedItemOwned;	
   	public LoadTexture minimumAdvItem;
	public UILabel lblMinimumOwned;
	public UILabel lblMinimumItemDesc;

	public UIGrid attriGrid;
	public UISprite attriGridBg;
    public UISprite upgradeGroupBg;
    public GameObject upgradeGroup;
    /// <summary>
    /// Filled in Awake from the grid's children; SetTroopAttrList indexes it up to the displayed
    /// row count (at most 8), so the grid must hold at least that many rows.
    /// </summary>
    [HideInInspector]
    public NewTroopAttrItem[] troopAttrItemList;

    /// <summary>
    /// PlayProgressEffect activates the first half-of-the-displayed-row-count entries, so the list
    /// needs at least 4 objects for stage 3 and above.
    /// </summary>
    public List<GameObject> progressEffectList;

    //help button;
    public NewTroopHelpDetailsPanel helpDetailsPanel; 
	
    public UISprite useItemCheck;

    public UIImageButton saveBtn;
    public UIImageButton upgradeBtn;
    public UILabel lblUpgrade;

    public TroopLevelUpAnimation troopLevelUpAnimation;
    public UILabel animPromote;
    public UISprite animStageSprite;

    public UILabel  alreadyMaxLv;

    public GameObject levelupEffect;
	
	/// <summary>
	/// Set by the owner; onGoBack is null-checked but onRefresh, onUpgrade and onSave are invoked
	/// directly, so they must be assigned before their buttons are used.
	/// </summary>
	public Action                               onGoBack;
    public Action<string, bool>                 onRefresh;
	public Action<string>                       onUpgrade;
	public Action<string>                       onSave;
	
	/// <summary>
	/// Whether the refresh should also spend the guarantee item; passed as the second argument of
	/// onRefresh, flipped by SelectItem, and cleared when Init is asked to reset the selection or
	/// when none of that item is owned.
	/// </summary>
	private bool bUseItemToRefresh = false;
	
	private Color grey = new Color(75,75,75);
	
	/// <summary>
	/// One-based stage derived from adv_lv in SetTroopLevelInfo; it picks the row count, the
	/// quality sprite and the level-up effect height.
	/// </summary>
	private int troopStage = 1;
	private TroopAdvVO troopAdv;
	private TroopAdv attrAdv;
    private GetTroopAdvRes troopAdvRes;

	/// <summary>
	/// Table rows for the troop's tier, keyed by stage and by next level, rewritten on every
	/// IsAlreadyMaxLv call and read by the item display and click handlers.
	/// </summary>
	private Adv_Item csvItem;
    private Adv_ItemQty csvItemQty;

    void Awake()
    {
        // The background texture arrives through a callback, which checks both bg and texture
        // before assigning.
        AssetManager.Instance.LoadTexture("troop_adv_bg",delegate(Texture2D texture) {
			if (bg != null && texture != null) {
				 bg.mainTexture = texture;
			}
		},gameObject);
        //all attribut items
        troopAttrItemList = attriGrid.GetComponentsInChildren<NewTroopAttrItem>();

    }
	
	/// <summary>
	/// scrollViewResetPosition forces the scroll view back to its start and initSelectedCheckedItem
	/// clears the guarantee-item choice; both default to false, so a plain refresh keeps the scroll
	/// position and the checkbox.
	/// </summary>
	public void Init(TroopAdvVO troopAdv, TroopAdv attrAdv, GetTroopAdvRes res, bool scrollViewResetPosition = false, bool initSelectedCheckedItem=false)
	{
		this.troopAdv = troopAdv;
		this.attrAdv = attrAdv;
        this.troopAdvRes = res;
        Debuger.Log(attrAdv.adv_lv);
		if (initSelectedCheckedItem) {
			bUseItemToRefresh = false;
		}
		
        // When current attributes equal their caps the panel switches to the upgrade view, so the
        // scroll is reset in that case and at max level, where the lower block is hidden.
        var needUpgrade = IsNeedUpgrade(troopAdvRes.curr_adv_attrs, troopAdvRes.max_adv_attrs);

        var isMaxLv = IsAlreadyMaxLv();

        if (scrollViewResetPosition || needUpgrade || isMaxLv) {
            scrollView.ResetPosition ();
        }
        
        SetTroopIcon(troopAdv);
		
		SetTroopLevelInfo();
		
		InitProgressEffect();

        levelupEffect.SetActive(false);

        // Rows and layout are finished in a coroutine because LayOut has to wait for the end of
        // the frame.
        StartCoroutine(SetTroopAttrList(troopAdv, attrAdv, res));
	}
	
    void SetTroopIcon(TroopAdvVO troopAdv)
	{
		//init troop icon
        AssetManager.Instance.LoadIcon(troopAdv.ico, delegate(Texture2D texture) {
			if (texture != null && troopPhoto != null) {
                troopPhoto.mainTexture = texture;
			}
		},gameObject);
        // Applies the frame mask from Resources to the photo's material, independently of when the
        // icon texture arrives.
        troopPhoto.material.SetTexture("_MaskTex", Resources.Load<Texture>("UITextures/troop_frame_alpha"));
    }
	
	void SetTroopLevelInfo()
	{
		troopStage = 1;
		if (attrAdv != null) {
			// Integer division makes each stage span five levels: adv_lv 7 gives 7 / 5 + 1 = 2,
			// adv_lv 12 gives 3.
			troopStage = attrAdv.adv_lv / 5 + 1; //0~4 stage 1
		}

        troopLvStage.spriteName = "troop_quanlity_" + troopStage;
		
		// adv_lv is zero-based, so the label shows adv_lv + 1.
		lblTroopLv.text = (attrAdv.adv_lv + 1) + ""; 
		lblTroopName.text = troopAdv.troopName;
	}


    void InitProgressEffect()
	{
		for (int i = 0; i < progressEffectList.Count; i++) {
			progressEffectList[i].SetActive(false);
		}
	}
	
	/// <summary>
	/// Lights one effect per pair of displayed rows: stage 2 shows 6 rows, and 6 &gt;&gt; 1 = 3
	/// effects.
	/// </summary>
	public void PlayProgressEffect()
	{
		int count = GetDisplayedAttrCount();
		count >>= 1;
		for (int i = 0; i < count; i++) {
			progressEffectList[i].SetActive(true);
		}
	}

    /// <summary>
    /// Stage 1 shows 4 attribute rows, stage 2 shows 6, and every stage above shows 8.
    /// </summary>
    int GetDisplayedAttrCount()
    {
        var displayedCount = 4;
        if (troopStage == 1) {
            displayedCount = 4;
        } else if (troopStage == 2) {
            displayedCount = 6;
        } else {
            displayedCount = 8;
        }

        return displayedCount;
    }
	
	IEnumerator SetTroopAttrList(TroopAdvVO troopAdv, TroopAdv attrAdv, GetTroopAdvRes res)
	{
		var displayedCount = GetDisplayedAttrCount();
		// Each shown row is reparented to the grid, reset in position and scale, and given its
		// index plus the current, draft, max and level attribute sets to pick its own values.
		for (int i = 0; i < displayedCount; i++) {
			troopAttrItemList[i].gameObject.SetActive(true);
            troopAttrItemList[i].transform.parent = attriGrid.transform;
            troopAttrItemList[i].transform.localPosition = Vector3.zero;
            troopAttrItemList[i].transform.localScale = Vector3.one;
			troopAttrItemList[i].Init(i, res.curr_adv_attrs, res.draft_adv_attrs, res.max_adv_attrs, attrAdv.adv_attrs);
		}

        // Rows beyond the stage's count are hidden.
        for (int i = displayedCount; i < troopAttrItemList.Length; i++)
        {
            troopAttrItemList[i].gameObject.SetActive(false);
        }
		
		attriGrid.Reposition();

        // LayOut measures widget bounds, so it runs at the end of the frame, after the grid has
        // been repositioned.
        yield return new WaitForEndOfFrame();

        LayOut(displayedCount);
    }

    /// <summary>
    /// Sizes the attribute background to the row count, places the upgrade or refresh block under
    /// it (or hides both at max level), then stretches the lower background and updates the scroll
    /// bounds.
    /// </summary>
    void LayOut(int displayedCount) 
    {
        SetPowerChanged(troopAdvRes);

        Vector3 scaleBody = attriGridBg.transform.localScale;
        // Background height is 25 plus one cell per row; with 6 rows and a cellHeight of 40 that
        // is 265.
        scaleBody.y = 25 + displayedCount * attriGrid.cellHeight;
		attriGridBg.transform.localScale = scaleBody;

        var isMaxLv = IsAlreadyMaxLv();
        alreadyMaxLv.gameObject.SetActive(isMaxLv);

        if (!isMaxLv)
        {
		    Vector3 localPosAdvObj =  new Vector3(upgradeToNextLevelObj.transform.localPosition.x,
		    					upgradeToNextLevelObj.transform.localPosition.y,
		    					upgradeToNextLevelObj.transform.localPosition.z);
		    // Both blocks share one position 12 units below the bottom of the attribute
		    // background; SetAdvItemNeed then chooses which one is visible.
		    localPosAdvObj.y = attriGridBg.transform.localPosition.y - scaleBody.y - 12;
		    upgradeToNextLevelObj.transform.localPosition = localPosAdvObj;
		    advObj.transform.localPosition = localPosAdvObj;

		    SetAdvItemNeed ();
		    SetSaveButtonStatu(); 
        }
        else
        {
            advObj.gameObject.SetActive(false);
            upgradeToNextLevelObj.gameObject.SetActive(false);
        }


        // The lower background covers its content plus 30 but is never shorter than the screen
        // space left below its top, so it fills the screen when the content is short.
        Bounds bound = NGUIMath.CalculateRelativeWidgetBounds (upgradeGroup.transform, upgradeGroup.transform,false);
		Vector3 scale = upgradeGroupBg.transform.localScale;
		scale.y = bound.size.y + 30;
		float screenY = GetScreenHeight();
		
		// The background's y position is used as a distance from the top, so its absolute value is
		// subtracted from the usable screen height.
		float bgTop = Mathf.Abs(upgradeGroupBg.transform.localPosition.y);
		float diffHeight = screenY - bgTop;
		
		if (scale.y < diffHeight)
			scale.y = diffHeight;
		
		upgradeGroupBg.transform.localScale = scale;
		
		scrollView.UpdateBounds();
    }
	
	float GetScreenHeight()
	{
		// Converts the screen height into UIRoot units by scaling with manualWidth / Screen.width;
		// with manualWidth 640 on a 1080x1920 screen the ratio is about 0.593, giving about 1138
		// units before the 91 is taken off. The panel must sit under a UIRoot.
		var root = NGUITools.FindInParents<UIRoot>(gameObject);
		float ratio = (float)root.manualWidth / Screen.width;
		float screenHeight = ratio * Screen.height;
        //header 和 footer height
        return screenHeight - 91;
	}

    /// <summary>
    /// Looks up the tier's item row for the current stage and its quantity row for the next level,
    /// storing both. A missing row of either kind counts as max level. Otherwise max level means
    /// the next level reaches advSwitch.maxLevel and the current attributes equal their caps; with
    /// maxLevel 15, adv_lv 14 and capped attributes, 15 &gt;= 15 returns true.
    /// </summary>
    private bool IsAlreadyMaxLv()
    {
        csvItem = TroopAdvDataTables.AdvItemTables.GetItem<Adv_Item>(new string[] { troopAdv.tier.ToString(), troopStage.ToString() });
        csvItemQty = TroopAdvDataTables.AdvItemQtyTables.GetItem<Adv_ItemQty>(new string[] { troopAdv.tier.ToString(), (attrAdv.adv_lv + 1).ToString() });
        if (null == csvItem || null == csvItemQty)
        {
            return true;
        }

        return (attrAdv.adv_lv + 1) >= troopAdv.troopAdvManifestVO.advSwitch.maxLevel &&  troopAdvRes.curr_adv_attrs.IsEqual(troopAdvRes.max_adv_attrs);
        
    }
	
	/// <summary>
	/// Relies on csvItem and csvItemQty having been set by IsAlreadyMaxLv, which LayOut calls just
	/// before.
	/// </summary>
	void SetAdvItemNeed() 
	{
        // True means the attributes are capped for this level, so the upgrade block shows;
        // otherwise the refresh block shows.
        var needUpgrade = IsNeedUpgrade(troopAdvRes.curr_adv_attrs, troopAdvRes.max_adv_attrs);
        upgradeToNextLevelObj.gameObject.SetActive(needUpgrade);
        advObj.gameObject.SetActive(!needUpgrade);

        // adv_lv % 5 == 4 marks the last level of a stage (4, 9, 14…), where the next step also
        // raises the stage, so the evolve texts are used.
        if (attrAdv.adv_lv%5 == 4) {
            lblToNextIns.text = DI18n.T("troopevolution.evolve_next_level");
            lblUpgrade.text = DI18n.T("troopevolution.evolution.button"); 
        }
        else 
        {
		    lblToNextIns.text = DI18n.T("troopevolution.up_next_level");
		    lblUpgrade.text = DI18n.T("common.upgrade"); 
        }

		if (!needUpgrade) {
				
			var refreshItemDb  = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName (csvItem.refresh_item);
			var guranteItemDb = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName (csvItem.guarante_item);
			
			advNeedItem.spriteName = refreshItemDb.icon + "_nobg";
			int quantity = PlayerProxy.Instance.PlayerVO.GetItemQuantity (csvItem.refresh_item);
			// The NGUI color tag turns the owned/needed count red when the player holds fewer than
			// the refresh cost; 3 owned of 5 needed shows a red 3/5.
			lblAdvNeedItemOwned.text = (quantity < csvItemQty.refresh_item_qty ? "[ff0000]" : "") + quantity + "/" + csvItemQty.refresh_item_qty;

			
			int guranteQuantity = PlayerProxy.Instance.PlayerVO.GetItemQuantity (csvItem.guarante_item);	
			minimumAdvItem.spriteName = guranteItemDb.icon + "_nobg"; 
			lblMinimumItemDesc.text = guranteItemDb.desc;
			// The guarantee item always needs one: red when none is owned, black otherwise, with
			// [-] closing the color.
			lblMinimumOwned.text = (guranteQuantity < 1 ? "[ff0000]" : "[000000]") + guranteQuantity + "/1[-]";	
			
			// With none owned, the choice is cleared and the collider on the checkbox's parent is
			// disabled so it can't be toggled on; owning at least one re-enables it.
			if (guranteQuantity == 0) {
				bUseItemToRefresh = false;
				var useitemBox = useItemCheck.transform.parent.GetComponent <BoxCollider> ();
				useitemBox.enabled = false;
			} else {
				var useitemBox = useItemCheck.transform.parent.GetComponent <BoxCollider> ();
				useitemBox.enabled = true;
			}
			
			SetCheckedItemColor();
			
		} else {
			var upgradeItemDb = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName (csvItem.upgrade_item);
			int quantity = PlayerProxy.Instance.PlayerVO.GetItemQuantity (csvItem.upgrade_item);
			lblNeedItemOwned.text = (quantity < csvItemQty.upgrade_item_qty ? "[ff0000]" : "") + quantity + "/" + csvItemQty.upgrade_item_qty;
			upgradeNeedItem.spriteName = upgradeItemDb.icon + "_nobg"; 
            // The upgrade button is enabled only when the owned count meets the upgrade cost;
            // ClickUpgrade checks the same condition again.
            upgradeBtn.isEnabled = (quantity >= csvItemQty.upgrade_item_qty);
		}
    }

	/// <summary>
	/// Builds the power line from a power icon followed by a label. When the draft differs from the
	/// current attributes, the draft-minus-current difference is appended, green with a plus sign
	/// if it is zero or more, red otherwise; current 1200 and draft 1150 gives 1200 then a red -50,
	/// the minus coming from the number itself.
	/// </summary>
	void SetPowerChanged(GetTroopAdvRes res)
	{
        SpriteXUIContent sprContent = new SpriteXUIContent();
        sprContent.spriteName = "troop_power";
        sprContent.atlasPath = "Atlases/troop_new_attr";
        sprContent.spriteSizeX = 20;
        sprContent.spriteSizeY = 34;

		LabelXUIContent content1 = new LabelXUIContent();
        


      
        
		content1.fontSize = 24;
		content1.pivot = UIWidget.Pivot.Left;

		var currentLiveNum = res.curr_adv_attr_power;
        if (!res.curr_adv_attrs.IsEqual(res.draft_adv_attrs))
		{
			var draftLiveNum = res.draft_adv_attr_power;
			var diffValue = draftLiveNum - currentLiveNum;
			var diffColor = (diffValue >= 0) ? "[00ff00]" : "[ff0000]";
            content1.text = DI18n.T("troopevolution.power") + ": " + currentLiveNum + diffColor + (diffValue >= 0 ? "+" : "") + diffValue;
		}
		else
		{
            content1.text = DI18n.T("troopevolution.power") + ": " + currentLiveNum;
        }

        troopPower.SetText(new List<XUIContent>{ sprContent, content1 }, UIWidget.Pivot.Right);
	}
	
	/// <summary>
	/// Save is disabled when no draft attribute exceeds the current one, when both sets are all
	/// zero, or when the draft matches the current set; otherwise it is enabled.
	/// </summary>
	void SetSaveButtonStatu() 
	{
        if (IsAllAttrDecrease() || IsAtLevelStartPoint() || IsCurrEqualDraft())
		{
			saveBtn.isEnabled = false;
		} else {
			saveBtn.isEnabled = true;
		}
	}
	
	/// <summary>
	/// True when the current attributes equal the max for this level, the state in which an upgrade
	/// instead of a refresh is offered.
	/// </summary>
	bool IsNeedUpgrade(AdvAttrs cur, AdvAttrs max)
	{
        return (cur.IsEqual(max));
    }
	
	public void GoBackHome()
	{
		if (null != onGoBack)
			onGoBack();
	}
	
	public void OnHelp()
	{
        helpDetailsPanel.gameObject.SetActive(true);
        StartCoroutine(helpDetailsPanel.Init());  
	}
	
	/// <summary>
	/// A draft with lower power than the current one asks for confirmation first, and saving then
	/// goes through onSave with the troop type; any other draft is saved at once.
	/// </summary>
	public void ClickSave()
	{
        if (IsPowerDecrease())
        {
            //show dialog
            string m = DI18n.T("troopevolution.confirmation.description");
            string title = DI18n.T("common.attention");
            ConfirmationVO confirm;
            uint mask = ConfirmationVO.CONFIRM_BIT | ConfirmationVO.CANCEL_BIT;
            confirm = new ConfirmationVO(
            description: m,
                                      title: title,
                                       hasCloseButton: true,
                                       flags: mask,
                                       confirmLabel: DI18n.T("common.save"),
                                       callBack: delegate()
            {
                this.onSave(troopAdv.troopType);
            },
                                       cancelBack: null
                                       ); 
            ApplicationFacade.Instance.SendNotification("showConfirmation", confirm);  
        }
        else
            this.onSave(troopAdv.troopType);
	}

    bool IsPowerIncrease()
    {
        return (troopAdvRes.draft_adv_attr_power > troopAdvRes.curr_adv_attr_power);
    }
    
    bool IsPowerDecrease()
    {
        return (troopAdvRes.draft_adv_attr_power < troopAdvRes.curr_adv_attr_power);
    }

    bool IsAllAttrIncrease()
    {
        // Compared only across the rows shown for the current stage.
        return troopAdvRes.draft_adv_attrs.IsAllIncrease(troopAdvRes.curr_adv_attrs, troopAdvRes.max_adv_attrs, GetDisplayedAttrCount());
    }
    
    /// <summary>
    /// Checks all eight attributes regardless of stage; an equal value counts as not increased.
    /// </summary>
    bool IsAllAttrDecrease()
    {
        var draftAttrs = troopAdvRes.draft_adv_attrs;
        var curAttrs = troopAdvRes.curr_adv_attrs;
        return  draftAttrs.life <= curAttrs.life 
                && draftAttrs.attack <= curAttrs.attack
                && draftAttrs.defense <= curAttrs.defense 
                && draftAttrs.offset <= curAttrs.offset 
                && draftAttrs.crit <= curAttrs.crit 
                && draftAttrs.block <= curAttrs.block
                && draftAttrs.destruct <= curAttrs.destruct 
                && draftAttrs.penetrate <= curAttrs.penetrate;    
    }

    bool IsAtLevelStartPoint()
    {
        return (troopAdvRes.curr_adv_attrs.IsZero() && troopAdvRes.draft_adv_attrs.IsZero());
    }

    bool IsCurrEqualDraft()
    {
        return troopAdvRes.curr_adv_attrs.IsEqual(troopAdvRes.draft_adv_attrs);
    }

	/// <summary>
	/// When IsAllAttrIncrease holds, a notice dialog with no callback is shown and the refresh is
	/// abandoned. When only total power would rise, the refresh needs confirmation; otherwise it
	/// proceeds directly.
	/// </summary>
	public void ClickRefresh()
	{
        if (IsAllAttrIncrease())
        {
            //show dialog
            string m = DI18n.T("troopevolution.refined_confirmation2.description");
            string title = DI18n.T("common.attention");
            ConfirmationVO confirm;
            confirm = new ConfirmationVO(
                description: m,
                title: title,
                hasCloseButton: true,
                flags: 2u,
                confirmLabel: "",
                callBack: null,
                cancelBack: null
            );
            ApplicationFacade.Instance.SendNotification("showConfirmation", confirm);  
            return;
        }


        bool powerIncrease = IsPowerIncrease();
        if (powerIncrease)
        {
            //show dialog
            string m = DI18n.T("troopevolution.refined_confirmation.description");
            string title = DI18n.T("common.attention");
            ConfirmationVO confirm;
            uint mask = ConfirmationVO.OPEN_QUEUE_BIT | ConfirmationVO.CANCEL_BIT;
            confirm = new ConfirmationVO(
            description: m,
                                      title: title,
                                       hasCloseButton: true,
                                       flags: mask,
                                       confirmLabel: DI18n.T("common.refresh"),
                                       callBack: delegate()
                                       {
                OnFresh();
                                       },
                                       cancelBack: null
                                       ); 
            ApplicationFacade.Instance.SendNotification("showConfirmation", confirm);  
        }
        else
            OnFresh();
	}

    /// <summary>
    /// Without enough refresh items, opens the buy dialog for the refresh item with its related
    /// items; buying or using only updates the count label, so the player has to click refresh
    /// again. With enough, onRefresh gets the troop type and the guarantee-item choice.
    /// </summary>
    void OnFresh()
    {
        var refreshItemDb = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(csvItem.refresh_item);
        
        int quantity = PlayerProxy.Instance.PlayerVO.GetItemQuantity(csvItem.refresh_item);
        if (quantity < csvItemQty.refresh_item_qty)
        {

            ItemDialogArgs args = new ItemDialogArgs();
            args.title = DI18n.T("sanctuary.buyitem.title");
            ItemProxy itemsProxy = ApplicationFacade.Instance.RetrieveProxy("itemsProxy") as ItemProxy;
            args.needQuantity = csvItemQty.refresh_item_qty;
            args.item = itemsProxy.GetShopItemByName(csvItem.refresh_item);
            args.buyAndUse = true; // Include enough flag to use code from gem_action.
            args.useHandler = (ShopItemVO item) =>
            {
                UpdateRefreshItem();
            };
            args.buyAndUseHandler = (ShopItemVO item) =>
            {
                UpdateRefreshItem();
            };
            args.multiSelect = false; // Don't stack up the same item
            CSV_ItemRelated csv = CSVReader.DT_ItemRelatedTables.GetItem<CSV_ItemRelated>(new string[] { csvItem.refresh_item });
            args.related_items = new List<string>(csv.relatedItems);

            DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
            dialogsProxy.OpenDialog("TROOP_UPGRADE_BUY_ITEM_DIALOG", args);
            return;
        }
        
        onRefresh(troopAdv.troopType, bUseItemToRefresh);
    }

    /// <summary>
    /// Refreshes just the refresh item's icon and owned/needed label after a purchase or use.
    /// </summary>
    void UpdateRefreshItem()
    {
        var refreshItemDb = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(csvItem.refresh_item);
        var guranteItemDb = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(csvItem.guarante_item);

        advNeedItem.spriteName = refreshItemDb.icon + "_nobg";
        int quantity = PlayerProxy.Instance.PlayerVO.GetItemQuantity(csvItem.refresh_item);
        lblAdvNeedItemOwned.text = (quantity < csvItemQty.refresh_item_qty ? "[ff0000]" : "") + quantity + "/" + csvItemQty.refresh_item_qty;
    }
	
	public void ClickUpgrade()
	{
		var upgradeItemDb = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName (csvItem.upgrade_item);
		int quantity = PlayerProxy.Instance.PlayerVO.GetItemQuantity (csvItem.upgrade_item);

		// Returns silently when short of upgrade items; SetAdvItemNeed normally keeps the button
		// disabled in that case.
		if (quantity < csvItemQty.upgrade_item_qty) {
			return;
		}
		
		onUpgrade (troopAdv.troopType);
	}
	
	/// <summary>
	/// Takes the stage to show as a parameter instead of reading the troopStage field. Activating
	/// the animation's parent shows it, and TroopLevelUpAnimation.PlayOver hides it again.
	/// </summary>
	public void PlayUpgradeAnimation(int troopStage)
	{
		animStageSprite.spriteName = "troop_quanlity_" + troopStage;
		troopLevelUpAnimation.parent.gameObject.SetActive (true);
	}
	
	/// <summary>
	/// Places the effect lower for higher stages, 25 units per stage step from -600 down to -650.
	/// </summary>
	public void PlayLevelUpEffect()
	{
		Vector3 pos = levelupEffect.transform.localPosition;
		
		if (troopStage == 1) {
			pos.y = -600;
		} else if (troopStage == 2) {
			pos.y = -625; 
		} else {
			pos.y = -650;
		}
		
		levelupEffect.transform.localPosition = pos;
		levelupEffect.gameObject.SetActive (true);
	}
	
	/// <summary>
	/// Shows a popup with the item's title and description, its icon, and how many the player owns.
	/// </summary>
	void ShowItemTips(string itemName)
	{	
        var itemManifest = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(itemName);
        var quantity = PlayerProxy.Instance.PlayerVO.GetItemQuantity (itemName);

        var confirm = new ConfirmationVO(
                  description: itemManifest.title + "\n" + itemManifest.desc,
                  title: String.Empty,
                   hasCloseButton: true,
                   flags: 2u,
                   confirmLabel: String.Empty,
                   callBack: null,
                   cancelBack: null
        );

        confirm.spriteName = itemManifest.icon;
        confirm.spriteDescription = DI18n.T("common.items-owned") + ": " + quantity;
        ApplicationFacade.Instance.PopupConfirmDialog(confirm);
	}
	
	public void OnClickFreshItem()
	{
		ShowItemTips(csvItem.refresh_item);
	}
	
	public void OnClickUpgradeItem()
	{
		ShowItemTips(csvItem.upgrade_item);
	}
	
	/// <summary>
	/// Flips the guarantee-item choice and shows or hides the check mark to match.
	/// </summary>
	public void SelectItem()
	{
		bUseItemToRefresh = !bUseItemToRefresh;
		SetCheckedItemColor();
	}
	
	void SetCheckedItemColor()
	{
		useItemCheck.gameObject.SetActive(bUseItemToRefresh);
	}
}
