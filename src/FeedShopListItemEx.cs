/*
 * A food row that can open to show quantity popups for buying and using. UpdateContent saves the
 * button positions on its first call, then InitFold restores them and lays out the row according
 * to PopupShow and ShowType. The row's state is kept in the food's item_height, which the dialog
 * also reads as the row height. Fold tweens item_height with iTween, and each onupdate step lays
 * out the row again and raises FoldHandler. updatecomplete then clears _moving, which blocks
 * overlapping animations. Popup choices are stored as indexes in buy_selection and use_selection
 * and read back when the item is used.
 */
using UnityEngine;
using System.Collections;
using System;

public class FeedShopListItemEx : FeedShopListItem
{
	public static string TypeName="FeedShopListItemEx";
	public override string Type { get { return TypeName; } }
	public UILabel lblUse;

	public UIImageButton useButton;
	public UIImageButton fold_bt;
	public UISprite fold_img;
	public UISprite line_img;

	public UIPopupList popupBuy;
	public UIPopupList popupUse;


	public UIImageButton gotoButton;
	/// <summary>
	/// Set while a fold tween runs; Fold ignores requests until updatecomplete clears it.
	/// </summary>
	protected bool _moving = false;

	/// <summary>
	/// Extra height added when the row opens, e.g. 220 + 73 = 293.
	/// </summary>
	protected float fold_expand_size = 73f;
	protected enum PopupShowType{
		Type_None,Type_Fold,Type_UnFold
	}
	/// <summary>
	/// ShowType reports Type_Fold only at exactly this height and Type_UnFold at any other height.
	/// </summary>
	protected float unfold_height = 220f;
	Vector3 useBtnPos;
	Vector3 usePopupPos;
	Vector3 buyBtnPos;
	Vector3 buyPopupPos;
	/// <summary>
	/// Lets CatchBtnPos run only once, so later UpdateContent calls restore the first saved layout
	/// instead of capturing a moved one.
	/// </summary>
	private bool isInit;
	public DragonFoodExVO Food
	{
		get
		{
			// Gives null when the base food is not a DragonFoodExVO; most methods then return
			// early.
			DragonFoodExVO fooModifiedd = food as DragonFoodExVO;
			if(fooModifiedd!=null)

				return fooModifiedd;
			return null;
		}
	}
	public float ItemHeight
	{
		get
		{
			return food.item_height;
		}
		set
		{
			food.item_height = value;
		}
	}

	public event System.EventHandler<ListItem.ItemEventArgs> FoldHandler;

	public event System.EventHandler<ListItem.ItemEventArgs> UseItemHandler;

	protected virtual void UseItem ()
	{
		if (Food != null) {
			int num = 1;
			// Uses one unit unless the use popup is visible, in which case the amount comes from
			// its selection.
			if(popupUse.gameObject.activeInHierarchy)
			{
				num = GetWillUse(popupUse.selection);
			}
			this.UseItemHandler.Invoke (this, new ListItem.ItemEventArgs (Food, num));
		}
	}

	public void Awake ()
	{
		this.lblUse.text = PrivetorUtilities.DI18n.T("common.use");


	}

	protected override void BuyItem ()
	{
		this.BuyItemHandler.Invoke (this, new ListItem.ItemEventArgs (this.food, 1));

	}

	new public void Start ()
	{
		base.Start ();

		popupBuy.onSelectionChange = OnBuySelectionChange;
		popupUse.onSelectionChange = OnUseSelectionChange;

	}



	new public void UpdateContent (DragonFoodVO vo)
	{
		base.UpdateContent (vo);

		// Pooled rows get new content many times, but the positions are captured only on the first
		// call.
		if(!isInit)
		{
			isInit = true;
			this.CatchBtnPos();
		}

		this.InitFold ();
		SetPriceLabel ();
	}

	void ResetUseBtnPos()
	{
		this.useButton.transform.localPosition = useBtnPos;
		popupUse.transform.localPosition = usePopupPos;
	}

