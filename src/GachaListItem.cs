/*
 * Shows one gacha offer as a list entry, with its title, a row of stars for the quality range, a
 * background texture, jackpot progress and a buy button. The button's look and label depend on
 * whether the player holds enough of a named item to pay for a draw. SetData stores the offer,
 * type and item name and then calls UpdateContent, which rebuilds the whole entry. UpdateTime is
 * called separately to refresh the countdown, and once the end time has passed it calls
 * timeEndHandler on every call. Clicks pass the offer, and whether the item path is used, to the
 * assigned handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GachaListItem : DListItem
{
		public delegate void ClickBuyButton (GachaVO vo, bool item, int freeCount);
		public delegate void ClickAdvertisement (GachaVO vo);
		public delegate void TimeEndHandler (string type , int id);
		public ClickBuyButton clickBuyButtonHandler = null;
		public ClickAdvertisement clickAdvertisementHandler = null;
		public TimeEndHandler timeEndHandler = null;
		public UIImageButton buyButton;
		public UILabel buttonLabel;
		public GachaVO vo;
		public UILabel time;
		public UITexture bgTexture;
		public UILabel count;
		public bool haveItem = true;
		public SaleGroup saleGroup;
		public GameObject itemGroup;
		public UISprite itemImage;
		public UILabel itemLabel;
		public string type;
		public string itemName;
		public UISprite countImage;
		public GameObject starContainer;
		public UISprite StarTemplate;
		public UISprite general_arrow;
		public UILabel LuckyLabel;
		public GameObject luckyGameObject;
		public GameObject luckydes;

		public List<GameObject> starList = new List<GameObject>();

		public static new string TypeName = "GachaListItem";

		public override string Type {
			get {
				return TypeName;
			}
		}

		void Awake() {
				time.text = string.Empty;

				itemGroup.gameObject.SetActive (false);
		}

		public void SetData (GachaVO vo, string type, string itemName) {
			this.vo = vo;
			this.type = type;
			this.itemName = itemName;
			UpdateContent ();
		}
	
		public override void UpdateContent () {
			title.text = PrivetorUtilities.DI18n.T ("general_gacha_event." + vo.name + ".name");
			ClearStar();
			CreateStar(vo.min_quality, vo.max_quality);
			
			AssetManager.Instance.LoadTexture (vo.icon, (texture) => {
				if (texture) {
					bgTexture.mainTexture = texture;
				}
			}, bgTexture, "UITextures/General/" + vo.icon);

			LuckyLabel.text = PrivetorUtilities.DI18n.T ("common.general-gacha-jackpot") + " :" + vo.player_jackpot.ToString () + "/" + 100;
			int itemQuantity = PlayerProxy.Instance.PlayerVO.GetItemQuantity (itemName);
			
			time.text = string.Empty;

			// The item path is taken when the held quantity covers at least one draw's token cost.
			// The count shows how many whole draws the player can afford. For example, 25 items at
			// 10 tokens per draw shows 2, and any value above 99 is shown as "99+".
			if (itemQuantity > 0 && (itemQuantity / vo.tokens) >= 1) { // para item
				haveItem = true;
				count.text = this.GetTokenFormat ((int)Math.Floor( Convert.ToDecimal (itemQuantity / vo.tokens) ));
				countImage.gameObject.SetActive (true);
				count.gameObject.SetActive (true);

				if(saleGroup != null) {
					saleGroup.gameObject.SetActive(false);
				}
				itemGroup.gameObject.SetActive (true);
				itemImage.spriteName = itemName.ToLower ();
				itemLabel.text = vo.tokens + string.Empty;
				buyButton.normalSprite = "button_blue_normal";
				buyButton.hoverSprite = "button_blue_normal";
				buyButton.pressedSprite = "button_blue_down";
				buyButton.target.spriteName = "button_blue_normal";
			}
			else { // para credits
				buyButton.normalSprite = "button_green_normal";
				buyButton.hoverSprite = "button_green_normal";
				buyButton.pressedSprite = "button_green_down";
				buyButton.target.spriteName = "button_green_normal";
				itemGroup.gameObject.SetActive (false);
				
				if(saleGroup != null) {
					saleGroup.gameObject.SetActive(true);
					saleGroup.SetSalesLabel(true, 0, vo.rubies, vo.discount_rubies);
				}
				countImage.gameObject.SetActive (false);
				count.gameObject.SetActive (false);

				haveItem = false;

			}

			// buyButton text
			if(this.type == "liveops_event") {
				if (vo.draw_times == 1) {
					buttonLabel.text = PrivetorUtilities.DI18n.T ("dialogs.general.gacha.time_1_event.tip");
				}
				else {
					buttonLabel.text = PrivetorUtilities.DI18n.T ("dialogs.general.gacha.time_10_event.tip");
				}
			}
			
			if(type == "jackpot_event") {
				buttonLabel.text = PrivetorUtilities.DI18n.T ("dialogs.general.gacha.time_10_event.tip");
			}
			else if(type == "time_1_event" || type == "time_1_default_event") {
				buttonLabel.text = PrivetorUtilities.DI18n.T ("dialogs.general.gacha.time_1_event.tip");
			}
			else if(type == "time_10_event" || type == "time_10_default_event") {
				buttonLabel.text = PrivetorUtilities.DI18n.T ("dialogs.general.gacha.time_10_event.tip");
			}
		}
		
		/// <summary>
		/// freeCount is always passed as 0. The handler is called without a null check, so
		/// clickBuyButtonHandler must be assigned before the button can be clicked.
		/// </summary>
		private void ClickBuy() {
			clickBuyButtonHandler (vo, haveItem, 0);
		}

		public void ClickAdvertisementImage() {
			if (clickAdvertisementHandler != null) {
					clickAdvertisementHandler (vo);
			}
			
		}

		public void SetImage(string name) {
			AssetManager.Instance.LoadTexture (name, (texture) => {
				if (texture) {
					bgTexture.mainTexture = texture;
				}
			}, bgTexture, "UITextures/General/" + name);
		}

		/// <summary>
		/// The remaining time is the end time minus the server time. For example, end_at 1000 with
		/// server time 940 shows 60 seconds, and exactly 0 still shows a countdown. An end_at of 0
		/// or less means the offer has no end, so the label stays blank. While the offer is
		/// expired, every call invokes timeEndHandler with the type and id, so that handler must be
		/// set for offers that have an end time.
		/// </summary>
		public virtual void UpdateTime() {
			// update time
			if(vo.end_at > 0) {
				int endTime =  Convert.ToInt32(vo.end_at) - ApplicationVO.CurrentServerTime;
				if (endTime < 0) {
					time.text = string.Empty;
					timeEndHandler (this.type, vo.id);
				}
				else {
					time.text = PrivetorUtilities.DI18n.T ("common.time-remaining") + ": " + StringFormatter.FormatTime9 (endTime);
				}
			}
			else {
				time.text = string.Empty;
			}
		}

		/// <summary>
		/// Unloads the texture that was loaded into bgTexture and drops the reference to it.
		/// </summary>
		private void OnDestroy() {
			if (bgTexture.mainTexture != null) {
				Resources.UnloadAsset(bgTexture.mainTexture);
			}

			bgTexture.mainTexture = null;
		}

		/// <summary>
		/// Destroys the stars left by the previous UpdateContent, so repeated refreshes don't pile
		/// up copies.
		/// </summary>
		protected void ClearStar() {
			for(int i = 0; i < starList.Count; ++i) {
				GameObject.Destroy(starList[i]);
			}
			starList.Clear();
		}

		/// <summary>
		/// Places min+1 stars, then the arrow, then max+1 stars, 34 units apart, and right-aligns
		/// the row so it ends at x 595. For example, with min 1 and max 3, the first stars sit at 0
		/// and 34 and the arrow at 72. The next four stars sit at 106, 140, 174 and 208, which
		/// leaves distance at 242 and moves the container to x 353.
		/// </summary>
		protected void CreateStar(int min, int max) {
			int distance = 0;


			UISprite star;
			Vector3 localScale;
			for (int i = 0; i <= min; ++i)
			{
				star = GameObject.Instantiate(StarTemplate) as UISprite;     
				// Reparenting keeps the world scale and so changes localScale. Restoring the saved
				// value keeps the template's scale.
				localScale = star.transform.localScale;
				star.transform.parent = starContainer.transform;
				star.transform.localScale = localScale;
				star.transform.localPosition = new Vector3(distance, 0, 0);
				distance += 34;           
				starList.Add(star.gameObject);
			}

			distance+=4;
			general_arrow.transform.localPosition = new Vector3(distance,-3,0);
			distance+=34;
			for (int i = 0; i <= max; ++i)
			{
				star = GameObject.Instantiate(StarTemplate) as UISprite;     
				localScale = star.transform.localScale;
				star.transform.parent = starContainer.transform;
				star.transform.localScale = localScale;
				star.transform.localPosition = new Vector3(distance, 0, 0);
				distance += 34;            
				starList.Add(star.gameObject);
			}  

			starContainer.transform.localPosition = new Vector3(595 - distance, starContainer.transform.localPosition.y ,starContainer.transform.localPosition.z);
		}
		/// <summary>
		/// Caps the displayed number of draws at two digits.
		/// </summary>
		public string GetTokenFormat( int token ) {
				if( token > 99 ){
				   return "99+";     
				}
				return token.ToString();
		}
}
