/*
 * Represents one selectable entry in the equip or exchange list. SetData stores the soul id and
 * shows its level, owned count and icon. When the item's checkbox becomes checked, OnSelecteItem
 * reports the soul through onSelected.
 */
using UnityEngine;
using PrivetorUtilities;

public class SoulEquipExItem : MonoBehaviour
{
	public UILabel       lblQuanlity;
	public UILabel       lblLevel;
	public LoadTexture   texture;
	
	public System.Action<uint> onSelected;
	
	private uint soul;

	public uint Soul
	{
		get
		{
			return soul;
		}
	}
	
	public void SetData(uint soul, long quanlity)
	{
		this.soul = soul;
		uint type  = 0;
		uint level = 0;
		
		SoulProxy.ParseTypeAndLevel (soul, out type, out level);
		
		lblLevel.text   = "Lv." + level.ToString();
		lblQuanlity.text = "x" + quanlity.ToString();

		texture.spriteName = SoulProxy.GetSoulItemIcon ((int)type, (int)level);
	}
	
	void OnSelecteItem(bool selected)
	{
		if (selected)
		{
			onSelected (this.soul);
		}
	}
}
