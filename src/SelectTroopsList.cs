using System;
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;

/// <summary>
/// The troop page of the march panel: a row with a slider per troop type the city holds, the total
/// against the march limit, the load the troops carry and the march time. When the city has no troop
/// to send, a warning row takes their place and clicking it calls clickWarningHandler. The rows are
/// built by initHandler (usually through CreateContent) the first time the page opens;
/// troopSavingHandler runs on later openings.
/// </summary>
public class SelectTroopsList : DScrollList, ISwapPanelSubPage
{
	public delegate void WarningHandler();

	public TroopUnitListItem itemTemplate;
	public WarningItem warningItem;
	public SelectTitleBar titleBar;
	public UITimer timer;
	public UILabel troopsNum;
	public UILabel loadCapacity;
	public UICheckbox saveTroopCheckbox;

	public Action initHandler;
	public Action troopSavingHandler;
	public WarningHandler clickWarningHandler;

	public bool hasWarning;

	protected bool forbidLoadCapacityDisplay;

	protected CityDetail city;
	protected AllianceRequestVO requestVO;

	protected List<TroopUnitListItem> troopsList = new List<TroopUnitListItem>();
	private bool inited;
	// Troops asked for before the rows existed; they are set once initHandler has built them.
	private Dictionary<string, int> lateInitTroops;

	public GeneralVO General
	{
		get
		{
			if (SelectMarchTypeContent.selected != MarchType.SPY)
			{
				return SelectGeneralList.getGeneral;
			}
			return null;
		}
	}

	public Dictionary<string, int> Troops
	{
		get
		{
			Dictionary<string, int> result = new Dictionary<string, int>();
			foreach (TroopUnitListItem item in troopsList)
			{
				if (item != null && item.CurrentNum > 0)
				{
					result[item.type] = item.CurrentNum;
				}
			}
			return result;
		}
	}

	public int TroopsTotal
	{
		get
		{
			int total = 0;
			foreach (KeyValuePair<string, int> item in Troops)
			{
				total += item.Value;
			}
			return total;
		}
	}

	public long TroopsMight
	{
		get
		{
			long might = 0;
			foreach (KeyValuePair<string, int> item in Troops)
			{
				TroopManifestVO troop = ManifestProxy.manifestVO.GetTroopManifestVO(item.Key);
				if (troop != null)
				{
					might += (long)troop.might * item.Value;
				}
			}
			return might;
		}
	}

	public bool TimerVisible
	{
		get { return timer.gameObject.activeSelf; }
		set { timer.gameObject.SetActive(value); }
	}

	public bool troopSavingVisible
	{
		get { return saveTroopCheckbox.gameObject.activeSelf; }
		set { saveTroopCheckbox.gameObject.SetActive(value); }
	}

	public bool SaveTroopToggled
	{
		get { return saveTroopCheckbox.isChecked; }
		set { saveTroopCheckbox.isChecked = value; }
	}

	protected override void Awake()
	{
		base.Awake();
		troopSavingVisible = false;
	}

	public void BeforeOpen()
	{
		if (!inited)
		{
			inited = true;
			if (initHandler != null)
			{
				initHandler();
			}
			if (lateInitTroops != null)
			{
				InitTroops(lateInitTroops);
				lateInitTroops = null;
			}
		}
		else if (troopSavingHandler != null)
		{
			troopSavingHandler();
		}
	}

	public void CreateContent(CityDetail city, AllianceRequestVO requestVO)
	{
		this.city = city;
		this.requestVO = requestVO;
		troopsList.Clear();
		hasWarning = false;
		RemoveAll(true);

		SelectTitleBar titlebar = (SelectTitleBar)Instantiate(titleBar);
		titlebar.Label = DI18n.T("dialogs.march.select-troops");
		AddItem(titlebar.gameObject);

		CreateTroopsList();
		SliderChangeHandler(this, EventArgs.Empty);
	}

	/// <summary>
	/// A spy march takes only spies; other marches every troop type the city holds. Answering an
	/// alliance request for a troop type presets that row to what is still missing.
	/// </summary>
	protected virtual void CreateTroopsList()
	{
		int itemCount = 0;
		foreach (KeyValuePair<string, int> unit in city.units)
		{
			if (unit.Value <= 0 || (SelectMarchTypeContent.selected == MarchType.SPY && unit.Key != TroopConstants.SPY))
			{
				continue;
			}
			AddTroopItem(null, unit.Key, unit.Value, ref itemCount);
		}
		if (itemCount == 0)
		{
			AddWarning();
			return;
		}
		if (requestVO != null)
		{
			foreach (TroopUnitListItem item in troopsList)
			{
				if (item.type == requestVO.sub_type)
				{
					item.CurrentNum = (int)Math.Min(item.maxNum, Math.Max(0, requestVO.quantity - requestVO.donated_quantity));
				}
			}
		}
	}

