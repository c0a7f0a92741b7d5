/*
 * Lists a city's dragons as checkable rows for a march and reports the checked dragon through
 * CityDragon. BeforeOpen runs the one-time Init, which calls initHandler and may build the rows. A
 * selection asked for before that is stored and replayed right after Init.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SelectDragonList : DScrollList , ISwapPanelSubPage
{
	private List<CityVO> cityList;

	public SelectTitleBar				titleBar;
	public SelectDragonListItem			dragonItemTemplate;
	public List<SelectDragonListItem>	dragonList = new List<SelectDragonListItem>();
	public UILabel title;
	bool	_inited = false;

	
	public Action	initHandler;
	/// <summary>
	/// The stored selection request; only the latest one is kept.
	/// </summary>
	private string _lateInitDragonType;
	private bool _lateInitIgnoreInjured;
	private bool _lateInit;

	protected override void Awake ()
	{
		base.Awake();
		title.text = PrivetorUtilities.DI18n.T("dialogs.march.select-dragon");
	}

	public void CreateDragonList (CityVO city, string marchType)
	{
		dragonList.Clear();
		RemoveAll(true);

		DragonProxy dragonProxy = ApplicationFacade.Instance.RetrieveProxy("DragonProxy") as DragonProxy;
		
		// Sorts the city's own dragon list in place by the ID table, so rows follow that order.
		city.city.Dragons.Sort( (GreatDragon a1, GreatDragon a2) => (DragonConstants.DRAGON_IDS[a1.type] - DragonConstants.DRAGON_IDS[a2.type]));
		
		SelectDragonListItem item;
		for(int i = 0; i<city.city.Dragons.Count; i++) {
			string type = city.city.Dragons[i].type;
			// Locked dragons are skipped, except the type named "GreatDragon", which is always
			// listed.
			if(dragonProxy.IsDragonUnlocked(type) || type == "GreatDragon") {
                item = (SelectDragonListItem)GameObject.Instantiate(dragonItemTemplate);
                AddItem(item.gameObject);
                item.UpdateContent(city.city.Dragons[i], marchType);
				dragonList.Add(item);
			}
		}
	}
	
	public GreatDragon CityDragon {
		get {
			// The first checked row wins; with none checked, null is returned.
			foreach(SelectDragonListItem item in dragonList) {
				if(item.checkBox.isChecked) {
					return item.vo;
				}
			}
			return null;
		}
	}
	
	public void Reset () {
		foreach(SelectDragonListItem item in dragonList) {
			item.checkBox.isChecked = false;
		}
	}
	
	/// <summary>
	/// Checks the row of the given type and unchecks one other row that was checked; with several
	/// others checked, only the last one found is cleared.
	/// </summary>
	public void SetCurrentSelectedDragon (string dragonType, bool ignoreInjured = false) {
		if(!_inited)
		{
			// Called before BeforeOpen, the request is stored and applied once the rows exist.
			_lateInit = true;
			_lateInitDragonType = dragonType;
			_lateInitIgnoreInjured = ignoreInjured;
			return;
		}
		
		SelectDragonListItem select = null;
		foreach(SelectDragonListItem item in dragonList) {
			if(item.checkBox.isChecked && dragonType != item.vo.type) {
				select = item;
			}
			if(dragonType == item.vo.type) {
				item.checkBox.isChecked = true;
			}
		}
		if(select != null) {
			select.checkBox.isChecked = false;
		}

		// With this flag, any row whose dragon is missing from the capital or not deployable there
		// is unchecked, even the one just checked.
		if(ignoreInjured)
		{
			foreach (SelectDragonListItem item in dragonList)
			{
				GreatDragon dragon = CityProxy.instance.capital.city.GetDragonByType(item.vo.type);

				if(dragon == null || !CityProxy.instance.Dragon_deployable(dragon))
				{
					item.checkBox.isChecked = false;
				}
			}
		}
	}
	public virtual void BeforeOpen()
	{
		// Initialisation runs once; later opens keep the existing rows and checks.
		if(!_inited)
		{
			_inited = true;
			Init ();

			if(_lateInit)
			{
				SetCurrentSelectedDragon(_lateInitDragonType, _lateInitIgnoreInjured);
			}
		}
	}
	public virtual void Init()
	{
		if(initHandler != null)
		{
			initHandler();
		}
	}
}
