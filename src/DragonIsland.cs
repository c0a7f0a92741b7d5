/*
 * Lays out one dragon island. It loads building prefabs asynchronously, fills each of totalLots
 * slots with a building, a construction animation or empty ground, and then places the island's
 * own keep. Ground textures load on demand and are cached by name in materialTable, so later slots
 * reuse one material. It also shows and dismisses the lock cloud and sends taps to it, and it
 * keeps a hospital idle/available state. That state is applied both to hospitals already present
 * and to those whose model loads later.
 */
using UnityEngine;
using System;
using System.Collections;
using PrivetorUtilities;

/// <summary>
/// 龙岛
/// </summary>
public class DragonIsland : SlotBuildComponent
{
	public GameObject dragonEgg;
	
	/// <summary>
	/// Drives asset names and paths, the island location string (lowercase) and the keep type
	/// (dragonType + "Keep").
	/// </summary>
	public string dragonType;

	public GameObject bgRoot;
	GameObject bgAnimation;

	public GameObject lockCloud;
	/// <summary>
	/// Captured in Awake so that RefreshLockCloud(true) can restore the cloud after the dismiss
	/// tween has scaled it.
	/// </summary>
	public Vector3 originLockCloudPosition;
	public Action OnLockCloudClicked;
	
	// cached values
	CityVO city;
	CityBuilding dragonKeep;
	BuildingSlot dragonBuildingAni;

	/// <summary>
	/// Refresh walks slots 0 to totalLots-1; RefreshSlot looks up slots at or past this value in
	/// the "city" location instead.
	/// </summary>
	public int totalLots = 12;
	
	/// <summary>
	/// Cached so that hospitals whose model finishes loading later still get the latest state from
	/// RefreshHospital.
	/// </summary>
	bool mHospitalIdle = true;	// 血池是否停机
	bool mHospitalAvailable = true;

	public override void Awake()
	{
		// These loads complete in callbacks, and the prefab fields stay unset until they run.
		// InstantiateBuilding and InstantiateBuildingAnimation clone these fields.
		AssetManager.Instance.LoadGameObject("DragonKeepAni", obj => {
			if (obj)
				dragonBuildingAni = (obj as GameObject).GetComponent<BuildingSlot>();
		}, this, "CityPrefab/DragonKeepAni");
		
		AssetManager.Instance.LoadGameObject("DragonKeepFrame", obj => {
			if (obj)
				dragonKeep = (obj as GameObject).GetComponent<DragonKeep>();
		}, this, "CityPrefab/DragonKeepFrame");

		AssetManager.Instance.LoadGameObject("NormalBuilding", obj => {
			if (obj)
				normalBuilding = (obj as GameObject).GetComponent<CityBuilding>();
		}, this, "CityPrefab/NormalBuilding");

		AssetManager.Instance.LoadGameObject("NormalBuildingAni", obj => {
			if (obj)
				normalBuildingAni = (obj as GameObject).GetComponent<BuildingSlot>();
		}, this, "CityPrefab/NormalBuildingAni");

		base.Awake();

		// Read here, before any tween can move or scale the cloud.
		if (lockCloud != null) {
			originLockCloudPosition = lockCloud.transform.localPosition;
		}
		SortSlot();

		LoadCityAnimation();
	}

	void LoadCityAnimation()
	{
		// The background animation is skipped when the SD setting is on.
		if (!Utils.UseSdSetting)
			AssetManager.Instance.LoadGameObject(dragonType+"_BgAnimation", (obj) => { 
						if (obj) {
						this.bgAnimation = obj as GameObject;
						if (bgAnimation != null) {
							NGUITools.AddChild (this.bgRoot, bgAnimation);
						}
					}
			}, bgAnimation, "Scenes/Animation/"+ dragonType + "_BgAnimation");
	}

	void Start()
	{
	}