	void ResetBuyBtnPos()
	{
		BuyBtn.transform.localPosition = buyBtnPos;
		popupBuy.transform.localPosition = buyPopupPos;
	}

	void CatchBtnPos()
	{
		this.useBtnPos = this.useButton.transform.localPosition;
		this.usePopupPos = popupUse.transform.localPosition;
		this.buyBtnPos = BuyBtn.transform.localPosition;
		this.buyPopupPos = popupBuy.transform.localPosition;
	}

	/// <summary>
	/// 是否具有下拉菜单
	/// </summary>
	bool PopupShow()
	{
		// Popups apply only to owned items of the bundle, chest or mystery box types whose
		// template is useable.
		bool useb = Food!=null && Food.Num>0;
		if(Food!=null)
		{
			useb =  useb &&
				(Food.Type == "Items::Types::DragonFeedBundle"||Food.Type == "Items::Types::Chest"||Food.Type == "Items::Types::MysteryBox")
				&& Food.itemTemplate.useable;
		}
		return useb;
	}

	protected virtual PopupShowType ShowType()
	{
		if(!PopupShow() || ((!useButton.gameObject.activeInHierarchy  && !BuyBtn.gameObject.activeInHierarchy ) || Food == null))
			return PopupShowType.Type_None;
		// For example, a height of 220 gives Type_Fold, while 293 or a mid-tween 250 gives
		// Type_UnFold.
		bool isFold = Food.item_height == unfold_height?true:false;
		if(isFold)
		{
			return PopupShowType.Type_Fold;
		}
		else
		{
			return PopupShowType.Type_UnFold;
		}
	}

	public void OnBuySelectionChange(string item)
	{
		if (Food == null)
		{
			return;
		}
		// Stores the index of the matching label; if no label matches, the previous index stays.
		for (int i = 0; i < popupBuy.items.Count; i++)
		{
			if(popupBuy.items[i] == item)
			{
				Food.buy_selection = i;
				break;
			}
		}

		SetPriceLabel ();
	}

	protected virtual int GetWillUse(string item)
	{
		int willUse = 0;
		if (Food == null)
			return willUse;
		// With four entries the last one is the localized "use all" label, so index 3 means the
		// whole owned count.
		if (this.popupUse.items.Count == 4 && (Food.use_selection + 1) == this.popupUse.items.Count) {
			willUse = Food.Num;
		} else {
			// Otherwise the leading character is dropped, so "x10" parses to 10; a failed parse
			// leaves 0.
			int.TryParse (item.Substring (1, item.Length - 1), out willUse);
		}
			
		return willUse;
	
	
	}

	public virtual void OnUseSelectionChange(string item)
	{

		if (Food == null)
			return;
		for (int i = 0; i < popupUse.items.Count; i++)
		{
			if(popupUse.items[i] == item)
			{
				Food.use_selection = i;
				break;
			}
		}
		int willUse = GetWillUse(item);
		// For example, owning 7 with "x10" selected disables Use.
		if(Food.Num<willUse)
		{
			useButton.isEnabled = false;
		}
		else
		{
			useButton.isEnabled = true;
		}

	}

	/// <summary>
	/// Always yields four entries, led by "x1".
	/// </summary>
	protected virtual void SetPopupItems(UIPopupList popup ,string i1,string i2,string i3)
	{
		popup.items.Clear(); 
		popup.items.Add("x1");
		popup.items.Add(i1);
		popup.items.Add(i2);
		popup.items.Add(i3);
	}

	protected virtual void SetPopupUseData(int idx)
	{

		popupUse.items.Clear (); 
		popupUse.items.Add("x5");
		popupUse.items.Add("x10");
		popupUse.items.Add("x50");
		popupUse.items.Add( PrivetorUtilities.DI18n.T("items.use.all"));
		// An index past the end is moved back one step and written back to use_selection, so 4
		// becomes 3.
		if (idx >= popupUse.items.Count) {
			idx--;
			Food.use_selection=idx;
		}
		popupUse.selection=popupUse.items [idx];
	}

