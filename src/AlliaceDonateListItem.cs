/*
 * Shows one alliance base donation as a table row: its name and amount, how much of it the player
 * owns, and the tokens it would earn at the multiplier picked in a popup (x1, x10 or x100).
 * Setting Data runs SetData. SetData reads the city's resources and the player's items, restores
 * the donation's stored popup index, works out the token label and enables the donate button only
 * when the player owns enough. Changing the popup updates the label, the button and the stored
 * index. OnClickDonate then builds a DonateItemVO and raises DonateItemHandler for the owning
 * mediator to send.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;

public class AlliaceDonateListItem : ListItem
{
	public event EventHandler DonateItemHandler;
	
	public UIPopupList popupList;
	
	public UILabel AddCurrentLab;
	
	public UILabel currentOwnLab;
	
	public LoadTexture itemIcon;
	
	public UILabel itemName;
	
	public string itemNam;
	
	public DonateItemVO vo;
	
	/// <summary>
	/// Base tokens for one x1 donation, copied from the donation in SetData and scaled in
	/// SetAddCurrentla.
	/// </summary>
	private int currentToken;
	
	public GameObject donateButton;
	
	private AllianceBaseManifestResponse.AllianceBaseDonation donateVo;
	
	/// <summary>
	/// Resource counts keyed by lower-case name, checked before the items dictionary.
	/// </summary>
	private Dictionary<string, long> you_own;
	
	/// <summary>
	/// Item counts keyed by the name exactly as the donation spells it.
	/// </summary>
	private Dictionary<string, int> you_own_items;
	
	private int normalLimit;
	
	private int dragonLimit;
	
	private int itemsLimit;

	private void SetData(AllianceBaseManifestResponse.AllianceBaseDonation donateItemVO)
	{
		this.you_own = CityProxy.GetInstance().City.resources;
		this.you_own_items = PlayerProxy.Instance.PlayerVO.items;
		this.donateVo = donateItemVO;
		// An index past the popup's choices falls back to the literal "1x" rather than to one of
		// the added choices.
		this.popupList.selection = ((donateItemVO.popuListSelected >= this.popupList.items.Count) ? "1x" : this.popupList.items[donateItemVO.popuListSelected]);
		this.donateButton.GetComponent<UIImageButton>().isEnabled = true;
		this.itemName.text = ("common." + donateItemVO.name.ToLower()).T() + " x " + donateItemVO.amount;
		// Tokens times the multiplier read from the popup label, or the base tokens when the label
		// is empty. CurrentCount gives 0 for any other text, so this can be 0. The label is set
		// again at the end of SetData from the stored index.
		int num = (!(this.popupList.textLabel.text == string.Empty)) ? (donateItemVO.tokens * this.CurrentCount(this.popupList.textLabel.text)) : donateItemVO.tokens;
		this.currentToken = donateItemVO.tokens;
		// Shows "0" when the lower-case name is missing from resources or its count is zero;
		// otherwise the count goes through NumSimlify.
		this.currentOwnLab.text = ":" + ((!this.you_own.ContainsKey(donateItemVO.name.ToLower()) || this.you_own[donateItemVO.name.ToLower()] == 0L) ? "0" : DOAMath.NumSimlify(this.you_own[donateItemVO.name.ToLower()], true));
		// A zero resource count sends the lookup on to the items dictionary, which uses the name's
		// original case.
		if (this.currentOwnLab.text == ":0")
		{
			this.currentOwnLab.text = ":" + ((!this.you_own_items.ContainsKey(donateItemVO.name)) ? "0" : DOAMath.NumSimlify (this.you_own_items[donateItemVO.name], true));
		}
		this.itemNam = donateItemVO.name;
		this.itemIcon.spriteName = donateItemVO.name.ToLower();
		this.AddCurrentLab.text = num.ToString();
		// These names are labelled with the "items.<name>.name" key instead of "common.<name>".
		if (donateItemVO.name == "BuildingGI1" || donateItemVO.name == "BuildingGI2" || donateItemVO.name == "BuildingGI3" || donateItemVO.name == "ResearchGI1" || donateItemVO.name == "ResearchGI2" || donateItemVO.name == "ResearchGI3" || donateItemVO.name == "ShopGI1" || donateItemVO.name == "ShopGI2" || donateItemVO.name == "ShopGI3" || donateItemVO.name == "UpgradeUnitA" || donateItemVO.name == "DarkWarpDevice")
		{
			this.itemName.text = ("items." + donateItemVO.name.ToLower() + ".name").T();
		}
		int rate = 1;
		// Stored indices 0, 1 and 2 map to 1, 10 and 100; any other index keeps rate 1.
		switch (donateVo.popuListSelected)
		{
		case 0:
			rate = 1;
			break;
		case 1:
			rate = 10;
			break;
		case 2:
			rate = 100;
			break;
		}
		this.SetDonateButton (rate);
		this.AddCurrentLab.text = this.SetAddCurrentla (rate).ToString ();
	}

	/// <summary>
	/// Enables the button, then disables it when the owned count is below amount × rate. For
	/// example, amount 500 at rate 10 needs 5000. Resources are checked first; a name found in
	/// neither dictionary disables the button. With no donation set, the button is left as it was.
	/// </summary>
	private void SetDonateButton(int rate)
	{
		if (this.donateVo != null) {
			this.donateButton.GetComponent<UIImageButton> ().isEnabled = true;
			if (this.you_own.ContainsKey (this.donateVo.name.ToLower ())) {
				if (this.you_own [this.donateVo.name.ToLower ()] < (long)(this.donateVo.amount * rate)) {
					this.donateButton.GetComponent<UIImageButton> ().isEnabled = false;
				}
			} else if (this.you_own_items.ContainsKey (this.donateVo.name)) {
				if (this.you_own_items [this.donateVo.name] < (this.donateVo.amount * rate)) {
					this.donateButton.GetComponent<UIImageButton> ().isEnabled = false;
				}
			} else {
				this.donateButton.GetComponent<UIImageButton> ().isEnabled = false;
			}
		}
	}

	/// <summary>
	/// Maps "x1", "x10" and "x100" to 1, 10 and 100; null or any other text gives 0.
	/// </summary>
	private int CurrentCount(string str)
	{
		int result = 0;
		string text = str;
		if (text != null)
		{
			if (text == "x1")
			{
				result = 1;
				return result;
			}
			if (text == "x10")
			{
				result = 10;
				return result;
			}
			if (text == "x100")
			{
				result = 100;
				return result;
			}
		}
		return result;
	}

	public override object Data
	{
		get
		{
			return this.rowData;
		}
		// The assigned value is used as an AllianceBaseDonation; a value of another type reaches
		// SetData as null.
		set
		{
			this.rowData = value;
			this.SetData(this.rowData as AllianceBaseManifestResponse.AllianceBaseDonation);
		}
	}

	private void Awake()
	{
		this.you_own = CityProxy.GetInstance().City.resources;
		this.you_own_items = PlayerProxy.Instance.PlayerVO.items;
		// The three choices are added once, when the object wakes, so reused rows keep the same
		// list.
		this.popupList.items.Add("x1");
		this.popupList.items.Add("x10");
		this.popupList.items.Add("x100");
		this.popupList.onSelectionChange = new UIPopupList.OnSelectionChange(this.OnBuySelectionChange);
	}

	/// <summary>
	/// Each choice refreshes the token label and the button, then writes its index back into the
	/// donation. A recycled row showing the same donation restores that choice in SetData.
	/// Unrecognised text is ignored.
	/// </summary>
	private void OnBuySelectionChange(string items)
	{
		string text = items;
		if (text != null)
		{
			if (text == "x1")
			{
				this.AddCurrentLab.text = this.SetAddCurrentla(1).ToString();
				this.SetDonateButton(1);
				if (this.donateVo != null)
				{
					this.donateVo.popuListSelected = 0;
				}
				return;
			}
			if (text == "x10")
			{
				this.AddCurrentLab.text = this.SetAddCurrentla(10).ToString();
				this.SetDonateButton(10);
				if (this.donateVo != null)
				{
					this.donateVo.popuListSelected = 1;
				}
				return;
			}
			if (text == "x100")
			{
				this.AddCurrentLab.text = this.SetAddCurrentla(100).ToString();
				this.SetDonateButton(100);
				if (this.donateVo != null)
				{
					this.donateVo.popuListSelected = 2;
				}
				return;
			}
		}
	}

	/// <summary>
	/// Returns rate × base tokens, capped by a limit that depends on the name. Names in the base
	/// resource list use the normal limit, dragon resources use the dragon limit, and anything else
	/// uses the items limit. For example, 5 tokens at rate 100 gives 500; with a limit of 300 the
	/// result is 300.
	/// </summary>
	private int SetAddCurrentla(int rate)
	{
		int tokens = 0;
		int tokenLimit = 0;
		using (List<string>.Enumerator baseResourceNames = new List<string>(ResourceType.RESOURCE_BASE_LIST).GetEnumerator())
		{
			while (baseResourceNames.MoveNext())
			{
				string baseResourceName = baseResourceNames.Current;
				// Names are compared in lower case against both resource lists.
				if (baseResourceName == this.itemNam.ToLower())
				{
					tokenLimit = PlayerProxy.Instance.PlayerVO.normal_resources_tokens_limit;
					tokens = ((rate * this.currentToken >= tokenLimit) ? tokenLimit : (rate * this.currentToken));
					return tokens;
				}
			}
		}
		using (List<string>.Enumerator dragonResourceNames = new List<string>(ResourceType.RESOURCE_DRAGON).GetEnumerator())
		{
			while (dragonResourceNames.MoveNext())
			{
				string dragonResourceName = dragonResourceNames.Current;
				if (dragonResourceName == this.itemNam.ToLower())
				{
					tokenLimit = PlayerProxy.Instance.PlayerVO.dragon_resources_tokens_limit;
					tokens = ((rate * this.currentToken >= tokenLimit) ? tokenLimit : (rate * this.currentToken));
					return tokens;
				}
			}
		}
		// tokenLimit is still 0 here whenever neither list matched.
		if (tokenLimit == 0)
		{
			tokenLimit = PlayerProxy.Instance.PlayerVO.items_tokens_limit;
			tokens = ((rate * this.currentToken >= tokenLimit) ? tokenLimit : (rate * this.currentToken));
		}
		return tokens;
	}

	public void OnClickDonate()
	{
		this.vo = new DonateItemVO();
		this.vo.name = this.itemNam;
		// The count donated is amount × 1, 10 or 100 from the stored index. Any other index leaves
		// count at 0.
		switch (this.donateVo.popuListSelected)
		{
		case 0:
			this.vo.count = this.donateVo.amount * 1;
			break;
		case 1:
			this.vo.count = this.donateVo.amount * 10;
			break;
		case 2:
			this.vo.count = this.donateVo.amount * 100;
			break;
		}
		// The token value is read back from the label, so the label must hold a plain integer as
		// SetAddCurrentla writes it.
		this.vo.token = int.Parse (this.AddCurrentLab.text);
		this.DonateItemHandler (this, new ListItem.ItemEventArgs (this.vo, 1));
	}
}