	private string[] BuildingListAtSlot(int slotId)
	{
		// Returns null when the "PosSlot" child or its BuildingSlot is absent, and the caller then
		// uses the plain slot texture.
		var poolObject = buildings.Find("PosSlot" + slotId);
		if (poolObject != null)
		{
			var sameSlotsShell = poolObject.GetComponent<BuildingSlot>();
			if (sameSlotsShell != null)
				return sameSlotsShell.buildingList;
		}
		return null;
	}
	// Temporarily hardcoded the resource renderer. as distinguishment for the incoming terrain system
	private void SetGroundSlotTexture(BuildingSlot slot,int slotId){
		var renderer = slot.transform.Find("building").gameObject;
		string textureResourceName = dragonType.ToLower()+"_resource_slot";
		string textureName = dragonType.ToLower()+"_slot";
		
		var buildingList = BuildingListAtSlot(slotId);
		if (buildingList != null && buildingList.Length == 1 && buildingList[0].ToLower().IndexOf("resource")>=0)
		{
			// The first slot that needs a texture loads it and caches its material; later slots
			// reuse the cached one. No load starts if the shared material already shows that
			// texture.
			if (materialTable[textureResourceName] == null)	// cache material
			{
				if (renderer.renderer.sharedMaterial.mainTexture.name != textureResourceName){
					Action<Texture2D> callback1 = obj => {
						if (obj){
							// Checked again inside the callback because another slot's load may
							// have filled the cache while this one waited.
							if (this.materialTable[textureResourceName] == null){
								// Setting .material gives this renderer its own material, and that
								// instance is the one cached for later slots.
								renderer.renderer.material.mainTexture = obj;
								this.materialTable[textureResourceName] = renderer.renderer.sharedMaterial;
							}else{
								renderer.renderer.material = this.materialTable[textureResourceName] as Material;
							}
						}
					};
					AssetManager.Instance.LoadTexture(textureResourceName, callback1, renderer, "DragonIsland/"+dragonType+"_island/" + textureResourceName);
				}
			}
			else
			{
				renderer.renderer.material = this.materialTable[textureResourceName] as Material;
			}
		}
		else
		{
			if (materialTable[textureName] == null)	// cache material
			{
				if (renderer.renderer.sharedMaterial.mainTexture.name != textureName){
					Action<Texture2D> callback1 = obj => {
						if (obj){
							if (this.materialTable[textureName] == null){
								renderer.renderer.material.mainTexture = obj;
								this.materialTable[textureName] = renderer.renderer.sharedMaterial;
							}else{
								renderer.renderer.material = this.materialTable[textureName] as Material;
							}
						}
					};
					AssetManager.Instance.LoadTexture(textureName, callback1, renderer, "DragonIsland/"+dragonType+"_island/" + textureName);
				}
			}
			else
			{
				renderer.renderer.material = this.materialTable[textureName] as Material;
			}
		}
	}

