/*
 * Draws one map tile's background, level label, flag, safety marker and alliance flag from a
 * MapTerrainVO. SetTexture is the entry point. It stores the record, sets level visibility, then
 * shows either the normal flag or, on AvA maps, the alliance flag. It then works out a background
 * key, bgType, and renders it as a TPHelper atlas sprite on AvA maps or as a shared material keyed
 * by type and level otherwise. Materials sit in a static dictionary shared by every tile until
 * ClearMaterial empties it, and Hide blanks the tile and forgets its record.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapTile : MonoBehaviour
{
    /// <summary>
    /// Shared by every tile, so a change only shows on each tile's next UpdateLevelDisp call.
    /// </summary>
    public static bool sDispLevel = false;
    /// <summary>
    /// GetSharedMaterial keys entries by texture name, and GetSharedTileMaterial keys them by
    /// "type_level" or, for AvA, by bare type. Both use this one dictionary, so an entry added by
    /// one is returned by the other for the same key.
    /// </summary>
    public static Dictionary<string, Material> sharedMaterials = new Dictionary<string, Material>();
    /// <summary>
    /// Pool of effect objects keyed by effect name; SetTexture returns a tile's effect here when
    /// the tile no longer needs it.
    /// </summary>
    public static GoReusedBuffer effectBuffer = new GoReusedBuffer();
    private static Texture2D tempTex = null;

    /// <summary>
    /// Terrain type from the last SetTexture; it is null after Hide or a null tile, which makes
    /// UpdateLevelDisp hide the level.
    /// </summary>
    private string type;
    public Coord coord;
    public GameObject level;
    public UILabel levelLabel;
    public GameObject flag;
    public GameObject safety;
    public GameObject bg;
    public GameObject effect;
    public AllianceFlagViewForAva allianceFlag;
    public LineRenderer border;
    private string effectName;
    public string txtTileType;
    private MapTerrainVO mapTerrainVO;
    /// <summary>
    /// Loaded from Resources on first access and cached; if the load yields null, the next access
    /// tries again.
    /// </summary>
    public static Texture2D TEMPTEXURE
    {
        get
        {
            if (null == tempTex)
            {
                tempTex = Resources.Load("UITextures/alp0", typeof(Texture2D)) as Texture2D;
            }
            return tempTex;
        }
    }

    //The tile Objects use this function to get sharing materials on other tiles;
    public static Material GetSharedMaterial(string texturename)
    {
        // The first request builds the material from TextureMgr's cache and stores it. Later
        // requests get the same instance, so a change to it shows on every tile using it.
        if (!sharedMaterials.ContainsKey(texturename))
        {
            Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
            mat.mainTexture = (Texture2D)TextureMgr.CheckCacheByKey(texturename);
            sharedMaterials.Add(texturename, mat);
            return mat;
        }
        else
        {
            return sharedMaterials[texturename];
        }
    }

    /// <summary>
    /// Loaded once per tile instance on the first LoadAvaTileSprite call and then reused.
    /// </summary>
    private Sprite[] avaTileSprites;
    /// <summary>
    /// Linear search by exact sprite name; on grassland maps "_g" is appended first, so "Camp" is
    /// looked up as "Camp_g". Returns null when no sprite matches.
    /// </summary>
    public Sprite LoadAvaTileSprite(string spriteName)
    {
        if (AvAProxy.MAPTYPE == "grassland")
        {
            spriteName = spriteName + "_g";
        }

        if (avaTileSprites == null)
        {
            avaTileSprites = Resources.LoadAll<Sprite>("AvAMapTile/NewTiles/");
        }
        for (int i = 0; i < avaTileSprites.Length; i++)
        {
            if (avaTileSprites[i].name == spriteName)
            {
                return avaTileSprites[i];
            }
        }

        return null;
    }
    /// <summary>
    /// Key example: type "Farm" at level 3 gives "Farm_3" on normal maps but plain "Farm" on AvA,
    /// where the level is ignored. The callback only runs for the non-AvA path, after a texture
    /// actually arrives.
    /// </summary>
    public static Material GetSharedTileMaterial(string type, int level, System.Action callBack, bool isAvA)
    {
        string tmpName = isAvA ? type : type + "_" + level;
        if (!sharedMaterials.ContainsKey(tmpName))
        {
            Material mat = new Material(Shader.Find("Unlit/Transparent Colored"));
            // Placeholder texture shown until the real one is set.
            mat.mainTexture = TEMPTEXURE;

            if (isAvA)
            {
                Texture2D texture;

                if(AvAProxy.MAPTYPE == "grassland") {
                    texture = Resources.Load<Texture2D>("AvAMapTile/Tiles/"+type+"_g");
                }
                else {
                    texture = Resources.Load<Texture2D>("AvAMapTile/Tiles/"+type);
                }

                // Returns before caching, so the caller hides the renderer and the next request
                // retries the load.
                if (texture == null) { return null; }
                mat.mainTexture = texture;
            }
            else
            {

                // Asynchronous. The material is returned right away with the placeholder, and the
                // callback later swaps in the texture. A null texture leaves the placeholder and
                // skips the callback.
                AssetManager.Instance.GetMapTileTexture(type, level, (Texture2D texture) =>
                {
                    if (texture)
                    {
                        mat.mainTexture = texture;
                        if (callBack != null)
                        {
                            callBack();
                        }
                    }
                }, mat);
            }

            // Stored before the asynchronous texture arrives, so other tiles asking for the same
            // key share the pending material.
            sharedMaterials.Add(tmpName, mat);

            return mat;
        }
        else
        {
            return sharedMaterials[tmpName];
        }
    }

    public static void ClearMaterial()
    {
        foreach (var item in sharedMaterials)
        {
            string typeAndLevel = item.Key;
            Material mat = item.Value;

            // Only keys whose part after the last underscore is numeric are unloaded through
            // AssetManager, with everything before it as the type; AvA keys are just dropped from
            // the cache.
            int sep = typeAndLevel.LastIndexOf('_');
            // Examples: "Farm_3" unloads type "Farm" at level 3, and "City_x_5" unloads type
            // "City_x" at level 5. "CampEnemy" has no underscore and is only dropped.
            string[] typeAndLevelSplit = sep < 0 ? new string[] { typeAndLevel } : new string[] { typeAndLevel.Substring(0, sep), typeAndLevel.Substring(sep + 1) };
            if (typeAndLevelSplit.Length == 2)
            {
                int level = 0;
                if (int.TryParse(typeAndLevelSplit[1], out level))
                {
                    AssetManager.Instance.UnloadMapTileTexture(typeAndLevelSplit[0], level, mat);
                }
            }
        }

        // Renderers that already hold these materials keep them; later requests build new ones.
        sharedMaterials.Clear();
    }

    /// <summary>
    /// The flag is hidden first, so a null tile or a null FlagName leaves it hidden.
    /// </summary>
    public void SetFlag(MapTerrainVO tile)
    {
        flag.renderer.enabled = false;
        if (tile == null)
        {
            return;
        }
        string t = tile.FlagName();
        if (t != null)
        {
            flag.renderer.enabled = true;
              flag.renderer.material = GetSharedMaterial ("Scenes/Map/flag/" + t);
        }
    }

    /// <summary>
    /// Shows the flag only for tiles with an alliance. It finds the tile's player in the battle
    /// tile data, then that player's alliance among the peer-group alliances, and applies the
    /// alliance's flag image. If neither matches, the flag object is still shown but no image is
    /// applied here. The colour is assigned only when it differs from the current one.
    /// </summary>
    private void SetAllianceFlag(MapTerrainVO tile)
    {
        allianceFlag.gameObject.SetActive(false);
        if (tile == null) return;

        if (tile.HasAlliance)
        {
            allianceFlag.gameObject.SetActive(true);
        
            AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
            var TilesData = proxy.BattleDelegate.TilesTiles;
            bool findFormState = false;
            foreach (AvABattleDelegate.Player player in TilesData.players)
            {
                if (player.id == tile.playerId)
                {
                    AvAProxy.AllianceResult peergroupAlliances = proxy.PeerGroupAlliances;
                    foreach (AvAProxy.Alliance alliance in peergroupAlliances.alliances)
                    {
                        if (alliance.id == tile.allianceId)
                        {
                            if (alliance.flag != null)
                                findFormState = allianceFlag.SetFlag(alliance.flag);
                            break;
                        }
                    }

                    break;
                }
            }
            //Flag--Color display;
            if (tile.IsOccupiedByPlayer)
            {
                if (allianceFlag.flagColorSprite.color != Color.green)
                    allianceFlag.flagColorSprite.color = Color.green;
            }
            else if (tile.IsAlliedToPlayer)
            {
                if (allianceFlag.flagColorSprite.color != Color.blue)
                    allianceFlag.flagColorSprite.color = Color.blue;
            }
            else
            {
                if (allianceFlag.flagColorSprite.color != Color.red)
                    allianceFlag.flagColorSprite.color = Color.red;
            }
        }
    }
    /// <summary>
    /// SetTexture passes isAvA as forceDisableLevel, so AvA tiles always hide this level object.
    /// </summary>
    public void UpdateLevelDisp(bool forceDisableLevel = false)
    {
        if (forceDisableLevel)
        {
            level.SetActive(false);
            return;
        }

        // The level shows only when the global switch is on and the tile has a type other than
        // Plain or Reserved; with the feature flag, Bog is also excluded.
        bool showLv = sDispLevel && type != null && type != "Plain" && type != "Reserved";

        if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.WILD_PRODUCTION_CHANGE))
        {
            showLv &= type != "Bog";
        }

        // An alliance base overrides all the type rules: the level shows exactly when sDispLevel
        // is on.
        if (mapTerrainVO != null && mapTerrainVO.allianceBaseInfo != null)
        {
            showLv = sDispLevel;
        }

        level.SetActive(showLv);
    }

    /// <summary>
    /// Returns true only when the alliance base switch is on and the player has no alliance; every
    /// other path returns false.
    /// </summary>
    private bool IsPlainSupportClicked()
    {
        if (!ApplicationVO.alliance_base_switch)
        {
            return false;
        }

        if (PlayerProxy.Instance.PlayerVO.alliance == null)
        {
            return true;
        }

        if (PlayerProxy.Instance.PlayerVO.alliance.has_alliance_base)
        {
            return false;
        }

        return false;
    }

    public void SetTexture(MapTerrainVO tile, bool isAvA = false)
    {
        // State is stored before UpdateLevelDisp runs, because that method reads type and
        // mapTerrainVO.
        mapTerrainVO = tile;
        type = (tile != null) ? tile.type : null;
        txtTileType = type;

        UpdateLevelDisp(isAvA);
        if (!isAvA)
            SetFlag(tile);
        else
            SetAllianceFlag(tile);
        if (tile != null)
        {
            AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
            // Row-major index into the plain motif table with x as the row: x=2, y=5 and 10
            // columns give 25. It is only used on AvA maps, where the proxy is read.
            int i = tile.y + tile.x * MapConstants.AVA_COLS;
            bool drawLevel = tile.type != "Plain";

            if (isAvA)
            {
                drawLevel = true;
                // On AvA maps, every tile draws its background except a Plain whose motif is 0.
                if (tile.type == "Plain" && proxy.AvAMapPlainMotifs[i] == 0) drawLevel = false;
                if (tile.type == "GreatWonder")
                {
                    // A GreatWonder tile is scaled 3x, and its flag scale is set alongside the
                    // tile's.
                    this.transform.localScale = new Vector3(3, 3, 3);
                    this.flag.transform.localScale = new Vector3(90, 0.333f, 90);
                }
                else
                {
                    this.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                    this.flag.transform.localScale = new Vector3(256, 1, 256);
                }
            }
            else
            {
                this.transform.localScale = Vector3.one;
            }
            // The feature flag hides Bog here, but the alliance base check below runs later and
            // can turn drawing back on.
            if (string.Equals(tile.type, "Bog") && ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.WILD_PRODUCTION_CHANGE))
            {
                drawLevel = false;
            }

            string bgType = string.Empty;
            string nodeType = tile.type;

            if (tile.type == "Reserved")
            {
                // Reserved tiles use Bog art; the level check above still uses the real type.
                nodeType = "Bog";
            }
            
            if (!isAvA)
            {
                // Off AvA servers, a Plain draws only when IsPlainSupportClicked allows it. The
                // alliance base check after this block repeats the override for AvA servers, so an
                // alliance base always draws on non-AvA maps.
                if (ApplicationVO.server_type != ServerType.kServerType_AVA)
                {
                    if (tile.allianceBaseInfo != null)
                    {
                        drawLevel = true;
                    }
                    else if (tile.type == "Plain")
                    {
                        drawLevel = IsPlainSupportClicked();
                    }
                }

                if (tile.allianceBaseInfo != null)
                {
                    drawLevel = true;
                }
            }

            if (drawLevel)
            {
                levelLabel.text = tile.level.ToString();
                // A capital outpost draws as "City" whatever its terrain; otherwise the
                // Reserved-to-Bog mapped type is used.
                bgType = ((tile.outpostType == CityTypeConstants.CAPITAL) ? "City": nodeType);

                if (bgType == "City" && tile.bsafty)
                {

                    safety.renderer.enabled = true;
                }
                else
                {
                    safety.renderer.enabled = false;
                }

                if (bgType == "City" && !string.IsNullOrEmpty(tile.skin))
                {
                    // A skin "x" turns "City" into "City_x". The effect name picks an image index
                    // from the tile level.
                    bgType = bgType + "_" + tile.skin;

                    effectName = "map_city_effect_" + TextureMgr.GetImgIndexByLevel(tile.level, tile.type != "City");

                }
                else if (effect != null)
                {
                    // The current effect is pooled under its old name, then hidden and released,
                    // so the tile no longer owns it.
                    effectBuffer.Push(effectName, effect);
                    effect.gameObject.SetActive(false);
                    effect = null;
                }

                bg.collider.enabled = true;


                if (isAvA)
                {
                    if (tile.type == "Plain")
                    {
                        // An AvA plain uses its motif variant, so motif 2 gives "Plain2". A camp
                        // whose alliance differs from the player's AvA alliance uses the enemy
                        // art.
                        bgType = "Plain" + proxy.AvAMapPlainMotifs[i];

                    }
                    else if (tile.type == "Camp")
                    {
                        if (tile.allianceId != proxy.BattleDelegate.PlayerPlayer.ava_alliance_id)
                        {
                            bgType = "CampEnemy";
                        }
                    }
                }

                // A field boss picture replaces the background and hides the level. An alliance
                // base is checked afterwards, so it wins over both.
                if (FieldBossProxy.Instance.JudgeFieldBossForCurrentMap(tile.x, tile.y))
                {
                    bgType = FieldBossProxy.Instance.fieldBossVO.result.picture;
                    this.level.SetActive(false);
                }
                if (tile.allianceBaseInfo != null)
                {
                    bgType = "AllianceBase";
                    
                }

                if (isAvA)
                {
                    string atlasPath = string.Empty;
                    string spriteName = string.Empty;
                    TPHelper helper = bg.transform.GetComponent(typeof(TPHelper)) as TPHelper;
                    if(AvAProxy.MAPTYPE == "grassland") {
                        atlasPath = "AvATiles/AvATiles_grass";
                        spriteName = bgType + "_g";
                    }
                    else {
                        atlasPath = "AvATiles/AvATiles_derset";
                        spriteName = bgType;
                    }

                    // The atlas is switched only when the helper already has a non-empty path. A
                    // sprite missing from the atlas hides the background instead of showing stale
                    // art.
                    if (helper.atlasPath != string.Empty)
                        helper.SwitchAtlas(atlasPath);
                    if (helper.meshTexture.TextureAtlas.hasTexture(spriteName))
                    {
                        bg.renderer.enabled = true;
                        helper.OnTextureChange(spriteName);
                    }
                    else
                    {
                        bg.renderer.enabled = false;
                    }

                }
                else
                {
                    // Normal maps use the shared material, which may still show the placeholder
                    // until AssetManager delivers the texture.
                    bg.renderer.sharedMaterial = MapTile.GetSharedTileMaterial(bgType, tile.level, null, isAvA);
                    bg.renderer.enabled = bg.renderer.sharedMaterial != null;
                }

                bg.SetActive(true);

            }
            else//drawLevel
            {
                // Without drawLevel, bgType stays empty unless a field boss occupies the tile, and
                // the level label text is not updated.
                if (FieldBossProxy.Instance.JudgeFieldBossForCurrentMap(tile.x, tile.y))
                {
                    bg.collider.enabled = true;
                    bgType = FieldBossProxy.Instance.fieldBossVO.result.picture;
                    this.level.SetActive(false);
                }

                if (bgType == "City" && tile.bsafty)
                {
                    safety.renderer.enabled = true;
                }
                else
                {
                    safety.renderer.enabled = false;
                }

                if (isAvA)
                {
                    string atlasPath = string.Empty;
                    string spriteName = string.Empty;
                    TPHelper helper = bg.transform.GetComponent(typeof(TPHelper)) as TPHelper;
                    if(AvAProxy.MAPTYPE == "grassland") {
                        atlasPath = "AvATiles/AvATiles_grass";
                        spriteName = bgType + "_g";
                    }
                    else {
                        atlasPath = "AvATiles/AvATiles_derset";
                        spriteName = bgType;
                    }

                    if (helper.atlasPath != string.Empty)
                        helper.SwitchAtlas(atlasPath);
                        
                    if (helper.meshTexture.TextureAtlas.hasTexture(spriteName))
                    {
                        bg.renderer.enabled = true;
                        helper.OnTextureChange(spriteName);
                    }
                    else
                    {
                        bg.renderer.enabled = false;
                    }
                }
                else
                {
                    bg.renderer.sharedMaterial = MapTile.GetSharedTileMaterial(bgType, tile.level, null, isAvA);
                    bg.renderer.enabled = bg.renderer.sharedMaterial != null;
                }

                bg.collider.enabled = true;
                bg.SetActive(true);

            }
        }
        else//tile
        {
            // With no tile data, the background stays active and clickable but invisible.
            bg.SetActive(true);
            bg.collider.enabled = true;
            bg.renderer.enabled = false;
            safety.renderer.enabled = false;
        }
    }

    private void SetEffect()
    {

    }

    /// <summary>
    /// Unlike a null tile in SetTexture, this also disables the collider, so a hidden tile takes no
    /// clicks. Only allianceFlag is checked for existence before use.
    /// </summary>
    public void Hide()
    {
        mapTerrainVO = null;
        type = null;
        if (allianceFlag)
            allianceFlag.gameObject.SetActive(false);
        flag.renderer.enabled = false;
        level.SetActive(false);
        safety.renderer.enabled = false;
        bg.renderer.enabled = false;
        bg.collider.enabled = false;
    }

    /// <summary>
    /// Pool of GameObjects kept in one stack per name, so the most recently pushed object comes out
    /// first. Pop returns null for an unknown or empty name, Push creates the stack on first use,
    /// and pushing the same object twice stores it twice.
    /// </summary>
    public class GoReusedBuffer
    {
        private Dictionary<string, Stack<GameObject>> mBuffer;


        public GoReusedBuffer()
        {
            mBuffer = new Dictionary<string, Stack<GameObject>>();
        }

        public GameObject Pop(string name)
        {
            if (mBuffer.ContainsKey(name) && mBuffer[name].Count > 0)
            {
                return mBuffer[name].Pop();
            }
            else
            {
                return null;
            }
        }

        public void Push(string name, GameObject go)
        {
            if (!mBuffer.ContainsKey(name))
            {
                mBuffer.Add(name, new Stack<GameObject>());
            }
            mBuffer[name].Push(go);
        }

        public void Clear()
        {

        }
    }
}
