/*
 * A shop list row that adds two things to ShopListItem: quantity popups for buying and using,
 * which fold open and shut, and a countdown for a timed sale discount. UpdateData lays out the
 * popups through InitFold, Fold_ui_format and Fold_size_format, then sets up the sale countdown.
 * The fold state is kept on the shared vo (item_height, buy_selection, use_selection) rather than
 * on the row. Fold animates vo.item_height with iTween, and each frame lays the row out again and
 * raises FoldHandler. Update counts the sale down against server time. When the sale ends, the
 * static request state makes one main-chrome refresh request after a two-second delay, and every
 * row shares that state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Patterns;

public class ShopListItemEx : ShopListItem
{
	public new static string TypeName = "ShopListItemEx";
	public UIImageButton fold_bt;
	public UISprite fold_img;
	public UISprite line_img;
	public UIPopupList popupBuy;//CostLabel
	public UIPopupList popupUse;//CoolDown
    public UILabel   saleLeftNumber;
    public UISlicedSprite saleTimeBG;
    public UISlicedSprite saleTimeBG2;
    public UILabel   saleTime;
    public UISlicedSprite saleFrameBG;
    public UISprite  saleDecorationClock;
    public UISprite  saleTag;
    public GameObject btnBg;
	
    /// <summary>
    /// BuyItem, UseItem, OpenDetails and every fold tween frame raise these events without a null
    /// check, so a subscriber must be attached first.
    /// </summary>
    public event System.EventHandler<ItemEventArgs> UseItemHandler;
    public event System.EventHandler<ItemEventArgs> BuyItemHandler;
    public event System.EventHandler<ItemEventArgs> OpenDetailsHandler;
	public event System.EventHandler<ItemEventArgs> FoldHandler;

	public override string Type { get { return TypeName; } }

    /// <summary>
    /// Any nonzero time shows the six sale widgets, and zero hides them. The server time at this
    /// call becomes the pivot that Update measures elapsed seconds from.
    /// </summary>
    public void SetItemSaleDiscountCountdown(int time)
    {
        this.saleTimeBG.gameObject.SetActive(time != 0);
        this.saleTimeBG2.gameObject.SetActive(time != 0);
        this.saleTime.gameObject.SetActive(time != 0);
        this.saleFrameBG.gameObject.SetActive(time != 0);
        this.saleDecorationClock.gameObject.SetActive(time != 0);
        this.saleTag.gameObject.SetActive(time != 0);
        
        this.m_itemSaleDiscountCountdown = time;
        this.m_itemSaleDiscountPivotTime = ApplicationVO.CurrentServerTime;
        updateItemSaleDiscountCountdown(time);
    }
    
    private void updateItemSaleDiscountCountdown(int time)
    {
        saleTime.text = StringFormatter.FormatTime8(time, 2);
    }
    
    protected override void Awake()
    {
        base.Awake();
    }
    
    /// <summary>
    /// Arms the shared delayed request: Update counts these two seconds down once the countdown has
    /// stopped.
    /// </summary>
    private void requestSaleEvent()
    {
        requestingSaleEvent = true;
        countdownToRequestSaleEvent = 2f;
    }
    
	/// <summary>
	/// Each frame either ticks the sale countdown or, once no countdown is running, counts down the
	/// delay before refreshing sale data.
	/// </summary>
	private void Update()
	{
        if(m_itemSaleDiscountCountdown > 0)
        {
            int currentTime = ApplicationVO.CurrentServerTime;
            // Example: a countdown of 3600 set at server time 1000 shows 3000 when the server time
            // is 1600.
            int timeSpent = currentTime - m_itemSaleDiscountPivotTime;
            
            // If server time goes backwards past the pivot, the sale is treated as expired instead
            // of the label showing a longer time.
            if(timeSpent >= 0)
            {
                int countdown = m_itemSaleDiscountCountdown - timeSpent;
                if (countdown >= 0) {
                    updateItemSaleDiscountCountdown(countdown);
                } else {
                    SetItemSaleDiscountCountdown(0);
                    requestSaleEvent();
                }
            }
            else
            {
                SetItemSaleDiscountCountdown(0);
                requestSaleEvent();
            }
            
            // Refreshes the quantity left each frame from the manifest, so counts that change
            // elsewhere show up. A count of zero or less hides the label.
            if(null != saleEventID && ItemsManifestProxy.itemsManifestVO.itemsLeftCount.ContainsKey(saleEventID))
            {
                int saleLeft = System.Convert.ToInt32( ItemsManifestProxy.itemsManifestVO.itemsLeftCount[saleEventID] );
                this.saleLeftNumber.gameObject.SetActive(saleLeft > 0);
                string format = PrivetorUtilities.DI18n.T("dialogs.itemsaleevent.quantityleft");
                this.saleLeftNumber.text = format.Replace("%{number}", saleLeft + string.Empty);
            }
        } 
        else if(requestingSaleEvent && lastSaleEventCountdownFrame != Time.frameCount)
        {
            // The frame stamp is static and shared, so when many rows run Update in the same frame
            // only the first one subtracts deltaTime. The delay therefore lasts two real seconds,
            // not two seconds per row.
            lastSaleEventCountdownFrame = Time.frameCount;
            countdownToRequestSaleEvent -= Time.deltaTime;
            
            if(countdownToRequestSaleEvent <= 0f)
            {
                countdownToRequestSaleEvent = 0f;
                requestingSaleEvent = false;
                // This runs once per armed delay, because the flag is cleared before the request
                // is made.
                MainContainer.Instance.mainchrome.RequestSaleEventLeftTime();
            }
        }
	}

	private void Start()
	{		
		// The popup callbacks write the chosen index back into vo and update the price or the use
		// button.
		popupBuy.onSelectionChange = OnBuySelectionChange;
		popupUse.onSelectionChange = OnUseSelectionChange;
	}

	private enum PopupShowType { None = 0, Fold_both = 1,UnFold_both = 2,UseOnly = 3}
	
	/// <summary>
	/// Folded rows are unfold_height tall. Unfolding adds fold_expand_size, so the tween runs
	/// between 220 and 293.
	/// </summary>
	float fold_expand_size = 73.0f;
    float unfold_height = 220.0f;
	/// <summary>
	/// Popups apply only to the bundle, chest, mystery box, soul and dragon feed types listed here,
	/// and only when the item's manifest does not set no_multiple_buy_and_use.
	/// </summary>
	bool PopupShow()
	{
		ItemManifestVO vo = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(this.vo.name);
		bool result = !vo.no_multiple_buy_and_use
			&& (this.vo.type == "Items::Types::ResourceBundle" || this.vo.type == "Items::Types::TroopBundle" || this.vo.type == "Items::Types::Chest" || this.vo.type == "Items::Types::MysteryBox" || this.vo.type == "Items::Types::Soul" || this.vo.type == "Items::Types::DragonFeedBundle");
		return result;
	}
	
	/// <summary>
	/// A row with popups but no visible use or buy button gets no popups. Otherwise the height
	/// decides the state: exactly 220 means folded, and any other height, including every frame in
	/// between during a tween, means unfolded.
	/// </summary>
	PopupShowType ShowType()
	{
		if(!PopupShow())
			return PopupShowType.None;
		if(!useButton.gameObject.activeInHierarchy && !buyButton.gameObject.activeInHierarchy)
			return PopupShowType.None;			
		bool old = vo.item_height == unfold_height ? true: false;
		if(old)
			return PopupShowType.Fold_both;
		else
			return PopupShowType.UnFold_both;
	}
	
	/// <summary>
	/// Stores the index of the chosen entry so the selection survives a relayout, then reprices. If
	/// the text matches no entry, the old index stays.
	/// </summary>
	public void OnBuySelectionChange(string item)
	{
		if(vo == null)
			return;
		for(int i = 0 ; i < popupBuy.items.Count ; i++)
		{
			if(popupBuy.items[i] == item)
			{
				vo.buy_selection = i;
				break;
			}
		}
		SetPriceLabel();
	}	

	/// <summary>
	/// The "use all" entry exists only when the list has four entries, and it is always the last.
	/// Choosing it yields the owned count: with 37 owned, index 3 gives 37.
	/// </summary>
	int GetWillUse(string item)
	{
		int num = 0;
		if(popupUse.items.Count == 4 && vo.use_selection + 1 == popupUse.items.Count)//user choose use all
		{
			num = vo.ownedNum;
		}
		else
		{
			// Drops the leading x and parses the rest, so "x100" gives 100. Text that does not
			// parse gives 0.
			int.TryParse (item.Substring(1,item.Length - 1), out num);
		}
		return num;
	}

	public void OnUseSelectionChange(string item)
	{
		if(vo == null)
			return;
		for(int i = 0 ; i < popupUse.items.Count ; i++)
		{
			if(popupUse.items[i] == item)
			{
				vo.use_selection = i;
				break;
			}
		}

		// Wanting more than is owned disables Use. With 7 owned, x10 disables it and x1 enables
		// it.
		if(vo.ownedNum < GetWillUse(item))
		{
			useButton.isEnabled = false;
		}
		else
		{
			useButton.isEnabled = true;
		}
	}


	/// <summary>
	/// Every list starts with x1, so index 0 is always a single unit and the three given options
	/// take indexes 1 to 3.
	/// </summary>
	void SetPopupItems(UIPopupList popup,string i1,string i2,string i3)
	{
		popup.items.Clear();
		popup.items.Add("x1");
		popup.items.Add(i1);
		popup.items.Add(i2);
		popup.items.Add(i3);
	}
	
	/// <summary>
	/// idx is the saved use selection, which may point past the end when the list is rebuilt
	/// shorter.
	/// </summary>
	void SetPopupUseData(int idx)
	{
		popupUse.items.Clear();
		popupUse.items.Add("x1");
		popupUse.items.Add("x10");
		popupUse.items.Add("x100");
		// "Use all" is offered when fewer than 100 are owned, or always for troop bundles, souls
		// and dragon feed. Otherwise the list stops at x100.
		if(vo.ownedNum < 100)
		{
			popupUse.items.Add(PrivetorUtilities.DI18n.T("items.use.all"));
		}
		else if(vo.type == "Items::Types::TroopBundle" || vo.type == "Items::Types::Soul" || vo.type == "Items::Types::DragonFeedBundle")
		{
			popupUse.items.Add(PrivetorUtilities.DI18n.T("items.use.all"));
		}
		// Steps back only one entry and saves the result. This covers a saved "use all" index of 3
		// when the list now has three entries.
		if(idx >= popupUse.items.Count)
		{
			idx--;
			vo.use_selection = idx;
		}
		popupUse.selection = popupUse.items[idx];		
	}

	/// <summary>
	/// Positions the fold parts relative to how far item_height is above 220. Both fold states use
	/// the same offsets and differ only in the sign of the fold image's y scale.
	/// </summary>
	void Fold_size_format(PopupShowType show_type)
	{
		if(show_type == PopupShowType.Fold_both)
		{
			// Example: at height 293, delta is 73. The line then sits at -287 and the popups at
			// -199.3. At height 220 the popups sit at -126.3.
			float delta_x = vo.item_height - unfold_height;
			Vector3 scale = fold_img.transform.localScale;
			scale.y = 16.0f;
			fold_img.transform.localScale = scale;
			Vector3 pos = line_img.transform.localPosition;
			pos.y = -214.0f - delta_x;
			line_img.transform.localPosition = pos;
			fold_bt.gameObject.SetActive(true);
			pos = fold_bt.transform.localPosition;
			pos.y = -188.0f - delta_x;
			fold_bt.transform.localPosition = pos;
			pos = popupBuy.transform.localPosition;
			pos.y = -199.3f + fold_expand_size - delta_x;
			popupBuy.transform.localPosition = pos;
			pos = popupUse.transform.localPosition;
			pos.y = -199.3f + fold_expand_size - delta_x;
			popupUse.transform.localPosition = pos;
		}
		else if(show_type == PopupShowType.UnFold_both)
		{
			float delta_x = vo.item_height - unfold_height;
			Vector3 scale = fold_img.transform.localScale;
			scale.y = -16.0f;
			fold_img.transform.localScale = scale;
			Vector3 pos = line_img.transform.localPosition;
			pos.y = -214.0f - delta_x;
			line_img.transform.localPosition = pos;
			fold_bt.gameObject.SetActive(true);
			pos = fold_bt.transform.localPosition;
			pos.y = -188.0f - delta_x;
			fold_bt.transform.localPosition = pos;
			pos = popupBuy.transform.localPosition;
			pos.y = -199.3f + fold_expand_size - delta_x;
			popupBuy.transform.localPosition = pos;
			pos = popupUse.transform.localPosition;
			pos.y = -199.3f + fold_expand_size - delta_x;
			popupUse.transform.localPosition = pos;
		}
		else if(show_type == PopupShowType.UseOnly)
		{
			vo.item_height = unfold_height;
			Vector3 pos = line_img.transform.localPosition;
			pos.y = -214.0f;
			line_img.transform.localPosition = pos;
			fold_bt.gameObject.SetActive(false);
			pos = popupUse.transform.localPosition;
			pos.x = 410.0f;
			pos.y = -125.0f;
			popupUse.transform.localPosition = pos;			
		}
        else if(show_type == PopupShowType.None)
        {
            // Rows without popups are pinned to the folded height, and the line goes back to its
            // base position.
            vo.item_height = unfold_height;
            Vector3 pos = line_img.transform.localPosition;
            pos.y = -214.0f;
            line_img.transform.localPosition = pos;
        }
	}
	
	/// <summary>
	/// Size and position are set first. Then the popups' visibility, contents and the enabled state
	/// of Use are set for the given state.
	/// </summary>
	void Fold_ui_format(PopupShowType show_type = PopupShowType.Fold_both)
	{
		Fold_size_format(show_type);
		if(show_type == PopupShowType.Fold_both)
		{
			// When folded, Use is enabled again, because an earlier over-quantity choice in the
			// use popup may have disabled it.
			popupBuy.gameObject.SetActive(false);
			popupUse.gameObject.SetActive(false);
			if(useButton.gameObject.activeInHierarchy)
				useButton.isEnabled = true;
		}
		else if(show_type == PopupShowType.UnFold_both)
		{
			// The buy options depend on type and unit sale price. Prices up to 9 give
			// x10/x100/x1000, up to 70 give x5/x10/x100, and above 70 give x5/x10/x50. Resource
			// and troop bundles always get x5/x10/x50.
			popupBuy.items.Clear();
			if(vo.type == "Items::Types::ResourceBundle" || vo.type == "Items::Types::TroopBundle")
			{
				SetPopupItems(popupBuy,"x5","x10","x50");
			}
            else if(vo.type == "Items::Types::MysteryBox" || vo.type == "Items::Types::Chest" || vo.type == "Items::Types::Soul" || vo.type == "Items::Types::DragonFeedBundle")
			{
                if(vo.sale_price <= 9)
                {
                    SetPopupItems(popupBuy,"x10","x100","x1000");
                }
                else if(vo.sale_price <= 70)
                {
                    SetPopupItems(popupBuy,"x5","x10","x100");
                }
                else
                {
                    SetPopupItems(popupBuy,"x5","x10","x50");
                }
			}
			if(!buyButton.gameObject.activeInHierarchy)
			{
				popupBuy.gameObject.SetActive(false);
			}
			else
			{
				// buy_selection must be an index from 0 to 3, matching the four entries just
				// built.
				popupBuy.selection = popupBuy.items[vo.buy_selection];
				popupBuy.gameObject.SetActive(true);
			}
			if(useButton.gameObject.activeInHierarchy)
			{
				SetPopupUseData(vo.use_selection);
				popupUse.gameObject.SetActive(true);
			}		
			else
			{
				popupUse.gameObject.SetActive(false);
			}
			// Checks the current use quantity against the owned count again, so the Use button
			// state matches after each relayout.
			OnUseSelectionChange(popupUse.selection);
		}
		else if(show_type == PopupShowType.UseOnly)
		{
			if(vo.ownedNum <= 0)
			{
				useButton.isEnabled = false;
			}
			else
			{
				useButton.isEnabled = true;
			}
			popupBuy.gameObject.SetActive(false);
			popupUse.gameObject.SetActive(true);
		}
		else if(show_type == PopupShowType.None)
		{
			// Without popups, Use depends only on owning at least one.
			if(vo.ownedNum <= 0)
			{
				useButton.isEnabled = false;
			}
			else
			{
				useButton.isEnabled = true;
			}
			popupBuy.gameObject.SetActive(false);
			popupUse.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// True while a fold tween runs. It blocks a second Fold until updatecomplete clears it.
	/// </summary>
	bool _moving = false;
	
	/// <summary>
	/// Toggles between folded and unfolded by tweening item_height. It does nothing during a tween
	/// or on rows without fold popups.
	/// </summary>
	public void Fold()
	{
		if(_moving)
			return;
		if(ShowType () != PopupShowType.Fold_both && ShowType() != PopupShowType.UnFold_both)
			return;
		Hashtable tween = new Hashtable();
		if(ShowType() == PopupShowType.Fold_both)
		{
			tween.Add("from",unfold_height);
			tween.Add("to",unfold_height + fold_expand_size);
	
			// Opening resets the defaults: use index 1 (x10), and buy index 2, which is x10 in the
			// x5/x10/x50 list. Cheap mystery boxes and chests use buy index 1, which is x10 in
			// their x10/x100/x1000 list.
			vo.use_selection = 1;
			vo.buy_selection = 2;
			if(vo.type == "Items::Types::MysteryBox" || vo.type == "Items::Types::Chest")
			{
				if(vo.sale_price <= 9)
				{
					vo.buy_selection = 1;
				}
			}
		}
		else
		{
			tween.Add("from",unfold_height + fold_expand_size);
			tween.Add("to",unfold_height);
		}
		tween.Add("time",0.15f);
		// iTween calls these methods on this GameObject by name: onupdate with each interpolated
		// height, and updatecomplete at the end of the 0.15 second tween.
		tween.Add("onupdate", "onupdate");
		tween.Add("oncomplete", "updatecomplete");
		iTween.ValueTo(this.gameObject,tween);	

		// The popups are disabled while the tween runs, so no selection can change mid-animation.
		popupBuy.enabled = false;
		popupUse.enabled = false;
		_moving = true;
	}
	
	void updatecomplete()
	{
		popupBuy.enabled = true;
		popupUse.enabled = true;
		_moving = false;
	}
	/// <summary>
	/// Each frame stores the height and lays the row out again for whichever state that height now
	/// gives. It then tells subscribers that the row's height has changed.
	/// </summary>
	void onupdate(float v)
	{
		vo.item_height = v;
		Fold_ui_format(ShowType());
		FoldHandler(this, new ItemEventArgs(vo, 1));
	}
	/// <summary>
	/// The fold button appears only when popups apply and the buy button is visible. The layout
	/// then follows the saved height.
	/// </summary>
	void InitFold()
	{
		if(PopupShow())
		{
			fold_bt.gameObject.SetActive(true);
			if(!buyButton.gameObject.activeInHierarchy)
			{
				fold_bt.gameObject.SetActive(false);
			}
			Fold_ui_format(ShowType());
		}
		else
		{
			fold_bt.gameObject.SetActive(false);
			Fold_ui_format(PopupShowType.None);
		}	
	}
	
	/// <summary>
	/// The countdown fields belong to each row. The three static fields are shared by every
	/// instance, so one delayed refresh serves all rows.
	/// </summary>
	string saleEventID;
    int m_itemSaleDiscountCountdown = 0; // in seconds
    int m_itemSaleDiscountPivotTime = 0; // current time
    static float countdownToRequestSaleEvent = 0f;
    static bool requestingSaleEvent = false;
    static int lastSaleEventCountdownFrame = -1;
    
	/// <summary>
	/// A null item stops after the base update, skipping layout and sale setup.
	/// </summary>
	public override void UpdateData(ShopItemVO shopVO)
	{
		base.UpdateData(shopVO);
		if(shopVO != null)
		{
			InitFold();
		}
		else
		{
			return;
		}
		
		SetPriceLabel();
        
        if(ItemsManifestProxy.itemsManifestVO.itemsWithSaleEvent.ContainsKey(shopVO.name))
        {
            List<ItemSalesVO> saleEventList = ItemsManifestProxy.itemsManifestVO.itemsWithSaleEvent[shopVO.name];
            int saleEventtimerelapse = 0;
            int saleEventTotal = 0;
            int saleEventLeft = 0;
            
            // Picks the first event that shows a timer and is active now. It takes its left count,
            // its seconds until end_at and its max_count.
            for(int i = 0; i < saleEventList.Count; i++)
            {
                // currently active
                if(saleEventList[i].show_timer && saleEventList[i].InPeriod(ApplicationVO.CurrentServerTime))
                {
                    saleEventID = string.Empty + saleEventList[i].id;
                    if(ItemsManifestProxy.itemsManifestVO.itemsLeftCount.ContainsKey(saleEventID))
                    {
                        saleEventLeft = System.Convert.ToInt32( ItemsManifestProxy.itemsManifestVO.itemsLeftCount[saleEventID] );;
                    }
                    saleEventtimerelapse = saleEventList[i].end_at - ApplicationVO.CurrentServerTime;
                    saleEventTotal = saleEventList[i].max_count;
                    break;
                }
            }
            
            // A max_count of zero means no quantity limit is shown: only the countdown. If no
            // event matched, the remaining time is also 0, so the sale widgets are hidden.
            if(saleEventTotal == 0)
            {
                SetItemSaleDiscountCountdown(saleEventtimerelapse);
                this.saleLeftNumber.gameObject.SetActive(false);
            }
            else if(saleEventLeft > 0)
            {
                // A limited sale with stock left shows both the left count and the countdown. When
                // nothing is left, every sale widget is hidden.
                this.saleLeftNumber.gameObject.SetActive(true);
                this.saleLeftNumber.text = string.Empty + saleEventLeft;
                SetItemSaleDiscountCountdown(saleEventtimerelapse);
            }
            else
            {
                this.saleLeftNumber.gameObject.SetActive(false);
                SetItemSaleDiscountCountdown(0);
            }
        }
        else
        {
            // Items without sale events clear any countdown a recycled row may still be carrying.
            SetItemSaleDiscountCountdown(0);
            this.saleLeftNumber.gameObject.SetActive(false);
        }
	}
	
	/// <summary>
	/// Asks the server what kind of chest this item is before opening the details.
	/// </summary>
	public override void OpenDetails()
    {
        Dictionary<string, string> parms = new Dictionary<string,string>();
        parms.Add("item_name", vo.name);
        // A set_armor chest stores its equipment list on vo and opens the shop details dialog. Any
        // other chest type is left to the OpenDetailsHandler subscriber.
        DServerConnection.instance.Get<ChestTypeInfo>("chest/items", parms,
            delegate(ChestTypeInfo response) 
            {
                if (response.chest_type == "set_armor")
                {
                    vo.show_eqs = response.chest_equipments;
                    this.DialogsProxy.OpenDialog("shopItemDetails", vo);
                }
                else
                {
                    OpenDetailsHandler(this, new ItemEventArgs(vo, 1));
                }
            });
    }

    /// <summary>
    /// Buys the amount chosen in the buy popup when the popup is visible, so "x50" buys 50.
    /// Otherwise it buys one.
    /// </summary>
    public override void BuyItem()
    {
		int num = 1;
		if(popupBuy.gameObject.activeInHierarchy)
		{
			int.TryParse (popupBuy.selection.Substring(1,popupBuy.selection.Length - 1), out num);
		}
        BuyItemHandler(this, new ItemEventArgs(vo, num));
    }

    /// <summary>
    /// The use amount comes from GetWillUse, so "use all" becomes the owned count. A hidden popup
    /// means one.
    /// </summary>
    public override void UseItem()
    {
		int num = 1;
		if(popupUse.gameObject.activeInHierarchy)
		{
			num = GetWillUse(popupUse.selection);
		}
        UseItemHandler(this, new ItemEventArgs(vo,num));
    }
	
	/// <summary>
	/// Looks up the PureMVC "dialogs" proxy on each access. A proxy of another type gives null.
	/// </summary>
	protected DialogsProxy DialogsProxy
	{
		get { return Facade.Instance.RetrieveProxy("dialogs") as DialogsProxy; }
	}
	
	/// <summary>
	/// Shows both the sale and the regular price multiplied by the chosen buy quantity. Example:
	/// sale price 20 with x10 shows 200.
	/// </summary>
	private void SetPriceLabel()
	{
		int num = vo.sale_price;
		int count = 1;
		try
		{
			// The count is used only when unfolded. A selection that fails to parse is caught, and
			// the count stays 1.
			if(ShowType() == PopupShowType.UnFold_both)
			{
				count = System.Convert.ToInt32(popupBuy.selection.Substring(1,popupBuy.selection.Length - 1));
			}
		}
		catch(System.Exception){}
		saleGemLabel.text = PrivetorUtilities.Utils.FormattedNumber(num * count);
		costLabel.text = PrivetorUtilities.Utils.FormattedNumber(vo.price * count);
		SetDeleteLine(saleLineIco,costLabel);
	}
}
