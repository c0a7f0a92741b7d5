/*
 * Builds the list of buildings that can be placed in a requested slot of a city. The slot comes
 * from request.Data, which holds either a full Parameters object or just the slot's BuildingVO. A
 * copy of every manifest entry is filtered, and entries that fail CanBuildOnLocation are moved to
 * the end. Each remaining entry becomes a list item. Clicking an item writes its type into the
 * slot and opens "buildingDetails" with the same parameters. The Home and Farm items are then
 * registered as guidance targets.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingsListMediator : DialogMediator<BuildingsList>
{
	public const string NAME = "buildingsList";
	/// <summary>
	/// Set by the item loop in OnDialogCreated and read by RegisterGuidanceObjects after that loop.
	/// </summary>
	private DListItem homeItem;
	private DListItem farmItem;

	public BuildingsListMediator() : base(NAME,NAME)
	{
	}

    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);

        System.Object data = request.Data;
        // Data must be a Parameters object or a BuildingVO; a bare BuildingVO is wrapped with no
        // type restriction, and any other type fails the cast.
        BuildingsList.Parameters parameters = (data is BuildingsList.Parameters) ? (BuildingsList.Parameters) data : new BuildingsList.Parameters { Slot = (BuildingVO) data};
        BuildingVO buildingRequest = parameters.Slot;

        string buildingRequestLocation = buildingRequest.location;
        CityDetail city = CityProxy.GetCityById(buildingRequest.city_id).city;

		List<BuildingManifestVO> allManifestCopy = new List<BuildingManifestVO>(ManifestProxy.manifestVO.buildings.Values);

        // These counters stay zero unless the feature flag is on, and the filter below only reads
        // them under the same flag.
        int cityHomeCount = 0;
        int warterDragonHomeCount = 0;
        int earthDragonHomeCount = 0;
        int nightShaderDragonHomeCount = 0;
        int fireDragonHomeCount = 0;



        if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL))
        {
            // Only Home buildings at the five named locations are counted; a Home at any other
            // location, such as "field", adds to no counter.
            foreach (BuildingVO building in city.buildings){
                if ("Home".Equals(building.type)) {
                    if (building.location.Equals("city")){
                        cityHomeCount ++;
                    } else if (building.location.Equals("waterdragon")){
                        warterDragonHomeCount ++;
                    } else if (building.location.Equals("earthdragon")){
                        earthDragonHomeCount ++;
                    } else if (building.location.Equals("nightshadedragon")){
                        nightShaderDragonHomeCount ++;
                    } else if (building.location.Equals("firedragon")){
                        fireDragonHomeCount ++;
                    }
                }


            }
        }
        allManifestCopy.RemoveAll
        (
			delegate(BuildingManifestVO buildingManifest)
			{
			    int maxPerCity = buildingManifest.per_city;
                bool locationMaxedHome = false;
                if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.SEPARATE_POWER_FROM_PLAYER_LEVEL)){
                    if ("Home".Equals(buildingManifest.type)) {
                       // A "field" slot shares the city cap: with 10 Homes at "city", Home is
                       // dropped for both "city" and "field" requests, while each dragon location
                       // allows 2.
                       if (buildingRequestLocation.Equals("city") || buildingRequestLocation.Equals("field")) {
                            locationMaxedHome = cityHomeCount >= 10;
                        } else if (buildingRequestLocation.Equals("waterdragon")) {
                            locationMaxedHome = warterDragonHomeCount >= 2;
                        } else if (buildingRequestLocation.Equals("earthdragon")) {
                            locationMaxedHome = earthDragonHomeCount >= 2;
                        } else if (buildingRequestLocation.Equals("nightshadedragon")) {
                            locationMaxedHome = nightShaderDragonHomeCount >= 2;
                        } else if (buildingRequestLocation.Equals("firedragon")) {
                            locationMaxedHome = fireDragonHomeCount >= 2;
                        }
                    }
                }

                // True means the type is allowed: a null BuildingTypes permits every type,
                // otherwise only the listed types are kept.
                bool buildingTypeBlockedByParameters = (parameters.BuildingTypes == null) ? true : parameters.BuildingTypes.Contains(buildingManifest.type); 
			    // True when the manifest's locations do not include the slot's location, which
			    // removes the entry.
			    bool validLocation = !buildingManifest.locations.Contains(buildingRequestLocation);
			    // RemoveAll drops an entry when any condition is true; a per_city of 0 or less
			    // means no cap, while per_city 1 with one existing building of that type removes
			    // it.
			    return (!buildingManifest.buildable ||
                        ((maxPerCity > 0) && city.GetBuildingsByType(buildingManifest.type, true).Count >= maxPerCity) ||
                        locationMaxedHome || validLocation || !buildingTypeBlockedByParameters);
			}
		);

		// The loop iterates this snapshot because removing from and adding to a list while
		// enumerating that same list throws InvalidOperationException.
		List<BuildingManifestVO> allManifestCopyCopy = new List<BuildingManifestVO>(allManifestCopy);

	    foreach (BuildingManifestVO manifest in allManifestCopyCopy)
		{
		    if (!manifest.CanBuildOnLocation(buildingRequestLocation))
			{
				// Remove then Add moves the entry to the end, so entries that cannot be built on
				// this location sort after the others in their existing relative order.
				allManifestCopy.Remove(manifest);
				allManifestCopy.Add(manifest);
	    	}
	    }
       
		foreach(BuildingManifestVO buildingManifest in allManifestCopy)
		{
		    // Declared inside the loop, so each click handler captures its own type instead of the
		    // last one.
		    string buildingType = buildingManifest.type;

		    DListItem item = Object.Instantiate(DialogContentComponent.ItemPrefab) as DListItem;
		    UIAtlas atlas = DialogContentComponent.IconsAtlas;

			item.clickHandler +=  (sender, e) =>
			{
				// buildingRequest is the same object as parameters.Slot, so the details dialog
				// gets the chosen type through parameters.
				buildingRequest.type = buildingType;
                DialogsProxy.OpenDialog("buildingDetails", parameters, true);
            };

			// Garrison reads its description from the "description-new" key; every other type uses
			// "description".
			if(buildingType != "Garrison") {
				item.UpdateContent(
					buildingType,
					atlas,
					GetTranslation("buildings." + buildingType + ".name"),
					GetTranslation("buildings." + buildingType + ".description"),
					true
				);
			} else {
				item.UpdateContent(
					buildingType,
					atlas,
					GetTranslation("buildings." + buildingType + ".name"),
					GetTranslation("buildings." + buildingType + ".description-new"),
					true
				);
			}

		    DialogContentComponent.AddItem(item.gameObject);

		    if (buildingType == "Home")
			{
		        homeItem = item;
		    }
		    if (buildingType == "Farm")
			{
		        farmItem = item;
		    }
		}
		// Runs after the loop so that both fields refer to items created in this pass when those
		// types were listed.
		RegisterGuidanceObjects();
	}

	private void RegisterGuidanceObjects()
	{
		if(homeItem != null)
		{
			RegisterGuidanceDisplayObject(homeItem.bgButton.gameObject, "buildingsListHomeItem");
		}
		if(farmItem != null)
		{
			RegisterGuidanceDisplayObject(farmItem.bgButton.gameObject, "buildingsListFarmItem");
		}
    }

    private string GetTranslation(string key)
    {

        // Keys are lowercased first, so "buildings.Home.name" is looked up as
        // "buildings.home.name".
        return PrivetorUtilities.DI18n.T(key.ToLower());
    }

	/// <summary>
	/// Looked up by name through the facade on every access, with nothing cached.
	/// </summary>
	protected ManifestProxy ManifestProxy
	{
		get { return Facade.RetrieveProxy("ManifestProxy") as ManifestProxy; }
	}

	protected CityProxy CityProxy
	{
		get { return Facade.RetrieveProxy("cityProxy") as CityProxy; }
	}
}
