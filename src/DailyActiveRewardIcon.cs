using UnityEngine;

/// <summary>
/// A reward shown as the item's icon and its count.
/// </summary>
public class DailyActiveRewardIcon : MonoBehaviour
{
	public LoadTexture icon;
	public UILabel lblCount;

	public void SetData(string itemName, int count)
	{
		ItemManifestVO item = ItemsManifestProxy.itemsManifestVO != null ? ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(itemName) : null;
		if (icon != null)
			icon.spriteName = item != null ? item.icon : itemName;
		if (lblCount != null)
			lblCount.text = "x" + count;
	}
}
