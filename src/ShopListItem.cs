/*
 * Shows one shop item as a list row, fills it from the ShopItemVO held in rowData, and passes
 * button presses on to handlers that the owning list supplies. UpdateContent picks one of two
 * modes. Free items show only the icon, title and description, and a timer refreshes that
 * description every second. Other items go through UpdateData, which sets button visibility from
 * the item's flags and owned count, places the gem group, and then calls SetSalesLabel to lay out
 * the price. Both paths store the item in vo, and every button event sends that item along.
 */
using UnityEngine;
using System.Collections.Generic;
using PrivetorUtilities;

public class ShopListItem : DListItem
{
	public static string TypeName = "ShopListItem";
	public event System.EventHandler<ListItem.ItemEventArgs> OpenDetailsHandler;
	public event System.EventHandler<ListItem.ItemEventArgs> UseItemHandler;
	public event System.EventHandler<ListItem.ItemEventArgs> BuyItemHandler;
	public event System.EventHandler<ListItem.ItemEventArgs> BuyAndUseItemHandler;
	public event System.EventHandler<ListItem.ItemEventArgs> FreeSpeedUpHandler;
	public UnityEngine.GameObject TimerGroup;
	public UILabel TimerLabel;
	public UnityEngine.GameObject recommendGroup;
	public UnityEngine.GameObject gemGroup;
	public UIImageButton useButton;
	public UILabel useButtonlbl;
	public UIImageButton buyButton;
	public UILabel buyButtonlbl;
	public UIImageButton buyAndUseButton;
	public UILabel buyAndUseButtonlbl;
	public UILabel lblRecommend;
	public UILabel ownedLabel;
	public UILabel costLabel;
	public UISprite GemBG;
	public JobVO currentJobVO;
	public job.Job SanctuaryJobVO;

	public UISprite costIco;
	public UIImageButton detailIco;
	public bool usable = true;

	public UISprite bg;
	protected ShopItemVO vo;

	public override string Type { get { return TypeName; } }

	public UILabel lblFreeButton;
	public UIImageButton btnFreeSpeedUp;
	
	/// <summary>
	/// Sale widgets that SetSalesLabel shows, hides and moves. UpdateContent also hides saleIco for
	/// free items.
	/// </summary>
	public UISlicedSprite saleIco = null; 
	public UISprite saleGemIco = null; 
	public UILabel saleGemLabel = null; 
	public UISlicedSprite saleLineIco = null; 
	/// <summary>
	/// Vertical anchor for the price layout. SetSalesLabel takes the rows 27.2 or 15 units below
	/// it. SetGemsBaseHeight can replace it.
	/// </summary>
	float gemsBaseHeight = -101f;
	