	protected void Fold_size_format(PopupShowType show_type)
	{
		if(show_type ==  PopupShowType.Type_Fold)
		{
			// This is how far the row is taller than unfold_height; at 293 it is 73, which puts
			// line_img at -287 and both popups at -199.3.
			float deltHeight = ItemHeight - unfold_height;

			Vector3  localScale = fold_img.transform.localScale;
			// The sign of the y scale flips the fold arrow: 16 for Type_Fold and -16 for
			// Type_UnFold.
			localScale.y = 16;
			fold_img.transform.localScale = localScale;

			Vector3  pos = line_img.transform.localPosition;
			pos.y =  -214+-deltHeight;
			line_img.transform.localPosition = pos;

			fold_bt.gameObject.SetActive(true);
			pos = fold_bt.transform.localPosition;
			pos.y =  -188+-deltHeight;
			fold_bt.transform.localPosition = pos;

			pos = popupBuy.transform.localPosition;
			pos.y =  -199.3f+fold_expand_size+-deltHeight;
			popupBuy.transform.localPosition = pos;

			pos = popupUse.transform.localPosition;
			pos.y =  -199.3f+fold_expand_size+-deltHeight;
			popupUse.transform.localPosition = pos;

		}

		else if(show_type ==  PopupShowType.Type_UnFold)
		{
			float deltHeight = ItemHeight - unfold_height;

			Vector3  localScale = fold_img.transform.localScale;
			localScale.y = -16;
			fold_img.transform.localScale = localScale;

			Vector3  pos = line_img.transform.localPosition;
			pos.y =  -214+-deltHeight;
			line_img.transform.localPosition = pos;

			fold_bt.gameObject.SetActive(true);
			pos = fold_bt.transform.localPosition;
			pos.y =  -188+-deltHeight;
			fold_bt.transform.localPosition = pos;

			pos = popupBuy.transform.localPosition;
			pos.y =  -199.3f+fold_expand_size+-deltHeight;
			popupBuy.transform.localPosition = pos;

			pos = popupUse.transform.localPosition;
			pos.y =  -199.3f+fold_expand_size+-deltHeight;
			popupUse.transform.localPosition = pos;
		}

		else if(show_type ==  PopupShowType.Type_None)
		{
			// Rows without popups are forced back to the base height.
			ItemHeight = unfold_height;
			Vector3  pos = line_img.transform.localPosition;
			pos.y =  -214;
			line_img.transform.localPosition = pos;

		}

	}


	//折叠界面显示
	protected virtual void Fold_ui_format(PopupShowType show_type = PopupShowType.Type_Fold)
	{
		this.Fold_size_format (show_type);
		if(show_type ==  PopupShowType.Type_Fold)
		{
			if(Food.Num<=0)
			{
			useButton.isEnabled = false;

			}
			else
			{
				useButton.isEnabled = true;

			}
			popupBuy.gameObject.SetActive(false);
			popupUse.gameObject.SetActive(false);

			this.saleGroup.gameObject.SetActive(true);
		}
		else if(show_type ==  PopupShowType.Type_UnFold)
		{
			
			popupBuy.items.Clear(); 
			this.saleGroup.gameObject.SetActive(true);
			if(!BuyBtn.gameObject.activeInHierarchy)
			{
				popupBuy.gameObject.SetActive(false);
			}
			else
			{
				if(popupBuy.items.Count>Food.buy_selection)
				{
					popupBuy.selection = popupBuy.items[Food.buy_selection];
					popupBuy.gameObject.SetActive(true);
				}
				else
				{
					popupBuy.gameObject.SetActive(false);
				}
			}
			if(useButton.gameObject.activeInHierarchy)
			{
				SetPopupUseData(Food.use_selection);
				popupUse.gameObject.SetActive(true);
			}
			else
			{
				popupUse.gameObject.SetActive(false);
			}

			// Rechecks the current use selection so the Use button's enabled state is correct
			// after opening.
			OnUseSelectionChange(popupUse.selection);
		}

		//隐藏下拉菜单，按钮折叠的情况
		else if(show_type ==  PopupShowType.Type_None)
		{
			if(Food!=null && Food.Num<=0)
			{
				useButton.isEnabled = false;

			}
			else
			{
				useButton.isEnabled = true;

			}
			popupBuy.gameObject.SetActive(false);
			popupUse.gameObject.SetActive(false);


			this.saleGroup.gameObject.SetActive(true);

		}

	}
		
