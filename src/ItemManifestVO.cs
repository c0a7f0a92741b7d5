/*
 * Wraps a generated item manifest record. It copies the record's fields onto this object and turns
 * its contained-item and equipment pair lists into name-to-quantity dictionaries. Price,
 * buyability, sale state and featured state are worked out on each read. A loaded sale whose
 * window holds the current server time wins; otherwise the wrapped record's values are used. Sales
 * come in through LoadSalesEvent and are dropped by clearItemSales, so these getters change with
 * the loaded list and the clock. Display text is looked up through DI18n with keys built from the
 * item name.
 */
using System;
using System.Collections.Generic;
using privetor;
using static privetor.ProtoItemsManifest;
using PrivetorUtilities;

public class ItemManifestVO : privetor.ProtoItemsManifest.ItemManifestVO
{
	/// <summary>
	/// Leaves the contained dictionaries null and every copied field at its default.
	/// </summary>
	public ItemManifestVO() 
	{
		this._itemVo = new privetor.ProtoItemsManifest.ItemManifestVO();
	}
	
	public ItemManifestVO(privetor.ProtoItemsManifest.ItemManifestVO itemVo)
	{
		_itemVo = itemVo;
		name = _itemVo.name;
		icon = _itemVo.icon;
		type = _itemVo.type;
		price = _itemVo.price;
		player_level = _itemVo.player_level;
		usable = _itemVo.usable;
		visible = _itemVo.visible;
		unique = _itemVo.unique;
		requirements = _itemVo.requirements;
		ext_args = _itemVo.ext_args;
		// A zero sale price is replaced by the full price, so the getter reports no discount. For
		// example, price 100 and sale_price 0 become 100 and 100, and on_sale is false instead of
		// true.
		if (_itemVo.sale_price == 0) {
			sale_price = _itemVo.price;
		}
		no_multiple_buy_and_use = _itemVo.no_multiple_buy_and_use;
		if (_itemVo.contained_items != null)
		{
			_contained_items = new Dictionary<string, object>();
			// Dictionary.Add throws on a repeated item_name, so a duplicate in the source list
			// stops construction.
			foreach (ContainedItemPair containedItem in _itemVo.contained_items) {
				_contained_items.Add(containedItem.item_name, containedItem.quantity);
			}
		}
		
		if (_itemVo.contained_eqs != null)
		{
			_contained_eqs = new Dictionary<string, object>();
			
			foreach (StringIntPair containedItem in _itemVo.contained_eqs) {
				_contained_eqs.Add(containedItem.key, containedItem.value);
			}
		}
		
	}
	
	/// <summary>
	/// Null when the source record had no contained_items list, or when the default constructor was
	/// used.
	/// </summary>
	public Dictionary<string, object> ContainedItems {
		get {
			return _contained_items;
		}
	}
	
	public Dictionary<string, object> ContainedEqs {
		get {
			return _contained_eqs;
		}	
	}

	public RequirementsVO Requirements {
		get {
			// Built from requirements on first read and then reused.
			if (_requirements == null) {
				_requirements = new RequirementsVO(requirements);
			}
			return _requirements;
		}
	}	
	
	/**
	 * 清理当前itemSales
	 * */
	public void clearItemSales()
	{			
		// The getters then fall back to the wrapped record's own values.
		sales_event = null;
	}
	
	public bool buyable
	{
		get {
			// Any sale that is active now makes the item buyable, even if the stored flag is
			// false.
			if (sales_event != null) {
				foreach(ItemSalesVO itemSaleVO in sales_event) {
					if (itemSaleVO.InPeriod (ApplicationVO.CurrentServerTime)) {
						return true;
					}
				}
			}
			return _itemVo.buyable;
		}
		set {
			_itemVo.buyable = value;
		}
	}
	
	public int sale_price
	{
		get {
			// The first active sale in list order sets the price. Otherwise the lower of
			// sale_price and price is used, so 80 and 100 give 80.
			if (sales_event != null) {
				foreach(ItemSalesVO itemSaleVO in sales_event) {
					if (itemSaleVO.InPeriod (ApplicationVO.CurrentServerTime)) {
						return itemSaleVO.price;
					}
				}
			}
			if (_itemVo.sale_price < _itemVo.price) {
				return _itemVo.sale_price;
			}
			return _itemVo.price;
		}
		set {
			_itemVo.sale_price = value;
		}
	}
	
