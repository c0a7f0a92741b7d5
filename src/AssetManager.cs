/*
 * Turns game concepts such as city buildings, map tiles, dragons, icons, music and scenes into
 * asset names and proxy paths, and hands them to AssetManagerInternal's cache, which stores
 * entries by name and type. Each load passes a handler object to the cache, and the matching
 * unload passes it back. When Utils.UseSdSetting is on, most names get the "@1x" suffix so the
 * lower-resolution variant is requested. Results come back through callbacks, which many loaders
 * call only when an object arrived, usually after an `as` cast to Texture2D. An unloader must
 * rebuild exactly the name its loader used, because release finds the entry by name and type. A
 * few methods read prefabs straight from Resources and skip the cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

public class AssetManager
{
	/// <summary>
	/// Folder that LoadIcon uses when an icon is not listed by the version manager; the cache
	/// stores such an icon under this full path.
	/// </summary>
	public const string ICON_PATH = "UITextures/icons/";
	/// <summary>
	/// Replaces ICON_PATH for local icons when Utils.UseSdSetting is on.
	/// </summary>
	public const string ICON_LOW_PATH = "UITextures/icons_1x/";
    /// <summary>
    /// Added to names and paths when Utils.UseSdSetting is on, so the low-resolution asset is
    /// requested.
    /// </summary>
    public const string LowerResouceSuffix = "@1x";
	
    /// <summary>
    /// Created on first read of Instance.
    /// </summary>
    private static AssetManager _instance;
    /// <summary>
    /// Private, so Instance is the only way to get an object.
    /// </summary>
    private AssetManager()
    {
    }

    public static AssetManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AssetManager();
            }
            return _instance;
        }
    }
    // ==========玩家城墙，城中物建筑贴图Begin=========
    public void GetTextureByBuildTypeAndLevel(CityType cType, string buildType, int level, Action<Texture2D, bool> callBack,
        UnityEngine.Object handler, string suffix = "")
    {
        // Example: CityType.city, "Farm", level 3 gives the name "city_farm_3" and the proxy path
        // "Scenes/City/Texture/city_farm_1" plus suffix. The proxy always points at level 1.
        string folder = "Scenes/City/Texture/";
        string str = cType.ToString() + "_" + buildType.ToLower() + "_";
        string specialAssetName = str + level;
        string baseAssetName = str + 1;
        // The suffix argument goes only on the proxy path, not on the level-specific name.
        string basePath = folder + baseAssetName + suffix;
        // Under SD, "@1x" is added after any suffix, so the path ends like
        // "city_farm_1<suffix>@1x".
        if (Utils.UseSdSetting)
        {
            specialAssetName += AssetManager.LowerResouceSuffix;
            basePath += AssetManager.LowerResouceSuffix;
        }
        // The callback runs only when an object arrived, always with true. The `as` cast hands it
        // null if the asset is not a Texture2D.
        AssetManagerInternal.Instance.LoadAsset(handler, specialAssetName, basePath, typeof(Texture2D), (obj) =>
        {
            if (obj)
            {
                callBack(obj.ConvertToTexture2D(), true);
            }
        });
    }


    // ==========玩家城墙，城中物建筑贴图End==========

    // ==========Begin背景音乐=========
    public void LoadBGM()
    {
        // Has no callback and uses a new throwaway object as handler, so it only fills the cache
        // entry for "ambience_long".
        AssetManagerInternal.Instance.LoadAsset(new UnityEngine.Object(), "ambience_long", string.Empty, typeof(AudioClip));
    }

    /// <summary>
    /// Loads by the given name with an empty proxy path. Pair with UnloadBGM using the same name
    /// and handler.
    /// </summary>
    public void LoadBGM(string name, Action<UnityEngine.Object> callback, UnityEngine.Object handler)
    {
        AssetManagerInternal.Instance.LoadAsset(handler, name, string.Empty, typeof(AudioClip), callback);
    }

    public void UnloadBGM(string name, UnityEngine.Object handler)
    {
        // Releases only the AudioClip entry for this name, because the cache separates entries by
        // type.
        AssetManagerInternal.Instance.UnloadAsset(name, typeof(AudioClip), handler);
    }
    // ==========End背景音乐==========

    // ==========MapTile==========
    public void GetMapTileTexture(string tileType, int level, Action<Texture2D> callBack, UnityEngine.Object handler)
    {
        // The starting index comes from TextureMgr; the second argument is false only for "City"
        // tiles. The checks below override it in order, so a later one wins.
        int imgIdx = TextureMgr.GetImgIndexByLevel(level, tileType != "City");

        if (tileType == "AnthropusCamp")
        {
            // The index becomes one plus the position of the highest threshold the level reaches,
            // with 1 as the floor. Level 6 meets 1, 3 and 5, giving 3; level 10 gives 6; level 0
            // stays at 1.
            int[] arrThreasholds = new int[] { 1, 3, 5, 7, 9, 10 };
            imgIdx = 1;
            for (int i=0; i< arrThreasholds.Length; ++i)
            {
                if (level >= arrThreasholds[i])
                {
                    imgIdx = i + 1;
                }
            }
        }
        // While a field boss is running, a tile whose type equals the boss's picture always uses
        // image 1.
        if (FieldBossProxy.Instance.WhetherFieldBossRunning() && tileType == FieldBossProxy.Instance.fieldBossVO.result.picture)
        {
            imgIdx = 1;
        }

        if (tileType == "AllianceBase")
        {
            // Level 12 gives "map_alliancebase_2"; any level below 10 gives image 1.
            imgIdx = level < 10 ? 1 : 2;
        }

        string assetName = "map_" + tileType.ToLower() + "_" + imgIdx;
        // The proxy path always names image 1 of the tile type, whatever imgIdx is.
        string path = "Scenes/Map/Tiles/map_" + tileType.ToLower() + "_1";
        // World boss tiles drop the "map_" prefix and always use image 1, giving "worldboss_1".
        if (tileType == "WorldBoss")
        {
            imgIdx = 1;
            assetName = tileType.ToLower() + "_" + imgIdx;
            path = "Scenes/Map/Tiles/" + tileType.ToLower() + "_1";
        }
        if (Utils.UseSdSetting)
        {
            assetName += AssetManager.LowerResouceSuffix;
            path += AssetManager.LowerResouceSuffix;
        }
        // The callback runs only when an object arrived.
        AssetManagerInternal.Instance.LoadAsset(handler, assetName, path, typeof(Texture2D), (obj) =>
        {
            if (obj)
            {
                callBack(obj.ConvertToTexture2D());
            }
        });
    }

	public void UnloadMapTileTexture(string tileType, int level, UnityEngine.Object handler)
	{
        // This rebuilds the name with the same rules as the loader. The name has to equal the
        // one the loader built for the release to find its cache entry.
        int imgIdx = TextureMgr.GetImgIndexByLevel(level, tileType != "City");
		// Same thresholds as GetMapTileTexture, so level 6 again yields 3.
		if (tileType == "AnthropusCamp"){
			int[] arrThreasholds = new int[] { 1, 3, 5, 7, 9, 10 };
			imgIdx = 1;
			for (int i=0; i< arrThreasholds.Length; ++i)
			{
				if (level >= arrThreasholds[i])
				{
					imgIdx = i + 1;
				}
			}
		}
        if (FieldBossProxy.Instance.WhetherFieldBossRunning() && tileType == FieldBossProxy.Instance.fieldBossVO.result.picture)
        {
            imgIdx = 1;
        }
        if (tileType == "AllianceBase")
        {
            imgIdx = level < 10 ? 1 : 2;
        }
        string assetName = "map_" + tileType.ToLower() + "_" + imgIdx;
        if (tileType == "WorldBoss")
        {
            imgIdx = 1;
            assetName = tileType.ToLower() + "_" + imgIdx;
        }
        if (Utils.UseSdSetting)
        {
            assetName += AssetManager.LowerResouceSuffix;
        }
		// Releases at once rather than after the entry's survival time, because immediate sets it
		// to 0.
		this.UnloadAsset<Texture2D>(assetName, handler, true);
	}

    // ==========背景底图==========
    public void GetReportTexture(string filename, Action<Texture2D> callBack, UnityEngine.Object handler)
    {
        // Unlike the other texture loaders, this one calls back with null when nothing loaded, so
        // callers must handle null.
        AssetManagerInternal.Instance.LoadAsset(handler, filename, string.Empty, typeof(Texture2D), (obj) =>
        {
            if (obj)
            {
                callBack(obj.ConvertToTexture2D());
            } else
            {
                callBack(null);
            }
        });
    }

	// ===============CityWall Building Icons  ===============
	public void GetCityWall(int level, UnityEngine.Object handler, Action<UnityEngine.Object> callback)
	{
		// Level 4 reads "CityPrefab/city_wall_4".
		string name = "city_wall_" + level;
		string resPath = "CityPrefab/" + name;
        // A synchronous Resources load that skips the cache. The handler is not used, and the
        // callback gets null if the prefab is missing or not a GameObject.
        GameObject cityWall = Resources.Load(resPath, typeof(GameObject)) as GameObject;
		callback(cityWall);
	}

    // ==========玩家城建筑物==========Begin
    // =================buildingType==================
	public void GetBuildingByType(string buildType, Action<UnityEngine.Object, bool> callBack,
        UnityEngine.Object handler)
	{
		string realBuildType = buildType;

		// The proxy folder starts empty, so under SD it becomes just "@1x" while the name becomes
		// "<buildType>@1x".
		string folder = string.Empty;

        if (Utils.UseSdSetting)
        {
            realBuildType += AssetManager.LowerResouceSuffix;
            folder += AssetManager.LowerResouceSuffix;
        }

        // The loaded object is activated before the callback, which always receives true.
        AssetManagerInternal.Instance.LoadAsset(handler, realBuildType, folder, typeof(GameObject), (obj) =>
        {
            if (obj)
            {
                (obj as GameObject).SetActive(true);
                callBack(obj, true);
            }
        });
	}

    // =================buildType、level、cityType==================
    public string GetBuildingNameByTypeAndLevel(CityType cType, string buildType, int level)
    {
        // Example: CityType.city, "Farm", 5 gives "city_farm_5". The type keeps its enum casing
        // and the building type is lower-cased.
        string name = cType.ToString() + "_" + buildType.ToLower() + "_" + level.ToString();
        return name;
    }
    public bool SupportForLowerDevice(string buildingType)
    {
        // Basilica and Altar have no low-resolution variant, so GetBuildingAssetName leaves off
        // the "@1x" suffix for them.
        return !(buildingType == "Basilica" || buildingType == "Altar");
    }
    /// <summary>
    /// The name the building's asset is loaded and released under, with its skin and low-res suffixes.
    /// </summary>
    private string GetBuildingAssetName(CityType cType, string buildType, int level)
    {
        string name = GetBuildingNameByTypeAndLevel(cType, buildType, level);
        if (BuildingConstants.IsDragonKeep(buildType) && NewFestivalProxy.Instance.IsEnjoyingDragonKeep())
        {
            // Removes exactly one trailing character, so a single-digit level such as "..._3"
            // becomes "..._anniversary5th" with the level gone.
            name = name.Substring(0, name.Length - 1) + "anniversary5th";
        }
        //周年庆
        if ("Fortress" == buildType
            && CityType.city == cType
            && NewFestivalProxy.Instance.IsEnjoyingFortress())
        {
            // The festival skin is checked first, so it takes precedence over the protected skin,
            // and both apply only to a Fortress in a city.
            name = name + "_anniversary5th";
        }//保护罩
        else if ("Fortress" == buildType
            && CityType.city == cType
            && PlayerProxy.Instance.PlayerVO.IsHaveBuff("safety"))
        {
            // Chosen while the player has the "safety" buff.
            name = name + "_protected";//保护罩皮肤
        }
        // The low-resolution suffix goes last, after any skin suffix, giving for example
        // "city_fortress_5_protected@1x".
        if (Utils.UseSdSetting && this.SupportForLowerDevice(buildType))
        {
            name += AssetManager.LowerResouceSuffix;
        }
        return name;
    }
    public void GetBuildingByTypeAndLevel(CityType cType, string buildType, int level, Action<UnityEngine.Object, bool> callBack,
        UnityEngine.Object handler, string suffix = "")
    {
        // Load and unload both build the name here. Release finds the same entry only while
        // festival, buff and SD state match those at load time.
        string name = GetBuildingAssetName(cType, buildType, level);
        // No proxy path is given, so the cache has only the name to go on.
        AssetManagerInternal.Instance.LoadAsset(handler, name, null, typeof(GameObject), (obj) =>
        {
            if (obj)
            {
                (obj as GameObject).SetActive(true);
                callBack(obj, true);
            }
        });
    }

    public void UnloadBuildingByTypeAndLevel(CityType cType, string buildType, int level, UnityEngine.Object handler)
    {
        string name = GetBuildingAssetName(cType, buildType, level);
        // immediate is true, so the entry's survival time is set to 0 before release.
        AssetManagerInternal.Instance.UnloadAsset(name, typeof(GameObject), handler, true);
    }

    public void UnloadBuilding(string name, UnityEngine.Object handler)
    {
        // Callers pass the name without the suffix; the SD suffix is added here.
        if (Utils.UseSdSetting)
        {
            name += AssetManager.LowerResouceSuffix;
        }
        AssetManagerInternal.Instance.UnloadAsset(name, typeof(GameObject), handler, true);
    }
    // ==========玩家城建筑物==========End

    // ==========Begin基础通用函数==========
    public void LoadIcon(string iconName, Action<Texture2D> callBack, UnityEngine.Object handler)
    {
        // The suffix is added first, so the version check and both load branches use the suffixed
        // name; "gold" becomes "gold@1x".
        if (Utils.UseSdSetting)
        {
            iconName += AssetManager.LowerResouceSuffix;
        }
        // Icons the version manager lists load through the cache by bare name. Others load from
        // Resources, where the full path such as "UITextures/icons_1x/gold@1x" becomes the cache
        // key.
        if (GameAsset.VersionManager.Instance.IsInVersion(iconName))
        {

            AssetManagerInternal.Instance.LoadAsset(handler, iconName, string.Empty, typeof(Texture2D), (obj) =>
            {
                if (obj)
                {
                    callBack(obj.ConvertToTexture2D());
                }
            });
        }
        else
        {
            string localpath = AssetManager.ICON_PATH + iconName;
            if (Utils.UseSdSetting)
            {
                localpath = AssetManager.ICON_LOW_PATH + iconName;
            }
			
            AssetManagerInternal.Instance.LoadAssetFromLocal(handler, localpath, typeof(Texture2D), (obj) =>
            {
                if (obj)
                {
                    callBack(obj.ConvertToTexture2D());
                }
            });
        }
    }

    /// <summary>
    /// Releases by the texture's own name. For a local icon the cache key is the full path, which
    /// UnloadAsset matches by the "/"+name ending. A null texture is ignored.
    /// </summary>
    public void UnLoadIcon(Texture mainTexture, UnityEngine.Object handler)
    {
        if (mainTexture != null)
        {
            AssetManagerInternal.Instance.UnloadAsset(mainTexture.name, typeof(Texture2D), handler);
        }
    }

    // ==========End基础通用函数==========

    // ==========Begin龙梯岛==========
    public void GetDragonIsland(string dragonIsland, Action<UnityEngine.Object> callBack, UnityEngine.Object handler)
    {
        // The name is lower-cased, and the callback runs even when nothing loaded, so it may
        // receive null.
        dragonIsland = dragonIsland.ToLower();
        var path = string.Empty;
        AssetManagerInternal.Instance.LoadAsset(handler, dragonIsland, path, typeof(GameObject), (obj) =>
        {
            callBack(obj);
        });
    }

    // ==========Begin联盟==========
    public void LoadAllianceBaseHome(string allianceBaseHome, Action<UnityEngine.Object> callBack, UnityEngine.Object handler)
    {
        // Also forwards a null result to the callback unchecked.
        AssetManagerInternal.Instance.LoadAsset(handler, allianceBaseHome, string.Empty, typeof(GameObject), (obj) =>
        {
            callBack(obj);
        });
    }

    public void UnloadAllianceBaseHome()
    {
        // Releases the fixed name "alliancebase_home" at once with a null handler. It matches only
        // if the base was loaded under exactly that name.
        AssetManagerInternal.Instance.UnloadAsset("alliancebase_home", typeof(GameObject), null, true);
    }

    public IEnumerator LoadWorldBoss(string worldBossPath, Action<UnityEngine.Object> callBack, UnityEngine.Object handler)
    {
        // A coroutine that must be driven by StartCoroutine. It loads asynchronously from
        // Resources and skips the cache and the handler, yielding one frame at a time until done.
        ResourceRequest quest = Resources.LoadAsync<GameObject>(worldBossPath);
        while (!quest.isDone)
        {
            yield return null;
        }
        if (quest.asset != null)
        {
            callBack(quest.asset);
        }
    }

    public void UnloadWorldBoss()
    {
        // Releases the cache entry named "world_boss" at once with a null handler.
        AssetManagerInternal.Instance.UnloadAsset("world_boss", typeof(GameObject), null, true);
    }

    public void LoadDragonIslandBg(string dragonType, Action<Texture2D> callBack, UnityEngine.Object handler)
    {
        // "Ice" gives the name "ice_island_bg" and the path
        // "DragonIsland/ice_island/ice_island_bg".
        string basePath = "DragonIsland/" + dragonType.ToLower() + "_island/";
        var assetName = dragonType.ToLower() + "_island_bg";
        var path = basePath + assetName;
        AssetManagerInternal.Instance.LoadAsset(handler, assetName, path, typeof(Texture2D), (obj) =>
        {
            if (obj)
            {
                callBack(obj.ConvertToTexture2D());
            }
        });
    }

    public void UnloadDragonIsland(string dragonType, UnityEngine.Object handler)
    {
        // Releases the "<type>_island" GameObject entry, the name GetDragonIsland uses when passed
        // that lower-cased name.
        AssetManagerInternal.Instance.UnloadAsset(dragonType.ToLower() + "_island", typeof(GameObject), handler, true);
    }

    public void LoadDragon(string dragonType, int transformat, int lod, Action<UnityEngine.Object> callBack, UnityEngine.Object handler)
    {
        var phase = DragonConstants.DragonAge(transformat);
        // The path keeps the dragon type's casing while the asset name is lower-cased, so with
        // phase P and lod 2 the name is "<type>_<p>_lod2".
        string basePath = dragonType + "/" + dragonType + "_" + phase + "/";
        string assetName = dragonType.ToLower() + "_" + phase.ToLower();
        // Lod 0 or below means no "_lod" part, which is the only form UnloadDragon(dragonType,
        // transformat, handler) rebuilds.
        if (lod > 0)
        {
            assetName = assetName + "_lod" + lod;
        }
        var path = basePath + assetName;
        AssetManagerInternal.Instance.LoadAsset(handler, assetName, path, typeof(GameObject), (obj) =>
        {
            if (obj)
            {
                callBack(obj);
            }
        });
    }

    public void LoadDragonTexture(string dragonType, int transformat, bool body, Action<Texture2D> callBack, UnityEngine.Object handler, string skin = "")
    {
        string basePath = dragonType + "/" + dragonType + "_Textures/";
        var assetName = DragonConstants.DragonType2Shorthand(dragonType).ToLower();
        assetName += body ? "_body" : "_wing";
        // The name is "<shorthand>_body_t<transformat>" without a skin, or
        // "<shorthand>_wing_<skin>" with one.
        assetName += string.IsNullOrEmpty(skin) ? "_t" + transformat : "_" + skin;
        var path = basePath + assetName;
        AssetManagerInternal.Instance.LoadAsset(handler, assetName, path, typeof(Texture2D), (obj) =>
        {
            if (obj != null)
            {
                callBack(obj.ConvertToTexture2D());
            }
        });
    }
    public void LoadDragonArmor(string armorName, Action<Texture2D> callBack, UnityEngine.Object handler)
    {
        string basePath = "DragonArmors/";
        // The armor name serves as both cache key and the last part of the "DragonArmors/" proxy
        // path.
        var path = basePath + armorName;
        AssetManagerInternal.Instance.LoadAsset(handler, armorName, path, typeof(Texture2D), (obj) =>
        {
            if (obj)
            {
                callBack(obj.ConvertToTexture2D());
            }
        });
    }

    public void UnloadDragon(string dragonType, int transformat, UnityEngine.Object handler)
    {
        var phase = DragonConstants.DragonAge(transformat);
        // Rebuilds "<type>_<phase>" in lower case, so it matches only a LoadDragon call made with
        // lod 0.
        UnloadDragon((dragonType + "_" + phase).ToLower(), handler);
    }

    public void UnloadDragon(string name, UnityEngine.Object handler)
    {
        AssetManagerInternal.Instance.UnloadAsset(name, typeof(GameObject), handler, true);
    }

    public void LoadDragonEffect(string effectName, Action<GameObject> callBack, UnityEngine.Object handler, string dragonType)
    {
        // Listed effects load by bare name. Others come from "<type>/<type>_Effect/<name>" in
        // Resources, keyed by that full path.
        if (GameAsset.VersionManager.Instance.IsInVersion(effectName))
        {
            AssetManagerInternal.Instance.LoadAsset(handler, effectName, string.Empty, typeof(GameObject), (obj) =>
            {
                if (obj != null && callBack != null)
                {
                    callBack(obj as GameObject);
                }
            });
        }
        else
        {
            string localPath = dragonType + "/" + dragonType + "_Effect/";
            AssetManagerInternal.Instance.LoadAssetFromLocal(handler, localPath + effectName, typeof(GameObject), (obj) =>
            {
                if (obj != null && callBack != null)
                {
                    callBack(obj as GameObject);
                }
            });
        }
    }
    public void UnloadDragonEffect(string effectName, UnityEngine.Object handler, string dragonType)
    {
        // Must take the same branch as LoadDragonEffect did, or it releases a key the load never
        // created.
        if (GameAsset.VersionManager.Instance.IsInVersion(effectName))
        {
            AssetManagerInternal.Instance.UnloadAsset(effectName, typeof(GameObject), handler);
        }
        else
        {
            string localPath = dragonType + "/" + dragonType + "_Effect/";
            AssetManagerInternal.Instance.UnloadAsset(localPath + effectName, typeof(GameObject), handler);
        }
    }

    public void LoadGameObject(string name, Action<UnityEngine.Object> callBack, UnityEngine.Object handler, string defaultUrl = "")
    {
        AssetManagerInternal.Instance.LoadAsset(handler, name, defaultUrl, typeof(GameObject), callBack);
    }

    public void LoadTexture(string name, Action<Texture2D> callBack, UnityEngine.Object handler, string defaultUrl = "")
    {
        // With no callback, the texture is released as soon as it arrives, so the handler is not
        // left holding it.
        AssetManagerInternal.Instance.LoadAsset(handler, name, defaultUrl, typeof(Texture2D), (obj) =>
        {
            if (obj)
            {
                if (callBack != null)
                {
                    callBack(obj.ConvertToTexture2D());
                }
                else
                {
                    // Releases by the loaded object's name, which reaches the entry only if it
                    // equals the cache key or ends one after a "/".
                    this.UnloadAsset<Texture2D>(obj.name, handler);
                }
            }
        });
    }

    public void UnloadAsset<T>(string name, UnityEngine.Object handler, bool immediate = false)
    {
        // Maps the type parameter to the Type part of the cache key.
        AssetManagerInternal.Instance.UnloadAsset(name, typeof(T), handler, immediate);
    }

    //Dragon Armor
    public void LoadDragonArmorModel(string name, Action<UnityEngine.Object> callBack, UnityEngine.Object handler)
    {
        AssetManagerInternal.Instance.LoadAsset(handler, name, string.Empty,  typeof(GameObject), callBack);
    }

    public void UnloadDragonArmorModel(string name, UnityEngine.Object handler)
    {
        AssetManagerInternal.Instance.UnloadAsset(name, typeof(GameObject), handler);
    }

    public void LoadDragonArmorTexture(string name, Action<UnityEngine.Object> callBack, UnityEngine.Object handler)
    {
        string resPath = "DragonArmors/" + name;
        // A synchronous probe of Resources. If it finds something, the same path loads again
        // through the cache as a Texture2D keyed by the path; otherwise the bare name loads as a
        // Texture.
        var asset = Resources.Load(resPath);
        if (asset != null)
        {
            AssetManagerInternal.Instance.LoadAssetFromLocal(handler, resPath, typeof(Texture2D), (obj) =>
            {
                if (obj)
                {
                    callBack(obj.ConvertToTexture2D());
                }
            });
        }
        else
        {
            // The callback gets the raw object here, with no cast to Texture2D.
            AssetManagerInternal.Instance.LoadAsset(handler, name, string.Empty, typeof(Texture), callBack);
        }
    }

    public void UnloadDragonArmorTexture(string name, UnityEngine.Object handler)
    {
        // Releases only the entry keyed by Texture and the bare name, which is the one the second
        // branch of LoadDragonArmorTexture creates.
        AssetManagerInternal.Instance.UnloadAsset(name, typeof(Texture), handler);
    }

    public void LoadDragonAnimator(string name, Action<UnityEngine.Object> callBack, UnityEngine.Object handler)
    {
        // Keyed by RuntimeAnimatorController, separate from any GameObject or texture with the
        // same name.
        AssetManagerInternal.Instance.LoadAsset(handler, name, string.Empty, typeof(RuntimeAnimatorController), callBack);
    }

    public void UnloadDragonAnimator(string name, UnityEngine.Object handler)
    {
        AssetManagerInternal.Instance.UnloadAsset(name, typeof(RuntimeAnimatorController), handler);
    }

    public void LoadMainResource(System.Action<UnityEngine.Object> callback)
    {
        // Loaded synchronously from Resources without the cache; the callback gets null if the
        // prefab is missing.
        GameObject mainResources = Resources.Load("Prefabs/MainScene/MainResource", typeof(GameObject)) as GameObject;
        callback(mainResources);
    }

    public void LoadInterLoadingPage(System.Action<UnityEngine.Object> callback)
    {
        GameObject interPage = Resources.Load("Prefabs/MainScene/InterloadingPage", typeof(GameObject)) as GameObject;
        callback(interPage);
    }

    public void LoadScene(string name, Action<UnityEngine.Object> callback, UnityEngine.Object handler)
    {
        // Keyed by the base UnityEngine.Object type, so UnLoadScene must use that type too, as it
        // does.
        AssetManagerInternal.Instance.LoadAsset(handler, name, null, typeof(UnityEngine.Object), callback);
    }

    public void UnLoadScene(string name, UnityEngine.Object handler)
    {
        AssetManagerInternal.Instance.UnloadAsset(name, typeof(UnityEngine.Object), handler);
    }
}

internal static class AssetUtils
{
    /// <summary>
    /// An `as` cast, so it returns null for null input or any object that is not a Texture2D.
    /// </summary>
    public static Texture2D ConvertToTexture2D(this UnityEngine.Object obj)
    {
        return obj as Texture2D;
    }
}
