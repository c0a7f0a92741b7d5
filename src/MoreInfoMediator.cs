/*
 * Fills the building information dialog with one row per level of the requested building, from
 * LevelStartIndex up to the manifest's highest level. OnDialogCreated reads the BuildingVO from
 * the request and sets the title and description from keys built by the overridable prefix
 * methods. For each level it builds a dictionary holding the level name, a description text and a
 * visible flag, and appends it to itemList. It then hands CellOfList and GetTotalNum to the table
 * view and reloads it, so the table reads rows from itemList on demand. Subclasses change the key
 * prefix, start level, maximum level and new-description switch through the virtual members.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;
using System.Collections;

public class MoreInfoMediator : DialogMediator<MoreInfoPanel>
{
	public const string NAME = "moreinformationDialogMediator";
	public DialogsProxy dialogProxy;
	/// <summary>
	/// Rows shared by two steps: OnDialogCreated appends one Dictionary&lt;string,string&gt; per
	/// level, and the table callbacks read them by row index.
	/// </summary>
	private ArrayList itemList = new ArrayList();

	public ArrayList ItemList { get { return itemList; } }

	public MoreInfoMediator() : base(NAME, "moreinformationDialog")
	{
	}

	public MoreInfoMediator (string name, string dialogId) : base(name, dialogId)
	{
	}
	
	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		switch(notification.Name)
		{
		case "dialogSystem_closeCurrentDialog":
			break;
		}
	}

	protected virtual string buildingPrefix()
	{
		return "buildings.";
	}

	/// <summary>
	/// Builds the key stem for a building type; with the default prefix, type Farm gives
	/// buildings.Farm, which GetTranslation later lowercases.
	/// </summary>
	protected virtual string buildingtypePrefix(string type)
	{
		return buildingPrefix() + type;
	}

	/// <summary>
	/// Level descriptions come from the buildings.classic keys only when this is true and the
	/// NEW_DESCRIPTION_STRING feature flag is also on.
	/// </summary>
	protected virtual bool needNewDesc
	{
		get { 
			return true; 
		}
	}

	/// <summary>
	/// First level listed in the dialog; the loop runs inclusively from here to
	/// GetBuildingMaxLevel.
	/// </summary>
	protected virtual int LevelStartIndex()
	{
		return 1;
	}

	protected override void OnDialogCreated(DialogOpeningRequestVO request)
	{
		base.OnDialogCreated(request);
        DialogContentComponent.RecordInfoPanelButtomPos();
        dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
		// The request must carry a BuildingVO. Its type drives every key below, and its level
		// picks the row flagged visible.
		BuildingVO building = request.Data as BuildingVO;
		
		int buildingLevel = GetBuildingMaxLevel(building.type);

		// Example: type Farm gives commonPrefix buildings.Farm., so the title key
		// buildings.Farm.name is looked up as buildings.farm.name.
		string commonPrefix = buildingtypePrefix (building.type) + ".";
		Dialog.Title = GetTranslation(commonPrefix + "name");
		DialogContentComponent.LevelName = GetTranslation("common.level");
		DialogContentComponent.DescriptionName = GetTranslation("common.description");
		DialogContentComponent.Description = GetTranslation(commonPrefix + "description");

		int startIndex = LevelStartIndex();
		for (int i = startIndex; i <= buildingLevel; i++)
		{
			// Zero-pads single-digit levels for translation keys: 7 becomes 07, while 12 stays 12;
			// the row name below keeps the unpadded form.
			string levelString = i >= 10 ? i.ToString() : "0" + i.ToString();
			Dictionary<string, string> item = new Dictionary<string, string>();
			item["name"] = i.ToString();

			// Description sources are tried in order: the flagged classic keys first, then the
			// manifest resourcebuild table when it has a row for type plus level (such as Farm3),
			// and otherwise per-type translation keys.
			if(ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.NEW_DESCRIPTION_STRING) && needNewDesc)
			{
				string strKey = "buildings.classic." + building.type + ".level";
				bool hasParm = ManifestProxy.manifestVO.DI18nParams != null && ManifestProxy.manifestVO.DI18nParams.Count > 0;
				bool hasParmByType = ManifestProxy.manifestVO.DI18nParams.ContainsKey(strKey);
				// The parameterised template is used only when the manifest holds a parameter set
				// under the shared key buildings.classic.<type>.level; otherwise the padded
				// per-level key, such as .level-07, is translated without parameters.
				if (hasParm && hasParmByType)
				{
					DI18nBuildingParamsVO paramsVO = ManifestProxy.manifestVO.DI18nParams[strKey] as DI18nBuildingParamsVO;
					// GetKeyParams supplies the values for level i that fill the shared template.
					Dictionary<string,object> paramsDictionary = paramsVO.GetKeyParams(i);
					item["desc"]=PrivetorUtilities.DI18n.T(strKey, paramsDictionary);
				}
				else 
				{
					item["desc"]=PrivetorUtilities.DI18n.T("buildings.classic." + building.type + ".level-"+levelString);
				}
			} else if (ManifestProxy.manifestVO.resourcebuild != null && ManifestProxy.manifestVO.resourcebuild.Count > 0 && ManifestProxy.manifestVO.resourcebuild.ContainsKey(building.type+i.ToString())) {
				// Right now only the resource buildings have the parameters appended.
				// Apply parameters
				if (building.type == "Farm" || building.type == "Quarry" || building.type == "Mine" || building.type == "Lumbermill" || building.type == "Home") {
					//apply parameters
					switch (building.type) {
						// Each resource case reads its values from the resourcebuild row keyed by
						// type plus level and fills a lowercase template key; Home passes only
						// popmax.
						case "Farm":
							Dictionary<string,object> paramsDictionary = new Dictionary<string,object>();
							paramsDictionary.Add("labor", ManifestProxy.manifestVO.resourcebuild["Farm"+i.ToString()]["labor"]);
							paramsDictionary.Add("food", ManifestProxy.manifestVO.resourcebuild["Farm"+i.ToString()]["food"]);
							paramsDictionary.Add("foodcap", ManifestProxy.manifestVO.resourcebuild["Farm"+i.ToString()]["foodcap"]);
							item["desc"] = PrivetorUtilities.DI18n.T("buildings.farm.level", paramsDictionary);
							break;
						case "Quarry":
							paramsDictionary = new Dictionary<string,object>();
							paramsDictionary.Add("labor", ManifestProxy.manifestVO.resourcebuild["Quarry"+i.ToString()]["labor"]);
							paramsDictionary.Add("stone", ManifestProxy.manifestVO.resourcebuild["Quarry"+i.ToString()]["stone"]);
							paramsDictionary.Add("stonecap", ManifestProxy.manifestVO.resourcebuild["Quarry"+i.ToString()]["stonecap"]);
							item["desc"] = PrivetorUtilities.DI18n.T("buildings.quarry.level", paramsDictionary);
							break;
						case "Mine":
							paramsDictionary = new Dictionary<string,object>();
							paramsDictionary.Add("labor", ManifestProxy.manifestVO.resourcebuild["Mine"+i.ToString()]["labor"]);
							paramsDictionary.Add("metal", ManifestProxy.manifestVO.resourcebuild["Mine"+i.ToString()]["metal"]);
							paramsDictionary.Add("metalcap", ManifestProxy.manifestVO.resourcebuild["Mine"+i.ToString()]["metalcap"]);
							item["desc"] = PrivetorUtilities.DI18n.T("buildings.mine.level", paramsDictionary);
							break;
						case "Lumbermill":
							paramsDictionary = new Dictionary<string, object>();
							paramsDictionary.Add("labor", ManifestProxy.manifestVO.resourcebuild["Lumbermill"+i.ToString()]["labor"]);
							paramsDictionary.Add("lumber", ManifestProxy.manifestVO.resourcebuild["Lumbermill"+i.ToString()]["lumber"]);
							paramsDictionary.Add("lumbercap", ManifestProxy.manifestVO.resourcebuild["Lumbermill"+i.ToString()]["lumbercap"]);
							item["desc"] = PrivetorUtilities.DI18n.T("buildings.lumbermill.level", paramsDictionary);
							break;
						case "Home":
							paramsDictionary = new Dictionary<string,object>();
							paramsDictionary.Add("popmax", ManifestProxy.manifestVO.resourcebuild["Home"+i.ToString()]["popmax"]);
							item["desc"] = PrivetorUtilities.DI18n.T("buildings.home.level", paramsDictionary);
							break;
					}

				}
				else 
				{// Not resource buildings, process with DI18n
					// Types outside the five resource names use translation keys here; Garrison
					// levels 19 and 20 use a key with a -new suffix.
					if (building.type ==  "Garrison")
					{
						if (i ==19 || i == 20 )
						{
							item["desc"] = GetTranslation(commonPrefix + "level-" + levelString + "-new");
						}
						else
						{
							item["desc"] = GetTranslation(commonPrefix + "level-" + levelString);
						}
					}
					else if( building.type == "Hospital" && building.location == "alliance_base")
					{
						bool enabled = SanctuaryProxy.Enabled();
						if( i == 3 || i == 7 )
						{
							// The alliance-base hospital has only two texts per mode: levels 3 and
							// 7 use 03, every other level uses 01, each prefixed with f when
							// SanctuaryProxy reports enabled. This key goes straight to DI18n.T
							// without lowercasing, so level 7 with it enabled reads
							// buildings.Hospital.level-f03.
							levelString = enabled ? "f03" : "03";
						}
						else
						{
							levelString = enabled ? "f01" : "01";
						}

						Dictionary<string, object> parameters = new Dictionary<string, object>();
						var config = AllianceBaseCSV.DT_ALLIANCEBASE_HOSPITAL_BONUS.GetItem<CSV_AllianceBase_HospitalBonus>(i.ToString());
						// resource_rate is scaled to a whole percent by truncation, so 0.25 gives
						// 25; both formats print it without decimals.
						int percentValue = (int)(config.resource_rate * 100f);
						parameters.Add("percent", percentValue < 10 ? percentValue.ToString("0") : percentValue.ToString("00"));
						parameters.Add("number", config.capacity.ToString());
						// The exchange quantity is supplied only in enabled mode, the one that
						// uses the f-prefixed texts.
						if( enabled )
						{
							parameters.Add("quntity", config.altar_stone_exchange_qty.ToString());
						}

						item["desc"] = PrivetorUtilities.DI18n.T(commonPrefix + "level-" + levelString, parameters);
					}
					else
					{
						item["desc"] = GetTranslation(commonPrefix + "level-" + levelString);
					}
				}
			}
			else
			{// Not resource buildings, process with  DI18n
				// Reached when the flagged path is off and resourcebuild has no row for type plus
				// level; it applies the same Garrison, hospital and default rules as the branch
				// above.
				if (building.type ==  "Garrison")
				{
					if (i ==19 || i == 20 )
					{
						item["desc"] = GetTranslation(commonPrefix + "level-" + levelString + "-new");
					}
					else
					{
						item["desc"] = GetTranslation(commonPrefix + "level-" + levelString);
					}
				}
				else if(building.type == "Hospital" && building.location == "alliance_base")
				{
					bool enabled = SanctuaryProxy.Enabled();
					if( i == 3 || i == 7 )
					{
						levelString = enabled ? "f03" : "03";
					}
					else
					{
						levelString = enabled ? "f01" : "01";
					}
					
					Dictionary<string, object> parameters = new Dictionary<string, object>();
					var config = AllianceBaseCSV.DT_ALLIANCEBASE_HOSPITAL_BONUS.GetItem<CSV_AllianceBase_HospitalBonus>(i.ToString());
					int percentValue = (int)(config.resource_rate * 100f);
					parameters.Add("percent", percentValue < 10 ? percentValue.ToString("0") : percentValue.ToString("00"));
					parameters.Add("number", config.capacity.ToString());
					if( enabled )
					{
						parameters.Add("quntity", config.altar_stone_exchange_qty.ToString());
					}
					
					item["desc"] = PrivetorUtilities.DI18n.T(commonPrefix + "level-" + levelString, parameters);
				}
				else
				{
					item["desc"] = GetTranslation(commonPrefix + "level-" + levelString);
				}
			}
			
			// These three types replace whatever description was set above, taking their numbers
			// from their own tables keyed by level.
			if (building.type == "Basilica") {
				CSV_Soul_Slot soulConfig = SoulProxy.GetSoulSlotItem(i);
				item["desc"] = PrivetorUtilities.DI18n.T ("buildings.basilica.level", 
					new Dictionary<string, object> ()
						{
						{"inlaid", soulConfig.slots.ToString () },
						{"level", soulConfig.max_level.ToString () },
				});
			} else if (building.type == "Grotto") {
				float buff = GrottoDataTables.TBuff.GetItem<CSV_GROTTO_BUFF>(i.ToString()).buff;
				// The table buff is a fraction added to 1 and shown as a percent: a buff of 0.5
				// gives the value 150.
				buff = 1f + buff;
				var parameters = new Dictionary<string, object>() { {"value", buff * 100f + string.Empty} };
				item["desc"] = PrivetorUtilities.DI18n.T("buildings.alliancerelic.level", parameters);
			} else if (building.type == "Altar") {
				CSV_SANCTUARY_REVIVEDATA reviveData = SanctuaryTables.DT_AltarReviveData.GetItem<CSV_SANCTUARY_REVIVEDATA>(i.ToString());
				Dictionary<string, object> parameter = new Dictionary<string, object>() { {"number", reviveData.max_revive.ToString()}, {"percent", reviveData.revive_buf.ToString()}};
				// The key resolves to buildings.altar.level.
				item["desc"] = PrivetorUtilities.DI18n.T("buildings." + "Altar".ToLower() + ".level", parameter);
			}
			// Only the row that matches the building's current level gets visible set to the
			// string true.
			item["visible"] = i == building.level ? "true" : "false";
			itemList.Add(item);
		}

		// The callbacks are attached only after itemList is complete, so ReloadData sees every
		// row.
		DialogContentComponent.tableView.itemForRowAtIndexPath = CellOfList;
		DialogContentComponent.tableView.numOfRows = GetTotalNum;
		DialogContentComponent.tableView.ReloadData();
		
	}
	
	/// <summary>
	/// Lowercases the whole key, so mixed-case type names map to lowercase keys, unlike the direct
	/// DI18n.T calls above.
	/// </summary>
	private static string GetTranslation(string key)
	{
		return PrivetorUtilities.DI18n.T(key.ToLower());
	}

	protected virtual int GetBuildingMaxLevel(string buildingType)
	{
		// Returns the length of the manifest's levels array minus one, so an array of 11 entries
		// gives a maximum level of 10.
		return ManifestProxy.manifestVO.buildings[buildingType].levels.Length - 1;
	}

	/// <summary>
	/// Reuses a dequeued MoreInfoItem or creates one from itemTemplate at the local origin, and
	/// binds row data only when the index falls within itemList.
	/// </summary>
	private ListItem CellOfList(TableView tableView, int index)
	{	
		// Prepare the list item
		MoreInfoItem item = tableView.DequeueReusableItem(MoreInfoItem.TypeName) as MoreInfoItem;
		
		// If this is a fresh one, instantiate a new item 
		if (item == null)
		{
			item = tableView.CreatNewItem(DialogContentComponent.itemTemplate) as MoreInfoItem;
			item.transform.localPosition = Vector3.zero;
		}
		if(itemList!=null && index < itemList.Count)
		{
			item.Data = itemList[index];
			//update Content
			item.UpdateContent();
		}
		
		return item;
	}

	private int GetTotalNum(TableView tableView)
	{
		// Row count for the table, or zero when there is no list.
		return itemList!=null? itemList.Count:0;
	}
}
