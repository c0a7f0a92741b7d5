/*
 * Builds JSON response strings for game requests locally, from fixed JSON fragments plus state
 * read from the manifest, city and player proxies that the Facade returns. Each public handler
 * takes a request URL and a parameter map and parses what it needs from them. It may then change
 * shared state: the buildingsJSON list, the player's completed and claimed quest lists, or the
 * Great Dragon level. Last, it hands a body fragment to CreateJSONResponse, which wraps it in a
 * top-level object. The quest bit strings are computed at that final wrap, so quest changes made
 * earlier in the same handler show up in that response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PureMVC.Patterns;

public class FTEOfflineResponseCallbacksProxy : Proxy
{
    public const string NAME = "fteOfflineResponseCallbacks";
    private const string CAPITAL_CITY_ID = "0";

    /// <summary>
    /// With Regex.Split, the captured groups are kept in the result, so
    /// "cities/12/buildings/5.json" splits to "", "cities/12/buildings", "/5", "" and index 2 holds
    /// the slot segment with its leading slash.
    /// </summary>
    public const string BUILDING_JOB_REQUEST_URL_PATTERN = @"(cities/\d+/buildings)(/\d+)*.json";
    /// <summary>
    /// Splitting "player_quests/claim.json?quest_name=farm_build_1" yields the text before the
    /// match, the prefix group, "farm_build_1", then the remainder, so index 2 is the quest name;
    /// \w+ stops at the first character that is not a letter, digit or underscore.
    /// </summary>
    public const string CLAIM_QUEST_REQUEST_URL_PATTERN = "(player_quests/claim.json\\?quest_name=)(\\w+)";

    /// <summary>
    /// Comma-separated building objects with no enclosing brackets, spliced into the buildings
    /// array by CreateCityJSON. BuildCityBuilding replaces or appends entries here, so changes last
    /// as long as this proxy instance.
    /// </summary>
    string buildingsJSON = @"{""type"":""Fortress"",""city_id"":6097,""level"":1,""location"":""city"",""slot"":0},{""type"":""Wall"",""city_id"":6097,""level"":1,""location"":""city"",""slot"":1},{""type"":""DragonKeep"",""city_id"":6097,""level"":1,""location"":""city"",""slot"":2},{""type"":""ScienceCenter"",""city_id"":6097,""level"":1,""location"":""city"",""slot"":3},{""type"":""OfficerQuarter"",""city_id"":6097,""level"":1,""location"":""city"",""slot"":4},{""type"":""MusterPoint"",""city_id"":6097,""level"":1,""location"":""city"",""slot"":5}, { ""type"": ""WaterDragonKeep"", ""city_id"": 6097, ""level"": 1, ""location"": ""city"", ""slot"": 31 }";

    public FTEOfflineResponseCallbacksProxy() : base(NAME)
    {
    }

    protected ManifestVO manifest {
        get {
            return (Facade.RetrieveProxy("ManifestProxy") as ManifestProxy).ManifestVO;
            }
    }

    protected CityProxy cityProxy {
        get {
            return Facade.RetrieveProxy("cityProxy") as CityProxy;
            }
    }

    /// <summary>
    /// The body must be one or more "key":value members without outer braces, because it is
    /// appended after a comma inside the single object built here.
    /// </summary>
    protected string CreateJSONResponse(string body) {
        string completedQuestsBitStr = PlayerQuestsVO.questsToBitStr(CompletedQuests);
        string claimedQuestsBitStr = PlayerQuestsVO.questsToBitStr(ClaimedQuests);

        string result = "{";
        result = result + "\"client_cachebreaker\":\"" + ApplicationVO.clientCachebreaker + "\"";
        result = result + ",\"timestamp\":" + ApplicationVO.CurrentServerTime;
        result = result + ",\"login_token\":null";
        result = result + ",\"force_upgrade\":false";
        result = result + ",\"locale_cachebreaker\":\"" + ApplicationVO.localeCachebreaker.ToString() + "\"";
        result = result + ",\"manifest_cachebreaker\":\"" + ApplicationVO.manifestCachebreaker.ToString() + "\"";
        result = result + ", \"player_quests\":{\"completed\":\"" + completedQuestsBitStr + "\",\"claimed\":\"" + claimedQuestsBitStr + "\"}";
        result = result + "," + body;
        result = result + "}";
        return result;
    }

    protected PlayerVO Player {
        get {
            return (Facade.RetrieveProxy("PlayerProxy") as PlayerProxy).PlayerVO;
        }
    }

    /// <summary>
    /// Returns the player's own list rather than a copy, so Add and Remove through this property
    /// change the PlayerVO; yields null when no player is loaded.
    /// </summary>
    protected List<string> CompletedQuests {
        get {
            return Player != null ? Player.completed_quests : null;
        }
    }

    /// <summary>
    /// Also returns the player's list itself, cast to List&lt;string&gt;, so ClaimQuest's Add
    /// changes player state.
    /// </summary>
    protected List<string> ClaimedQuests {
        get {
            return Player != null && Player.claimed_quests != null ? (List<string>)Player.claimed_quests : null;
        }
    }

    /// <summary>
    /// Needs a loaded player, since CompletedQuests is null otherwise; List allows the same name to
    /// be added twice.
    /// </summary>
    protected void SaveQuestAsComplete(string questName) {
        CompletedQuests.Add(questName);
    }

    /// <summary>
    /// Object members without braces: ClaimQuest wraps them in braces under "player", while
    /// UpdatePlayer passes them straight in as the response body.
    /// </summary>
    protected string playerJSON {
        get {
            return @"""id"":0,""title"":""translation missing: en.levels.level-001.title"",""level"":1,""might"":0,""name"":""Player"",""city_ids"":[0],""boosts"":{},""realm_id"":3,""realm_name"":""Three Kingdoms"",""last_login_at"":1352436780,""bookmarks"":{""presets"":{""cities"":[{""x"":615,""y"":34,""name"":""First City""}],""wilds"":[],""attackers"":[],""defenders"":[]},""customs"":[]},""alliance"":null,""alliance_role"":null,""research"":{},""items"":{""BeginnerChestOne"":1},""player_wildernesses"":[],""max_wildernesses"":1,""rubies"":0,""levelup_message"":[],""message_ids"":{""max_sys_msg_id"":0,""max_msg_id"":0},""has_new_message"":0,""current_npc_instance_id"":1,""npc_instance_reports"":null";
            }
    }

    /// <summary>
    /// The resources argument is added to the city's current amounts by CreateResourcesJSON, and
    /// the current buildingsJSON is embedded, so the output reflects every earlier
    /// BuildCityBuilding call.
    /// </summary>
    protected string CreateCityJSON(IDictionary<string, long> resources) {
        string resourcesJSON = CreateResourcesJSON(resources);
        return  
            @"{""type"":""Capital"",""id"":0," + DragonJson + "," + NewDragonJson + @",""x"":487,""y"":295,""name"":""First City"",""resource_rates"":{""gold"":{""production"":4,""unit_consumption"":0,""rate"":4,""boosts"":0,""capacity"":9999999999999999},""food"":{""base_rate"":100,""production"":0,""unit_consumption"":0,""stationed_consumption"":0,""rate"":100,""capacity"":50000,""research"":0,""wilderness"":0,""boosts"":0},""wood"":{""base_rate"":100,""production"":0,""rate"":100,""capacity"":50000,""research"":0,""wilderness"":0,""boosts"":0},""stone"":{""base_rate"":100,""production"":0,""rate"":100,""capacity"":50000,""research"":0,""wilderness"":0,""boosts"":0},""ore"":{""base_rate"":100,""production"":0,""rate"":100,""capacity"":50000,""research"":0,""wilderness"":0,""boosts"":0}},""slots"":{""city"":32,""field"":11,""waterdragon"": 12},""queue_lengths"":{""building"":1,""research"":1,""march"":1,""units"":0},""maximum_marches"":1,""maximum_troops"":10000,""march_speed_multiplier"":1.0,""max_wildernesses"":1,""population"":{""limit"":50,""current"":45,""laborers"":0,""armed_forces"":0,""rate"":0},""tax_rate"":10,""happiness"":90,""building_speed_multiplier"":1.0,""player_id"":6634, " + resourcesJSON + @",""buildings"":[" + buildingsJSON + @"],""jobs"":[],""generals"":[],""marches"":[],""stationed_marches"":[],""units"":{},""great_dragon"":{""type"":""GreatDragon"",""level"":1,""life"":0,""maximum_life"":0,""recovery_rate"":3600,""is_in_city"":true,""name"":""Great Dragon"",""armors"":{""helmet"":null,""claw"":null,""tail"":null,""body"":null},""transform"":0},""defended"":false,""protected"":false,""boosts"":{}}";
    }

    /// <summary>
    /// The same two-dragon list that NewDragonJson emits under "all_dragons"; only the Great Dragon
    /// level varies between calls.
    /// </summary>
    protected string DragonJson {
        get {
            return @"""dragons"": [ { ""type"": ""GreatDragon"", ""level"":" + GreatDragonLevel + @", ""life"": 0, ""maximum_life"": 0, ""recovery_rate"": 3600, ""is_in_city"": true, ""name"": ""Great Dragon"", ""armors"": { ""helmet"": null, ""claw"": null, ""tail"": null, ""body"": null }, ""transform"": 0 }, { ""type"": ""WaterDragon"", ""level"": 1, ""life"": 0, ""maximum_life"": 0, ""recovery_rate"": 3600, ""is_in_city"": true, ""name"": ""Great Dragon"", ""armors"": { ""helmet"": null, ""claw"": null, ""tail"": null, ""body"": null }, ""transform"": 0 } ]";
            }
    }

    protected string NewDragonJson {
        get {
            return @"""all_dragons"": [ { ""type"": ""GreatDragon"", ""level"":" + GreatDragonLevel + @", ""life"": 0, ""maximum_life"": 0, ""recovery_rate"": 3600, ""is_in_city"": true, ""name"": ""Great Dragon"", ""armors"": { ""helmet"": null, ""claw"": null, ""tail"": null, ""body"": null }, ""transform"": 0 }, { ""type"": ""WaterDragon"", ""level"": 1, ""life"": 0, ""maximum_life"": 0, ""recovery_rate"": 3600, ""is_in_city"": true, ""name"": ""Great Dragon"", ""armors"": { ""helmet"": null, ""claw"": null, ""tail"": null, ""body"": null }, ""transform"": 0 } ]";
            }
    }

    /// <summary>
    /// The getter falls back to 1 when no city is loaded, but the setter requires a city;
    /// GreatDragonLevel++ in BuildCityBuilding does a get followed by a set.
    /// </summary>
    protected int GreatDragonLevel {
        get {
            return cityProxy.City != null ? cityProxy.City.GetDragonByType("GreatDragon").level : 1;
            }
        set {
            cityProxy.City.GetDragonByType("GreatDragon").level = value;
            }
    }

    /// <summary>
    /// Widens each value into a new dictionary, so callers can reuse int-valued manifest data with
    /// CreateResourcesJSON; an empty input gives an empty result.
    /// </summary>
    static protected IDictionary<string, long> ConvertIntToLongResourcesDic(IDictionary<string, int> dic) {
        var result = new Dictionary<string, long>();
        foreach(KeyValuePair<string, int> pair in dic) {
            result[pair.Key] = (long)pair.Value;            
            }
        return result;
    }

    /// <summary>
    /// All five resource keys are always present, with any omitted amount left at zero.
    /// </summary>
    static protected IDictionary<string, long> CreateResourcesDictionary(long gold = 0, long food = 0, long wood = 0, long stone = 0, long ore = 0) {
        return new Dictionary<string, long> {
            { "gold", gold },
            { "food", food },
            { "wood", wood },
            { "stone", stone },
            { "ore", ore }
        };
    }

    /// <summary>
    /// Iterates the city's resources, or five zeros when there is none, adding the matching
    /// modifier amount to each. Modifier keys missing from that base are ignored. For example, city
    /// gold 100 with modifier gold -40 emits "gold" : 60.
    /// </summary>
    protected string CreateResourcesJSON(IDictionary<string, long> modifier) {
        ResourcesVO cityRes = cityProxy.CityResources;
        var defaultResources = cityRes != null ? cityRes.resources : CreateResourcesDictionary();
        string data = null;
        foreach(var resource in defaultResources) {
            var key = resource.Key;
            var value = resource.Value;
            if (modifier.ContainsKey(key))
                value += modifier[key];
            // Since data starts as null, the first pass opens the "resources" object and each
            // later pass prefixes a comma separator.
            data = data + (data != null ? " , " : @"""resources"" : { ") + @"""" + key + @""" : " + value;
        }
        data = data + " } ";
        return data;
    }

    /// <summary>
    /// Returns two members, "job" and "resources", for a caller to place inside its result object.
    /// The run_at value is current server time plus requirements.time, so time 1000 with duration
    /// 60 gives 1060.
    /// </summary>
    protected string CreateJobJSON(RequirementsVO requirements, int jobLevel, string queue, string jobArgs, string jobNodeBody) {
        int researchDuration = requirements.time;
        int jobTime = ApplicationVO.CurrentServerTime + researchDuration;
        // Copies the manifest's cost table, so negating amounts here leaves the manifest
        // unchanged; the negated costs make CreateResourcesJSON report resources after paying.
        var resourceNegativeValues = new Dictionary<string, int>(requirements.resources);
        // Loops over an array snapshot, so the loop is not enumerating the dictionary that it
        // writes into.
        foreach (var resource in resourceNegativeValues.ToArray()) {
            resourceNegativeValues[resource.Key] = -resource.Value;
            }
        string resourceJSON = CreateResourcesJSON(ConvertIntToLongResourcesDic(resourceNegativeValues));
        string jobObjectData = @"""job"":{" + jobNodeBody + @",""level"":" + jobLevel + @",""id"":""1435"",""city_id"":58,""queue"":""" + queue + @""",""args"":{" + jobArgs + @"},""run_at"":" + jobTime + @",""duration"":" + researchDuration + @"}," + resourceJSON;
        return jobObjectData;
    }

    /// <summary>
    /// A request carrying a building type starts a new building at level 1. Otherwise it upgrades
    /// the building found at the slot, and the new level indexes the manifest requirements.
    /// Upgrading a level-2 building at slot 7 gives newLevel 3. The response reports level 2, while
    /// the stored entry and the job both say 3.
    /// </summary>
    public string BuildCityBuilding(string url, IDictionary<string, string> requestParams) {
        string buildingType;
        // The slot comes from the form parameter when present, else from the URL; the trim removes
        // the slash kept by the split.
        string slotIndex = requestParams.ContainsKey("city_building[slot]")
            ? requestParams["city_building[slot]"]
            : Regex.Split(url, BUILDING_JOB_REQUEST_URL_PATTERN)[2].TrimStart('/');
        // When neither location key is present, the dictionary indexer throws
        // KeyNotFoundException.
        string location = requestParams.ContainsKey("city_building[location]") ? requestParams["city_building[location]"] : requestParams["location"];
        int newLevel;
        if (requestParams.ContainsKey("city_building[building_type]")) {
            buildingType = requestParams["city_building[building_type]"];
            newLevel = 1;
            }
        else {
            // Convert.ToInt32 throws FormatException if the slot text is not an integer.
            BuildingVO building = cityProxy.City.GetBuilding(Convert.ToInt32(slotIndex), location);
            buildingType = building.type;
            newLevel = building.level + 1;
            }
        RequirementsVO requirements = manifest.getBuildingManifestVO(buildingType).levels[newLevel];

        Func<int, string> formatJSON = (levelArg) => @"{""type"":""" + buildingType + @""",""city_id"":5946,""level"":" + levelArg + @",""location"":""" + location + @""",""slot"":" + slotIndex + @"}";

        string jobArgs = @"""building_type"":""Buildings::" + buildingType + "\",\"slot\":\"" + slotIndex + "\",\"id\":38636";
        string jobJSON = @"""slot"":" + slotIndex + @",""location"":""" + location + "\",\"building_type\":\"" + buildingType + "\"";
        string jobObjectData = CreateJobJSON(requirements, newLevel, "building", jobArgs, jobJSON);

        // The returned city_building shows the level before this job, so a brand-new building
        // reports level 0.
        string result = @"""result"":{""success"":true,""city_id"":5946,""city_building"":" + formatJSON(newLevel - 1) + ", " + jobObjectData + "}";
        // Matches one brace-delimited object with no nested braces that ends with the given
        // location and slot members. \s* allows spaced entries such as slot 31, and \s*\} after
        // the number keeps slot 3 from matching slot 31. Regex.Escape keeps request values from
        // acting as pattern syntax.
        string slotEntryPattern = @"\{[^{}]*""location""\s*:\s*""" + Regex.Escape(location) + @"""\s*,\s*""slot""\s*:\s*" + Regex.Escape(slotIndex) + @"\s*\}";
        buildingsJSON = Regex.IsMatch(buildingsJSON, slotEntryPattern)
            ? Regex.Replace(buildingsJSON, slotEntryPattern, formatJSON(newLevel))
            : buildingsJSON + "," + formatJSON(newLevel);

        // These side effects run after the stored entry is updated. A DragonKeep build raises the
        // Great Dragon level seen by later dragon JSON, and Farm or Home builds add a completed
        // quest that appears in this response's bit string.
        switch(buildingType) {
            case "Farm":
                SaveQuestAsComplete("farm_build_1");
                break;

            case "Home":
                SaveQuestAsComplete("home_build_1");
                break;

            case "DragonKeep":
                GreatDragonLevel++;
                break;
            }

        return CreateJSONResponse(result);
    }

    /// <summary>
    /// Looks the quest up by exact name and moves it from completed to claimed. Remove drops only
    /// the first occurrence and does nothing if the name is absent. The quest's reward is then
    /// added to the city's current resources in the returned city.
    /// </summary>
    public string ClaimQuest(string url, IDictionary<string, string> requestParams) {
        string questName = Regex.Split(url, CLAIM_QUEST_REQUEST_URL_PATTERN)[2];
        QuestVO manifestQuest = null;
        foreach(KeyValuePair<string, QuestVO> questPair in manifest.AllQuests) {
            if (questPair.Key == questName) {
                manifestQuest = questPair.Value;
                break;
                }
            }

        CompletedQuests.Remove(questName);
        ClaimedQuests.Add(questName);

        string resourceJSON = CreateCityJSON(ConvertIntToLongResourcesDic(manifestQuest.reward));

        return CreateJSONResponse(@"""result"":{""success"":true, ""player"" : {" + playerJSON + @"},""cities"":[" + resourceJSON + @"],""items"":{""BeginnerChestOne"":1}}");
        }

    /// <summary>
    /// Chest contents are fixed; only the Great Dragon level is read from current state.
    /// </summary>
    public string UseBeginnerChest(string url, IDictionary<string, string> requestParams) {
        return CreateJSONResponse(@"""result"":{""success"":true,""item_response"":{""chest_items"":{""Blink"":1,""Hop"":1,""Skip"":1,""AtlagenHarvestNanosDay"":1,""DryadForestNanosDay"":1,""OreadStoneNanosDay"":1,""EpeoradMetalsNanosDay"":1,""GeneralRename"":2},""chest_equipments"":[],""great_dragon"":{""type"":""GreatDragon"",""level"":" + GreatDragonLevel + @",""life"":0,""maximum_life"":0,""recovery_rate"":3600,""is_in_city"":true,""name"":""Great Dragon"",""armors"":{""helmet"":null,""claw"":null,""tail"":null,""body"":null},""transform"":0},""type"":""BeginnerChestOne""},""items"":{""Blink"":1,""Hop"":1,""Skip"":1,""AtlagenHarvestNanosDay"":1,""DryadForestNanosDay"":1,""OreadStoneNanosDay"":1,""EpeoradMetalsNanosDay"":1,""FortunasTicket"":1},""boosts"":{}}");
        }

    public string UpdatePlayer(string url, IDictionary<string, string> requestParams) {
        return CreateJSONResponse(playerJSON);
        }

    public string UpdateCity(string url, IDictionary<string, string> requestParams) {
        // Adds 10000 of each of the five resources on top of the city's current amounts.
        return CreateJSONResponse(@"""city"":" + CreateCityJSON(CreateResourcesDictionary(10000, 10000, 10000, 10000, 10000)));
        }

    /// <summary>
    /// Requires the research_type parameter and always starts level 1, so requirements come from
    /// level 1 of that research's manifest entry.
    /// </summary>
    public string StartResearch(string url, IDictionary<string, string> requestParams) {
        string researchType = requestParams["research[research_type]"];
        int newLevel = 1;
        RequirementsVO requirements = manifest.getResearchManifestVO(researchType).levels[newLevel];

        string jobArgs = @"""research_type"":""" + researchType + @""",""to_level"":" + newLevel;
        string jobJson = @"""research_type"":""" + researchType + @"""";
        string jobObjectData = CreateJobJSON(requirements, newLevel, "research", jobArgs, jobJson);

        return CreateJSONResponse(@"""result"":{""success"":true, " + jobObjectData + "}");
        }
    }
