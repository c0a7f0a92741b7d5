/*
 * Fills one list row with a dragon armor: its icon, its name tinted by rarity, and as many
 * property lines as the row has label slots. Assigning Data does all the work; a value that is not
 * a DragonArmor is stored as null and leaves the widgets as they were.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropArmorItem : ListItem {
	public UISprite[] propertyTitles;
	public UILabel[] properties;

	public UILabel name;
	public LoadTexture icon;

	public Color[] qualityColor;

	private DragonArmor vo;

	public static string TypeName = "DropArmorItem";
	public override string Type {
		get {return TypeName;}
	}

	public override object Data {
		get {
			return vo;
		}
		set {
			vo = value as DragonArmor;
			if(vo != null){
				icon.spriteName = vo.SpriteName;

				// An armor with a null or empty id gets no name label.
				if(vo.id == null || vo.id == string.Empty){
					name.gameObject.SetActive(false);
				}else{
					name.text = vo.Name;
					ConstantsVO constants = ManifestProxy.manifestVO.armor_rarity_colors;
					if(constants != null){
						// The manifest's rarity color table is used first, and the serialized
						// qualityColor array is only the fallback.
						name.color = NGUITools.ParseColor(constants.GetString(vo.rarity.ToString()), 0);
					}else{
						// Rarity 1 maps to qualityColor[0]; with three colors, rarity 5 gives
						// index 4, past the end, so entry 0 is used.
						if (vo.rarity - 1 >= qualityColor.Length) {
							name.color = qualityColor[0];
						} else {
							name.color = qualityColor[vo.rarity - 1];
						}
					}
					name.gameObject.SetActive(true);
				}


				List<DragonArmor.ArmorProperty> propertyList = vo.GetProperties();
				// Slots beyond the property count are hidden along with their title sprites, so
				// propertyTitles needs at least as many entries as properties.
				for(int i = 0; i < properties.Length; i++){
					if(i >= propertyList.Count){
						properties[i].gameObject.SetActive(false);
						propertyTitles[i].gameObject.SetActive(false);
					}else{
						properties[i].gameObject.SetActive(true);
						propertyTitles[i].gameObject.SetActive(true);
						properties[i].text = propertyList[i].effectString;
						propertyTitles[i].spriteName = propertyList[i].iconName;
					}
				}
			}
		}
	}
}
