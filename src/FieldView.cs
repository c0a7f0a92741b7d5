/*
 * Builds the field scene from a CityVO: each of the city's field slots gets its construction
 * animation if it is being built, its finished building if one stands there, or bare "Ground". The
 * castle model is swapped to match the level of the city's Fortress. Building models load
 * asynchronously through AssetManager, and each callback replaces any earlier model and unloads
 * that model's asset. The camera position is chosen once, on the first Show.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;

public class FieldView : SlotBuildComponent
{
    /// <summary>
    /// Slot id that stands for the castle; mediators compare click ids against it.
    /// </summary>
    public static int CASTLE_SLOT_ID = 1000;
    
    public CityBuilding castle;
    GameObject water;
    /// <summary>
    /// Number of field slots currently built; onCastleLevelChanged only raises it.
    /// </summary>
    int groundCnt;
    Vector3 showPosition;
    CityVO cityVO;
    
    public override void Awake()
    {
        base.Awake();
		location = CityType.field.ToString();
        curCamera.rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
        SortSlot();
        // Stored before any move so SetFiledCamera(false) can return the camera to its scene
        // position.
        showPosition = curCamera.transform.localPosition;
        // The water animation is added as a child only when the SD setting is off.
        if (!Utils.UseSdSetting) {
            water = Resources.Load("Scenes/City/WaterAnimation/FieldWater") as GameObject;
            water = NGUITools.AddChild(gameObject, water);
        }
    }
    
    public void SetFiledCamera(bool isFte)
    {
        if (isFte)
        {
            SetCameraPosition(new Vector3(1.35f, 100.0f, 1.0f));   
        }
        else
        {
            SetCameraPosition(showPosition);
        }
    }

    public override void Show(CityVO city)
    {
        // The camera is placed on the first Show only; later Show calls just refresh the slots.
        if (!haveSetCamera)
        {
            SetFiledCamera(!ApplicationVO.fte_complete);
            haveSetCamera = true;
        }

        Refresh(city);
    }
    
    public void UpdateSlot(CityVO city)
    {
        Refresh(city);
    }    

    protected override void Refresh(CityVO city)
    {
        cityVO = city;
        // The count comes from the city's "field" entry in its slots, and slots 0 to count minus 1
        // are built; a count of 0 builds no slot.
        groundCnt = city.city.slots[CityType.field.ToString()];
        List<BuildingVO> currentBuildings = city.city.GetCurrentBuilding();
        for (int i = 0; i < groundCnt; i++)
        {
            // A slot under construction shows the build animation instead of its finished
            // building.
            curBuild = currentBuildings == null ? null : currentBuildings.Find(b => b.location == CityType.field.ToString() && b.slot == i);
            if (curBuild != null)
            {
                AddBuildingAnimation(curBuild.slot, curBuild.type);
            }
            else
            {
                RefreshSlot(i, city);
            }
        }
        // The castle is updated after the slots, from the Fortress level of the city just stored.
        changeCastleDisplay(getCastleLevel());

        ReLoadAssets();
    }
    
    public override void RefreshSlot(int slot, CityVO city)
    {
        // A slot with no building is filled with "Ground" at level 0.
        BuildingVO building = city.city.GetBuilding(slot, CityType.field.ToString());
        
        if (building != null)
            AddBuilding(building.slot, building.type, building.level);
        else
            AddBuilding(slot, "Ground", 0);
    }

    public override void UnLoadAssets()
    {
        // Unloads the background texture asset and clears the reference so nothing keeps it loaded
        // while hidden.
        Resources.UnloadAsset(bg.sharedMaterial.mainTexture);
        bg.sharedMaterial.mainTexture = null;
    }

    public override void ReLoadAssets()
    {
        bg.material.mainTexture = TextureMgr.GetBgByMap(CityType.field);
    }    
    
    private BuildingSlot InstantiateNormal(string buildType, int level)
    {
        var building = Instantiate(normalBuilding) as CityBuilding;
        building.transform.parent = buildings;
        var comp = building.GetComponent<UIPanel>();
        // The UIPanel on the cloned building is removed.
        if (comp != null) GameObject.Destroy(comp);
        building.level.text = level.ToString();
		// The level is mapped to an image index here, which selects the model asset to load.
		int index = TextureMgr.GetImgIndexByLevel(level, true);
        Action<UnityEngine.Object, bool> OnLoadBuildingComplete = delegate(UnityEngine.Object obj, bool loaded) {
            if (obj)
            {
                // If the slot was destroyed before the load finished, the loaded asset is unloaded
                // by the name of its first child and nothing is built.
                if (building == null || building.gameObject == null)
                {
                    AssetManager.Instance.UnloadBuilding(((GameObject)obj).transform.GetChild(0).name, building);
                    return;
                }
                // A model already attached from an earlier load is destroyed and its asset
                // unloaded before the new one is attached.
                if (building.mainBuilding != null)
                {
                    Destroy(building.mainBuilding);
                    AssetManager.Instance.UnloadBuilding(building.buildingName, building);
                }
                var mainBuilding = Instantiate(obj) as GameObject;
                mainBuilding.transform.parent = building.transform;
                mainBuilding.transform.localScale = Vector3.one;
                mainBuilding.transform.localPosition = Vector3.zero;
                mainBuilding.transform.localRotation = Quaternion.identity;
                // The model takes the building's layer so it is drawn and hit by the same camera
                // as its slot.
                NGUITools.SetLayer(mainBuilding.gameObject, building.gameObject.layer);
                building.mainBuilding = mainBuilding;
                building.buildingName = obj.name;
            }   
        };
        
        // The building is passed as the asset's owner, the same object later handed to
        // UnloadBuilding.
        AssetManager.Instance.GetBuildingByTypeAndLevel(CityType.field, buildType, index, OnLoadBuildingComplete, building);
            
        
        return building;
    }

    protected override BuildingSlot InstantiateBuilding(string buildType, int level, int slotId)
    {
        // Only the exact type "Ground" gives a bare ground slot; every other type loads a building
        // model.
        if (buildType == "Ground")
            return InstantiateGround();
        else
            return InstantiateNormal(buildType, level);
    }

    private void changeCastleDisplay(int level)
    {
		int index = TextureMgr.GetImgIndexByLevel(level);
		AssetManager.Instance.GetBuildingByTypeAndLevel(CityType.field, "Fortress", index, (obj, loaded) => {
            if (obj && castle)
            {
                if (castle.mainBuilding != null)
                {
                    Destroy(castle.mainBuilding);
                    AssetManager.Instance.UnloadBuilding(castle.buildingName, castle);
                }
                var mainBuilding = Instantiate(obj) as GameObject;
                mainBuilding.transform.parent = castle.transform;
                mainBuilding.transform.localScale = Vector3.one;
                mainBuilding.transform.localPosition = Vector3.zero;
                mainBuilding.transform.localRotation = Quaternion.identity;
                NGUITools.SetLayer(mainBuilding.gameObject, castle.gameObject.layer);
                castle.mainBuilding = mainBuilding;
                castle.buildingName = obj.name;
            }
        }, castle);
    }

    private int getCastleLevel()
    {

        return cityVO.city.GetBuildingByType("Fortress").level; 
    }

    public void onCastleLevelChanged(int newLevel)
    {
        changeCastleDisplay(newLevel);
        // For level 5 the field gets 5 * 3 + 10 = 25 slots; with 20 built, slots 20 to 24 are
        // added as Ground. Lower counts never remove slots.
        int increasedGroundSlot = newLevel * 3 + 10;
        if (increasedGroundSlot > groundCnt)
        {
            for (int i = groundCnt; i < increasedGroundSlot; i++)
            {
                AddBuilding(i, "Ground", 0);
            }
            groundCnt = increasedGroundSlot;
        }
    }
    
    public override void HitSlot(RaycastHit raycastHit)
    {
        // Hits on objects whose names start with "collider", or on layer 10, are dropped before
        // the base slot handling.
        if(raycastHit.transform.name.StartsWith("collider")) return;
        if(raycastHit.transform.gameObject.layer == 10) return;
        
        base.HitSlot(raycastHit);
    }
}
