/*
 * Popup that trades resources for blue stones. Init starts a coroutine that clears the chosen
 * amounts, destroys the old rows, waits one frame, then creates one row per exchange-table entry.
 * Each row's daily cap is that entry's max_res plus the alliance hospital bonus. The coroutine
 * then resets the redeemable total and disables the exchange button. Each row reports its chosen
 * amount through OnChange, which keeps one entry per resource type in resQty and recomputes the
 * stone total. Exchange sends resQty to SanctuaryProxy; on reply it reruns Init and broadcasts the
 * stone-quantity notification.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using KBN;
using KBN.DataTable;
using PrivetorUtilities;

public class SanctuaryExchangePopuDialog : MonoBehaviour
{
	public SanctuaryExchangeResListItem itemPrefab;
	public LoadTexture icon;
	public UILabel lblExchangeDesc;
	public UILabel lblOwned;
	public UIGrid grid;
	public UILabel lblRedeemable;
	public UILabel lblFreshDesc;
	public UIImageButton btnExchange;
	/// <summary>
	/// Holds the quantity chosen per resource type, in the thousand-unit steps the rows use. It is
	/// cleared on every rebuild.
	/// </summary>
	private List<comm.ResQty> resQty = new List<comm.ResQty>();

	void Awake()
	{
		icon.spriteName = "altar_blue_stone_1";
	}

	public void Init(long blueStoneQty)
	{
		StartCoroutine(SetData(blueStoneQty));
	}

	IEnumerator SetData(long blueStoneQty)
	{
		resQty.Clear();
		// Rows are destroyed from the last index down. Destroy only takes effect at the end of the
		// frame, which is why the yield comes before new rows are added.
		int count = grid.transform.childCount;
		for (int i = count - 1; i >= 0; i--) 
		{
			Destroy(grid.transform.GetChild(i).gameObject);
		}
		
		yield return null;
		lblOwned.text = DI18n.T("common.owned") + ": " + DOAMath.NumSimlify(blueStoneQty, false);
		lblExchangeDesc.text = DI18n.T("sanctuary.exchange.description");
		// The level stays 0 without an alliance base, or when AllianceBaseProxy is empty. In that
		// case no bonus row is looked up.
		int allianceHospitalLv = 0;
		if(PlayerProxy.Instance.PlayerVO.alliance != null && PlayerProxy.Instance.PlayerVO.alliance.has_alliance_base)
		{
			 allianceHospitalLv = AllianceBaseProxy.Instance.IsEmpty() ? 0 : AllianceBaseProxy.Instance.GetBuildingLevel("Hospital");
		}
		int hospitalBuff = 0;
		if(allianceHospitalLv != 0) 
		{
			CSV_AllianceBase_HospitalBonus hospitalBonus = SanctuaryTables.DT_AllianceHospital.GetItem<CSV_AllianceBase_HospitalBonus>(allianceHospitalLv.ToString());
			hospitalBuff = hospitalBonus.altar_stone_exchange_qty;
		}
		int MAX_EXCHANGE_RES = 0;
		SanctuaryTables.DT_AltarExchange.Each((IDataItem item) => {
			CSV_SANCTUARY_EXCHANGE_STONE exchangeData = item as CSV_SANCTUARY_EXCHANGE_STONE;
			SanctuaryExchangeResListItem iteminstance = Instantiate(itemPrefab) as SanctuaryExchangeResListItem;
			iteminstance.transform.parent = grid.transform;
			iteminstance.transform.localPosition = Vector3.zero;
			iteminstance.transform.localScale = Vector3.one;
			// This is reassigned for every row, so the footer label shows the value computed for
			// the last row visited.
			MAX_EXCHANGE_RES = hospitalBuff + exchangeData.max_res;
			long ownedResQty = 0;
			CityProxy.instance.City.resources.TryGetValue (exchangeData.res_type, out ownedResQty);
			long remainRedeemable = MAX_EXCHANGE_RES - SanctuaryProxy.Instance.GetExchangedRes(exchangeData.res_type);
			// Example: max_res 50000, no bonus and 12000 already exchanged gives remainRedeemable
			// 38000 and 38*stone_qty stones. With 20500 owned, the cap drops to 20500/1000 = 20
			// steps. Integer division discards partial thousands.
			long redeemableBeforeTopLimit = remainRedeemable / 1000 * exchangeData.stone_qty;
			long resTopLimit = remainRedeemable;
			if(remainRedeemable > ownedResQty) {
				resTopLimit = ownedResQty;
			}
			resTopLimit = resTopLimit / 1000;
			long redeemableMax = resTopLimit * exchangeData.stone_qty;
			iteminstance.Init(exchangeData.res_type, redeemableMax, resTopLimit, redeemableBeforeTopLimit
			                  , ownedResQty, OnChange);
		});
		grid.Reposition();
		// Assumes the grid's grandparent carries the ScrollView.
		grid.transform.parent.parent.GetComponent<ScrollView>().UpdateBounds();
		lblFreshDesc.text = DI18n.T("sanctuary.exchange.limit1") + ": " + MAX_EXCHANGE_RES + " " + DI18n.T("sanctuary.resetting.description");
		lblRedeemable.text = DI18n.T ("sanctuary.redeemable.description") + ": " + 0;
		btnExchange.isEnabled = false;
	}

	/// <summary>
	/// The row's type string is upper-cased to parse the enum, and the enum name is lower-cased
	/// again for the table lookup. Example: food at 3 steps with stone_qty 2, plus wood at 5 with
	/// stone_qty 1, gives 11. The button is enabled only when the total is above 0.
	/// </summary>
	void OnChange(string type, long qty)
	{
		comm.ResType resType = (comm.ResType)System.Enum.Parse(typeof(comm.ResType), type.ToUpper());
		bool resExist = false;
		for(int i = 0; i < resQty.Count; i++)
		{
			if(resQty[i].res_type == resType)
			{
				resQty[i].qty = qty;
				resExist = true;
				break;
			}
		}

		if(!resExist)
		{
			comm.ResQty item = new comm.ResQty();
			item.res_type = resType;
			item.qty = qty;
			resQty.Add(item);
		}

		long reslen = 0;
		foreach(comm.ResQty item in resQty)
		{
			CSV_SANCTUARY_EXCHANGE_STONE exchangeData = SanctuaryTables.DT_AltarExchange.GetItem<CSV_SANCTUARY_EXCHANGE_STONE>(item.res_type.ToString().ToLower());
			reslen += item.qty * exchangeData.stone_qty; 
		}
		lblRedeemable.text = DI18n.T ("sanctuary.redeemable.description") + ": " + reslen;
		btnExchange.isEnabled = reslen > 0;
	}

	/// <summary>
	/// On reply, Init clears resQty and rebuilds the rows with the new blue count. The notification
	/// lets SanctuaryMediator refresh the owned labels.
	/// </summary>
	void Exchange()
	{
		SanctuaryProxy.Instance.ExchangeStone (resQty, (obj) => {
			Init(SanctuaryProxy.Instance.GetStoneQty(comm.AltarStoneType.BLUE));
			ApplicationFacade.Instance.SendNotification("sanctuary_stone_quantity_fresh");
		});
	}
}
