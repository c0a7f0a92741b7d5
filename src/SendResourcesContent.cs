/*
 * Builds a scrollable panel for sending a transport march to an alliance member, with one row per
 * transport-type unit in the city and one row per resource. CreateContent resets the rows and
 * works out the transports and amount that would fill an alliance request. It then builds the
 * troop rows, then the resource rows, and asks CityProxy for the march time. The Troops and
 * Resource properties read the rows' current values, and the max buttons clamp a row so totals
 * stay within the march troop cap or the selected troops' load. Sending and the warning click are
 * passed on to handlers the owner assigns.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PrivetorUtilities;

internal class marchTime
{
	public bool status; //返回值
	public Duration result;//具体时间
}

public class SendResourcesContent : DScrollList
{
	private CityDetail city;
	public TroopUnitListItem itemTemplate;
	public WarningItem warningItem;
	public SelectTitleBar titleBar;
	public UITimer timer;
	public UILabel troopsNum;
	public UILabel loadCapacity;
	public UILabel sendButtonLabel;
	public UIImageButton sendButton;
	private Vector2 targetPoint;
	private AllianceMemberVO vo;
	private AllianceRequestVO requestVO;
	private int need_armored_transport_num;
	private int need_ported_num;
	private int donateRequestNum;
	
	public delegate void TransportHandler ();
	public TransportHandler transportHandler;
	
	private List<TroopUnitListItem> troopsList = new List<TroopUnitListItem> ();
	private List<TroopUnitListItem> resourcesList = new List<TroopUnitListItem> ();
	
	protected override void Awake ()
	{
		base.Awake ();
		sendButtonLabel.text = DI18n.T ("common.send");
	}
	/// <summary>
	/// Returns the general chosen in SelectGeneralList, or null when the march type selected in
	/// SelectMarchTypeContent is SPY.
	/// </summary>
	public  GeneralVO General
	{
		get{
			if (SelectMarchTypeContent.selected != MarchType.SPY) {
				return SelectGeneralList.getGeneral;
			}
			return null;
		}
	}

	/// <summary>
	/// CalculateRequest must run before the rows are built, because the slider presets read
	/// need_armored_transport_num, need_ported_num and donateRequestNum. SetMarchTime runs last
	/// because Troops reads the rows that were just built.
	/// </summary>
	public void CreateContent (CityDetail city, AllianceMemberVO vo,AllianceRequestVO requestVO)
	{
	
		this.city = city;
		this.vo = vo;
		this.requestVO = requestVO;
		// The row lists are cleared along with the panel items so that Troops and Resource never
		// read rows from an earlier call.
		troopsList.Clear ();
		resourcesList.Clear ();
		RemoveAll (true);
		CalculateRequest ();
		CreateTroopsList ();
		CreateResourcesList ();
		CityProxy.instance.SetMarchTime (new Vector2 (this.vo.x, this.vo.y), Troops, MarchType.TRANSPORT, null, false, false, 0, 0, string.Empty, timer);
	}

	/// <summary>
	/// A transport row is capped against the march troop limit minus the other selected troops. A
	/// resource row is capped against the selected troops' load minus the other selected resources.
	/// Example: limit 1000, other troops 700, row max 500, so FinalNum is 300 and FinalPerc is 0.6.
	/// </summary>
	private void OnMaxButtonPressed (object sender, TroopUnitListItem.OnMaxEventArgs e)
	{
		long resource = 0L;
		long maxNum = 0L;
		if (e.Type == TroopConstants.PORTER || e.Type == TroopConstants.ARMORED_TRANSPORT || e.Type == TroopConstants.SKEUOPHOROI) {
			foreach (KeyValuePair<string, int> item in Troops) {
				if (item.Key == e.Type) {
					continue;
				}
				resource += item.Value;
			}
			maxNum = CityProxy.instance.Get_MarchMaxTroops ();
		} else {
			foreach (KeyValuePair<string, long> item in Resource) {
				if (item.Key == e.Type) {
					continue;
				}
				resource += item.Value;
			}
			maxNum = (int)CityProxy.instance.TroopsLoad (Troops);
		}
		e.FinalNum = (resource + e.MaxNum) < maxNum ? e.MaxNum : maxNum - resource;
		e.FinalPerc = (float)e.FinalNum / (float)e.MaxNum;
	}
	
	private void CalculateRequest ()
	{
		// This runs only for a request whose resource type this city holds. Otherwise the
		// transport counts and donateRequestNum stay at zero.
		need_armored_transport_num = 0;
		need_ported_num = 0;
		donateRequestNum = 0;
		if (requestVO != null && city.resources.ContainsKey (requestVO.sub_type)) {
			// The Min keeps lack from going negative. Example: quantity 1000 and donated 1200
			// gives 1000 - 1000 = 0.
			int lack = requestVO.quantity - Mathf.Min (requestVO.quantity, requestVO.donated_quantity);
			int has = (int)city.resources [requestVO.sub_type];

			donateRequestNum = Mathf.Min (has, lack);
			int num_transport_1 = 0;
			int load_transport_1 = ManifestProxy.manifestVO.GetTroopManifestVO (TroopConstants.ARMORED_TRANSPORT).load;
			int num_transport_2 = 0;
			int load_transport_2 = ManifestProxy.manifestVO.GetTroopManifestVO (TroopConstants.PORTER).load;
			if (city.units.ContainsKey (TroopConstants.ARMORED_TRANSPORT)) {
				num_transport_1 = city.units [TroopConstants.ARMORED_TRANSPORT];
			}
			if (city.units.ContainsKey (TroopConstants.PORTER)) {
				num_transport_2 = city.units [TroopConstants.PORTER];
			}
			// Armored transports are filled first, and porters cover what is left. Example: 2500
			// needed with armored load 1000 gives 3, but if the city has only 2 they carry 2000.
			// The remaining 500 at porter load 200 rounds up to 3 porters, and the result is then
			// clamped to the porters available.
			need_armored_transport_num = Mathf.CeilToInt (donateRequestNum * 1f / load_transport_1 * 1f);
			need_ported_num = 0;

			if (need_armored_transport_num > num_transport_1) {
				need_armored_transport_num = num_transport_1;
				need_ported_num = Mathf.CeilToInt ((donateRequestNum - need_armored_transport_num * load_transport_1) * 1f / load_transport_2 * 1f);
			}

			if (need_ported_num > num_transport_2) {
				need_ported_num = num_transport_2;
			}
			// The amount is recomputed from the load the chosen transports can carry. It is then
			// capped at lack and at the city's stock, because rounding up can carry more than is missing.
			donateRequestNum = need_armored_transport_num * load_transport_1 + need_ported_num * load_transport_2;
			donateRequestNum = Mathf.Min(donateRequestNum,Mathf.Min(has, lack));
			Debuger.Log ("haha" + load_transport_1);
			Debuger.Log ("oool" + load_transport_2);
		}
	}

	private void CreateTroopsList ()
	{
		SelectTitleBar titlebar = (SelectTitleBar)Instantiate (titleBar);
		titlebar.Label = DI18n.T ("dialogs.march.select-troops");
		AddItem (titlebar.gameObject);
		int tmpNum = 0;
		foreach (var d in city.units) {
			if (d.Value > 0) {
				// Only porter, armored transport and skeuophoroi units with a positive count get a
				// row. Every other unit is skipped.
				if (d.Key != TroopConstants.PORTER && d.Key != TroopConstants.ARMORED_TRANSPORT && d.Key != TroopConstants.SKEUOPHOROI) {
					continue;
				}
				TroopUnitListItem itemTE = (TroopUnitListItem)Instantiate (itemTemplate);
				AddItem (itemTE.gameObject);
				itemTE.UpdateContent (d.Key, DI18n.T ("troops." + d.Key.ToLower () + ".name"), d.Value);
				tmpNum++;
				itemTE.onMaxValue += OnMaxButtonPressed;
				itemTE.sliderChange += UnitChangeHandler;
				troopsList.Add (itemTE);
				if (d.Key == TroopConstants.ARMORED_TRANSPORT) {
					// The slider takes a fraction of the row's maxNum, so the preset count is
					// divided by it.
					itemTE.sliderAdjuster.sliderValue = need_armored_transport_num * 1f / itemTE.maxNum * 1f;
				}
				if (d.Key == TroopConstants.PORTER && itemTE.maxNum > 0) {
					itemTE.sliderAdjuster.sliderValue = need_ported_num * 1f / itemTE.maxNum * 1f;
				}
			}
			
		}

		// The warning appears when the city has no transport-capable unit with a positive count.
		if (tmpNum == 0) {
			AddWarning ();
		}

	}
	
	private void CreateResourcesList ()
	{
		SelectTitleBar titlebar = (SelectTitleBar)Instantiate (titleBar);
		titlebar.Label = DI18n.T ("common.selected") + " " + DI18n.T ("common.resources");
		AddItem (titlebar.gameObject);
		// These are the fixed keys and display order for the resource rows. Each key is read from
		// city.resources.
		string[] array = new string[]{"food", "wood", "stone", "ore", "gold"};
		if (requestVO != null) {
			int index = 0;

			// The requested resource is moved to the front while the others keep their order.
			// Example: "stone" at index 2 gives stone, food, wood, ore, gold. If nothing matches,
			// index stays 0 and the order is unchanged.
			for (int i = 0; i < array.Length; i++) {
				if (array [i].ToLower () == requestVO.sub_type.ToLower ()) {
					index = i;
					break;
				}
			}
			string temp = array [index];
			for (int i = index; i > 0; i--) {
				array [i] = array [i - 1];
			}
			array [0] = temp;
		}
		for (int i = 0; i < array.Length; i++) {
			TroopUnitListItem itemTE = (TroopUnitListItem)Instantiate (itemTemplate);
			AddItem (itemTE.gameObject);
			itemTE.UpdateContent (array [i], DI18n.T ("common." + array [i]), city.resources [array [i]]);
			itemTE.onMaxValue += OnMaxButtonPressed;
			itemTE.sliderChange += ResourceChangeHandler;
			resourcesList.Add (itemTE);
		}
		if (requestVO != null) {
			// After the rotation the first row is the requested resource, so its slider is preset
			// to donateRequestNum as a fraction of the row's maximum.
			TroopUnitListItem itemTE = resourcesList [0];
			if (itemTE.maxNum > 0) {
				itemTE.sliderAdjuster.sliderValue = donateRequestNum * 1f / itemTE.maxNum * 1f;
				
			}
		}
	}

	private void AddWarning ()
	{
		WarningItem warning = (WarningItem)Instantiate (warningItem);
		warning.gameObject.AddComponent<UIDragPanelContents> ();
		warning.Label = DI18n.T ("dialogs.march.no-troops-tip");
		AddItem (warning.gameObject);
		warning.clickHandler = new WarningItem.ClickHandler (ClickWarningHandler);
	}
	public delegate void WarningHandler ();
	public WarningHandler clickWarningHandler;
	/// <summary>
	/// Forwards the warning row's click to clickWarningHandler, which the owner assigns.
	/// </summary>
	private void ClickWarningHandler ()
	{
		clickWarningHandler ();
	}

	/// <summary>
	/// Every troop slider change refreshes the troop count against the march cap and the load
	/// capacity, and recomputes the march time for the new selection.
	/// </summary>
	private void UnitChangeHandler (object sender, EventArgs e)
	{
		troopsNum.text = DI18n.T ("common.selected") + " " + DI18n.T ("common.troops") + ": " + TroopsTotal + "/" + CityProxy.instance.Get_MarchMaxTroops ();
		loadCapacity.text = DI18n.T ("common.load") + " " + DI18n.T ("common.capacity") + ": " + CityProxy.instance.TroopsLoad (Troops) + "";
		CityProxy.instance.SetMarchTime (new Vector2 (vo.x, vo.y), Troops, MarchType.TRANSPORT, null, false, false, 0, 0, string.Empty, timer);
	}
	private void ResourceChangeHandler (object sender, EventArgs e)
	{
	}
	/// <summary>
	/// Builds a new dictionary on each read, keyed by unit type, with only the rows whose current
	/// count is above zero.
	/// </summary>
	public Dictionary<string, int> Troops {
		get {
			Dictionary<string, int> result = new Dictionary<string, int> ();
			foreach (TroopUnitListItem item in troopsList) {
				if (item != null && item.CurrentNum > 0) {
					result.Add (item.type, item.CurrentNum);
				}
			}
			return result;
		}
		
	}

	/// <summary>
	/// Works like Troops for the resource rows, leaving out zero amounts, so an untouched resource
	/// is absent from the result rather than mapped to 0.
	/// </summary>
	public Dictionary<string, long> Resource {
		get {
			Dictionary<string, long> result = new Dictionary<string, long> ();
			foreach (TroopUnitListItem item in resourcesList) {
				if (item != null && item.CurrentResourceNum > 0) {
					result.Add (item.type, item.CurrentResourceNum);
				}
			}
			return result;
		}
	}
	
	/// <summary>
	/// Sums a fresh Resource snapshot, so every read walks all the resource rows.
	/// </summary>
	public long ResourcesTotal {
		get {
			long total = 0;
			foreach (KeyValuePair<string, long > item in Resource) {
				total += item.Value;
			}
			return total;
		}
	}
	
	public int TroopsTotal {
		get {
			int total = 0;
			foreach (KeyValuePair<string, int > item in Troops) {
				total += item.Value;
			}
			return total;
		}
	}

	/// <summary>
	/// Sending is left entirely to transportHandler. This method reads no selection itself.
	/// </summary>
	public void Send ()
	{
		transportHandler ();
	}
}
