/*
 * Copies an ArmorBaseVO's dragon type, texture, model, armor type and icon into a mutable armor
 * template and sets art_pkg to 0. It also derives the sprite name used to show the armor.
 */
using System;
using privetor;
				
public class ArmorBase
{
		public ArmorBase ()
		{
		}
		public ArmorBase (ArmorBaseVO protoVO)
		{
				this.art_pkg = 0;
				this.dragon_type = protoVO.dragon_type;
				this.texture_name = protoVO.texture_name;
				this.model_name = protoVO.model_name;
				this.armor_type = protoVO.armor_type;
				this.icon = protoVO.icon;
		}
		
		public int art_pkg;
		public string dragon_type;
		public string texture_name;
		public string model_name;
		public string armor_type;
		
		public string icon;
		public string SpriteName {
			get{
				if (!System.String.IsNullOrEmpty (icon)) {
					return icon;
				}

				string sprite = string.Empty;
				// This requires dragon_type to be non-null. For example, dragon_type "Great",
				// armor_type "helmet" and art_pkg 0 give "great_helmet_0".
				sprite = dragon_type.ToLower () + "_" + armor_type + "_";
				sprite += art_pkg;

				return sprite;
			}
		}
}
