using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level-up chests: one row a chest with its title, level and state. A row's button opens the
/// chest's details, with the opening animation when the chest can be claimed (clickCollect).
/// </summary>
public class ChestRewardsList : MonoBehaviour
{
	public delegate void CollectHandler(LevelUpChestResponse.LevelUpChestItemVO vo, bool animation);

	public TableView tableView;
	public ChestRewardsListItem itemTemplate;

	public CollectHandler clickCollect;

	private List<LevelUpChestResponse.LevelUpChestItemVO> chests = new List<LevelUpChestResponse.LevelUpChestItemVO>();

	private void Awake()
	{
		tableView.itemForRowAtIndexPath = CellForRow;
		tableView.numOfRows = table => chests.Count;
	}

	public void UpdateList(List<LevelUpChestResponse.LevelUpChestItemVO> list)
	{
		chests = list ?? new List<LevelUpChestResponse.LevelUpChestItemVO>();
		tableView.ReloadData();
	}

	private IListItem CellForRow(TableView table, int index)
	{
		ChestRewardsListItem row = table.DequeueReusableItem(ChestRewardsListItem.TypeName) as ChestRewardsListItem;
		if (row == null)
		{
			row = table.CreatNewItem(itemTemplate) as ChestRewardsListItem;
			row.clickHandler += (sender, e) =>
			{
				LevelUpChestResponse.LevelUpChestItemVO chest = e.body as LevelUpChestResponse.LevelUpChestItemVO;
				if (clickCollect != null)
				{
					clickCollect(chest, chest.status == ChestRewardsListItem.STATUS_CLAIMABLE);
				}
			};
		}
		row.Data = chests[index];
		return row;
	}
}
