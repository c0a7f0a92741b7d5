/// <summary>
/// Loads CSV game data tables into KBN.DataTable.DataTable objects and publishes them through
/// static fields, properties and other classes' static members. ReadGameDataTables2 and
/// ReadAllAvADataTables2 start loads through ReadCSV and ReadFromOTA. Those fetch a TextAsset by
/// name from AssetManagerInternal and fall back to a Resources copy located through
/// otaResName2LocalUrl. The AvA properties instead load lazily from Resources on first read, using
/// the GdsPostfix and MapType stored by ReadAllAvADataTables2, and their setters let the load
/// callbacks replace those copies. ClearAvATables resets the six tables that ReadAllAvADataTables2
/// checks, so the next read or call loads them again.
/// </summary>
public class CSVReader
{
        public static KBN.DataTable.DataTable dragonAdvTable;
        public static KBN.DataTable.DataTable DT_ItemRelatedTables;
        public static KBN.DataTable.DataTable DT_QUEST_ITEM_TABLE;
        public static KBN.DataTable.DataTable DT_ALLIANCE_SIGNIN_REALM;
        public static KBN.DataTable.DataTable DT_ALLIANCE_SIGNIN_REWARD;
        /// <summary>
        /// Maps each asset name to its Resources path without extension. ReadLocal indexes it
        /// directly, so any name given to ReadLocal, including "ava_maps_" plus a map type, must be
        /// a key here or the Dictionary indexer throws KeyNotFoundException.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<string, string> otaResName2LocalUrl = new System.Collections.Generic.Dictionary<string, string> {
        {    "ava_tile", "Data/AvA/ava_tile" },
        {    "ava_map_areas", "Data/AvA/ava_map_areas" },
        {    "ava_tier", "Data/AvA/ava_tier" },
        {   "ava_limit", "Data/AvA/ava_limit" },
        {    "map_num_multiplier" , "Data/AvA/map_num_multiplier" },
        {   "alliance_flag", "Data/AvA/alliance_flag" },
        {   "original_dragon_skill_level", "Data/AvA/original_dragon_skill_level" },
        {   "ava_maps_areas" , "Data/AvA/ava_maps_areas"},
        {   "ava_maps_desert", "Data/AvA/ava_maps_desert" },
        {   "ava_maps_grassland", "Data/AvA/ava_maps_grassland" },

		{   "alliance_base_shop" , "Data/Alliancebase/alliance_base_shop" },
        {    "alliancebase_building_level" , "Data/Alliancebase/alliancebase_building_level" },
        {    "alliancebase_creat" , "Data/Alliancebase/alliancebase_creat" },
        {    "alliancebase_donate" , "Data/Alliancebase/alliancebase_donate" },
        {    "alliancebase_research" , "Data/Alliancebase/alliancebase_research" },
        {    "alliance_hospital_bonus" , "Data/Alliancebase/alliance_hospital_bonus" },

        {   "quest" , "Data/Quest/quest" },

        {   "soul_buff" , "Data/Soul/soul_buff" },
        {   "soul_set" , "Data/Soul/soul_set" },
        {   "soul_slot" , "Data/Soul/soul_slot" },

        {   "relic_buff_of_building" , "Data/Other/relic_buff_of_building" },
        {   "relic_production" , "Data/Other/relic_production" },
        {   "alliance_sign_in_realm", "Data/Other/alliance_sign_in_realm" },			
        {   "alliance_sign_in_reward", "Data/Other/alliance_sign_in_reward" },   
        {   "activities",  "Data/Other/activities" },
        {   "daily_sale_item", "Data/Other/daily_sale_item" },

        {   "altar",  "Data/Sanctuary/altar" },
        {   "hospital_for_altar", "Data/Sanctuary/hospital_for_altar" },
        {   "unit", "Data/Sanctuary/unit" },
        {   "altar_buy_stone", "Data/Sanctuary/altar_buy_stone" },
        {   "altar_exchange_stone", "Data/Sanctuary/altar_exchange_stone" },      
        {   "chat_white_list_new", "Data/Other/chat_white_list_new" },  
        {   "adv_item", "Data/Troopadv/adv_item" },  
        {   "adv_troop" , "Data/Troopadv/adv_troop"},
        {   "adv_item_qty" , "Data/Troopadv/adv_item_qty"},
		