	public bool on_sale
	{
		get {
			if (sales_event != null) {
				foreach(ItemSalesVO itemSaleVO in sales_event) {
					if (itemSaleVO.InPeriod (ApplicationVO.CurrentServerTime)) {
						return true;
					}
				}
			}
			if (_itemVo.sale_price < _itemVo.price) {
				return true;
			}
			return false;
		}
	}


	
	public bool sales_featured
	{
		get {
			if (sales_event != null) {
				foreach(ItemSalesVO itemSaleVO in sales_event) {
					long currentTime = ApplicationVO.CurrentServerTime;
					if (itemSaleVO.InPeriod ((int)currentTime)) {
						// Returns the first active sale's flag, even when that flag is false.
						return itemSaleVO.featured;
					}

				}
			}
			return false;
		}
	}
	
	public bool featured
	{
		get {
			// A loaded list, even an empty one, hides _featured, so with no active sale this
			// reports false.
			if (sales_event != null) {
				return sales_featured;
			}
			
			return _featured;
			
		}
		set {
			_featured = value;
		}
	}
	
	public void LoadSalesEvent(Dictionary<string,object>[] lists)
	{
		// A null argument keeps any sales loaded earlier.
		if (lists == null) {
			Debuger.Log("lists is null in LoadSalesEvent()");
			return;
		}
		
		// Replaces earlier sales. Entries that are null or lack any of the seven keys are skipped.
		sales_event = new List<ItemSalesVO>();
		foreach (Dictionary<string, object> dic in lists) {
			if (dic == null) {
				Debuger.Log("dic is null in LoadSalesEvent()");
				continue;
			}
			
			ItemSalesVO vo = new ItemSalesVO();
			if (!dic.ContainsKey("begin_at")) {
				Debuger.Log("dic_begin_at is null in LoadSalesEvent()");
				continue;
			}
			if (!dic.ContainsKey("end_at")) {
				Debuger.Log("dic_end_at is null in LoadSalesEvent()");
				continue;
			}
			if (!dic.ContainsKey("price")) {
				Debuger.Log("dic_price is null in LoadSalesEvent()");
				continue;
			}
			if (!dic.ContainsKey("featured")) {
				Debuger.Log("dic_featured is null in LoadSalesEvent()");
				continue;
			}
			if (!dic.ContainsKey("max_count")) {
				Debuger.Log("dic_max_count is null in LoadSalesEvent()");
				continue;
			}
			if (!dic.ContainsKey("id")) {
				Debuger.Log("dic_id is null in LoadSalesEvent()");
				continue;
			}
			if (!dic.ContainsKey("show_timer")) {
				Debuger.Log("dic_show_timer is null in LoadSalesEvent()");
				continue;
			}
			
			vo.begin_at = Convert.ToInt32(dic ["begin_at"]);
			vo.end_at = Convert.ToInt32(dic["end_at"]);
			vo.price = Convert.ToInt32(dic ["price"]);
			vo.featured = Convert.ToBoolean(dic ["featured"]);
			vo.max_count = Convert.ToInt32(dic ["max_count"]);
			vo.id = Convert.ToInt32(dic ["id"]);
			vo.show_timer = Convert.ToBoolean(dic["show_timer"]);
			sales_event.Add(vo);
			
		}
	}	
	
	/*
	 * 名称
	 */
	public string title
	{
		get
		{
			// The lookup key is items.<name>.name, taken from the wrapped record's name.
			return DI18n.T ("items." + _itemVo.name + ".name");
		}
	}
	
	/*
	 * 简介
	 */
	public string desc
	{
		get
		{
			return DI18n.T ("items." + _itemVo.name + ".description");
		}
	}
	
	/*
	 * 使用后显示
	 */
	public string toaster_use
	{
		get
		{
			return DI18n.T ("items." + _itemVo.name + ".toaster-use");
		}
	}

	public int amount;
	public bool no_multiple_buy_and_use;
	public bool unique;		// 是否是奇珍异宝
	
	// sales
	private List<ItemSalesVO> sales_event;
	
	// JSON-mapped properties
	// minigame type
	public string MinigameType;
	// custom parameter (can mean anything)
	public int customParam;

	// variables
	private privetor.ProtoItemsManifest.ItemManifestVO _itemVo;
	
	private Dictionary<string, Object> _contained_items;
	private Dictionary<string, Object> _contained_eqs;
	
	private RequirementsVO _requirements;

	private bool _featured = false;
}
