/*
 * Single reward cell that shows an item's icon, a title and an optional quantity badge.
 */
using UnityEngine;
using PrivetorUtilities;

public class QuestRewardItem : MonoBehaviour
{
	public LoadTexture Icon;
	public UILabel TitleLabel;
	public UILabel QuantityLabel;
	
    private ItemManifestVO itemManifest;
    private int quantity;

	#region Data

	public ItemManifestVO ItemManifest
	{
		get { return itemManifest; }
		set
		{
			itemManifest = value;
            Icon.spriteName = itemManifest.icon;
            
			// With no name, the title falls back to a localized type key such as common.<type>.
			// Dragon set armor localizes its name, and everything else shows the plain title.
			if(string.IsNullOrEmpty(itemManifest.name))
            {
                TitleLabel.text = DI18n.T("common." + itemManifest.type);
            }
            else if(itemManifest.type == "dragonSetArmor")
            {
            	TitleLabel.text = DI18n.T(itemManifest.name);
            }else
			{
				TitleLabel.text = itemManifest.title;
			}
            
		}
	}
	
	public int Quantity
	{
		get { return quantity; }
		set
		{
            quantity = value;
			QuantityLabel.text = "x" + Utils.FormattedNumber(value);
			// The badge is hidden for quantities of 1 or less, so 3 shows an x-prefixed count
			// while 1 shows nothing.
			QuantityLabel.gameObject.SetActive(value > 1);
		}
	}
	
	public void SetData(ItemManifestVO itemManifest, int quantity)
	{
		ItemManifest = itemManifest; 
		Quantity = quantity;
	}
	
	#endregion Data
}