	public virtual void Fold()
	{
		if (Food == null)
		{
			return;
		}
		// Since && binds tighter than ||, the row must be in Type_Fold or Type_UnFold to animate.
		if (this._moving == true || ShowType() != PopupShowType.Type_Fold && ShowType() != PopupShowType.Type_UnFold)
		{
			return;
		}
		else
		{
			Hashtable hash = new Hashtable();
			if(ShowType() == PopupShowType.Type_Fold)
			{
				hash.Add("from", this.unfold_height);
				hash.Add("to", this.unfold_height+fold_expand_size);
				// On opening, the selections reset to the second use entry and the third buy
				// entry.
				Food.use_selection = 1;
				Food.buy_selection = 2;
			}
			else
			{
				hash.Add("from", this.unfold_height+fold_expand_size);
				hash.Add("to", this.unfold_height);
			}
			hash.Add("time", 0.15f); 
			// iTween calls these methods by name on this gameObject, so renaming onupdate or
			// updatecomplete silently stops the callbacks.
			hash.Add("onupdate", "onupdate");
			hash.Add("oncomplete", "updatecomplete");
			iTween.ValueTo(gameObject, hash);
			// Popups stay disabled during the tween and are enabled again in updatecomplete.
			popupBuy.enabled = false;
			popupUse.enabled = false;
			this._moving = true;

		}
	}
	void updatecomplete()
	{
		this.popupBuy.enabled = true;
		this.popupUse.enabled = true;
		this._moving = false;
	}


	protected virtual void onupdate(float v)
	{
		if (Food == null)
		{
			return;
		}
		// Writing the tweened height into the food lets the dialog's ItemHeight read it during the
		// reload that FoldHandler triggers.
		ItemHeight = v;
		this.Fold_ui_format(this.ShowType());

		FoldHandler.Invoke (this, new ListItem.ItemEventArgs (Food, 1));




	}

	protected virtual void InitFold()
	{
		// A reused row may have had its use button moved for a bundle, so the positions are
		// restored before the layout is built.
		ResetUseBtnPos ();
		ResetBuyBtnPos ();
		if(PopupShow())
		{
			this.BuyBtn.gameObject.SetActive(true);
			this.useButton.gameObject.SetActive(true);
			fold_bt.gameObject.SetActive(true);

			this.Fold_ui_format(this.ShowType());
		}
		else
		{
			this.BuyBtn.gameObject.SetActive(true);
			this.useButton.gameObject.SetActive(false);
			fold_bt.gameObject.SetActive(false);

			this.Fold_ui_format(PopupShowType.Type_None);
		}

		// Bundles cannot be bought here: the buy button and sale group are hidden, and the use
		// button and its popup move into the buy slot.
		if(Food!=null && Food.Type == "Items::Types::DragonFeedBundle")
		{
			this.BuyBtn.gameObject.SetActive(false);
			this.saleGroup.gameObject.SetActive(false);

			useButton.transform.localPosition = this.BuyBtn.transform.localPosition;
			popupUse.transform.localPosition = popupBuy.transform.localPosition;
		}

	}

	void  SetPriceLabel ()
	{
		// The price is shown only when the template and manifest exist.
		if (Food == null || Food.itemTemplate == null || Food.itemTemplate.manifest == null)
		{
			return;
		}
		this.saleGroup.SetSalesLabel (Food.itemTemplate.manifest.on_sale, 0f, Food.itemTemplate.manifest.price, Food.itemTemplate.manifest.sale_price);
	}
}
