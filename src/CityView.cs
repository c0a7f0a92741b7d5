/*
 * Builds and runs the city map: it turns the city data into building slots, construction
 * animations and clickable special buildings, and drives the fades and effects drawn over them.
 * Show stores the city and calls Refresh, which fills every city and field slot through
 * AddBuilding or AddBuildingAnimation; the base class then calls back into InstantiateBuilding and
 * InstantiateBuildingAnimation. Prefabs, textures and building art arrive through AssetManager
 * callbacks, so most fields stay null until their load finishes and each callback checks again
 * before it instantiates. Special buildings are kept in two dictionaries keyed by
 * SpecialBuildingType: one holds the configs and one holds the live objects. Update advances the
 * building fade-in that FadeInBuildings starts and the troop-upgrade glow that
 * PlayTroopupgradeBuildingAnimation starts.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class CityView : SlotBuildComponent
{
    public CityBuilding palace;
    public BuildingSlot palaceBuildingAni;
    public BuildingSlot dragonBuildingAni;
    /// <summary>
    /// Construction animation for the wall. AddWallAnimation creates it and parents it under the
    /// wall slot.
    /// </summary>
    private BuildingSlot wallBuildingAni;
    public BuildingSlot walls;

    private GameObject minigame = null;
    private GameObject rubyMineOpen = null;
    private GameObject rubyMineClose = null;
    public AllianceFlagView allianflag = null;
    public BuildingTag tag;

    public GameObject alliancetop = null;
    public bool isTroopupgradeBuildingOK;
    private GameObject tubAnimation = null;

    
    public bool tubState = false;

    public CityBuilding dragonKeep;
    private GameObject wallDisBuilding = null;
    private GameObject wallDisBuilding2 = null;


    private GameObject water = null;
    private GameObject characters = null;
    public delegate bool IsDragonOpened(string dragonType);
    /// <summary>
    /// Decides whether a dragon keep of the given dragon type is shown. InstantiateBuilding calls
    /// it for every keep except the plain "DragonKeep", so it must be set before such keeps are
    /// built.
    /// </summary>
    public IsDragonOpened isDragonOpened;

    private GameObject holidayAnim = null;




    /// <summary>
    /// Camera position that Show applies the first time it runs. It starts at (0, 100, 0) in Awake
    /// and SetCityCamera replaces it.
    /// </summary>
    private Vector3 showPosition;


    /// <summary>
    /// Seconds left in the building fade-in. FadeInBuildings sets it to 2 and Update counts it
    /// down.
    /// </summary>
    private float fadeInBuildingsTime = 0.0f;
    private bool bFadinBuildings = false;

    /// <summary>
    /// True while the troop-upgrade glow is rising. Update reads it together with
    /// unlockSpecularFactor.
    /// </summary>
    private bool bIsUnlockTub = false;
    private float unlockSpecularFactor = 0.0f;
    /// <summary>
    /// Material that was on the troop-upgrade building before it was swapped for a
    /// "Mobile/FadeState" material. Its texture is copied onto the new material.
    /// </summary>
    private UnityEngine.Material oldMaterial = null;

    public delegate string GetString();
    /// <summary>
    /// Returns the current festival name. A non-empty result makes LoadCityAnimation call
    /// LoadHolidayDecoration.
    /// </summary>
    public GetString getFestival;

    public bool AllowFestivalUI = true;

    /// <summary>
    /// City data from the last Show call. DestroyAllFieldBuilding and HitSlot read it, so they need
    /// Show to have run first.
    /// </summary>
    private CityVO city;

    public delegate void UpdateBuildingSts();

    public event EventHandler<EventArgs> OnScale;
    public event EventHandler FadeinOver;


    public CityView() : base()
    {
    }

    public override void Awake()
    {
        // Each LoadGameObject below fills a prefab field only when its callback gets a non-null
        // object, so the fields can still be null right after Awake returns.
        base.Awake();
      
       
        location = "city";
       
        AssetManager.Instance.LoadGameObject("NormalBuilding", delegate(UnityEngine.Object obj)
        {
            if (obj)
            {
                normalBuilding = ((UnityEngine.GameObject)obj).GetComponent< CityBuilding>();
            }
        }
         , 
        this, "CityPrefab/NormalBuilding");
        AssetManager.Instance.LoadGameObject("DragonKeepFrame", delegate(UnityEngine.Object obj)
        {
            if (obj)
            {
                dragonKeep =  ((UnityEngine.GameObject)obj).GetComponent<DragonKeep>();
            }
        }
         , 
        this, "CityPrefab/DragonKeepFrame");
        AssetManager.Instance.LoadGameObject("NormalBuildingAni", delegate(UnityEngine.Object obj)
        {
            if (obj)
            {
                normalBuildingAni = ((UnityEngine.GameObject)obj).GetComponent< BuildingSlot>();
            }
        }
         , 
        this, "CityPrefab/NormalBuildingAni");
        AssetManager.Instance.LoadGameObject("DragonKeepAni", delegate(UnityEngine.Object obj)
        {
            if (obj)
            {
                dragonBuildingAni = ((UnityEngine.GameObject)obj).GetComponent< BuildingSlot>();
            }
        }
         , 
        this, "CityPrefab/DragonKeepAni");
        // The camera covers the whole screen, and slot 1 (the wall slot) is lifted to y 10.1 after
        // SortSlot has ordered the slots.
        curCamera.rect = new UnityEngine.Rect(0f, 0f, 1f, 1f);
        SortSlot();
        Transform buildingSlotId1 = buildings.Find("PosSlot1");
        Vector3 put = buildingSlotId1.localPosition;
        put.y = 10.1f;
        buildingSlotId1.localPosition = put;
        showPosition = new Vector3(0f, 100f, 0f);
    }

    public override void Update()
    {
        base.Update();

       
        // The fade runs for 2 seconds, but alpha changes only during the last second. For example,
        // with 0.25 s left alpha is 1 - 0.25 = 0.75.
        if (bFadinBuildings)
        {
            Color color;
            fadeInBuildingsTime -= Time.deltaTime;
            // When time runs out it is clamped to 0 and FadeinOver is raised. The block below
            // still runs in the same frame and sets alpha to exactly 1.
            if (fadeInBuildingsTime <= 0.0f)
            {
                bFadinBuildings = false;
                fadeInBuildingsTime = 0.0f;
                FadeinOver(this, EventArgs.Empty);
            }

            if (fadeInBuildingsTime < 1.0f)
            {
                PrivetorUtilities.Utils.TraverseChild<Renderer>(buildings,
                    (renderer) =>
                    {
                        // Renderers without a _Color property cannot fade, so they are switched
                        // back on instead; HideBuildings switched them off.
                        if (!renderer.material.HasProperty("_Color"))
                        {
                            renderer.gameObject.SetActive(true);
                            return;
                        }
                        color = renderer.material.color;
                        color.a = 1 - fadeInBuildingsTime;
                        renderer.material.color = color;
                    });
                // Characters are loaded only when the SD setting is off, so they are faded only in
                // that case too.
                if (!PrivetorUtilities.Utils.UseSdSetting)
                {
                    PrivetorUtilities.Utils.TraverseChild<Renderer>(characters.transform,
                    (renderer) =>
                    {
                        color = renderer.material.color;
                        color.a = 1 - fadeInBuildingsTime;
                        renderer.material.color = color;
                    });
                }
                PrivetorUtilities.Utils.TraverseChild<UIWidget>(gameObject.transform,
                    (obj) =>
                    {
                        obj.alpha = 1 - fadeInBuildingsTime;
                    });
            }

        }
        // The CLOSE building's object is taken first and is then replaced by the OPEN building's
        // object when that one is shown, so the OPEN building wins when both exist.
        BuildingSlotDynamic troopUpgradeOpenSlot = GetSpecialBuilding(SpecialBuildingType.TROOPUPGRADE_CLOSE);
        BuildingSlotDynamic troopUpgradeCloseSlot = GetSpecialBuilding(SpecialBuildingType.TROOPUPGRADE_OPEN);
        
        GameObject go = null;
        if (troopUpgradeOpenSlot != null)
        {
            go = troopUpgradeOpenSlot.gameObject;
        }
        if (troopUpgradeCloseSlot != null)
        {
            go = troopUpgradeCloseSlot.gameObject;
        }

        if (go != null)
        {
            // Rising phase: specularFactor is set to 1.3 times the factor while the factor grows
            // by the frame time. When it reaches 0.3 (about 0.39 on the material), the OPEN
            // building is requested and the material is swapped again.
            if (bIsUnlockTub)
            {
                go.renderer.material.SetFloat("specularFactor", unlockSpecularFactor * 1.3f);
                unlockSpecularFactor += Time.deltaTime;
                if (unlockSpecularFactor >= 0.3)
                {
                    bIsUnlockTub = false;
                    AddSpecialBuilding(SpecialBuildingType.TROOPUPGRADE_OPEN);
                    oldMaterial = go.renderer.material;
                    go.renderer.material = new UnityEngine.Material(Shader.Find("Mobile/FadeState"));
                    go.renderer.material.mainTexture = oldMaterial.mainTexture;
                }
            }

            // Falling phase: the factor shrinks by the frame time each frame until it drops to 0
            // or below. This also runs in the frame the rising phase ends. Once the OPEN building
            // is loaded and shown, these frames act on it instead.
            if (!bIsUnlockTub && unlockSpecularFactor > 0.0f)
            {
                go.renderer.material.SetFloat("specularFactor", unlockSpecularFactor);
                unlockSpecularFactor -= Time.deltaTime;
            }
        }
    }
    public override void UnLoadAssets()
    {
    }

    /// <summary>
    /// Set only after the background texture has loaded and been applied, so ReLoadAssets keeps
    /// trying on each call until a load succeeds.
    /// </summary>
    private bool bChristmasbgInited = false;
    public override void ReLoadAssets()
    {
        if (bChristmasbgInited)
        {
            return;
        }
        // The background texture is replaced only while the festival proxy reports the city
        // background as active. Otherwise nothing changes.
        if (NewFestivalProxy.Instance.IsEnjoyingCityBg())
        {

            Action<Texture2D> bgLoad =
                delegate(Texture2D obj)
            {
                if (obj && bg)
                {
                    bChristmasbgInited = true;
                    bg.material.mainTexture = obj;
                }
            };
            AssetManager.Instance.LoadTexture("bg_city_anniversary5th", bgLoad, bg, string.Empty);
        }
    }

    /// <summary>
    /// Keeps the position so that a later first Show uses it as well.
    /// </summary>
    public void SetCityCamera(Vector3 position)
    {
        showPosition = position;
        SetCameraPosition(position);
    }

    public override void Show(CityVO city)
    { 
    
        // The camera is placed only on the first Show. Later calls keep whatever position the
        // camera has now.
        if (!haveSetCamera)
        {
            SetCityCamera(showPosition);
            haveSetCamera = true;
        }
        this.city = city;
        Refresh(city);
    }
    protected override void Refresh(CityVO city)
    {
        // Each city slot from 0 to the city slot count minus 1 gets either a construction
        // animation, when the current-building list has an entry with that location and slot, or a
        // normal refresh through RefreshSlot. A null list sends every slot through RefreshSlot.
        int cityMaxSlot = city.city.slots["city"];

        List<BuildingVO> currentBuildings = city.city.GetCurrentBuilding();
        for (int i = 0; i < cityMaxSlot; ++i)
        {
            if (currentBuildings != null)
            {
                bool digged = false;
                for (int j = 0; j < currentBuildings.Count; ++j)
                {
                    if (currentBuildings[j].location == "city" && currentBuildings[j].slot == i)
                    {
                        digged = true;
                        AddBuildingAnimation(currentBuildings[j].slot, currentBuildings[j].location, currentBuildings[j].type);
                        break;
                    }
                }
                if (!digged)
                {
                    RefreshSlot(i, "city", city);
                }
            }
            else
            {
                RefreshSlot(i, "city", city);
            }
        }
        // Field slots follow the same rule. Their numbers are passed unshifted, because
        // AddBuildingAnimation and AddBuilding add kFieldSlotBaseIndex themselves.
        int fieldMaxSlot = city.city.slots["field"];
        for (int i = 0; i < fieldMaxSlot; ++i)
        {
            if (currentBuildings != null)
            {
                bool digged = false;
                for (int j = 0; j < currentBuildings.Count; ++j)
                {
                    if (currentBuildings[j].location == "field" && currentBuildings[j].slot == i)
                    {
                        AddBuildingAnimation(currentBuildings[j].slot, currentBuildings[j].location, currentBuildings[j].type);
                        digged = true;
                        break;
                    }
                }
                if (!digged)
                {
                    RefreshSlot(i, "field", city);
                }
            }
            else
            {
                RefreshSlot(i, "field", city);
            }
        }

        // After all slots are filled, the festival background is tried again and the sale-event
        // counter moves on.
        ReLoadAssets();
        FreshSaleEvent();
    }

    /// <summary>
    /// Static, so every CityView instance shares the count. It grows by one on each Refresh.
    /// </summary>
    public static int freshSaleEventCounter = 0; 
    private void FreshSaleEvent()
    {
        ++freshSaleEventCounter;
        // The remaining sale time is requested on the 2nd, 12th, 22nd and later Refresh calls
        // (count % 10 == 2), and only while the main chrome exists.
        if ((2 == (freshSaleEventCounter % 10)) && (MainContainer.Instance.mainchrome != null))
        {
            MainContainer.Instance.mainchrome.RequestSaleEventLeftTime();
        }
    }

    /// <summary>
    /// Field slots are stored shifted by kFieldSlotBaseIndex, so field slot 0 is destroyed as slot
    /// 0 + kFieldSlotBaseIndex. Needs the city from Show.
    /// </summary>
    public void DestroyAllFieldBuilding()
    {
        int fieldMaxSlot = city.city.slots["field"];
        for (int i = 0; i < fieldMaxSlot; ++i)
        {
            DestroyOldBuilding(i + BuildingConstants.kFieldSlotBaseIndex);
        }
    }


    public override void RefreshSlot(int slot, string location, CityVO city)
    {
        // A slot that holds a building gets that building at its level. An empty slot gets
        // "Ground" at level 0, except city slot 35 and slot 36 in any location, which are left
        // empty.
        BuildingVO building = city.city.GetBuilding(slot, location);
        if (building != null)
        {
            AddBuilding(slot, location, building.type, building.level);
        }
        else
        {
            if ((location == "city" && slot == 35) || slot == 36)
            {
                return;
            }
            else
            {
                AddBuilding(slot, location, "Ground", 0);
            }
        }
    }
    
    /// <summary>
    /// Sets the local y before parenting. The layer is read first and reapplied to the whole
    /// hierarchy afterwards, unless it was 0 (Default).
    /// </summary>
    private void AddChild(GameObject go, float y)
    {
        Vector3 pos = go.transform.localPosition;
        pos.y = y;
        go.transform.localPosition = pos;
        int layer = go.layer;
        PrivetorUtilities.Utils.AddChild(this.transform, go);
        if (layer != 0)
            NGUITools.SetLayer(go, layer);
    }

    /// <summary>
    /// Lifts a building (or a point the walkers pass) toward the camera by how low on the screen
    /// it stands (smaller z), so that it is drawn over what stands behind it.
    /// </summary>
    private void SortBuildingY(Transform building)
    {
        Vector3 pos = building.localPosition;
        pos.y = -pos.z * 0.001f;
        building.localPosition = pos;
    }

    /// <summary>
    /// Same as the other overload, but it keeps the object's current local position.
    /// </summary>
    private void AddChild(GameObject go)
    {
        int layer = go.layer;
        PrivetorUtilities.Utils.AddChild(this.transform, go);
        if (layer != 0)
            NGUITools.SetLayer(go, layer);
    }

    /// <summary>
    /// City slots keep their numbers. Field slots are shifted by kFieldSlotBaseIndex, so field slot
    /// 4 becomes 4 + kFieldSlotBaseIndex in the base class.
    /// </summary>
    public override BuildingSlot AddBuilding(int slotId, string location, string buildingType, int buildingLevel)
    {
        if (location == "city")
        {
            return base.AddBuilding(slotId, location, buildingType, buildingLevel);
        }

        return base.AddBuilding(slotId + BuildingConstants.kFieldSlotBaseIndex, location, buildingType, buildingLevel);
    }

    protected override BuildingSlot InstantiateBuilding(string buildType, int level, int slotId, string location)
    {
        CityBuilding newBuild;

        // Ground and Wall come from their own builders and skip everything below. Every other type
        // gets a CityBuilding whose art loads later.
        if (buildType == "Ground")
        {
            return InstantiateGround() as BuildingSlot;
        }
        else if (buildType == "Wall")
        {
            return InstantiateWall(level) as BuildingSlot;
        }
        else if (buildType == "Fortress")
        {
            newBuild = GameObject.Instantiate(palace) as CityBuilding;
        }
        else if (BuildingConstants.IsDragonKeep(buildType))
        {
            //assign the level
            level = BuildingConstants.GetDragonByBuildingType(buildType).level;
            
            newBuild = Instantiate(dragonKeep) as CityBuilding;
        }
        else
        {
            newBuild = GameObject.Instantiate(normalBuilding) as CityBuilding;
        }

        newBuild.transform.parent = this.buildings;

        UIPanel panel = newBuild.GetComponent<UIPanel>();
        if (panel != null)
        {
            UnityEngine.Object.Destroy(panel);
        }

        // The level label shows the level after the dragon-keep override above.
        newBuild.level.text = level.ToString();

        if (newBuild as DragonKeep)
        {
            DragonKeep drakgonBuilding = newBuild as DragonKeep;
            // The plain "DragonKeep" is shown as the great dragon and is always active. Other
            // keeps take the text before "Keep" as the dragon type (for example "IceDragonKeep"
            // gives "IceDragon") and are active only when isDragonOpened returns true.
            if(buildType == "DragonKeep")
            {
                drakgonBuilding.ShowEgg = false;
                
                drakgonBuilding.DragonType = "GreatDragon";
            }
            else
            {
                drakgonBuilding.DragonType = buildType.Substring(0, buildType.IndexOf("Keep"));
                drakgonBuilding.ShowEgg = false;
                drakgonBuilding.gameObject.SetActive(isDragonOpened(drakgonBuilding.DragonType));
                // The prompt effect is added only to keeps at level 1 or below, when the SD
                // setting is off and the dragon proxy reports the dragon as unlocked.
                if (level <= 1 && !PrivetorUtilities.Utils.UseSdSetting)
                {
                    DragonProxy proxy = ApplicationFacade.Instance.RetrieveProxy("DragonProxy") as DragonProxy;
                    if (proxy.IsDragonUnlocked(drakgonBuilding.DragonType))
                    {
                        string dragonPromptEffectPath = "DragonPromptEffect";
                        AssetManager.Instance.LoadDragonEffect(dragonPromptEffectPath, delegate (GameObject go)
                        {
                            GameObject promptEffect = GameObject.Instantiate(go) as GameObject;
                            promptEffect.transform.parent = drakgonBuilding.transform;
                            Vector3 p = Vector3.zero;
                            // TryGetValue leaves p at Vector3.zero when the type has no entry, so
                            // the effect then sits at the keep's origin.
                            DragonConstants.dragonPromptPos.TryGetValue(drakgonBuilding.DragonType, out p);
                            promptEffect.transform.localPosition = p;
                            promptEffect.transform.localRotation = Quaternion.identity;
                            promptEffect.transform.localScale = Vector3.one;
                            NGUITools.SetLayer(promptEffect, drakgonBuilding.gameObject.layer);

                            SetDragonFxColor(promptEffect.transform.FindChild("Particle System1"),
                                DragonConstants.dragonPromptColor1, drakgonBuilding.DragonType);

                            SetDragonFxColor(promptEffect.transform.FindChild("Particle System2"),
                                DragonConstants.dragonPromptColor2, drakgonBuilding.DragonType);


                        }, drakgonBuilding, drakgonBuilding.DragonType);
                    }
                }
            }

            if (DragonConstants.dragonEggPos.ContainsKey(drakgonBuilding.DragonType))
            {
                Transform egg = drakgonBuilding.transform.FindChild("egg");
                if (egg != null)
                {
                    egg.localPosition = DragonConstants.dragonEggPos[drakgonBuilding.DragonType];
                }
            }

            // The egg is turned on only after its texture has loaded. For "IceDragon" the name is
            // "icedragon_egg" and the path is "IceDragon/IceDragon_Textures/icedragon_egg".
            if (level <= 1 && HaveDragonEgg(drakgonBuilding.DragonType))
            {
                Action<Texture2D> eggLoad =
                    delegate(Texture2D obj)
                    {
                        if (obj)
                        {
                            drakgonBuilding.egg.renderer.material.mainTexture = obj;
                            drakgonBuilding.ShowEgg = true;
                        }
                    };
                string eggName = drakgonBuilding.DragonType.ToLower() + "_egg";
                AssetManager.Instance.LoadTexture(eggName, eggLoad,
                    drakgonBuilding, drakgonBuilding.DragonType + "/" +
                    drakgonBuilding.DragonType + "_Textures/" + eggName);
            }
        }
        
        // The image index depends on type, level and whether the slot is in the field. The same
        // index also gives buildingOriginName inside the callback.
        int imgSubIdx = TextureMgr.GetImgIndexByTypeAndLevel(buildType, level, location == "field");
        CityType cityType = location == "field" ?
            CityType.Field :
                CityType.City;
        Action<UnityEngine.Object, bool> cb = delegate(UnityEngine.Object obj, bool loaded)
        {
            if (obj)
            {
                // If the slot was destroyed before the art arrived, the loaded asset is released
                // again instead of being used.
                if (newBuild == null || newBuild.gameObject == null)
                {
                    AssetManager.Instance.UnloadBuilding((obj as GameObject).transform.GetChild(0).name, newBuild);
                }
                else
                {
                    // A previous art object on this slot is destroyed and its asset released, so
                    // that loading again never stacks two models.
                    if (newBuild.mainBuilding != null)
                    {
                        GameObject.Destroy(newBuild.mainBuilding);
                        AssetManager.Instance.UnloadBuilding(newBuild.buildingName, newBuild);
                    }


                    GameObject building = GameObject.Instantiate(obj) as GameObject;
                    building.transform.parent = newBuild.transform;
                    building.transform.localScale = Vector3.one;
                    building.transform.localPosition = Vector3.zero;
                    building.transform.localRotation = Quaternion.identity;
                    NGUITools.SetLayer(building.gameObject, newBuild.gameObject.layer);
                    newBuild.mainBuilding = building;
                    newBuild.buildingName = obj.name;
                    newBuild.buildingOriginName = AssetManager.Instance.GetBuildingNameByTypeAndLevel(cityType, buildType, imgSubIdx);

                    // The material alpha is forced to 1 so the new art is opaque, whatever alpha
                    // an earlier fade left on it.
                    Material buildMaterial = newBuild.MainRenderer.renderer.material;
                    if (buildMaterial.HasProperty("_Color"))
                    {
                        Color color = buildMaterial.color;
                        color.a = 1.0f;
                        buildMaterial.color = color;
                        newBuild.MainRenderer.renderer.material = buildMaterial;
                    }
                    if (newBuild.buildingName.Contains("musterpoint"))
                    {
                        updateMusterpoint();
                    }
                    newBuild.ResetStateAnimation();
                    
                    // Added hospital animation control
                    if(buildType == "Hospital")
                    {
                        HospitalBuilding hosp = building.GetComponent<HospitalBuilding>();
                        hosp.Idle = mHospitalIdle;
                        hosp.Available = mHospitalAvailable;
                    }
                    
                }
            }
        };
        

        AssetManager.Instance.GetBuildingByTypeAndLevel(cityType, buildType, imgSubIdx, cb, newBuild, string.Empty);
        // The slot is returned at once, while its art is still loading.
        return newBuild as BuildingSlot;
    }
    
    bool mHospitalIdle = true;
    bool mHospitalAvailable = true;
    /// <summary>
    /// Available needs both idle and not empty. For example, idle true and empty true gives
    /// Available false. Inactive hospitals are updated as well.
    /// </summary>
    public void RefreshHospital(bool idle, bool empty)
    {
        mHospitalIdle = idle;
        mHospitalAvailable = idle && !empty;
        foreach(HospitalBuilding hosp in gameObject.GetComponentsInChildren<HospitalBuilding>(true))
        {
            hosp.Idle = mHospitalIdle;
            hosp.Available = mHospitalAvailable;
        }
    }
    

    public UpdateBuildingSts updateMusterpoint;
    /// <summary>
    /// The wall always sits in city slot 1 and is placed at level -1, so its level icons are
    /// hidden. The construction animation is placed at the slot's aniPos1 and is skipped when that
    /// point is missing.
    /// </summary>
    private void AddWallAnimation()
    {
        curBuild = null;
        int slotId = 1;
        BuildingSlot slot = AddBuilding(slotId, "city", "Wall", -1);


        Transform pos = slot.transform.Find("aniPos1");
        if (pos == null)
        {
            return;
        }

        wallBuildingAni = InstantiateBuildingAnimation("Wall");
        wallBuildingAni.transform.position = pos.position;
        wallBuildingAni.transform.parent = slot.transform;
        // The animation's "building" child is renamed to the slot id ("1") and hidden, so only the
        // animation shows over the wall.
        Transform building = wallBuildingAni.transform.Find("building");
        building.name = string.Empty + slotId;
        building.gameObject.SetActive(false);
        wallBuildingAni.name = "BuildingWall";
        slot.slotId = slotId;
    }
   
    public override void AddBuildingAnimation(int slotId, string location, string buildingType)
    {
        curBuild = null;

        if (location == "city")
        {
            // City slot 1 always gets the wall animation, whatever building type is passed.
            if (slotId == 1)
            {
                AddWallAnimation();
            }
            else
            {
                base.AddBuildingAnimation(slotId, location, buildingType);
            }
        }
        else
        {
            base.AddBuildingAnimation(slotId + BuildingConstants.kFieldSlotBaseIndex, location, buildingType);
        }
    }

    protected override void DestroyOldBuilding(int slotId)
    {
        base.DestroyOldBuilding(slotId);
    }

    protected override BuildingSlot InstantiateBuildingAnimation(string buildType)
    {
        // Fortress and dragon keeps use their own animation prefabs. A texture is loaded into the
        // "building" child, and a keep type found in dragonKeepBuildingAniPos also moves that
        // child.
        if (buildType == "Fortress")
        {
            BuildingSlot newBuildAni = GameObject.Instantiate(palaceBuildingAni) as BuildingSlot;
            AssetManager.Instance.LoadTexture("city_fortress_-1", delegate(Texture2D tex)
            {
                if (tex)
                {
                    newBuildAni.transform.Find("building").renderer.material.mainTexture = tex;
                }
            }, newBuildAni, "Scenes/Animation/city_fortress_-1");
            return newBuildAni;
        }
        else if (BuildingConstants.IsDragonKeep(buildType))
        {
            BuildingSlot newBuildAni = GameObject.Instantiate(dragonBuildingAni) as BuildingSlot;
            AssetManager.Instance.LoadTexture("city_dragonkeep_-1", delegate(Texture2D tex)
            {
                if (tex)
                {
                    newBuildAni.transform.Find("building").renderer.material.mainTexture = tex;
                }
            }, newBuildAni, "Scenes/Animation/city_dragonkeep_-1");
            if (BuildingConstants.dragonKeepBuildingAniPos.ContainsKey(buildType))
            {
                newBuildAni.transform.Find("building").transform.localPosition = BuildingConstants.dragonKeepBuildingAniPos[buildType];
            }
            return newBuildAni;
        }

        return base.InstantiateBuildingAnimation(buildType);
    }

    private BuildingSlot InstantiateWall(int newLevel)
    {
        // Level -1 is passed through unchanged as the image index. Any other level is mapped
        // through TextureMgr.
        int imgSubIdx = newLevel;
        if (imgSubIdx != -1)
        {
           imgSubIdx = TextureMgr.GetImgIndexByTypeAndLevel("Wall", newLevel, false);
        }

        BuildingSlot newwall = GameObject.Instantiate(walls) as BuildingSlot;

        AssetManager.Instance.GetCityWall(imgSubIdx, this, delegate(UnityEngine.Object obj)
        {
            if (obj != null)
            {
                GameObject go = GameObject.Instantiate(obj) as GameObject;
                if (go != null)
                {
                    go.name = "1";
                    PrivetorUtilities.Utils.AddChild(newwall.transform, go);
                    // The wall color depends on the city's defense mode. It is applied one frame
                    // later through SetWallColorByModeNextFrame.
                    string mode = CityProxy.instance.City.defense_mode.ToString();
                    // Defer setup until the building is created
                    // (SortSlot happens after this callback).
                    StartCoroutine(SetWallColorByModeNextFrame(mode));
                }
            }
        }
        );
        // The prefab has three level icons, levelPos1 to levelPos3. All three are hidden for level
        // -1 and otherwise show the level number.
        for (int i = 1; i < 4; ++i)
        {
            GameObject obj = newwall.transform.Find("levelPos" + i).gameObject;
            if (newLevel == -1)
            {
                obj.SetActive(false);
            }
            else
            {
                obj.SetActive(true);
                obj.GetComponent<LevelIco>().level.text = newLevel.ToString();
            }
        }
        return newwall;
    }

    /// <summary>
    /// Makes the object clickable as a map slot, and afterHit runs when it is hit.
    /// </summary>
    private void AddBuildingSlotDynamic(GameObject gameObj, Action afterHit)
    {
        BuildingSlotDynamic building = gameObj.AddComponent<BuildingSlotDynamic>();
        building.SetMap(this);
        building.doHit = afterHit;
    }

    public void AddRubyMine(bool active)
    { 
        // Shows whichever of the two objects exist for the state asked for in this call. It runs
        // at once and again when a requested load finishes.
        Action OnActiveRubyMine = () =>
        {
            if (rubyMineOpen != null)
            {
                rubyMineOpen.SetActive(active);
            }

            if (rubyMineClose != null)
            {
                rubyMineClose.SetActive(!active);
            }
        };

        if(active)
        {
            if(rubyMineOpen == null)
            {
                AssetManager.Instance.LoadGameObject("ruby_open", delegate(UnityEngine.Object obj)
                {
                    if (obj)
                    {
                        // Checked again inside the callback, so overlapping loads create only one
                        // object.
                        if (rubyMineOpen == null)
                        {
                            rubyMineOpen = GameObject.Instantiate(obj) as GameObject;
                            rubyMineOpen.name = "rubymineOpen";
                            AddChild(rubyMineOpen, 11f);
                            OnActiveRubyMine();
                        }
                    }
                }, 
                this, "Scenes/City/Buildings/ruby_open");
            }
        }
        else
        {
            if (rubyMineClose == null)
            {
                AssetManager.Instance.LoadGameObject("ruby_close", delegate(UnityEngine.Object obj)
                {
                    if (obj)
                    {
                        if (rubyMineClose == null)
                        {
                            rubyMineClose = GameObject.Instantiate(obj) as GameObject;
                            rubyMineClose.name = "rubymineClose";
                            AddChild(rubyMineClose, 11f);
                            OnActiveRubyMine();
                        }
                    }
                }, 
                this, "Scenes/City/Buildings/ruby_close");
            }
        }

        OnActiveRubyMine();
    }
    
    /// <summary>
    /// Compares enum keys by their integer value, which the two dictionaries below use for equality
    /// and hashing.
    /// </summary>
    public class SpecialBuildingCompare:IEqualityComparer<SpecialBuildingType>
    {
        public bool Equals(SpecialBuildingType x, SpecialBuildingType y)
        {
            return x == y;
        }

        public int GetHashCode(SpecialBuildingType obj)
        {
            return (int)obj;
        }
    }
    

    private Dictionary<SpecialBuildingType, BuildingSlotDynamic> _specialBuildings = new Dictionary<SpecialBuildingType, BuildingSlotDynamic>(new SpecialBuildingCompare());
    
    /// <summary>
    /// Configs for the special buildings, keyed by type. Only types registered here can be added or
    /// retitled.
    /// </summary>
    public Dictionary<SpecialBuildingType, SpecialBuildingConfig> specialBuildingConfigs = new Dictionary<SpecialBuildingType, SpecialBuildingConfig>(new SpecialBuildingCompare());

    public class SpecialBuildingConfig
    {
        public string resourcePath;
        private string _buildingName;
        public bool useSD;
        public string BuildingName
        {
            get
            {
                // In SD mode "@1x" is added on read, so "arena" reads as "arena@1x". The setter
                // stores the plain name.
                if(useSD)
                {
                    return _buildingName + "@1x";
                }
                return _buildingName;
            }

            set
            {
                _buildingName = value;
            }
        }
        public System.Action onClick;
        public System.Func<bool> showTagCondition;
        /// <summary>
        /// Checked only by AddSpecialBuilding. AddSpecialBuildings ignores it.
        /// </summary>
        public System.Func<bool> showCondition;
        public System.Action afterLoad;
        public System.Action<GameObject> afterLoadWithObj;
        public System.Action beforeInstiantObj;

        /// <summary>
        /// Only persistent configs are created by AddSpecialBuildings.
        /// </summary>
        public bool persistentBuild = true;
        /// <summary>
        /// Added to 10 to give the object's local y, so the default offset places it at y 11.
        /// </summary>
        public float yoffset = 1f;

        public SpecialBuildingConfig()
        {
            
        }

        public SpecialBuildingConfig(string buildingName, System.Action onClick) : this(buildingName, onClick, null)
        {
        }

        /// <summary>
        /// The short form takes its resource path from the folder "Scenes/City/Buildings/" plus the
        /// building name.
        /// </summary>
        public SpecialBuildingConfig(string buildingName, System.Action onClick, System.Func<bool> showTagCondition) : 
            this("Scenes/City/Buildings/" + buildingName, buildingName, onClick, showTagCondition)
        {
        }

        public SpecialBuildingConfig(string resourcePath, string buildingName, System.Action onClick) : this(resourcePath, buildingName, onClick, null)
        {
        }

        public SpecialBuildingConfig(string resourcePath, string buildingName, System.Action onClick, System.Func<bool> showTagCondition)
        {
            this.resourcePath = resourcePath;
            _buildingName = buildingName;
            this.onClick = onClick;
            this.showTagCondition = showTagCondition;
        }
    }

    public enum SpecialBuildingType
    {
        ARENA_ENTER,
        DRAGON_ARENA_ENTER,
        DUMMY_ITEM_ENTER,
        PROMOTION,
        WHEEL_GAME,
        TOURNAMENT,
        ALLIANCE,
        ALLIANCE_GIFT,
        TROOPUPGRADE_OPEN,
        TROOPUPGRADE_CLOSE,
        MINI_GAME,
        INFO_BAR,
        DRAGON_QUEST,
        AVA_ENTRY,
        ALLIANCE_TOP,
        LINK_GAME,
        OFF_EVENT,
    }
    
    private void AddSpecialBuildingGameObj(SpecialBuildingType buildingType)
    {
        // Needs a registered config for the type, because the indexer throws KeyNotFoundException
        // when the key is missing.
        SpecialBuildingConfig sbConfig = specialBuildingConfigs[buildingType];

        // A new load starts only when there is no entry or the stored object is null. An existing
        // object is just reactivated.
        if (_specialBuildings.ContainsKey(buildingType) == false || _specialBuildings[buildingType] == null)
        {
            Action<UnityEngine.Object> loadCallback =
                delegate(UnityEngine.Object obj)
                {
                    if (obj)
                    {
                        if (_specialBuildings.ContainsKey(buildingType) == false || _specialBuildings[buildingType] == null)
                        {
                            GameObject go = GameObject.Instantiate(obj) as GameObject;
                            go.name = sbConfig.BuildingName;

                            AddChild(go, 10f + sbConfig.yoffset);
                            go.SetActive(true);
                            AddBuildingSlotDynamic(go, sbConfig.onClick);
                            BuildingSlotDynamic bsd = go.GetComponent<BuildingSlotDynamic>();
                            if (bsd != null)
                            {
                                this._specialBuildings.Add(buildingType, bsd);
                            }
                            // afterLoad runs when it is set. afterLoadWithObj runs only when
                            // afterLoad is null, so at most one of them runs.
                            if (sbConfig.afterLoad != null)
                            {
                                sbConfig.afterLoad();
                            }
                            else if (sbConfig.afterLoadWithObj != null)
                            {
                                sbConfig.afterLoadWithObj(go);
                            }
                        }
                    }
                };

            // The AvA entry is loaded at once from Resources, so its callback runs before this
            // method returns.
            if (buildingType == SpecialBuildingType.AVA_ENTRY) 
            {
                GameObject prefab = Resources.Load("Prefabs/AvA/AvAEntryBuilding") as GameObject;
                loadCallback(prefab);
            }
            else
            {
                AssetManager.Instance.LoadGameObject(sbConfig.BuildingName, loadCallback, this, sbConfig.resourcePath);
            }
        }
        else
        {
            _specialBuildings[buildingType].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Destroys the object and drops its entry instead of hiding it, so the next add loads the
    /// prefab again.
    /// </summary>
    public void HideSpecialBuilding(SpecialBuildingType sbType)
    {
        if (_specialBuildings.ContainsKey(sbType))
        {
            if (_specialBuildings[sbType] != null)
            {
                GameObject.Destroy(_specialBuildings[sbType].gameObject);
            }
            _specialBuildings.Remove(sbType);
        }
    }


    public void AddSpecialBuilding(SpecialBuildingType sbType)
    {
        

        if (specialBuildingConfigs.ContainsKey(sbType))
        {
            SpecialBuildingConfig config = specialBuildingConfigs[sbType];
            if (config.showCondition != null)
            {
                if (config.showCondition())
                {
                    AddSpecialBuildingGameObj(sbType);
                }
            }
            else
            {
                AddSpecialBuildingGameObj(sbType);
            }
        }
    }
    /// <summary>
    /// Changes only the name used by later loads. An object that already exists keeps its current
    /// art.
    /// </summary>
    public void UpdateSpecialBuildingTexture(SpecialBuildingType sbType, String buildingName)
    {
        if (specialBuildingConfigs.ContainsKey(sbType))
        {
            SpecialBuildingConfig config = specialBuildingConfigs[sbType];
            config.BuildingName = buildingName;
        }
    }
    public void AddSpecialBuildings()
    {
        foreach (var kvp in specialBuildingConfigs)
        {
            SpecialBuildingType sbType = kvp.Key;
            SpecialBuildingConfig config = kvp.Value;
            if (!config.persistentBuild)
            {
                continue;
            }
            AddSpecialBuildingGameObj(sbType);
        }
    }

    /// <summary>
    /// Only loaded special buildings whose config has a tag condition get their tag shown or
    /// hidden.
    /// </summary>
    public void UpdateSpecialBuildings()
    {
        foreach (var kvp in _specialBuildings)
        {
            if (specialBuildingConfigs.ContainsKey(kvp.Key))
            {
                if (specialBuildingConfigs[kvp.Key].showTagCondition != null)
                {
                    kvp.Value.ShowTag(specialBuildingConfigs[kvp.Key].showTagCondition());
                }
            }
        }
    }

    /// <summary>
    /// activeSelf reads only the object's own flag, so an object whose parent is inactive still
    /// counts as shown.
    /// </summary>
    public bool IsSpecialBuildingShow(SpecialBuildingType sbType)
    {
        return _specialBuildings.ContainsKey(sbType) && _specialBuildings[sbType] != null && _specialBuildings[sbType].gameObject.activeSelf;
    }

    public BuildingSlotDynamic GetSpecialBuilding(SpecialBuildingType sbType)
    {
        if (IsSpecialBuildingShow(sbType))
        {
            return _specialBuildings[sbType];
        }
        return null;
    }

    /// <summary>
    /// Does nothing unless the OPEN troop-upgrade building is loaded and active.
    /// </summary>
    public void SetTroopUpgradeHalfOffer(int endTime)
    {

        BuildingSlotDynamic bsd = GetSpecialBuilding(SpecialBuildingType.TROOPUPGRADE_OPEN);
        if (bsd == null)
        {
            return;
        }
        GameObject go = bsd.gameObject;
        if (go != null)
        {
            TroopUpgrade troopUpgrade = go.GetComponent<TroopUpgrade>();
            troopUpgrade.EnableHalfOffer(endTime);
        }
    }

    /// <summary>
    /// Refreshes the countdown while the proxy reports the half offer as on, and turns the offer
    /// off otherwise.
    /// </summary>
    public void UpdateTroopUpgradeHalfOfferTime(int endTime)
    {
        BuildingSlotDynamic bsd = GetSpecialBuilding(SpecialBuildingType.TROOPUPGRADE_OPEN);
        if (bsd == null)
        {
            return;
        }
        GameObject go = bsd.gameObject;
        if (go != null)
        {
            TroopUpgradeProxy proxy = ApplicationFacade.Instance.RetrieveProxy("TroopUpgradeProxy") as TroopUpgradeProxy;
            TroopUpgrade troopUpgrade = go.GetComponent<TroopUpgrade>();
            if (proxy.IsHalfOfferOn)
            {
                troopUpgrade.UpdateCountDown(endTime);
            }
            else
            {
                troopUpgrade.DisableHalfOffer();
            }
        }
    }


    /// <summary>
    /// Does nothing unless the CLOSE troop-upgrade building is shown. The effect prefab is loaded
    /// once and reactivated on later calls; Update then runs the glow.
    /// </summary>
    public void PlayTroopupgradeBuildingAnimation()
    {
        //close tub effect
        {
            BuildingSlotDynamic closeSlot = GetSpecialBuilding(SpecialBuildingType.TROOPUPGRADE_CLOSE);
            GameObject go = closeSlot != null ? closeSlot.gameObject : null;
            if (go != null)
            {
                if (tubAnimation == null)
                {
                    AssetManager.Instance.LoadGameObject("Troopupgrade_Effect", delegate(UnityEngine.Object obj)
                    {
                        if (obj)
                        {
                            if (tubAnimation == null)
                            {
                                tubAnimation = GameObject.Instantiate(obj) as GameObject;
                                AddChild(tubAnimation, 11f);

                                tubAnimation.gameObject.SetActive(true);
                            }
                        }
                    }, this, "Scenes/City/Buildings/Troopupgrade_Effect");
                }
                else
                    tubAnimation.gameObject.SetActive(true);
                bIsUnlockTub = true;
                unlockSpecularFactor = 0.0f;

                oldMaterial = go.renderer.material;
                // The building's texture is moved onto a "Mobile/FadeState" material, and Update
                // writes specularFactor on that material.
                go.renderer.material = new UnityEngine.Material(Shader.Find("Mobile/FadeState"));
                go.renderer.material.mainTexture = oldMaterial.mainTexture;
            }
        }
    }

    /// <summary>
    /// Called by name through SendMessage from HitSlot. The dialog opens only if it is not already
    /// open.
    /// </summary>
    private void OnRubymine()
    {
        DialogsProxy dp = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        if (dp.OpenedDialogIdentifiers.Contains("rubymine_dialog"))
        {
            return;
        }
        dp.OpenDialog("rubymine_dialog", null, false);
    }

    /// <summary>
    /// Click handler of the reindeer festival object. It stops when AllowFestivalUI is false or the
    /// dialog is already open.
    /// </summary>
    private void OnFestivalUI()
    {
        if (!AllowFestivalUI)
        {
            return;
        }
        DialogsProxy dp = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        if (dp.OpenedDialogIdentifiers.Contains("festival_dialog"))
        {
            return;
        }
        dp.OpenDialog("festival_dialog", null, false);
    }
    public override void HitSlot(RaycastHit raycastHit)
    {
        // A hit on layer 10 is resolved through the Dragon component of a parent object. The great
        // dragon maps to slot 2, and any other dragon maps to the slot of its "<type>Keep"
        // building in the city from Show.
        if (raycastHit.transform.gameObject.layer == 10)
        {
            // Mouse input is disabled before the slot's Hit runs. The branch below then ignores
            // later hits outside layer 10 while input stays disabled.
            MainContainer.Instance.MouseEnabled = false;
            string dragonType = PrivetorUtilities.Utils.FindParent<Dragon>(raycastHit.transform).dragonType;
            
            if (dragonType == "GreatDragon")
            {
                hitSlotId = 2;
            }
            else
            {
                hitSlotId = this.city.city.GetBuildingByType(dragonType + "Keep").slot;
            }

            hittedSlot = GetSlot(hitSlotId).GetComponent<BuildingSlot>();
            if (hittedSlot != null)
            {
                hittedSlot.Hit();

            }
        }
        else
        {
            if (MainContainer.Instance.MouseEnabled == false)
            {
                return;
            }
            if (raycastHit.transform.name == "rubymine")
            {
                gameObject.SendMessage("OnRubymine", SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                base.HitSlot(raycastHit);
            }
        }
    }

    /// <summary>
    /// Sets everything to the starting state that the fade in Update needs. Renderers without
    /// _Color are switched off, because they cannot be made transparent.
    /// </summary>
    public void HideBuildings()
    {
        Color color;

        PrivetorUtilities.Utils.TraverseChild<Renderer>(buildings, (renderer) =>
        {
            if (!renderer.material.HasProperty("_Color"))
            {
                renderer.gameObject.SetActive(false);
                return;
            }
            color = renderer.material.color;
            color.a = 0;
            renderer.material.color = color;
        }
         );
       
        PrivetorUtilities.Utils.TraverseChild<UIWidget>(gameObject.transform, (obj) =>
        {
            obj.alpha = 0;
        }
        );
        // In non-SD mode this needs the characters from LoadCityAnimation to have loaded, because
        // characters is null until then.
        if (!PrivetorUtilities.Utils.UseSdSetting)
        {
            PrivetorUtilities.Utils.TraverseChild<Renderer>(characters.transform, (renderer) =>
            {
                color = renderer.material.color;
                color.a = 0;
                renderer.material.color = color;
            }
            );
        }
    }

    /// <summary>
    /// Time counts down from 2 seconds. See Update for how alpha follows it.
    /// </summary>
    public void FadeInBuildings()
    {
        fadeInBuildingsTime = 2f;
        bFadinBuildings = true;
    }

    public void LoadCityAnimation()
    {// load characters
        
        // Characters and water load only when the SD setting is off. Each prefab asset is released
        // once its copy has been made.
        if (!PrivetorUtilities.Utils.UseSdSetting)
        {
            AssetManager.Instance.LoadGameObject("CharacterAnimation", delegate(UnityEngine.Object obj)
            {
                if (obj)
                {
                    characters = GameObject.Instantiate(obj) as GameObject;
                    // The characters are parented at y 0 while their walk points are sorted by
                    // depth, and are then parented again with y 0.1.
                    AddChild(characters, 0f);

                    characters.GetComponent<CharacterAnimationManager>().WalkKeyPoints(delegate(Transform building)
                    {
                        SortBuildingY(building);
                    }
                );
                    AddChild(characters, 0.1f);
                    AssetManager.Instance.UnloadAsset<GameObject>("CharacterAnimation", this, false);
                }
            }, this, string.Empty);
        }

        // load water
        if (!PrivetorUtilities.Utils.UseSdSetting)
        {
            AssetManager.Instance.LoadGameObject("CityWater", delegate(UnityEngine.Object obj)
            {
                if (obj)
                {
                    water = GameObject.Instantiate(obj) as GameObject;
                    AddChild(water, 2f);

                    AssetManager.Instance.UnloadAsset<GameObject>("CityWater", this, false);
                }
            }, this, string.Empty);
        }
        if ((getFestival != null)
            && !string.IsNullOrEmpty(getFestival())
            )
        {
            LoadHolidayDecoration();
        }

    }

    /// <summary>
    /// Slots below 30 never count as dragon keeps. For example, slot 12 returns false for any type.
    /// </summary>
    public static bool IsDragonKeep(int slot, string type)
    {
        if (slot < 30)
        {
            return false;
        }
        return BuildingConstants.IsDragonKeep(type);
    }

    public bool HasWaterDragon
    {
        get;
        set;
    }
    

    /// <summary>
    /// Loads only while no reindeer exists. A click opens the festival dialog through OnFestivalUI.
    /// </summary>
    public void AddFestivalAnimation()
    {
        if (reindeer == null)
        {
            AssetManager.Instance.LoadGameObject("Festival", delegate(UnityEngine.Object obj)
            {
                if (obj)
                {
                    reindeer = obj as GameObject;
                    reindeer = GameObject.Instantiate(reindeer) as GameObject;
                    AddBuildingSlotDynamic(reindeer, this.OnFestivalUI);
                    PrivetorUtilities.Utils.AddChild(gameObject.transform, reindeer);
                }
            }, this, string.Empty);
        }
    }

    public void RemoveFestivalAnimation()
    {
        if (reindeer != null)
        {
            GameObject.Destroy(reindeer);
            reindeer = null;
        }
    }

    private void OpenFifthFestivalUI()
    {
        MainContainer.Instance.mainchrome.ClickFive();
    }

    /// <summary>
    /// Uses the same "Festival" prefab as the reindeer, but a click goes to the main chrome's
    /// ClickFive.
    /// </summary>
    public void AddFifthFestivalAnimation()
    {
        if (fifthFestival == null)
        {
            AssetManager.Instance.LoadGameObject("Festival", delegate(UnityEngine.Object obj)
            {
                if (obj)
                {
                    fifthFestival = obj as GameObject;
                    fifthFestival = GameObject.Instantiate(fifthFestival) as GameObject;
                    AddBuildingSlotDynamic(fifthFestival, this.OpenFifthFestivalUI);
                    PrivetorUtilities.Utils.AddChild(gameObject.transform, fifthFestival);
                }
            }, this, string.Empty);
        }
    }

    public void RemoveFifthFestivalAnimation()
    {
        if (fifthFestival != null)
        {
            GameObject.Destroy(fifthFestival);
            fifthFestival = null;
        }
    }

    private void LoadHolidayDecoration()
    {

    }

    private GameObject fifthFestival = null;
    private GameObject reindeer = null;
   

    /// <summary>
    /// Does nothing without the node or its particle system. Dragon types with no color entry get
    /// green.
    /// </summary>
    private void SetDragonFxColor(Transform node, Dictionary<string, Color> dragonPromptColor, string dragonType)
    {
        if (node == null)
        {
            return;
        }

        ParticleSystem particle = node.particleSystem;

        if (particle == null)
        {
            return;
        }

        Color finalColor = Color.green;

        if(dragonPromptColor.ContainsKey(dragonType))
        {
            finalColor = dragonPromptColor[dragonType];
        }

        particle.startColor = finalColor;
    }

    /// <summary>
    /// Needs a DRAGON_QUEST entry in the loaded special buildings, because the dictionary indexer
    /// throws when it is missing. The child objects open, close, tag, progress, work and award are
    /// turned on or off for each state.
    /// </summary>
    public void SetDragonTrainingStatus(DragonQuestStates state, string dragonType = "", float progress = 0)
    {
        BuildingSlotDynamic slotDynamicDragonBase = this._specialBuildings[SpecialBuildingType.DRAGON_QUEST];
        Transform dragonPath = slotDynamicDragonBase.gameObject.transform;
        UITexture icon = null;
        switch (state)
        {
            case DragonQuestStates.AWARD:
                dragonPath.FindChild("open").gameObject.SetActive(true);
                dragonPath.FindChild("close").gameObject.SetActive(false);
                dragonPath.FindChild("progress").gameObject.SetActive(false);
                dragonPath.FindChild("work").gameObject.SetActive(false);

                dragonPath.FindChild("tag").gameObject.SetActive(true);
                dragonPath.FindChild("tag/tag/Label").GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T("buildings.dragon-quest-entrance.award");
                // The award pulse (scale 0.9 to 1.1 and back every second) starts only while this
                // view is active.
                if (this.gameObject.activeSelf)
                {
                    dragonPath.FindChild("award").gameObject.SetActive(true);
                    dragonPath.FindChild("award").localScale = new Vector3(0.9f, 0.9f, 0.9f);
                    Hashtable args = new Hashtable();
                    args.Add("scale", new Vector3(1.1f, 1.1f, 1.1f));
                    args.Add("time", 1f);
                    args.Add("easetype", iTween.EaseType.easeInOutCubic);
                    args.Add("looptype", iTween.LoopType.pingPong);
                    iTween.ScaleTo(dragonPath.FindChild("award").gameObject, args);

                }

                break;
            case DragonQuestStates.JOB:
                dragonPath.FindChild("open").gameObject.SetActive(true);
                dragonPath.FindChild("close").gameObject.SetActive(false);
                dragonPath.FindChild("tag").gameObject.SetActive(false);
                dragonPath.FindChild("progress").gameObject.SetActive(true);
                dragonPath.FindChild("work").gameObject.SetActive(true);
                dragonPath.FindChild("award").gameObject.SetActive(false);
                dragonPath.FindChild("progress").GetComponent<UISlider>().sliderValue = progress;

                icon = dragonPath.FindChild("work/icon").GetComponent<UITexture>();

                // The icon stays hidden when no texture loads for the dragon type. The type is
                // lowercased in both the asset name and the path.
                AssetManager.Instance.LoadTexture("dragon_quest_" + dragonType.ToLower(), delegate(Texture2D tex)
                {
                    if (tex)
                    {
                        icon.mainTexture = tex;
                        icon.enabled = true;
                    }
                    else
                    {
                        icon.mainTexture = null;
                        icon.enabled = false;
                    }
                }, icon, "UITextures/dragon_quest/dragon_quest_" + dragonType.ToLower());
                break;
            // LOCKED only turns "close" on and leaves the other children as they were.
            case DragonQuestStates.LOCKED:
                dragonPath.FindChild("close").gameObject.SetActive(true);
                break;
            case DragonQuestStates.NORMAL:
            case DragonQuestStates.EXPLORE:
                dragonPath.FindChild("open").gameObject.SetActive(true);
                dragonPath.FindChild("close").gameObject.SetActive(false);
                dragonPath.FindChild("progress").gameObject.SetActive(false);
                dragonPath.FindChild("award").gameObject.SetActive(false);
                dragonPath.FindChild("work").gameObject.SetActive(false);
                dragonPath.FindChild("tag").gameObject.SetActive(true);
                dragonPath.FindChild("tag/tag/Label").GetComponent<UILabel>().text = PrivetorUtilities.DI18n.T("buildings.dragon-quest-entrance.trainning");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Waits one frame before applying the color.
    /// </summary>
    private IEnumerator SetWallColorByModeNextFrame(string mode)
    {
        yield return null;
        SetWallColorByMode(mode);
    }
    
    public void SetWallColorByMode(string mode)
    {
        // The wall keeps its colors on new, HC and ES servers.
        if (ApplicationVO.IsNewServer() || ApplicationVO.IsHcServer() || ApplicationVO.IsEsServer())
        {
            return;
        }
        
        BuildingVO vo = CityProxy.instance.City.GetBuildingByType("Wall");
        // Finds the wall's slot from the city data and stops when there is no slot object. Only
        // active sprites are tinted.
        GameObject building = GetSlot(vo.slot);
        if (building == null)
        {
            return;
        }
        SpriteRenderer[] tempSprites = building.transform.GetComponentsInChildren<SpriteRenderer>(false);
        Color color = Color.white;
        // Mode "2" and any other value give white. "1" and "0" each give their own tint.
        switch(mode)
        {
            case "2":// normal
                break;
            case "1": //tyranny
                color = new Color(79.0f/255.0f, 252.0f/255.0f, 232.0f/255.0f, 255.0f/255.0f);
                break;
            case "0": //oligarchy
                color = new Color(255.0f/255.0f, 155.0f/255.0f, 139.0f/255.0f, 255.0f/255.0f);
                break;
        }
        for (int tempIndex = 0; tempIndex < tempSprites.Length; tempIndex++)
        {
            float alpha = tempSprites[tempIndex].color.a;
            // Sprites with alpha other than 1 keep their alpha and take only the tint's RGB. Fully
            // opaque sprites take the whole color.
            if (alpha != 1.0f)
            {
                tempSprites[tempIndex].color = new Color(color.r, color.g, color.b, alpha);
            }
            else
            {
                tempSprites[tempIndex].color = color;
            }
        }
    }
}
