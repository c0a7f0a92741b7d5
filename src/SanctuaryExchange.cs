/*
 * Runs the sanctuary exchange panel. On start it gives three texture widgets their sprite names,
 * requests the matching textures asynchronously, fills the two stone descriptions and shows how
 * many blue and purple stones the player owns. Its public methods are button entry points that
 * each open another dialog: a jump list that leads to the world boss, a purchase dialog filled
 * from the stone-purchase table filtered by stone id, and the exchange popup. FreshStoneOwned
 * reads the counts from SanctuaryProxy again, and SanctuaryMediator calls it when the
 * stone-quantity notification arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using comm;
using KBN;
using KBN.DataTable;
using PrivetorUtilities;

public class SanctuaryExchange : MonoBehaviour
{
	public LoadTexture bgTexture;
	public LoadTexture blueTexture;
	public LoadTexture purpleTexture;
	public UILabel lblBlueOwned;
	public UILabel lblPurpleOwned;
	public UILabel lblBlueDesc;
	public UILabel lblPurpleDesc;

	void Start ()
	{
		// The sprite names are set first. Each load callback replaces mainTexture only when the
		// texture it receives is non-null, so a failed load leaves the widget as it is set here.
		bgTexture.spriteName = "altar_bg";
		blueTexture.spriteName = "altar_0";
		purpleTexture.spriteName = "altar_1";
		AssetManager.Instance.LoadTexture("altar_bg", (Texture2D tex) => {
			if(tex) {
				bgTexture.mainTexture = tex;
			}
		}, this.bgTexture, string.Empty);
		
		AssetManager.Instance.LoadTexture("altar_0", (Texture2D tex) => {
			if(tex) {
				blueTexture.mainTexture = tex;
			}
		}, this.blueTexture, string.Empty);
		
		AssetManager.Instance.LoadTexture("altar_1", (Texture2D tex) => {
			if(tex) {
				purpleTexture.mainTexture = tex;
			}
		}, this.purpleTexture, string.Empty);

		lblBlueDesc.text = DI18n.T("items.bluespirit.decription");
		lblPurpleDesc.text = DI18n.T("items.purplespirit.decription");
		FreshStoneOwned();
	}

	/// <summary>
	/// Reads both stone counts from SanctuaryProxy and formats them with DOAMath.NumSimlify. It
	/// runs at start and again after each stone-quantity refresh.
	/// </summary>
	public void FreshStoneOwned()
	{
		long blueNum = SanctuaryProxy.Instance.GetStoneQty (AltarStoneType.BLUE);
		long purpleNum = SanctuaryProxy.Instance.GetStoneQty (AltarStoneType.PURPLE);
		lblBlueOwned.text = DI18n.T ("common.owned") + ": " + DOAMath.NumSimlify (blueNum, false);
		lblPurpleOwned.text = DI18n.T ("common.owned") + ": " + DOAMath.NumSimlify (purpleNum, false);
	}

	/// <summary>
	/// Builds a one-entry jump list. The entry's action is deferred until the player picks it in
	/// the jump dialog, so the world boss state is read at that moment, not when Obtain runs.
	/// </summary>
	public void Obtain()
	{
		DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		List<JumpToMediator.JumpToBag> paramsList = new List<JumpToMediator.JumpToBag>();
		paramsList.Add(new JumpToMediator.JumpToBag("jumpto_worldboss",
		                                            DI18n.T("sanctuary.obtain.description2"), () => {
			string errTxt = string.Empty;
			string state = WorldBossProxy.Instance.WorldBossActivityVo.state;
			// An empty, "none" or "over" activity state counts as no running event, and the player
			// gets a tip in a confirmation popup instead of a request.
			if(string.IsNullOrEmpty(state) || state == "none" || state == "over") 
			{                                                            
				errTxt = DI18n.T("sanctuary.worldboss.tips1");
			}
			
			if(string.IsNullOrEmpty(errTxt))
			{
				WorldBossProxy.Instance.RequireBaseInfo(true, (WorldBossActivityVO response) => {
					// Only a response with a true status closes every open dialog, this one
					// included, and opens the world boss info dialog. Otherwise nothing visible
					// happens.
					if(response.status) {
						dialogsProxy.CloseAllDialogs();
						dialogsProxy.OpenDialog("WorldBossInfoDialog", null, false);
					}
				});
			}
			else
			{
				ConfirmationVO confirmation = new ConfirmationVO (errTxt, string.Empty,
				                                                  true, 2, string.Empty,
				                                                  null, null, false,false,string.Empty, null, string.Empty);
				ApplicationFacade.Instance.SendNotification ("showConfirmation", confirmation);
			}
		}));

		dialogsProxy.OpenDialog("jumpto_dialog", paramsList, false);
	}

	/// <summary>
	/// Collects every purchase-table row whose stone_id is 1. The icon and title keys use buy_id
	/// directly, and each item's owned value is the same current blue stone count.
	/// </summary>
	public void BuyBlue()
	{
		List<BuyItemsMediator.ItemVO> items = new List<BuyItemsMediator.ItemVO>();
		SanctuaryTables.DT_AltarBuyStone.Each((IDataItem item) => {
			CSV_SANCTUARY_BUY_STONE buyStoneData = item as CSV_SANCTUARY_BUY_STONE;
			if(buyStoneData.stone_id == 1)
			{
				BuyItemsMediator.ItemVO vo = new BuyItemsMediator.ItemVO();
				vo.id = buyStoneData.buy_id;
				vo.desc = DI18n.T("items.bluespiritchest.decription", new Dictionary<string, object> { { "number", buyStoneData.qty } });
				vo.icon = "altar_blue_stone_" + buyStoneData.buy_id;
				vo.unitPrice = buyStoneData.ruby;
				vo.owned = SanctuaryProxy.Instance.GetStoneQty(AltarStoneType.BLUE);
				vo.title = DI18n.T("items.bluespirit" + buyStoneData.buy_id + ".name");
				items.Add(vo);
			}
		});
		
		DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		dialogsProxy.OpenDialog("buyitems_dialog", items, false);
	}

	/// <summary>
	/// Works like BuyBlue for stone_id 2, except the icon and title keys use buy_id minus 3. For
	/// example, a row with buy_id 4 maps to altar_purple_stone_1 and items.purplespirit1.name.
	/// </summary>
	public void BuyPurple()
	{
		List<BuyItemsMediator.ItemVO> items = new List<BuyItemsMediator.ItemVO>();
		SanctuaryTables.DT_AltarBuyStone.Each((IDataItem item) => {
			CSV_SANCTUARY_BUY_STONE buyStoneData = item as CSV_SANCTUARY_BUY_STONE;
			if(buyStoneData.stone_id == 2)
			{
				BuyItemsMediator.ItemVO vo = new BuyItemsMediator.ItemVO();
				vo.id = buyStoneData.buy_id;
				vo.desc = DI18n.T("items.purplespiritchest.decription", new Dictionary<string, object> { { "number", buyStoneData.qty } });
				vo.icon = "altar_purple_stone_" + (buyStoneData.buy_id - 3);
				vo.unitPrice = buyStoneData.ruby;
				vo.owned = SanctuaryProxy.Instance.GetStoneQty(AltarStoneType.PURPLE);
				vo.title = DI18n.T("items.purplespirit" + (buyStoneData.buy_id - 3) + ".name");
				items.Add(vo);
			}
		});
		
		DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		dialogsProxy.OpenDialog("buyitems_dialog", items, false);
	}

	/// <summary>
	/// Opens the exchange popup with no parameter. Its mediator supplies the blue stone count
	/// itself when the dialog is created.
	/// </summary>
	public void ExchangeBlue()
	{
		DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy; 
		dialogsProxy.OpenDialog("sanctuary_exchange_popup", null, false);
	}
}