	bool initFlag = true;
	
	
	/// <summary>
	/// Hides buy-and-use and the detail icon until UpdateContent or UpdateData chooses which
	/// controls this item shows.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		
		this.buyAndUseButton.gameObject.SetActive(false);
		this.detailIco.gameObject.SetActive(false);
	}
	
	
	// Use this for initialization
	void Start ()
	{
	}
	
	/// <summary>
	/// Depends on vo, which UpdateContent or UpdateData sets first.
	/// </summary>
	public void LoadIcon(){
		this.image.spriteName = this.vo.icon;
	}
	
	public void SetGemsBaseHeight(float height){
		gemsBaseHeight = height;
	}
	
	public override void UpdateContent ()
	{
		// The cast assumes the list's row data is a ShopItemVO.
		ShopItemVO cvo = this.rowData as ShopItemVO;
		this.buyAndUseButton.gameObject.SetActive (!cvo.isFreeItem);
		this.gemGroup.SetActive (!cvo.isFreeItem);
		this.buyButton.gameObject.SetActive (!cvo.isFreeItem);
		this.detailIco.gameObject.SetActive (!cvo.isFreeItem);
		this.saleIco.gameObject.SetActive (!cvo.isFreeItem);
		this.ownedLabel.gameObject.SetActive (!cvo.isFreeItem);
		this.useButton.gameObject.SetActive (!cvo.isFreeItem);
		if (cvo.isFreeItem) {
			this.btnFreeSpeedUp.gameObject.SetActive(false);
			this.UpdateFreeData (cvo);
			vo = cvo;
			// Calls updatetime at once and then every second. The description therefore shows the
			// countdown and replaces the static text set just above.
			InvokeRepeating("updatetime", 0, 1);
		}
		else {
			// A recycled row may have shown a free item before. Cancelling stops updatetime from
			// overwriting this item's description.
			if (IsInvoking("updatetime"))
			{
				CancelInvoke("updatetime");
			}
			if (btnFreeSpeedUp != null) {
				this.btnFreeSpeedUp.gameObject.SetActive(false);
			}
			this.UpdateData(cvo);
		}
	}

	private void updatetime()
	{
		JobVO jobVO = this.currentJobVO;
		if (jobVO != null)
		{
			Dictionary<string,object> paramDict = new Dictionary<string,object>();
			// Subtracts the free speed-up allowance. For example, 300 seconds remaining minus 120
			// gives 180, which is formatted. 100 minus 120 gives -20, which shows as "0s".
			int remainingTime = jobVO.RemainingTime() - ApplicationVO.free_speedup;
			paramDict["lefttime"] = remainingTime > 0 ? StringFormatter.FormatTime(remainingTime): ("0s");
			description.text = DI18n.T ("items.freespeedup.desc",paramDict);
						
			if (vo != null) {
				title.text = vo.title;
			}
		}
	}

	private void UpdateFreeData(ShopItemVO shopVO)
	{
		this.image.spriteName = shopVO.icon;
		this.description.text = shopVO.desc;
		this.title.text = shopVO.title;
	}

	public void OnFreeSpeedUp()
	{
		this.FreeSpeedUpHandler(this, new ListItem.ItemEventArgs(this.vo, 1));
	}
		
	public virtual void OpenDetails()
	{
		this.OpenDetailsHandler(this, new ListItem.ItemEventArgs(this.vo, 1));
	}
	public virtual void UseItem(){
		this.UseItemHandler (this, new ListItem.ItemEventArgs (this.vo, 1));
	}
		
	public virtual void BuyItem(){
		this.BuyItemHandler (this, new ListItem.ItemEventArgs (this.vo, 1));
	}
		
	public virtual void BuyAndUseItem(){
		this.BuyAndUseItemHandler (this, new ListItem.ItemEventArgs (this.vo, 1));
	}
	
	/// <summary>
	/// The button captions are set before the null check, so they get text even when shopVO is
	/// null.
	/// </summary>
	public virtual void UpdateData(ShopItemVO shopVO){
		if (this.lblRecommend != null) {
			this.lblRecommend.text = DI18n.T ("common.recommended");
		}
		this.buyButtonlbl.text = DI18n.T ("common.buy");
		this.useButtonlbl.text = DI18n.T ("common.use");
		this.buyAndUseButtonlbl.text = DI18n.T ("common.buyanduse");
		// When usable is false, the use button stays hidden. The branches below also check usable
		// before showing it.
		if(!this.usable){
			this.useButton.gameObject.SetActive(false);
		}
		
		if (shopVO == null) return;
		vo = shopVO;
		this.title.text = shopVO.title;
		this.description.text = shopVO.desc;
		this.ownedLabel.text = DI18n.T ("common.items-owned") + ": " + PrivetorUtilities.Utils.FormattedNumber(shopVO.ownedNum);
		this.costLabel.text = PrivetorUtilities.Utils.FormattedNumber (shopVO.price);
		if (this.recommendGroup != null) {
			this.recommendGroup.SetActive (shopVO.isRecommend);
		}
		this.gemGroup.gameObject.SetActive (true);
		// Use-and-buy items show use when at least one is owned and usable, and buy-and-use when
		// none are owned. The buy button is always hidden.
		if (shopVO.haveUseAndBuy) {
				this.buyButton.gameObject.SetActive (false);
				if (this.detailIco != null) {
						this.detailIco.gameObject.SetActive (false);
				}
				this.useButton.gameObject.SetActive (shopVO.ownedNum > 0 && this.usable);
				this.buyAndUseButton.gameObject.SetActive (shopVO.ownedNum <= 0);
				// activeInHierarchy also needs the row itself to be active. The use button then
				// takes the hidden buy button's x position, collider and background width, its
				// label moves to x 114.4, and the gem price is hidden.
				if (this.useButton.gameObject.activeInHierarchy) {
						var pos = this.useButton.transform.localPosition;
						pos.x = this.buyButton.transform.localPosition.x;
						this.useButton.transform.localPosition = pos;
						(this.useButton.collider as BoxCollider).center = (this.buyButton.collider as BoxCollider).center;
						(this.useButton.collider as BoxCollider).size = (this.buyButton.collider as BoxCollider).size;

						var scale = this.useButton.target.transform.localScale;
						scale.x = this.buyButton.target.transform.localScale.x;
						this.useButton.target.transform.localScale = scale;
						pos = this.useButton.GetComponentInChildren<UILabel> ().transform.localPosition;
						pos.x = 114.4f;
						this.useButton.GetComponentInChildren<UILabel> ().transform.localPosition = pos;
						this.gemGroup.SetActive (false);
				}
		} else {
				this.buyAndUseButton.gameObject.SetActive (false);
				if (this.detailIco != null) {
						// Chests always get the detail icon. Other items get it only when
						// showDtail or showMysteryDetail is set.
						this.detailIco.gameObject.SetActive (shopVO.showDtail || shopVO.showMysteryDetail);
						if(shopVO.type == "Items::Types::Chest"){
							this.detailIco.gameObject.SetActive (true);
						}
				}
				
				if (shopVO.name == "GeneralRename") {
					this.useButton.gameObject.SetActive (false);//需求要求在商城把使用按钮隐藏
				} else {
					this.useButton.gameObject.SetActive (shopVO.useable && this.usable);
				}
				this.buyButton.gameObject.SetActive (shopVO.buyable);
				this.gemGroup.gameObject.SetActive (shopVO.buyable);
		}
		// Places the gem group relative to whichever button buys the item. For example, a button
		// at x 200 with costIco at x 30 gives 200 - 30 + 20 = 190.
		if (shopVO.haveUseAndBuy) {
			var pos = this.gemGroup.transform.localPosition;
			pos.x = this.buyAndUseButton.gameObject.transform.localPosition.x
				- this.costIco.transform.localPosition.x + 20;;
			this.gemGroup.transform.localPosition = pos;
		}  else {
			var pos = this.gemGroup.transform.localPosition;
			pos.x = this.buyButton.gameObject.transform.localPosition.x
				- this.costIco.transform.localPosition.x + 20;
			this.gemGroup.transform.localPosition = pos;
		}		
		
		DialogsProxy dp = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		if (dp.CurrentOpenedDialogID == "shopDialog") {
			this.image.spriteName = shopVO.icon;
		} else {
			this.image.spriteName = shopVO.icon;
		}
		
		// A sale counts only when on_sale is set and sale_price is strictly below price. For
		// example, price 100 and sale_price 80 is a sale, but sale_price 100 is not.
		SetSalesLabel(vo.on_sale && (vo.sale_price < vo.price),gemsBaseHeight,vo,saleIco,saleGemIco,saleGemLabel,costIco,costLabel,GemBG,saleLineIco);
	}	
	
	public bool InitFlag {
		get {
			return initFlag;
		}
		set {
			initFlag = value;
		}
	}
	
	protected static void SetDeleteLine(UISlicedSprite saleLineIco, UILabel costLabel){
		Vector3 orignScale = saleLineIco.transform.localScale;
		orignScale.x = costLabel.relativeSize.x
			* costLabel.transform.localScale.x;
		saleLineIco.transform.localScale = orignScale;
	}	
	
	/// <summary>
	/// The regular cost, sale icon and strike line appear only in a sale. The sale gem icon and
	/// label always appear and show sale_price, so outside a sale they act as the plain price.
	/// </summary>
	public static void SetSalesLabel(bool discount, float baseHeight, ShopItemVO vo, UISlicedSprite saleIco, 
					  UISprite saleGemIco, UILabel saleGemLabel, UISprite costIco,
					   UILabel costLabel, UISprite GemBG, UISlicedSprite saleLineIco){
				costIco.gameObject.SetActive (discount);
				costLabel.gameObject.SetActive (discount);
			saleIco.gameObject.SetActive (discount);

				saleGemIco.gameObject.SetActive (true);
				saleGemLabel.gameObject.SetActive (true);
			saleLineIco.gameObject.SetActive (discount);
			// With a baseHeight of -101, centerHeight is -128.2 and downHeight is -116. In a sale
			// the icon sits at -125.6, the label at -126.6 and the background at -128.2. Otherwise
			// they sit at -113.4, -114.4 and -116.
			float centerHeight = baseHeight - 27.2f;
			float downHeight = baseHeight - 15;

			if (discount) {
				// center
				var pos = saleGemIco.transform.localPosition;
				pos.y = centerHeight + 2.6f;
				saleGemIco.transform.localPosition = pos;
				
				pos = saleGemLabel.transform.localPosition;
				pos.y = centerHeight + 1.6f;
				saleGemLabel.transform.localPosition = pos;

				pos = GemBG.transform.localPosition;
				pos.y = centerHeight;
				GemBG.transform.localPosition = pos;
				
				SetDeleteLine(saleLineIco,costLabel);
			} else {
				var pos = saleGemIco.transform.localPosition;
				pos.y = downHeight + 2.6f;
				saleGemIco.transform.localPosition = pos;

				pos = saleGemLabel.transform.localPosition;
				pos.y = downHeight + 1.6f;
				saleGemLabel.transform.localPosition = pos;
				
				pos = GemBG.transform.localPosition;
				pos.y = downHeight;
				GemBG.transform.localPosition = pos;
			}

			saleGemLabel.text = PrivetorUtilities.Utils.FormattedNumber(vo.sale_price);
	}	
	
	
	/// <summary>
	/// All four keys must be present, or the Dictionary indexer throws KeyNotFoundException. A null
	/// dictionary leaves the current handlers as they are. FreeSpeedUpHandler is not assigned here.
	/// </summary>
	public override void SetHandlers(Dictionary<string,System.EventHandler<ListItem.ItemEventArgs>> handlers) {
		if( handlers != null ) {		
			this.OpenDetailsHandler = handlers["openDetails"];
			this.UseItemHandler = handlers["useItem"];
			this.BuyItemHandler = handlers["buyItem"];
			this.BuyAndUseItemHandler = handlers["buyAndUse"];
		}
	}
}
