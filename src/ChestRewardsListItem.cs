using UnityEngine;
using PrivetorUtilities;

/// <summary>
/// One level-up chest: its icon, title and summary, and its state (not reached yet, claimable,
/// claimed). A click passes the chest to clickHandler.
/// </summary>
public class ChestRewardsListItem : DListItem
{
	public new static string TypeName = "ChestRewardsListItem";
	public const int STATUS_LOCKED = 0;
	public const int STATUS_CLAIMABLE = 1;

	public UILabel lblState;

	public override string Type
	{
		get { return TypeName; }
	}

	public override object Data
	{
		get { return rowData; }
		set
		{
			rowData = value;
			LevelUpChestResponse.LevelUpChestItemVO chest = rowData as LevelUpChestResponse.LevelUpChestItemVO;
			image.spriteName = chest.display_icon;
			title.text = chest.title;
			description.text = chest.summary;
			lblState.text = chest.status == STATUS_LOCKED ? DI18n.T("common.locked") : (chest.status == STATUS_CLAIMABLE ? DI18n.T("common.claim") : DI18n.T("common.claimed"));
		}
	}
}
