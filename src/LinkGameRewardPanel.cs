using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The link game's prize panels: the prizes of the board ("linkGameRewardInfoPanel") or the prizes
/// won ("linkGameRewardPanel"), each with its icon and quantity, the special ones marked.
/// </summary>
public class LinkGameRewardPanel : MonoBehaviour
{
	public ItemsGrid grid;
	public LinkGameRewardItem itemTemplate;

	private readonly List<LinkGameRewardItem> cells = new List<LinkGameRewardItem>();

	public void SetData(LinkGameShowInfo info)
	{
		grid.Reset();
		int index = 0;
		foreach (LinkGameListItem prize in info.list)
		{
			if (index >= cells.Count)
			{
				cells.Add(Instantiate(itemTemplate) as LinkGameRewardItem);
			}
			LinkGameRewardItem cell = cells[index++];
			cell.Image.spriteName = ItemsManifestProxy.itemsManifestVO.protoItemsByName[prize.item_name].icon;
			cell.Num.text = "X " + prize.quantity;
			cell.mask.SetActive(info.specialList != null && info.specialList.Exists(p => p.item_name == prize.item_name && p.quantity == prize.quantity));
			grid.AddItem(cell.gameObject);
		}
	}
}
