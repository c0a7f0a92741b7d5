/*
 * Shows one plain drop entry in a list row, with its icon, title, description and count, and keeps
 * the raw value in the base Data.
 */
using UnityEngine;

public class DropItem : ListItem {
	public LoadTexture ItemIcon;
	public UILabel ItemName;
	public UILabel ItemDesc;
	public UILabel ItemCount;
	
	public static string TypeName = "DropItem";
	public override string Type {
		get {return TypeName;}
	}	
	
	public override object Data {
		get {
			return base.Data;
		} 
		set {
			base.Data = value;
			DropItemAndArmor.Item item = value as DropItemAndArmor.Item;
			if(item != null){
				ItemIcon.spriteName = item.icon;
				ItemName.text = item.title;
				ItemDesc.text = item.desc;
				// A count of 0 leaves the label blank, while 3 shows "x3".
				ItemCount.text = (item.count == 0 ? string.Empty : ("x" + item.count));
			}
		}
	}
}
