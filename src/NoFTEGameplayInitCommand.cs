/*
 * Starts gameplay for a player who has already completed the tutorial. It seeds the player proxy
 * with the stored player, then requests promotions with a callback that picks which popups to
 * show. The callback tries the beginner offer first, then a one-time PvP info dialog. Otherwise it
 * hands over to the blue light proxy, whose completion either opens a persistent offer or flags
 * the daily login popup. Offer popups are limited to one per server day through timestamps kept in
 * PlayerPrefs.
 */
using UnityEngine;
using System;
using PrivetorUtilities;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class NoFTEGameplayInitCommand : SimpleCommand {
	#region constants
	const string PVP_DIALOG_ONCE = "pvp_dialog_once";
	const string OFFER_ = "OFFER_";
	const string BEGINER_OFFER_ = "beginner_offer_";
	#endregion

	private DialogsProxy DialogsProxy{
		get { return Facade.RetrieveProxy("dialogs") as DialogsProxy; }
	}

	public NoFTEGameplayInitCommand ()
	{
		
	}
		
	public override void Execute (INotification notification)
	{
		base.Execute (notification);
		PlayerProxy.Instance.Seed (Player);
		InitPromotions();
	}
	
	private PlayerVO Player{
		get{
			PlayerProxy pp = Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;
			return pp.PlayerVO;
		}
	}

	private bool ShowPvPDialog(){
		if (!PlayerPrefs.HasKey(PVP_DIALOG_ONCE+"_"+ApplicationVO.realmId) && ManifestProxy.manifestVO.server_type == 1)
			return true;
		return false;
	}

	private void InitPromotions()
	{
		PromotionsProxy promotionProxy = Facade.RetrieveProxy("PromotionsProxy") as PromotionsProxy;
		Action promoteCallback = delegate() {
			if(promotionProxy.PromotionType == "beginnerOffer"){
				// The key joins the prefix with the upper-cased player id, so the once-a-day limit
				// applies per player on this device.
				string key = BEGINER_OFFER_ + PlayerProxy.Instance.PlayerVO.id.ToString().ToUpper();
				if(promotionProxy.HasPromotion && ShouldPopOffer(key)){
					promotionProxy.OpenPromotionDialogByTheme(promotionProxy.Promotion, true);
					PlayerPrefs.SetInt(key, ApplicationVO.CurrentServerTime);
					// After a beginner offer opens, the flow continues only if the PvP dialog is
					// also due. The blue light step therefore never follows a shown beginner
					// offer.
					if(ManifestProxy.manifestVO.server_type != 1)
						return;
					if(!ShowPvPDialog())
						return;
				}
			}
			if(ShowPvPDialog()){
				// Storing this per-realm key is what makes ShowPvPDialog return false from then
				// on.
				PlayerPrefs.SetInt(PVP_DIALOG_ONCE+"_"+ApplicationVO.realmId, 1);
				Facade.SendNotification("show_pvp_info_dialog");
				return;
			}

			BlueLightProxy blueLightProxy = Facade.RetrieveProxy("blueLightProxy") as BlueLightProxy;
			Action<bool> initBlueLightDone = delegate(bool obj) {
				// Only a false result lets the persistent offer, or failing that the daily login
				// flag, through.
				if(!obj){
					if (promotionProxy.HasPromotion && promotionProxy.Promotion.offer_type == "persistent" && ShouldPopOffer(OFFER_+promotionProxy.Promotion.id.ToUpper())){
						string key = OFFER_+promotionProxy.Promotion.id.ToUpper();
						promotionProxy.OpenPromotionDialogByTheme(promotionProxy.Promotion, true);
						PlayerPrefs.SetInt(key, ApplicationVO.CurrentServerTime);
					}else{
						PlayerProxy.shouldPopDailyLogin = true;
					}
				}
			};
			blueLightProxy.InitBlueLight(initBlueLightDone);
		};
		promotionProxy.RequestPromotions(promoteCallback, false);
	}

	/// <summary>
	/// Returns true when the key was never stored, or when its stored server time falls on a
	/// different year or day of year than now. For example, a value stored at 23:59 and checked at
	/// 00:01 the next day gives true.
	/// </summary>
	private bool ShouldPopOffer(string key){
		bool result = true;
		if(!PlayerPrefs.HasKey(key)){
			result = true;
		}else{
			int timestamp = PlayerPrefs.GetInt(key);
			DateTime now = Utils.FromUnixTime(ApplicationVO.CurrentServerTime);
			DateTime past = Utils.FromUnixTime(timestamp);
			bool isSame = now.Year==past.Year && now.DayOfYear == past.DayOfYear;
			result = !isSame;
		}
		return result;
	}

}
