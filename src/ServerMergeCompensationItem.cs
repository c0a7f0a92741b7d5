/*
 * List row that renders one ServerMergedPopup.CompensationGroup as a coloured text block. Setting
 * Data stores the group, then rebuilds lblDetail from a header plus one line per entry, formatted
 * by group type. calcItemHeight then scales the background to the label's height and writes that
 * height plus 10 back into the group's uiHeight. The type string decides how data is cast, so it
 * must match the object actually stored.
 */
using UnityEngine;
using System.Collections.Generic;
using PrivetorUtilities;


public class ServerMergeCompensationItem: ListItem
{
	/// <summary>
	/// Cap on the lines listed for Troop, Item, General and DragonArmor groups; past it a '...'
	/// line is added. Resource and DragonFood groups are listed in full.
	/// </summary>
	private const int MAX_ITEM_COUNT = 20;

	public UILabel lblDetail;
	public UISlicedSprite BG;
	public static string TypeName = "ServerMergeCompensationItem";
	public override string Type {
		get {
			return TypeName;
		}
	}

	public ServerMergedPopup.CompensationGroup Data{
		get {
			return base.Data as ServerMergedPopup.CompensationGroup;
		}
		set{
			base.Data = value;
			// Cleared first because every branch appends with +=; a type matching no branch leaves
			// the label empty, and only the height update runs.
			lblDetail.text = string.Empty;
			
			if(value.type == "Troop"){
				lblDetail.text += "[000000]" + DI18n.T("common.troops") + ": \n";
				Dictionary<string, int> data = value.data as Dictionary<string, int>;
				// Example: 25 troop kinds give totalShowCount 20, so 20 lines and then '...'; 5
				// kinds give 5 lines and no ellipsis. Dictionary enumeration order decides which
				// entries appear.
				int totalShowCount = Mathf.Min (MAX_ITEM_COUNT, data.Count);
				int count = 0;
				foreach (KeyValuePair<string, int> kv in data) {
					if(count >= totalShowCount)
						break;
					lblDetail.text += "[4d1616]" +DI18n.T ("troops." + kv.Key.ToLower() + ".name")+ "  [000000]x" + kv.Value.ToString() + "\n";
					count ++;
				}
				if(data.Count > MAX_ITEM_COUNT){
					lblDetail.text += "... \n";
				}
			}else if(value.type == "Item"){
				lblDetail.text += "[000000]" + DI18n.T("chrome.shop") + ": \n";
				Dictionary<string, int> data = value.data as Dictionary<string, int>;
				int totalShowCount = Mathf.Min (MAX_ITEM_COUNT, data.Count);
				int count = 0;
				foreach (KeyValuePair<string, int> kv in data) {
					if(count >= totalShowCount)
						break;
					// Item titles come from the shop item looked up by the dictionary key.
					ShopItemVO vo = ItemProxy.getInstance().GetShopItemByName(kv.Key);
					lblDetail.text += "[4d1616]" + vo.title + "  [000000]x" + kv.Value.ToString() + "\n";
					count ++;
				}
				
				if(data.Count > MAX_ITEM_COUNT){
					lblDetail.text += "... \n";
				}
			}else if(value.type == "Resource"){
				lblDetail.text += "[000000]" + DI18n.T("common.resources") + ": \n";
				Dictionary<string, int> data = value.data as Dictionary<string, int>;
				// Entries are listed in ResourceType.RESOURCE_LIST order; keys missing from that
				// list are not shown.
				List<string> listItemToShows = new List<string>();
				foreach(string item in ResourceType.RESOURCE_LIST){
					if(data.ContainsKey(item)){
						listItemToShows.Add(item);
					}
				}
				foreach(string item in listItemToShows){
					lblDetail.text += "[4d1616]" +DI18n.T ("common." + item) + "  [000000]x" + DOAMath.NumSimlify(data[item],false) + "\n";
				}
			}else if(value.type == "General"){
				lblDetail.text += "[000000]" + DI18n.T("common.generalshow") + ": \n";
				List<ServerMergeProxy.GeneralVO> data = value.data as List<ServerMergeProxy.GeneralVO>;
				int totalShowCount = Mathf.Min (MAX_ITEM_COUNT, data.Count);
				for(int i=0; i < totalShowCount; i++){
					ServerMergeProxy.GeneralVO vo = data[i];
					lblDetail.text += "[4d1616]" + vo.name + ", " + GeneralConsts.GetQualityName(vo.quality) + ", " + DI18n.T("common.level-abbreviation") + vo.level.ToString() +"\n";
				}
				if(data.Count > MAX_ITEM_COUNT){
					lblDetail.text += "... \n";
				}
			}else if(value.type == "DragonFood"){
				lblDetail.text += "[000000]" + DI18n.T("dialogs.title.feedshopdialog") + ": \n";
				Dictionary<int, int> data = value.data as Dictionary<int, int>;
				foreach (KeyValuePair<int, int> kv in data) {
					lblDetail.text += "[4d1616]" +DI18n.T ("dragonfeed.food" + kv.Key.ToString() + ".name") + "  [000000]x" + kv.Value.ToString() + "\n";
				}
			}else if(value.type == "DragonArmor"){
				lblDetail.text += "[000000]" + DI18n.T("dialogs.tilte.dragonarmor") + ": \n";
				List<ServerMergeProxy.DragonArmorVO> data = value.data as List<ServerMergeProxy.DragonArmorVO>;
				int totalShowCount = Mathf.Min (MAX_ITEM_COUNT, data.Count);
				for(int i=0; i < totalShowCount; i++){
					ServerMergeProxy.DragonArmorVO vo = data[i];
					string name = string.Empty;
					// A non-empty vo.name is used directly as a DI18n.T key; otherwise the name is
					// built from prefix, armor code and suffix parts.
					if(!string.IsNullOrEmpty(vo.name))
						name = DI18n.T(vo.name);
					else{
						string nowLanguage = GameSettings.getGameLanguage();
						string prefix_str = "prefix-" + vo.prefix_display_id;
						string suffix_str = "suffix-" + vo.suffix_display_id;
				
						// For languages present in armorGender, any gender other than m is put in
						// front of the prefix key, e.g. gender f with prefix id 3 gives
						// f.prefix-3.
						if (DragonConstants.armorGender.ContainsKey (nowLanguage)) {
							string genderStr = DragonConstants.armorGender[nowLanguage][vo.armor_type];
							if(genderStr != "m"){
								prefix_str = genderStr + "." + prefix_str;
							}
						}
				
						// A display id of 0 means no prefix or suffix, giving an empty part.
						string prefix_loc_key = vo.prefix_display_id == 0 ? "":DI18n.T (prefix_str);
						string suffix_loc_key = vo.suffix_display_id == 0 ? "":DI18n.T (suffix_str);
				
						// armor_type_id splits into thousands and remainder: 2015 gives type 2 and
						// code 15, so type_str g15 and key armorcode-gd-g15; any other thousands
						// value falls back to h.
						int type_int_id = vo.armor_type_id/1000;
						int type_code = vo.armor_type_id % 1000;
						string type_str = "";
				
				
						switch (type_int_id){
						case 1 :
							type_str = "h"+type_code;
							break;
						case 2 :
							type_str = "g"+type_code;
							break;
						case 3 :
							type_str = "t"+type_code;
							break;
						case 4 :
							type_str = "b"+type_code;
							break;
						default:
							type_str = "h"+type_code;
							break;
						}
						Dictionary<string,object> parameters = new Dictionary<string, object>();
						parameters.Add("armor_prefix", prefix_loc_key);
						parameters.Add("armor_code", DI18n.T("armorcode-gd-"+type_str));
						parameters.Add("armor_suffix", suffix_loc_key);
						name = DI18n.T("common.armor_name",parameters);
					}
					lblDetail.text += name + "\n";
				}
				if(data.Count > MAX_ITEM_COUNT){
					lblDetail.text += "... \n";
				}
			}
			
			// Runs after the text is final, since the height comes from the label's measured size.
			calcItemHeight ();
		}
	}
	
	void calcItemHeight(){
		Vector2 size = PrivetorUtilities.Utils.Size(lblDetail);
		
		Vector3 vec = BG.transform.localScale;
		vec.y = size.y;
		BG.transform.localScale = vec;
		
		// uiHeight is the measured label height plus 10, e.g. 120 becomes 130.
		Data.uiHeight = size.y + 10;
	}
}