	protected override BuildingSlot InstantiateBuilding(string buildType, int level, int slotId, string location)
	{
		if (buildType == "Ground")
		{
			var ground = InstantiateGround();
			SetGroundSlotTexture(ground,slotId);
			return ground;
		}
		
		CityBuilding building;
		if (BuildingConstants.IsDragonKeep(buildType))
		{
			building = Instantiate(dragonKeep) as CityBuilding;
		}
		else
		{
			building = Instantiate(normalBuilding) as CityBuilding;
		}
		
		building.level.text = level.ToString();

		var keep = building as DragonKeep;
		// The egg shows only at keep level 1.
		if (keep)
			keep.ShowEgg = level == 1;

		// A missing or null isResource counts as false.
		bool isResource = ((bool?)buildingsManifest[buildType].isResource) == true;
		var imgSubIdx = TextureMgr.GetImgIndexByTypeAndLevel(buildType, level, isResource);
		Action<UnityEngine.Object,bool> callback = (obj,loaded) => {
			if (obj)
			{
				// The building may be destroyed before the model arrives; in that case the loaded
				// asset is released by the name of its first child, and nothing is attached.
				if (building == null || building.gameObject == null)
				{
					var go = obj as GameObject;
					var goName = go.transform.GetChild(0).name;
					AssetManager.Instance.UnloadBuilding(goName, building);
					return;
				}

				// Removes any earlier model so that repeated loads do not stack copies.
				if (building.mainBuilding != null)
					Destroy(building.mainBuilding);
				var o = Instantiate(obj) as GameObject;
				o.transform.parent = building.transform;
				o.transform.localScale = Vector3.one;
				o.transform.localPosition = Vector3.zero;
				o.transform.localRotation = Quaternion.identity;
				NGUITools.SetLayer(o.gameObject, building.gameObject.layer);
				o.SetActive(true);
				building.mainBuilding = o;
				building.buildingName = obj.name;
				building.buildingOriginName = AssetManager.Instance.GetBuildingNameByTypeAndLevel(CityType.city, buildType, imgSubIdx);

				Material buildingMaterial = building.MainRenderer.renderer.material;
				// Forces full opacity when the shader has a _Color property.
				if (buildingMaterial.HasProperty("_Color")) {
					Color tempColor = buildingMaterial.color;
					tempColor.a = 1f;
					buildingMaterial.color = tempColor;
					building.MainRenderer.renderer.material = buildingMaterial;
				}

				if (buildType == "Hospital") {
					var hospital = o.GetComponent<HospitalBuilding>();
					hospital.Idle = mHospitalIdle;
					hospital.Available = mHospitalAvailable;
				}
			}
		};
		AssetManager.Instance.GetBuildingByTypeAndLevel(CityType.city, buildType, imgSubIdx, callback, building);
		
		return building;
	}

	protected override BuildingSlot InstantiateBuildingAnimation(string buildType)
	{
		// Only this island's keep uses the dedicated animation prefab, with a per-type offset when
		// dragonKeepBuildingAniPos has one; other types use the base animation.
		if (buildType == dragonType + "Keep")
		{
			var keepAnimation = (Instantiate(dragonBuildingAni) as BuildingSlot);
			AssetManager.Instance.LoadTexture("city_dragonkeep_-1", (tex) =>
			                                  {
				if(tex)
				{
					keepAnimation.transform.Find("building").renderer.material.mainTexture = tex;
					if(BuildingConstants.dragonKeepBuildingAniPos.ContainsKey(buildType) == true)
					{
						keepAnimation.transform.Find("building").transform.localPosition = BuildingConstants.dragonKeepBuildingAniPos[buildType];
					}
				}
			},keepAnimation,"Scenes/Animation/"+"city_dragonkeep_-1");
			return keepAnimation;
			
		}
		return base.InstantiateBuildingAnimation(buildType);
	}
	
	public override void Show(CityVO city)
	{
		this.city = city;
		Refresh(city);
	}
	
	protected override void Refresh(CityVO city)
	{
		var currentBuildingList = city.city.GetCurrentBuilding();
		// A slot with a matching construction entry for this island shows the animation instead of
		// its building; the first match wins.
		for (int i=0; i<totalLots; i++)
		{
			// check construction animation
			if (currentBuildingList != null)
			{
				
				bool animated = false;
				for (int j=0; j<currentBuildingList.Count; j++)
				{
					
					if (currentBuildingList[j] != null && currentBuildingList[j].location == IslandLocation && currentBuildingList[j].slot == i)
					{
						AddBuildingAnimation(currentBuildingList[j].slot, currentBuildingList[j].location, currentBuildingList[j].type);
						animated = true;
						break;
					}
				}
				if (!animated)
					RefreshSlot(i, IslandLocation, city);
			}
			else
			{
				RefreshSlot(i, IslandLocation, city);
			}
		}
		RefreshDragonkeep(city);
	}
	
	public override void RefreshSlot(int slot, string location, CityVO city)
	{
		var building = city.city.GetBuilding(slot,IslandLocation);
		if (slot >= totalLots)
			building = city.city.GetBuilding(slot, "city");
		if (building != null)
		{
			// Keeps of other dragon types are not added, so that slot is left unchanged.
			if (!BuildingConstants.IsDragonKeep(building.type) || dragonType == DragonConstants.DragonKeep2DragonType(building.type))
				AddBuilding(building.slot, location, building.type, building.level);
		}
		else
		{
			// An empty slot becomes level 0 ground.
			AddBuilding(slot, location, "Ground", 0);
		}
	}
	
