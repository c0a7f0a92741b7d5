/*
 * Mediates the field scene. OnRegister clones the view prefab and hooks its slot clicks: a click
 * on the castle slot sends "citycommand", an empty slot opens the buildings list and an occupied
 * slot opens building details. HandleNotification refreshes slots after building, job and city
 * changes, and hides or restores the field camera around full-screen dialogs. The clone stays
 * inactive until ShowView activates and fills it; HideView deactivates it and unloads its
 * background texture. The FieldView component is cached lazily by GetFieldView.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using UnityEngine;

public class FieldMeditor : GuidanceDependantSlotsViewMediator, ISceneMediator
{
    public const string NAME = "FieldView";
    /// <summary>
    /// The slot of the last click, kept so FocuseOnCurrentSlot can focus on it later.
    /// </summary>
    public int CurrentSlotId { get; set; }
    GameObject field;
    FieldView fieldView;
    /// <summary>
    /// Never set to false here, so "showfieldview" always asks for a full refresh.
    /// </summary>
    bool needRefresh = true;
    
    public FieldMeditor(GameObject view)
        :base(NAME, view)
    {
        
    }
    
    public override void OnRegister()
    {
        // The clone, not the prefab passed as the view component, is what gets shown, hidden and
        // destroyed.
        field = UnityEngine.Object.Instantiate(m_viewComponent as GameObject) as GameObject;

        field.GetComponent<FieldView>().SlotClicked += (sender, e) =>
        {
            
            var dialogSystem = Facade.RetrieveProxy("dialogs") as DialogsProxy;
            // Clicks are ignored while either building dialog is open, so a second dialog is not
            // stacked over the first.
            if(dialogSystem.OpenedDialogIdentifiers.Contains("buildingsList") || dialogSystem.OpenedDialogIdentifiers.Contains("buildingDetails"))
                return;
            
            CurrentSlotId = e.SlotID;
            // The castle slot id is 1000; clicking it leaves the field for the city instead of
            // opening a dialog.
            if (e.SlotID == FieldView.CASTLE_SLOT_ID)
            {
                SendNotification("citycommand");
                return;
            }
            var cityPoxy = (Facade.RetrieveProxy("cityProxy") as CityProxy);
            
            var building = new BuildingVO
            {
                slot = e.SlotID,
                location = CityType.field.ToString(),
                city_id = cityPoxy.City.id
            };
                
            // Whether the slot already holds a building decides the dialog: none opens the list
            // with the new BuildingVO as the target slot, otherwise details open for that slot.
            var currentBuilding = cityPoxy.City.GetBuilding(e.SlotID, "field");
            
            if (currentBuilding == null)
            {
                var listParams = new BuildingsList.Parameters{
                    Slot = building   
                };
                dialogSystem.OpenDialog("buildingsList", listParams, false);
            }
            else
            {
                dialogSystem.OpenDialog("buildingDetails", building, false);
            }
        };

        // The clone starts inactive; ShowView later sees it inactive and runs its first full
        // display.
        field.SetActive(false);
    }

    public override IList<string> ListNotificationInterests()
    {
        // The base interests are kept so the guidance handling in the base mediator still receives
        // its notifications.
        var notifications = new List<string>(base.ListNotificationInterests());
        notifications.AddRange(new List<string>
        {
            "showfieldview",
            "hidefieldview",
            "BUILDING_ADDED",
            "BUILDING_UPDATED",
            "CANCEL_BUILDING",
            "BUILDING_REMOVED",
            "JOB_COMPLETED",
            "CITY_UPDATED",
			"dialogOpeningComplete",
			"dialogSystem_closeCurrentDialog"
        });
        return notifications;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);
        // A field that was never created, or has been destroyed by Remove, makes every
        // notification past the base handler a no-op.
        if(field == null) return;
        
        switch (notification.Name)
        {
            case "showfieldview":
                ShowView(needRefresh);
                break;
            case "hidefieldview":
                HideView();
                break;
            case "BUILDING_ADDED":
            case "BUILDING_UPDATED":
                SetJobBuild(notification.Body as BuildingVO);
                break;
            case "CANCEL_BUILDING":
                var cancelBuilding = notification.Body as JobVO;
                // Only cancellations in the field location touch this view; city jobs are left to
                // other mediators.
                if (cancelBuilding.location == CityType.field.ToString())
                    RefreshSlot(cancelBuilding.slot);
                break;
            case "BUILDING_REMOVED":
                RemoveBuilding(notification.Body as BuildingVO);
                break;
            case "JOB_COMPLETED":
                var building = notification.Body as JobVO;
                // Only finished jobs from the "building" queue located in the field refresh a
                // slot, play the completion sound and are removed from the city's job list.
                if (building != null && building.queue == "building" && building.location == CityType.field.ToString())
                {
                    RefreshSlot(building.slot);
                    SoundManager.Instance.PlaySound("FEMALE/building_complete");
                    CityProxy.GetInstance().City.RemoveJob(building.id);
                }
                break;
            case "CITY_UPDATED":
                var updatedBuilding = notification.Body as BuildingVO;
                // The whole slot set is rebuilt only while the field is visible; the single slot
                // below is refreshed whatever the visibility.
                if (field != null && field.activeInHierarchy)
                    GetFieldView().UpdateSlot(CityProxy.GetInstance().GetCityById(CityProxy.GetInstance().City.id));
                if (updatedBuilding != null && updatedBuilding.location == CityType.field.ToString())
                    RefreshSlot(updatedBuilding.slot);  
                break;
			case "dialogOpeningComplete":
				var openDialog = notification.Body as DialogVO;
				// These three dialog types hide the field camera while open; closing one of them
				// turns it back on.
				if(openDialog.Type == "mainDefault"
				   || openDialog.Type == "mainNoBackground"
				   || openDialog.Type == "dragon")
					GetFieldView().curCamera.gameObject.SetActive(false);
				break;
			case "dialogSystem_closeCurrentDialog":
				var closeDialog = notification.Body as DialogVO;
				if(closeDialog.Type == "mainDefault"
				   || closeDialog.Type == "mainNoBackground"
				   || closeDialog.Type == "dragon")
					GetFieldView().curCamera.gameObject.SetActive(true);
				break;
        }
    }

    #region draginfo
    public Transform GetDragonPoint(string dragonType)
    {
        // The dragon type is ignored; every type gets the same point.
        return DragonPoint;
    }
    #endregion

    #region utilities
    public virtual void FocuseOnSlot(int slotId, float scale, float duration)
    {
        // The slot's BuildingSlot is looked up by id on each call and passed with 0.5f and a null
        // argument to FocusOn.
        GetFieldView().FocusOn(GetFieldView().GetSlot(slotId).GetComponent<BuildingSlot>(), scale, duration, 0.5f, null);
    }

    public virtual void FocuseOnCurrentSlot(float scale, float duration)
    {
        GetFieldView().FocusOn(GetFieldView().GetSlot(CurrentSlotId).GetComponent<BuildingSlot>(), scale, duration, 0.5f, null);
    }
    #endregion
    
    #region local methods

    void SetJobBuild(BuildingVO building)
    {
        // Builds outside the field are ignored; a field build becomes the view's current build and
        // starts its construction animation on the slot.
        if (building.location == CityType.field.ToString())
        {
            GetFieldView().curBuild = building;
            GetFieldView().AddBuildingAnimation(building.slot, building.type);
        }
    }
    
    void Refresh()
    {
        if(!field.activeInHierarchy) return;
        GetFieldView().Show(CityProxy.GetInstance().GetCityById(CityProxy.GetInstance().City.id));
    }
    
    void RefreshSlot(int slot)
    {
        GetFieldView().RefreshSlot(slot, CityProxy.GetInstance().GetCityById(CityProxy.GetInstance().City.id));
    }
    
    void RemoveBuilding(BuildingVO building)
    {
        if (building.location == CityType.field.ToString())
            RefreshSlot(building.slot);
    }
    
    public void ShowView(bool isRefresh = true)
    {
        // Recreates and hooks the clone if none exists, so ShowView also works before OnRegister
        // has run.
        if (field == null) OnRegister();

        // An already active field is left as it is; only the step from inactive to active resizes
        // the camera and either rebuilds all slots or just reloads the background.
        if (!field.activeInHierarchy)
        {
            field.SetActive(true);
            GetFieldView().AdjustCameraRegion();
            if(isRefresh) 
                GetFieldView().Show(CityProxy.GetInstance().GetCityById(CityProxy.GetInstance().City.id));
            else
                GetFieldView().ReLoadAssets();            
        }    
        // Guidance targets are registered on every call, whether or not the field was already
        // visible.
        RegisterGuidanceObjects();
    }

    public void Remove()
    {
        GameObject.Destroy(field);
    }

    public virtual bool LockScene { get { return GetFieldView().Lock; } set { GetFieldView().Lock = value; }}
    void RegisterGuidanceObjects()
    {
        SlotBuildComp = GetFieldView();
        // Index 1000 matches FieldView.CASTLE_SLOT_ID, so the city button guidance points at the
        // castle slot.
        RegisterGuidanceSlotByIndex(7, "fieldEmptySlot");
        RegisterGuidanceSlotByIndex(1000, "fieldCityButton");
    }
    
    void HideView()
    {
        if(field == null) return;
        
        if (field.activeInHierarchy)
        {
            field.SetActive(false);
            // The background texture is unloaded on hide; the next ShowView restores it through
            // Show or ReLoadAssets.
            GetFieldView().UnLoadAssets();
        }
    }
    
    FieldView GetFieldView()
    {
        // The component is fetched once and reused by every later call.
        if(fieldView == null)
            fieldView = field.GetComponent<FieldView>();
        return fieldView;
    }
    #endregion

    #region properties
    public Transform DragonPoint { get { return GetFieldView().dragonPoint; } }
    #endregion
}