        {   "item_related", "Data/Other/item_related" },
        {   "adv_dragon", "Data/Other/adv_dragon" },  

        {   "world_chat_level_limit", "Data/Other/world_chat_level_limit"}, 
        {   "general_unlock_slot_item_use", "Data/Other/general_unlock_slot_item_use"} 
    };

        /// <summary>
        /// Holds the suffix last passed to ReadAllAvADataTables2 or ReadGameDataTables2. The lazy
        /// AvA getters pass it to ReadLocal, so a table read before either call is looked up only
        /// at its unsuffixed path.
        /// </summary>
        private static string GdsPostfix = string.Empty;
        /// <summary>
        /// Set only by ReadAllAvADataTables2. DT_AVA_MAP_DATA builds "ava_maps_" + MapType from it,
        /// so while it is still empty that name is not a key of otaResName2LocalUrl and the getter
        /// throws.
        /// </summary>
        private static string MapType = string.Empty;
        #region AvA tables
        private static KBN.DataTable.DataTable dt_ava_tile;
        /// <summary>
        /// Each AvA property below follows this pattern: a null field triggers a synchronous
        /// Resources read, and the setter lets ReadFromOTA callbacks and ClearAvATables replace or
        /// reset the cached table.
        /// </summary>
        public static KBN.DataTable.DataTable DT_AVA_Tile { 
			get{
				if(dt_ava_tile == null){
					dt_ava_tile = ReadLocal<CSV_Tile>("ava_tile", GdsPostfix, new int[]{0});
				}
				return dt_ava_tile;
			}
			set {
				dt_ava_tile = value;
			}
		}

        private static KBN.DataTable.DataTable dt_ava_map_areas;
		public static KBN.DataTable.DataTable DT_AVA_MAP_AREAS { 
			get{
				if(dt_ava_map_areas == null){
					dt_ava_map_areas = ReadLocal<CSV_Map_Areas>("ava_map_areas", GdsPostfix, new int[]{0,1});
				}
				return dt_ava_map_areas;
			}
			set {
				dt_ava_map_areas = value;
			}
		}

        private static KBN.DataTable.DataTable dt_ava_map_data;
		public static KBN.DataTable.DataTable DT_AVA_MAP_DATA { 
			get{
				if(dt_ava_map_data == null){
					// Uses key indices 2 and 3. With MapType "desert" this reads
					// Data/AvA/ava_maps_desert, trying the _GdsPostfix variant first when a
					// postfix is set.
					dt_ava_map_data = ReadLocal<CSV_Map_Data>("ava_maps_" + MapType, GdsPostfix, new int[]{2,3});
				}
				return dt_ava_map_data;
			}
			set {
				dt_ava_map_data = value;
			}
		}

        private static KBN.DataTable.DataTable dt_ava_tier;
        public static KBN.DataTable.DataTable DT_AVA_TIER { 
			get{
				if(dt_ava_tier == null){
					dt_ava_tier = ReadLocal<CSV_Tier>("ava_tier", GdsPostfix, new int[]{0});
				}
				return dt_ava_tier;
			}
			set {
				dt_ava_tier = value;
			}
		}

        private static KBN.DataTable.DataTable dt_ava_limit;
		public static KBN.DataTable.DataTable DT_AVA_LIMIT { 
			get{
				if(dt_ava_limit == null){
					dt_ava_limit = ReadLocal<CSV_Limit>("ava_limit", GdsPostfix, new int[]{0});
				}
				return dt_ava_limit;
			}
			set {
				dt_ava_limit = value;
			}
		}

        private static KBN.DataTable.DataTable dt_alliance_flag;
        public static KBN.DataTable.DataTable DT_ALLIANCE_FLAG { 
			get{
				if(dt_alliance_flag == null){
					// Unlike the other AvA tables, this one and DT_ORIGINAL_DRAGON_SKILL_LEVEL are
					// loaded by ReadGameDataTables2, and ClearAvATables does not reset them.
					dt_alliance_flag = ReadLocal<CSV_AllianceFlag>("alliance_flag", GdsPostfix, new int[]{0});
				}
				return dt_alliance_flag;
			}
			set {
				dt_alliance_flag = value;
			}
		}

        private static KBN.DataTable.DataTable dt_map_num_multiplier;
		public static KBN.DataTable.DataTable DT_MAP_NUM_MULTIPLIER { 
			get{
				if(dt_map_num_multiplier == null){
					dt_map_num_multiplier = ReadLocal<CSV_MapNumMultiplier>("map_num_multiplier", GdsPostfix, new int[]{0,1});
				}
				return dt_map_num_multiplier;
			}
			set {
				dt_map_num_multiplier = value;
			}
		}
        private static KBN.DataTable.DataTable dt_original_dragon_skill_level;
		public static KBN.DataTable.DataTable DT_ORIGINAL_DRAGON_SKILL_LEVEL { 
			get{
				if(dt_original_dragon_skill_level == null){
					dt_original_dragon_skill_level = ReadLocal<CSV_ORIGINAL_DRAGON_SKILL_LEVEL>("original_dragon_skill_level", GdsPostfix, new int[]{0,1});
				}
				return dt_original_dragon_skill_level;
			}
			set {
				dt_original_dragon_skill_level = value;
			}
		}
        #endregion

        /// <summary>
        /// Stores the postfix and map type used by the lazy getters, then requests the six AvA
        /// tables. Each callback assigns through the property setter, which replaces any copy a
        /// getter already loaded from Resources.
        /// </summary>
        public static void ReadAllAvADataTables2(string gdsPostfix, string mapType)
        {
            // Returns early once all six tables are set, so a different gdsPostfix or mapType has
            // no effect until ClearAvATables nulls them. If only some are set, all six are
            // requested again.
            if (dt_ava_tile != null && dt_ava_map_areas != null && dt_ava_map_data != null && dt_ava_tier != null && dt_ava_limit != null && dt_map_num_multiplier != null)
            {
                return;
            }

            GdsPostfix = gdsPostfix;
            MapType = mapType;
            ReadFromOTA<CSV_Tile>("ava_tile", gdsPostfix, delegate(KBN.DataTable.DataTable obj)
            {
               DT_AVA_Tile = obj;
            }, null, new int[]{0});

            ReadFromOTA<CSV_Map_Areas>("ava_map_areas", gdsPostfix, delegate(KBN.DataTable.DataTable obj)
            {
               DT_AVA_MAP_AREAS = obj;
            }, null, new int[]{0,1});

            ReadFromOTA<CSV_Map_Data>("ava_maps_" + mapType, gdsPostfix, delegate(KBN.DataTable.DataTable obj)
            {
                DT_AVA_MAP_DATA = obj;
            }, null, new int[2]{2,3});

            ReadFromOTA<CSV_Tier>("ava_tier", gdsPostfix, delegate(KBN.DataTable.DataTable obj)
            {
               DT_AVA_TIER = obj;
            }, null, new int[]{0});

            ReadFromOTA<CSV_Limit>("ava_limit", gdsPostfix, delegate(KBN.DataTable.DataTable obj)
            {
               DT_AVA_LIMIT = obj;
            }, null, new int[]{0});

            ReadFromOTA<CSV_MapNumMultiplier>("map_num_multiplier", gdsPostfix, delegate(KBN.DataTable.DataTable obj)
            {
               DT_MAP_NUM_MULTIPLIER = obj;
            }, null, new int[2]{0,1});
        }

        /// <summary>
        /// Loads the general game tables. Every ReadCSV call here passes ota true, so each load
        /// goes through ReadFromOTA, and its result reaches the static fields and proxies only when
        /// its callback runs. Several tables pass an empty string instead of gdsPostfix, so only
        /// their base asset is requested.
        /// </summary>
        public static void ReadGameDataTables2(string gdsPostfix)
		{
            GdsPostfix = gdsPostfix;
            // A postfix of "f" is replaced by an empty one for this table alone, so "adv_dragon"
            // is requested rather than "adv_dragon_f". The table uses key indices 0 and 1 and is
            // also given to ManifestProxy.manifestVO.InitDragonHighLevels.
            ReadCSV<DragonAdvLevelTemplateVO>("adv_dragon", gdsPostfix == "f" ? string.Empty : gdsPostfix, (KBN.DataTable.DataTable table) => {
                    dragonAdvTable = table;
                    ManifestProxy.manifestVO.InitDragonHighLevels(table);
                }, 
                null, 
                true, 
                0, 
                1);
            ReadCSV<CSV_Quest_ItemTable>("quest", gdsPostfix, delegate(KBN.DataTable.DataTable table)
		        {
			        DT_QUEST_ITEM_TABLE = table;
		        }, null, true, 0);

            ReadFromOTA<CSV_AllianceFlag>("alliance_flag", gdsPostfix, delegate(KBN.DataTable.DataTable obj)
            {
               DT_ALLIANCE_FLAG = obj;
            }, null, 0);

            ReadFromOTA<CSV_ORIGINAL_DRAGON_SKILL_LEVEL>("original_dragon_skill_level", gdsPostfix, delegate(KBN.DataTable.DataTable obj)
            {
                DT_ORIGINAL_DRAGON_SKILL_LEVEL = obj;
            }, null, new int[]{0,1});

                ReadCSV<CSV_Moderator_List>("chat_white_list_new", string.Empty, (KBN.DataTable.DataTable t) =>
                {
                    t.Each((KBN.DataTable.IDataItem item) =>
                    {
						// The dictionary is created on the first row rather than up front, so an
						// empty table leaves newWhiteChatList unchanged, possibly null.
						if(ApplicationVO.newWhiteChatList == null)
						{
							ApplicationVO.newWhiteChatList = new System.Collections.Generic.Dictionary<string, string>();
						}
						CSV_Moderator_List moderator = item as  CSV_Moderator_List;
						// Key and value are the realm id and user id joined by an underscore:
						// realm 12 and user 345 give "12_345". A repeated pair overwrites the same
						// entry.
						string mix_id = moderator.realm_id + "_"+ moderator.user_id;
						ApplicationVO.newWhiteChatList[mix_id] = mix_id;
                    });
                }, null, true, new int[]{0,1});

			ReadCSV<CSV_World_Chat_Lv>("world_chat_level_limit", string.Empty, (KBN.DataTable.DataTable t) =>{
				t.Each((KBN.DataTable.IDataItem item) =>
				{
					CSV_World_Chat_Lv lv = item as CSV_World_Chat_Lv;
					// Rows sharing a server_type overwrite each other, so the last one read wins.
					ApplicationVO.worldChatLvLimit[lv.server_type] = lv.level;
				});
			}, null, true, new int[1]{0});

			ReadCSV<CSV_General_Unlock_Slot_Item>("general_unlock_slot_item_use", string.Empty, (KBN.DataTable.DataTable t) =>{
				t.Each((KBN.DataTable.IDataItem item) =>
				{
					CSV_General_Unlock_Slot_Item cguusi = item as CSV_General_Unlock_Slot_Item;		
					// Only rows of quality 3 and 4 are stored, each in its own lookup indexed by
					// the row's index. Rows of any other quality are skipped.
					if(cguusi.quality == 3){			
						GeneralProxy.unlock_slot_item3[cguusi.index] = cguusi.item_use;
					}
					else if(cguusi.quality == 4){
						GeneralProxy.unlock_slot_item4[cguusi.index] = cguusi.item_use;
					}
                });
			}, null, true, new int[1]{0});

            ReadSoulDataTables(gdsPostfix);

            ReadSevenLoginRewardAndAllianceSigninDataTables();

            AllianceBaseCSV.ReadCSVTables(gdsPostfix, true);

            ReadGrottoTables(gdsPostfix);

            ReadNewFestival(string.Empty);

            ReadCSV<CSV_ALLIANCE_SIGNIN_REALM>("alliance_sign_in_realm", string.Empty, (KBN.DataTable.DataTable table) =>
            {
                DT_ALLIANCE_SIGNIN_REALM = table;
            }, null, true, 0);
            ReadCSV<CSV_ALLIANCE_SIGNIN_REWARD>("alliance_sign_in_reward", string.Empty, (KBN.DataTable.DataTable table) =>
            {
                DT_ALLIANCE_SIGNIN_REWARD = table;
            }, null, true, 0, 1);

            ReadCSV<CSV_ItemRelated>("item_related", string.Empty, delegate(KBN.DataTable.DataTable table) {
                DT_ItemRelatedTables = table;
            }, null, true, new int[1]{0});
		}
        private static void ReadNewFestival(string gdsPostfix)
        {
            // The festival config is requested only if ApplicationVO.fte_complete is already true
            // when ReadGameDataTables2 runs.
            if(ApplicationVO.fte_complete)
            {
                NewFestivalProxy.Instance.LoadConfig(gdsPostfix);
            }
        }
        private static void ReadSevenLoginRewardAndAllianceSigninDataTables()
        {
            SevenLoginRewardProxy.Instance.ReadSevenTables(true);
        }
        private static void ReadGrottoTables(string gdsPostfix)
        {
            ReadCSV<CSV_GROTTO_BUFF>("relic_buff_of_building", gdsPostfix, delegate(KBN.DataTable.DataTable t)
            {
                GrottoDataTables.TBuff = t;
            }, null, true, 0);
            ReadCSV<CSV_GROTTO_PRODUCTION>("relic_production", gdsPostfix, delegate (KBN.DataTable.DataTable t) 
            {
                GrottoDataTables.TProduction = t;
            }, null, true, 0);

            JsonReaderFromOut.ReadJson<GrottoConfig>("relic_config", gdsPostfix, delegate (GrottoConfig config)
            {
                GrottoDataTables.Config = config;
            }, null, true);
       }

        private static void ReadSoulDataTables(string gdsPostfix)
        {
            // The soul tables use key index 1, and soul_buff also uses index 2.
            ReadCSV<CSV_Soul_Buf>("soul_buff", gdsPostfix, delegate(KBN.DataTable.DataTable t)
            {
                SoulDataTables.TSoulBuff = t;
            }, null, true, 1, 2);
            ReadCSV<CSV_Soul_Set>("soul_set", gdsPostfix, delegate(KBN.DataTable.DataTable t)
            {
                SoulDataTables.TSoulSet  = t;
            }, null, true, 1);
            ReadCSV<CSV_Soul_Slot>("soul_slot", gdsPostfix, delegate(KBN.DataTable.DataTable t)
            {
                SoulDataTables.TSoulSlot = t;
            }, null, true, 1);
        }

        /// <summary>
        /// With ota true, the load goes to ReadFromOTA, which calls the callbacks itself. Otherwise
        /// ReadLocal runs synchronously and its table goes to callback, or failCallBack runs when
        /// no Resources asset exists. Either callback may be null in this branch.
        /// </summary>
        public static void ReadCSV<T>(string csvName, string gdsPostfix, System.Action<KBN.DataTable.DataTable> callback, System.Action failCallBack, bool ota, params int[] keyIndices) where T : KBN.DataTable.IDataItem, new()
		{
            if (ota)
            {
                ReadFromOTA<T>(csvName, gdsPostfix, callback, failCallBack, keyIndices);
            }
            else
            {
                KBN.DataTable.DataTable t = ReadLocal<T>(csvName, gdsPostfix, keyIndices);
                if (t != null)
                {
                    if (null != callback)
                    {
                        callback(t);
                    }
                }
                else
                {
                    if (failCallBack != null)
                    {
                        failCallBack();
                    }
                }
            }
		}

        /// <summary>
        /// Requests assetName, or assetName_gdsPostfix when a postfix is given, as a TextAsset and
        /// parses it with the given key indices before passing the table to callback. If the load
        /// fails, it falls back to ReadLocal and calls failCallBack only when that also returns
        /// null.
        /// </summary>
        public static void ReadFromOTA<T>(string assetName, string gdsPostfix, System.Action<KBN.DataTable.DataTable> callback, System.Action failCallBack, params int[] keyIndices) where T : KBN.DataTable.IDataItem, new()
        {
            // A temporary GameObject named after the requested asset is handed to LoadAsset, and
            // every branch of the load callback destroys it.
            var holder = new UnityEngine.GameObject();
            holder.name = assetName;
            if (!string.IsNullOrEmpty(gdsPostfix))
            {
                // For example, "soul_set" with postfix "x" requests "soul_set_x"; a null or empty
                // postfix requests the plain name.
                holder.name = assetName + "_" + gdsPostfix;
            }
            AssetManagerInternal.Instance.LoadAsset(holder, holder.name, null, typeof(UnityEngine.TextAsset), delegate(UnityEngine.Object obj)
                {
                    if (obj)
                    {
                        var t = obj as UnityEngine.TextAsset;
                        var table = new KBN.DataTable.DataTable();
                        table.UpdateItemsFromString<T>(t.text, keyIndices);
                        callback(table);

                        UnityEngine.Resources.UnloadAsset(t);
                        UnityEngine.Object.Destroy(holder);
                    }
                    else
                    {
                       Debuger.LogWarning("load " + holder.name + " error in ReadFromOTA");
                       // The fallback passes assetName rather than holder.name, because ReadLocal
                       // adds the suffix itself and needs the plain name as a map key.
                       var table = ReadLocal<T>(assetName, gdsPostfix, keyIndices);
                       if (table == null)
                       {
                            UnityEngine.Object.Destroy(holder);
                            Debuger.LogWarning("the gds " + holder.name + " cannot read from local too");
                            if (failCallBack != null)
                            {
                                failCallBack();
                            }                
                            return;
                       }
                       else
                       {
                         callback(table);                
                         UnityEngine.Object.Destroy(holder);
                       }
                    }
                }, 
                // will unload in this finnal callback manually.
                false);
        }

        /// <summary>
        /// Resolves the Resources path and, when a postfix is given, prefers the suffixed file:
        /// "quest" with postfix "x" tries Data/Quest/quest_x, then Data/Quest/quest. Returns null
        /// only when neither exists.
        /// </summary>
        public static KBN.DataTable.DataTable ReadLocal<T>(string assetName, string gdsPostfix, params int[] keyIndices) where T : KBN.DataTable.IDataItem, new()
        {
            string url = otaResName2LocalUrl[assetName];

            if (string.IsNullOrEmpty(gdsPostfix))
            {
                return ReadLocal<T>(url, keyIndices);
            }
            else
            {
                var table = ReadLocal<T>(url + "_" + gdsPostfix, keyIndices);
                if (table == null)
                {
                    table = ReadLocal<T>(url, keyIndices);
                }
                return table;
            }
        }

        /// <summary>
        /// Returns null when no TextAsset exists at the path. Otherwise it parses the text into a
        /// new table and unloads the asset.
        /// </summary>
        private static KBN.DataTable.DataTable ReadLocal<T>(string csvURL, params int[] keyIndices) where T : KBN.DataTable.IDataItem, new()
		{
			var t = UnityEngine.Resources.Load(csvURL) as UnityEngine.TextAsset;
			if(t == null)
			{
				return null;
			}
			string csvRawString = t.text;
			var table = new KBN.DataTable.DataTable();
			table.UpdateItemsFromString<T>(csvRawString, keyIndices);
			UnityEngine.Resources.UnloadAsset(t);
			return table;
		}

        /// <summary>
        /// Nulls the six tables that ReadAllAvADataTables2 checks, so the next property read
        /// reloads from Resources and the next ReadAllAvADataTables2 call requests them again.
        /// </summary>
        public static void ClearAvATables()
        {
            DT_AVA_Tile = null;
            DT_AVA_MAP_AREAS = null;
            DT_AVA_MAP_DATA = null;
            DT_AVA_TIER = null;
            DT_AVA_LIMIT = null;
            DT_MAP_NUM_MULTIPLIER = null;
        }
}
