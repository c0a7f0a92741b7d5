/*
 * Shows one boost item in a selection list: UpdateContent looks the item up by name, fills in its
 * icon, texts, owned count and price, and picks which action controls are visible. Item names with
 * a matching active player boost swap those controls for a countdown, which UpdateProgress
 * refreshes and hides again once the boost runs out. Clicks on the two buttons reach the private
 * Use and BuyAndUse methods by name and are passed on as events carrying the item's ShopItemVO, so
 * listeners decide what using or buying means.
 */
using UnityEngine;
using System;

public class SelectBoostListItem : MonoBehaviour {
	/// <summary>
	/// Event data for both events: the shop item the clicked row shows.
	/// </summary>
	public class BoostItemEventArgs : EventArgs {
		
		public ShopItemVO vo;
		
		public BoostItemEventArgs(ShopItemVO obj) {
			vo = obj;
		}
		
	}
	
	public event EventHandler<BoostItemEventArgs> useHandler;
	public event EventHandler<BoostItemEventArgs> buyAndUseHandler;			
	
	public LoadTexture image;
	public UILabel title;
	public UILabel description;
	public UILabel owned;
	public UILabel money;
	public UIImageButton useButton;
	public UIImageButton buyAndUseButton;
	public UICheckbox checkBox;
	
	public UILabel buyAndUseButtonLabel;
	public UILabel useButtonLabel;
	public UISprite rubyIcon;
	public UITimer timer;
	
	private ShopItemVO vo;
	/// <summary>
	/// Player boost key tracked by the countdown; set only in UpdateContent, and only when that
	/// boost is active.
	/// </summary>
	private string boostType;
	
	public UISprite GemBG;
	public ShopItemVO itemvo
	{
		get {
			return vo;
		}
	}
	
	void Awake() {
		// The button messages call Use and BuyAndUse by their string names, so renaming those
		// private methods silently stops the clicks.
		UIButtonMessage buttonMsg = useButton.gameObject.AddComponent<UIButtonMessage> ();
		buttonMsg.target = gameObject;
		buttonMsg.functionName = "Use";
		buttonMsg.trigger = UIButtonMessage.Trigger.OnClick;
		
		buttonMsg = buyAndUseButton.gameObject.AddComponent<UIButtonMessage> ();
		buttonMsg.target = gameObject;
		buttonMsg.functionName = "BuyAndUse";
		buttonMsg.trigger = UIButtonMessage.Trigger.OnClick;
		
		buyAndUseButtonLabel.text = PrivetorUtilities.DI18n.T("common.buyanduse");
		useButtonLabel.text = PrivetorUtilities.DI18n.T("common.use");
	}
	
