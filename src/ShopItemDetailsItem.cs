/*
 * A single shop item cell. Setting Data expects a ShopItemVO: it hides the optional sprIcon, shows
 * the image and passes the title, icon and owned count to UpdateData. UpdateData writes these to
 * the image, the description and an "x"-prefixed count label.
 */
using UnityEngine;
using System;
 
 public class ShopItemDetailsItem:DListItem
 {
	public static string TypeName = "ShopItemDetailsItem";
	
	public override string Type
	{
		get{ return TypeName;}
	}
	
	public UISlicedSprite	bg;
	public UILabel 			lblnum;
	public UISprite			sprIcon;
	
	public void UpdateData(string type, string iconName, int num)
	{
		// The icon name "Random" is shown as the "questionmark" sprite.
		image.spriteName = (iconName=="Random" ? "questionmark" : iconName);
		description.text = type;
		lblnum.text = "x" + num.ToString();
	}
	
	public override object Data
	{
		get { return rowData; }
		set {
			rowData = value;
			
			// Any value that is not a ShopItemVO becomes null here, and reading its title then
			// fails.
			ShopItemVO itemvo = rowData as ShopItemVO;
			if(sprIcon != null) {
				sprIcon.gameObject.SetActive(false);
			}
			image.gameObject.SetActive(true);
			UpdateData(itemvo.title, itemvo.icon, itemvo.ownedNum);
		}
	}
 }