	void RefreshDragonkeep(CityVO city)
	{
		var type = dragonType + "Keep";
		// A keep under construction shows its animation; otherwise the keep is placed with its
		// level overwritten by the dragon's level.
		if (curBuild != null && curBuild.type == type)
		{
			AddBuildingAnimation(curBuild.slot, IslandLocation, curBuild.type);
		}
		else
		{
			var building = city.city.GetBuildingByType(type);
			building.level = CityProxy.instance.City.GetDragonByType(dragonType).level;
			AddBuilding(building.slot, IslandLocation, building.type, building.level);
		}
	}

	public void RefreshLockCloud(bool locked)
	{
		if (lockCloud == null)
			return;
		
		// Restores scale and position, because a previous dismissal grew the cloud to 100 times
		// its size.
		if (locked)
		{
			lockCloud.transform.localScale = Vector3.one;
			lockCloud.transform.localPosition = originLockCloudPosition;
			lockCloud.SetActive(true);
		}
		else if (lockCloud.activeSelf)
		{
			var arg = new Hashtable();
			arg.Add("time", 0.4f);
			arg.Add("scale", new Vector3(100f,100f,100f));
			arg.Add("easetype", iTween.EaseType.easeOutBack);
			arg.Add("oncomplete", "LockCloudDismissComplete");
			arg.Add("oncompletetarget", this.gameObject);
			iTween.ScaleTo(lockCloud, arg);			
		}
	}
	
	void LockCloudDismissComplete()
	{
		lockCloud.SetActive(false);
	}

	public void OnDestory()
	{
		UnLoadAssets();
	}

	public override void UnLoadAssets ()
	{
		AssetManager.Instance.UnloadDragonIsland (dragonType, null);
	}

	/// <summary>
	/// A hit on a child of the lock cloud invokes OnLockCloudClicked. A layer-10 hit turns off
	/// mouse input and sets hitSlotId to the keep slot of the Dragon parent's type. Any other hit
	/// goes to the base class.
	/// </summary>
	public override void HitSlot(RaycastHit raycastHit)
	{
		//hit lock cloud
		if (lockCloud != null && raycastHit.collider != null && raycastHit.collider.transform.parent == lockCloud.transform)
		{
			OnLockCloudClicked();
			lockCloud.GetComponent<BuildingSlot>().Hit();
		}
		else if(raycastHit.transform.gameObject.layer == 10)
		{
			MainContainer.Instance.MouseEnabled = false;
			var curDragonType = Utils.FindParent<Dragon>(raycastHit.transform).dragonType;
			hitSlotId = this.city.city.GetBuildingByType(curDragonType+"Keep").slot;
			AddSlotClickedHandler ();
		} 
		else
		{
			base.HitSlot(raycastHit);
		}
	}

	public void RefreshHospital(bool idle, bool empty) {
		mHospitalIdle = idle;
		// For example, idle true and empty true give available false; the true argument also
		// reaches inactive hospitals.
		mHospitalAvailable = idle && !empty;
		var comps = gameObject.GetComponentsInChildren<HospitalBuilding>(true);
		foreach (var comp in comps) {
			comp.Idle = mHospitalIdle;
			comp.Available = mHospitalAvailable;
		}
	}

	string IslandLocation {
		get {
			// Location key used for building lookups and construction matching on this island.
			return this.dragonType.ToLower();
		}
	}
	
	public override void ReLoadAssets()
	{
		Action<Texture2D> callback = (obj) => {
			// The texture is applied only if bg still exists when it arrives.
			if (obj && bg) {
				this.bg.sharedMaterial.mainTexture = obj;
			}
		};
		AssetManager.Instance.LoadDragonIslandBg(this.dragonType, callback, bg);
	}
}