	public void UpdateContent (string name) {
		ItemManifestVO itemManifestVO = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(name);
		// The looked-up item becomes the ShopItemVO that both events pass on.
		vo = ItemProxy.getInstance().ItemManifestToShopItem(itemManifestVO, ItemType.general, true);
		
		image.spriteName = vo.icon;
		title.text = vo.title;
		description.text = vo.desc;
		owned.text = PrivetorUtilities.DI18n.T("common.owned") + ": " +vo.ownedNum;
		// Concatenating with an empty string turns the numeric price into label text.
		money.text = string.Concat(vo.price, string.Empty);
        // Nothing owned means the item must be bought first, so the price with its gem icon and
        // background is shown with the buy-and-use button; otherwise only the use button is shown.
        if (vo.ownedNum == 0) {
            useButton.gameObject.SetActive(false);
            buyAndUseButton.gameObject.SetActive(true);
            money.gameObject.SetActive(true);
            GemBG.gameObject.SetActive(true);
            rubyIcon.gameObject.SetActive(true);
        } else {
            useButton.gameObject.SetActive(true);
            buyAndUseButton.gameObject.SetActive(false);
            money.gameObject.SetActive(false);
            GemBG.gameObject.SetActive(false);
            rubyIcon.gameObject.SetActive(false);
        }

        // Maps item names to player boost keys; for an active boost, the remaining time is its
        // stored expiry minus the current server time, e.g. expiry 5000 at server time 4700 gives
        // 300.
        switch (name)
        {
            case "DragonHearts":
				if(PlayerProxy.Instance.PlayerVO.boosts.ContainsKey("attack")) {
	                SetProgressVisible(true);
	                boostType = "attack";
	                timer.Time = PlayerProxy.Instance.PlayerVO.boosts["attack"] - ApplicationVO.CurrentServerTime;
				}
				else {
	                SetProgressVisible(false);
				}
                break;
            case "GlowingShields":
				if(PlayerProxy.Instance.PlayerVO.boosts.ContainsKey("defense")) {
	                SetProgressVisible(true);
	                boostType = "defense";
	                timer.Time = PlayerProxy.Instance.PlayerVO.boosts["defense"] - ApplicationVO.CurrentServerTime;
				}
				else {
	                SetProgressVisible(false);
				}
                break;
            case "CrimsonBull":
				if(PlayerProxy.Instance.PlayerVO.boosts.ContainsKey("dragon_attack")) {
	                SetProgressVisible(true);
	                boostType = "dragon_attack";
	                timer.Time = PlayerProxy.Instance.PlayerVO.boosts["dragon_attack"] - ApplicationVO.CurrentServerTime;
				}
				else {
	                SetProgressVisible(false);
				}
                break;
            case "PurpleBones":
				if(PlayerProxy.Instance.PlayerVO.boosts.ContainsKey("dragon_defense")) {
	                SetProgressVisible(true);
	                boostType = "dragon_defense";
	                timer.Time = PlayerProxy.Instance.PlayerVO.boosts["dragon_defense"] - ApplicationVO.CurrentServerTime;
				}
				else {
	                SetProgressVisible(false);
				}
                break;

            //spell
            case "100AttackBuff":
                // This spell item hides every purchase control and shows a checkbox instead.
                useButton.gameObject.SetActive(false);
                buyAndUseButton.gameObject.SetActive(false);
                money.gameObject.SetActive(false);
                GemBG.gameObject.SetActive(false);
                rubyIcon.gameObject.SetActive(false);
                checkBox.gameObject.SetActive(true);
                break;
			default: break;
            //end spell
        }
	}
	
	/// <summary>
	/// True hides all purchase controls behind the timer. False only switches controls back on by
	/// owned count and never hides any, so it relies on UpdateContent having already hidden the
	/// ones that should stay off.
	/// </summary>
	public void SetProgressVisible (bool b) {
		timer.gameObject.SetActive(b);
		if(b) {
            useButton.gameObject.SetActive(false);
            buyAndUseButton.gameObject.SetActive(false);
            money.gameObject.SetActive(false);
            GemBG.gameObject.SetActive(false);
            rubyIcon.gameObject.SetActive(false);
		}
		else if(vo.ownedNum == 0) {
			buyAndUseButton.gameObject.SetActive(true);
			money.gameObject.SetActive(true);
			GemBG.gameObject.SetActive(true);
			rubyIcon.gameObject.SetActive(true);
		}
		else {
			useButton.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Meant to be called repeatedly while the list is shown.
	/// </summary>
	public void UpdateProgress () {
	    if( "100AttackBuff" == vo.name)
            return;
			
		// Refreshes the countdown only while the tracked boost still has time left; if no boost is
		// tracked, its entry is gone or no time remains, the timer is hidden and the buy or use
		// controls come back.
		if(boostType != null
		   && PlayerProxy.Instance.PlayerVO.boosts.ContainsKey(boostType)
		   && PlayerProxy.Instance.PlayerVO.boosts[boostType] - ApplicationVO.CurrentServerTime > 0L) {
			timer.Time = PlayerProxy.Instance.PlayerVO.boosts[boostType] - ApplicationVO.CurrentServerTime;
		}
		else {
            SetProgressVisible(false);
		}
	}
	
	/// <summary>
	/// Raises useHandler with the row's current item.
	/// </summary>
	private void Use () {
		useHandler.Invoke(this, new BoostItemEventArgs(vo));
	}
	
	/// <summary>
	/// Raises buyAndUseHandler with the row's current item.
	/// </summary>
	private void BuyAndUse () {
		buyAndUseHandler.Invoke(this, new BoostItemEventArgs(vo));
	}
}
