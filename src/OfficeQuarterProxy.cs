/*
 * PureMVC proxy that caches the current city's office quarter slots and calls the server's general
 * endpoints for that city. Load fetches the slots, AppointGeneral posts a new general and
 * DismissGeneral deletes one. Each response handler updates the cache and shared state in
 * GeneralProxy or CityProxy, sends update notifications, and only then invokes the optional
 * callback. Every URL is built from CityId, which is read from CityProxy once and then kept.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Patterns;

public class OfficeQuarterProxy : Proxy
{
    public const string NAME = "officeQuarterProxy";

    /// <summary>
    /// Cached slots; null until Load or AppointGeneral completes or the setter is used.
    /// </summary>
    private OfficeQuarterSlotsVO _slots;

    /// <summary>
    /// Filled lazily by CityId and not cleared anywhere in this class.
    /// </summary>
    private string city_id;

    public OfficeQuarterProxy() : base(NAME)
    {
        
    }

    /// <summary>
    /// refresh is sent as a query value through bool.ToString, so the server receives True or
    /// False.
    /// </summary>
    public void Load(bool refresh, Action<OfficeQuarterSlotsResponse> callback = null)
    {
        Dictionary<string, string> requestQuery = new Dictionary<string, string>();
        requestQuery.Add("refresh", refresh.ToString());
        DServerConnection.instance.Get<OfficeQuarterSlotsResponse>("cities/" + CityId + "/generals/npc.json", 
			 											           requestQuery,
                                                                delegate(OfficeQuarterSlotsResponse response)
		{
            // The whole cache is replaced with the response before notifying, so listeners read
            // the fresh slots.
            _slots = response.result;
            Facade.SendNotification("OFFICE_QUARTER_SLOTS_UPDATED");
            if (callback != null) {
                callback.Invoke(response);
            }
		});
    }

    public OfficeQuarterSlotsVO OfficeQuarterSlots
    {
        get
        {
            return _slots;
        }
        set
        {
            _slots = value;
        }
    }

    /// <summary>
    /// npc_id and npc_name are sent as post parameters; the handler applies the general, the
    /// resources and the slots in that order, then sends three notifications.
    /// </summary>
    public void AppointGeneral(long npc_id, string npc_name, Action<CreateGenerealResponse> callback = null)
    {
        Dictionary<string, string> requestQuery = new Dictionary<string, string>();
        requestQuery.Add("npc_id", npc_id.ToString());
        requestQuery.Add("npc_name", npc_name);
        DServerConnection.instance.Post<CreateGenerealResponse>("cities/" + CityId + "/generals.json",
                                                                requestQuery,
                                                                delegate(CreateGenerealResponse response)
                                                                {
                                                                    // The single new general is wrapped in a one-item
                                                                    // list for AddGenerals.
                                                                    GeneralProxy.Instance.AddGenerals(new List<GeneralVO> { response.result.general });
                                                                    // City resources are replaced by assignment with the
                                                                    // returned capital_resources map, not merged.
                                                                    CityProxy.GetInstance().City.resources = response.result.capital_resources;
                                                                    _slots = response.result.office_quarter_slots;
                                                                    Facade.SendNotification("OFFICE_QUARTER_SLOTS_UPDATED");
                                                                    Facade.SendNotification("GENERAL_UPDATED");
                                                                    Facade.SendNotification("RESOURCE_CHANGED");
                                                                    if (callback != null)
                                                                    {
                                                                        callback.Invoke(response);
                                                                    }
                                                                });
    }

    /// <summary>
    /// Deletes by id in the URL path; for example, id 42 in city 7 requests
    /// cities/7/generals/42.json.
    /// </summary>
    public void DismissGeneral(string id, Action<DeleteGenerealResponse> callback = null)
    {
        DServerConnection.instance.Delete<DeleteGenerealResponse>("cities/" + CityId + "/generals/" + id + ".json",
                                                                    delegate(DeleteGenerealResponse response)
                                                                    {
                                                                        GeneralProxy.Instance.RefreshGenerals(response.result.generals);
                                                                        // Counts are copied only when slots were already
                                                                        // loaded; the notifications still fire either way.
                                                                        if (_slots != null)
                                                                        {
                                                                            _slots.owned_general_quanity = response.result.owned_general_quanity;
                                                                            _slots.allowed_general_quantity = response.result.allowed_general_quantity;
                                                                        }
                                                                        Facade.SendNotification("OFFICE_QUARTER_SLOTS_UPDATED");
                                                                        Facade.SendNotification("GENERAL_UPDATED");
                                                                        if (callback != null)
                                                                        {
                                                                            callback.Invoke(response);
                                                                        }
                                                                    });
    }

    public string CityId
    {
        get
        {
            // The first read pulls the id from CityProxy's current city and stores it as a string.
            if (city_id == null)
            {
                city_id = CityProxy.GetInstance().City.id.ToString();
            }
            return city_id;
        }
    }
}
