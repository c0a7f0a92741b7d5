/*
 * Builds one season reward bracket: a place-range title, a grid of reward items copied from a
 * template, and a background stretched to the grid's row count.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PrivetorUtilities;

public class AvASeasonRewardDetail : MonoBehaviour {
	
	public LeaderBoardRewardsItem itemTemplate;
	public UIGrid grid;
	public UISprite bg;
	public UILabel titleLabel;

	public UIAtlas itemBgAtlas;

	public string itemBgName;

	public int itemBgAlpha;

	public Color itemBgColor;
	public Color itemOwnedColor;
	public Color itemTitleColor;
	
	public List<GameObject> itemsList = new List<GameObject>();
	
	public void UpdateContent(AvAProxy.Status.SeasonRewards vo)
	{
		LeaderBoardRewardsItem e=null;
		// A one-place bracket shows e.g. "3 place", and a range shows "4-10 place".
		if(vo.start == vo.end )
			titleLabel.text = vo.start +" "+DI18n.T("common.place");
		else
			titleLabel.text = vo.start +"-"+vo.end +" "+DI18n.T("common.place");
		foreach( KeyValuePair<string,int> x in vo.items )
		{
			var shop = ItemProxy.getInstance().GetShopItemByName(x.Key);
			// The reward count is written onto the shop item returned by the lookup before that
			// item is passed to SetData.
			shop.ownedNum = x.Value;
			e = (LeaderBoardRewardsItem)GameObject.Instantiate(itemTemplate);
			e.bg.atlas = this.itemBgAtlas;
			e.bg.spriteName = this.itemBgName;
			e.bg.color = this.itemBgColor;
			e.bg.alpha = ((float)(this.itemBgAlpha))/255f;
			e.name.color = this.itemTitleColor;
			e.owned.color = this.itemOwnedColor;
			Vector3 itemPos  = e.transform.localPosition;
			Vector3 itemScale = e.transform.localScale;
			// Local position and scale are saved and restored around the reparent so the
			// template's layout values survive it.
			e.transform.parent = this.grid.transform;
			e.transform.localPosition = itemPos;
			e.transform.localScale= itemScale;
			e.SetData(shop);
			this.itemsList.Add(e.gameObject);
		}
		this.grid.Reposition();

		// Rows times cell height plus 66; e.g. 5 items at 4 per line with cell height 100 give 2 *
		// 100 + 66 = 266.
		float bgHeight = (float)Math.Ceiling(((double)vo.items.Count)/this.grid.maxPerLine) * this.grid.cellHeight + 66f;
		this.bg.transform.localScale = new Vector3(this.bg.transform.localScale.x, bgHeight, this.bg.transform.localScale.z);

	}
	
	/// <summary>
	/// UpdateContent only appends to itemsList, so this must run before refilling to avoid
	/// duplicate rows.
	/// </summary>
	public void ClearItems()
	{
		this.grid.transform.DetachChildren();
		int num = this.itemsList.Count;
		for(int i=0;i<num;i++)
		{
			GameObject.Destroy(this.itemsList[i]);
		}
		this.itemsList.Clear();
	}
}