	protected void AddTroopItem(TroopUnitListItem tItem, string type, int count, ref int itemCount)
	{
		tItem = (TroopUnitListItem)Instantiate(itemTemplate);
		tItem.owner = this;
		AddItem(tItem.gameObject);
		tItem.UpdateContent(type, DI18n.T("troops." + type.ToLower() + ".name"), count);
		tItem.sliderChange += new EventHandler<EventArgs>(this.SliderChangeHandler);
		troopsList.Add(tItem);
		itemCount++;
	}

	protected void AddWarning()
	{
		WarningItem warning = (WarningItem)Instantiate(warningItem);
		warning.Label = DI18n.T("dialogs.march.no-troops-tip");
		AddItem(warning.gameObject);
		warning.clickHandler = new WarningItem.ClickHandler(ClickWarningHandler);
		hasWarning = true;
	}

	private void ClickWarningHandler()
	{
		if (clickWarningHandler != null)
		{
			clickWarningHandler();
		}
	}

	/// <summary>
	/// Sets the rows to the given troops (types absent from it to 0), each capped at what the row
	/// holds. With lateInit, troops asked for before the page was first opened are kept until its
	/// rows are built.
	/// </summary>
	public void InitTroops(Dictionary<string, int> troops, bool lateInit = false)
	{
		if (lateInit && !inited)
		{
			lateInitTroops = troops;
			return;
		}
		foreach (TroopUnitListItem item in troopsList)
		{
			int count;
			troops.TryGetValue(item.type, out count);
			item.CurrentNum = (int)Math.Min(count, item.maxNum);
		}
		SliderChangeHandler(this, EventArgs.Empty);
	}

	public void ResetTroop()
	{
		foreach (TroopUnitListItem item in troopsList)
		{
			item.CurrentNum = 0;
		}
		SliderChangeHandler(this, EventArgs.Empty);
	}

	/// <summary>
	/// The most of one type the Max button may take: what the march limit leaves after the other
	/// selected types, at most what the row holds.
	/// </summary>
	public void OnMaxButtonPressed(long maxNum, string type, ref long finalNum, ref float finalPerc)
	{
		long others = 0;
		foreach (KeyValuePair<string, int> item in Troops)
		{
			if (item.Key != type)
			{
				others += item.Value;
			}
		}
		long limit = CityProxy.instance.Get_MarchMaxTroops(General);
		finalNum = others + maxNum < limit ? maxNum : Math.Max(0, limit - others);
		finalPerc = maxNum == 0 ? 0 : (float)finalNum / maxNum;
	}

	/// <summary>
	/// The most troops one AvA march may take: the march limit of the selected general.
	/// </summary>
	public int GetAVATroopLimit()
	{
		return CityProxy.instance.Get_MarchMaxTroops(General);
	}

	protected virtual void SliderChangeHandler(object sender, EventArgs e)
	{
		troopsNum.text = DI18n.T("common.troops") + ": " + Utils.FormattedNumber(TroopsTotal) + "/" + CityProxy.instance.Get_MarchMaxTroops(General);
		if (!forbidLoadCapacityDisplay)
		{
			loadCapacity.text = DI18n.T("common.load") + " " + DI18n.T("common.capacity") + ": " + CityProxy.instance.TroopsLoad(Troops, General);
		}
		if (SelectMarchTypeContent.selected == null || MarchSwapPanel.static_selectMarchType == null)
		{
			return;
		}
		MarchSwapPanel panel = transform.parent != null ? transform.parent.GetComponent<MarchSwapPanel>() : null;
		GreatDragon dragon = panel != null ? panel.selectDragonList.CityDragon : null;
		CityProxy.instance.SetMarchTime(new Vector2(MarchSwapPanel.static_selectMarchType.xCoord, MarchSwapPanel.static_selectMarchType.yCoord),
			Troops, SelectMarchTypeContent.selected, General, dragon != null, false, 0, 0, dragon != null ? dragon.type : string.Empty, timer);
	}
}
