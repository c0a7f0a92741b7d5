/*
 * Represents one dragon armor piece. Each of its seven stats holds a flat amount and a fraction.
 * From these fields it builds a display sprite name, a localized name and a list of the stats that
 * are greater than zero. When name is empty, the localized name is put together from prefix, armor
 * code and suffix translation keys, and the prefix key may carry a gender for the current
 * language. An armor with an empty id counts as empty. For an empty armor, GetProperties returns
 * an empty list and SpriteName uses art package "0".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using privetor;

public class DragonArmor
{
		/// <summary>
		/// Empty is null, so code elsewhere that compares a slot with Empty is really checking for
		/// null.
		/// </summary>
		public static DragonArmor Empty {
				get { 
						return null;
				}
		}

		public class DragonExtendData
		{

		} //class DragonExtendData

		public class ArmorMultiplierData
		{
				/// <summary>
				/// a is added as a flat amount. p is a fraction that GetProperties formats with
				/// "P2", so 0.05 shows as "5.00 %" (exact spacing depends on culture).
				/// </summary>
				public int a;
				public float p;

				public ArmorMultiplierData ()
				{
				}

				public ArmorMultiplierData (privetor.PVVO protoVO)
				{
						a = protoVO.a;
						p = protoVO.p;
				}
		} //class ArmorMultiplierData

		/// <summary>
		/// GetProperties reads .a and .p from all seven fields without a null check, so a non-empty
		/// armor needs every one of them assigned.
		/// </summary>
		public ArmorMultiplierData melee_attack = null;
		public ArmorMultiplierData ranged_attack = null;
		public ArmorMultiplierData range = null;
		public ArmorMultiplierData life = null;
		public ArmorMultiplierData defense = null;
		public ArmorMultiplierData speed = null;
		public ArmorMultiplierData load = null;

		public enum ARMORTYPE
		{
				HELMET = 0,
				CLAW = 1,
				TAIL = 2,
				BODY = 3,
				TYPE_COUNT = 4,
		} //enum ARMORTYPE

		public string id;
		public string name;
		public int art_pkg;
		public int city_id;
		public int player_id;
		public int dragon_type_id;
		public string dragon_type;
		public string armor_type;
		public int armor_type_id;
		public int prefix_id;
		public int prefix_display_id;
		public int suffix_id;
		public int suffix_display_id;
		public string model_name;
		public string texture_name;
		public int sell_price;
		public int rarity;
		public int set_armor_id;
		public string icon;
		public DragonExtendData json_data;
		public Dictionary<string,int> set_armor_flags;

		/// <summary>
		/// This one list is cleared and refilled on every GetProperties call. A list returned
		/// earlier therefore changes on the next call.
		/// </summary>
		List<ArmorProperty> propertyList = new List<ArmorProperty> ();

		public string SpriteName {
			get{
				if (!String.IsNullOrEmpty (icon)) {
					return icon;
				}
				// Armorset 1
				string sprite = string.Empty;
				sprite = dragon_type.ToLower () + "_" + armor_type + "_";
				// Unlike ArmorBase.SpriteName, an armor with no id uses art package "0" here
				// whatever art_pkg holds.
				if (id == null || id == string.Empty) {
					   sprite+= "0";
				} else {
					    sprite+= art_pkg;
				}
				return sprite;
			}
		}

		public string ModelName {
			get {
				return  model_name;
			}
		}

		public string TextureName {
			get {
				return  texture_name;
			}
		}

		public string Name {
			get {

				if (!String.IsNullOrEmpty (name)) {
					// An explicit name is treated as a translation key and wins over the prefix
					// and suffix naming.
					return PrivetorUtilities.DI18n.T (name);
				}

				// Armorset 1
				string language = GameSettings.getGameLanguage ();
				string prefixKey = "prefix-" + prefix_display_id;
				string suffixKey = "suffix-" + suffix_display_id;
				// Only languages listed in armorGender get a gendered prefix, and gender "m" keeps
				// the plain key. For example, gender "f" with prefix_display_id 12 gives the key
				// "f.prefix-12". This lookup needs an entry for armor_type.
				if (DragonConstants.armorGender.ContainsKey (language)) {
					string gender = DragonConstants.armorGender [language] [armor_type];
					if (gender != "m") {
						prefixKey = gender + "." + prefixKey;
					}
				}
				// A display id of 0 means no prefix or suffix, so an empty string goes into the
				// name template.
				string prefix = prefix_display_id == 0 ? string.Empty : PrivetorUtilities.DI18n.T (prefixKey);
				string suffix = suffix_display_id == 0 ? string.Empty : PrivetorUtilities.DI18n.T (suffixKey);

				Dictionary<string,object> map = new Dictionary<string, object> ();

				map.Add ("armor_prefix", prefix);
				map.Add ("armor_code", PrivetorUtilities.DI18n.T ("armorcode-" + AbDragonType + "-" + AbArmorType));
				map.Add ("armor_suffix", suffix);

				return PrivetorUtilities.DI18n.T ("common.armor_name", map);
			}
		}

		private string AbDragonType {
			get {
				// abbr	

				return "gd";
			}
		}

		private string AbArmorType {
			get {

				// The thousands digit chooses the letter and the remainder is the number. For
				// example, 2005 gives stage 2 and type 5, so the result is "g5". A stage outside 1
				// to 4, including 0, falls back to "h".
				int armorStage = armor_type_id / 1000;
				int armorType = armor_type_id % 1000;
				switch (armorStage) {
				case 1:
					return "h" + armorType;
				case 2:
					return "g" + armorType;
				case 3:
					return "t" + armorType;
				case 4:
					return "b" + armorType;
				default:
					return "h" + armorType;
				}
			}
		}

		public bool IsEmpty {
			get{ 
				return id == null || id == string.Empty;
			}
		}

		/// <summary>
		/// Adds entries in the fixed order life, defense, speed, load, melee attack, ranged attack,
		/// range. Each stat adds at most two entries, the flat amount and then the percentage, and
		/// only when the value is above zero.
		/// </summary>
		public List<ArmorProperty> GetProperties ()
		{

			propertyList.Clear ();

			if (IsEmpty)
				return propertyList;

			ArmorProperty p;

			// A stat with a = 0 and p = 0 adds nothing. A stat with both above zero adds two
			// entries with the same label and icon.
			if (life.a > 0) {
				p = new ArmorProperty (
					PrivetorUtilities.DI18n.T ("common.life") + ":",
					"life",
					string.Empty + PrivetorUtilities.Utils.FormattedNumber (life.a));
				propertyList.Add (p);
			} // if
		
			if (life.p > 0) {
				p = new ArmorProperty (
					PrivetorUtilities.DI18n.T ("common.life") + ":",
					"life",
					string.Empty + life.p.ToString ("P2"));
				propertyList.Add (p);
			} // if

			if (defense.a > 0) {
				p = new ArmorProperty (
					PrivetorUtilities.DI18n.T ("common.defense") + ":",
					"defense",
					string.Empty + PrivetorUtilities.Utils.FormattedNumber (defense.a));
				propertyList.Add (p);
			} // if

			if (defense.p > 0) {
				p = new ArmorProperty (
					PrivetorUtilities.DI18n.T ("common.defense") + ":",
					"defense",
					defense.p.ToString ("P2"));
				propertyList.Add (p);
			} // if
		
			if (speed.a > 0) {
				p = new ArmorProperty (
					PrivetorUtilities.DI18n.T ("common.speed") + ":",
					"speed",
					string.Empty + PrivetorUtilities.Utils.FormattedNumber (speed.a));
				propertyList.Add (p);
			} // if
		
			if (speed.p > 0) {
				p = new ArmorProperty (
					PrivetorUtilities.DI18n.T ("common.speed") + ":",
					"speed",
					speed.p.ToString ("P2"));
				propertyList.Add (p);
			} // if
		
			if (load.a > 0) {
				p = new ArmorProperty (
					PrivetorUtilities.DI18n.T ("common.load") + ":",
					"load",
					string.Empty + PrivetorUtilities.Utils.FormattedNumber (load.a));
				propertyList.Add (p);
			} // if
		
			if (load.p > 0) {
				p = new ArmorProperty (
					PrivetorUtilities.DI18n.T ("common.load") + ":",
					"load",
					load.p.ToString ("P2"));
				propertyList.Add (p);
			} // if

			if (melee_attack.a > 0) {
				p = new ArmorProperty (
					PrivetorUtilities.DI18n.T ("common.melee-attack") + ":",
					"melee_attack",
					string.Empty + PrivetorUtilities.Utils.FormattedNumber (melee_attack.a));
				propertyList.Add (p);
			} // if
		
			if (melee_attack.p > 0) {
				p = new ArmorProperty (
					PrivetorUtilities.DI18n.T ("common.melee-attack") + ":",
					"melee_attack",
					melee_attack.p.ToString ("P2"));
				propertyList.Add (p);
			} // if
		
			if (ranged_attack.a > 0) {
				p = new ArmorProperty (
					PrivetorUtilities.DI18n.T ("common.ranged-attack") + ":",
					"ranged_attack",
					string.Empty + PrivetorUtilities.Utils.FormattedNumber (ranged_attack.a));
				propertyList.Add (p);
			} // if
		
			if (ranged_attack.p > 0) {
				p = new ArmorProperty (
					PrivetorUtilities.DI18n.T ("common.ranged-attack") + ":",
					"ranged_attack",
				ranged_attack.p.ToString ("P2"));
				propertyList.Add (p);
			} // if

			if (range.a > 0) {
				p = new ArmorProperty (
					PrivetorUtilities.DI18n.T ("common.ranged") + ":",
					"range",
					string.Empty + PrivetorUtilities.Utils.FormattedNumber (range.a));
				propertyList.Add (p);
			} // if
		
			if (range.p > 0) {
				p = new ArmorProperty (
					PrivetorUtilities.DI18n.T ("common.ranged") + ":",
					"range",
					range.p.ToString ("P2"));
				propertyList.Add (p);
			} // if


			return propertyList;
		}


		/// <summary>
		/// 装备属性 右键查看时 同时显示 属性名和属性值
		/// </summary>
		public struct  ArmorProperty
		{
				public string name;
				public string effectString;
				public string iconName;

				/// <summary>
				/// The "+" is always added in front, so every effect string shows as a bonus, for
				/// example "+150" or "+5.00 %".
				/// </summary>
				public ArmorProperty(string name, string iconName, string effect)
				{
					this.name = name;
					this.effectString = "+" + effect;
					this.iconName = iconName;
				}
		}
}
