/*
 * Runs the alliance request dialog for troops or resources. InitUI fills the CoverTable with one
 * AllianceRequestItem per troop type or base resource, sets request_type to 0 or 1, and hooks a
 * selection handler that writes sub_type. The slider and the number input stay in step through
 * requestCount. OnRequest caps that count at maxRequestCount and then raises RequestHandler with
 * this object as sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


public class AllianceRequest : MonoBehaviour
{
    public delegate void BackHandler();

    public BackHandler backHandler;
    public UILabel lblTitle;
    public CoverTable table;
    public UISlider slider;
    public UIInput txtNum;
    public UILabel lblOwned;
    public UILabel lblLimit;
    public UILabel lblNote;
    public UIInput txtMessage;
    public UILabel lblCoolDown;
    public UILabel lblRequest;
    public AllianceRequestItem ItemTemplate;

    public EventHandler RequestHandler;

    public int requestCount;

    public int maxRequestCount;

    public int request_type;
    public string sub_type;

    private void Awake()
    {
        // The NGUI slider sends SliderChangeHandler to this object when it moves. OnChanged routes
        // each text edit to InputChangeHandler with the old and new strings.
        slider.eventReceiver = gameObject;
        slider.functionName = "SliderChangeHandler";
        txtNum.OnChanged = InputChangeHandler;
    }

    private void Start()
    {
        lblLimit.text = PrivetorUtilities.DI18n.T("dialogs.request.message-limit");
        lblRequest.text = PrivetorUtilities.DI18n.T("common.btn-alliancerequest");
    }

    private void OnRequest()
    {
        // Typed input can leave requestCount above the limit, so the count is capped here before
        // listeners see it. Example: with a limit of 20 and 50 typed, the request carries 20.
        requestCount = Mathf.Min(requestCount, maxRequestCount);
        RequestHandler(this, EventArgs.Empty);
    }

    /// <summary>
    /// maxRequestCount is assigned first, so handlers firing during the resets below compare
    /// against the new limit.
    /// </summary>
    public void InitUI(AllianceInfoListItemType type, int maxRequest)
    {
        maxRequestCount = maxRequest;
        List<object> dataList = new List<object>();

        // Each InitUI call resets the slider to 0, the count text to 1 and the message to empty
        // before the table is refilled.
        slider.sliderValue = 0f;
        txtNum.text = "1";
        txtMessage.text = string.Empty;
        switch (type)
        {
            case AllianceInfoListItemType.REINFORCEMENT:
                txtMessage.defaultText = PrivetorUtilities.DI18n.T("dialogs.alliance.request-reinforce");
                request_type = 0;
                lblTitle.text = PrivetorUtilities.DI18n.T("dialogs.request.reinforce-title");
                table.OnSelectHandler = new CoverTable.OnSelectDelegate(SelectTroopHandler);
                // Troop types come from the capital entry of the manifest's city_troops_list. A
                // type the city has no units of still gets a row, with a count of 0.
                var troops = ManifestProxy.manifestVO.city_troops_list["capital"];
                var troopCountDic = CityProxy.instance.City.units;
                for (int j = troops.Count, i = 0; i < j; i++)
                {
                    AllianceRequestItem.ItemVO itemVO = new AllianceRequestItem.ItemVO();
                    var type1 = troops[i].type;
                    if (troopCountDic.ContainsKey(type1))
                    {
                        itemVO.num = troopCountDic[type1];
                    }
                    else
                    {
                        itemVO.num = 0;
                    }
                    // The icon name is the lower-cased troop type.
                    itemVO.ico = type1.ToLower();
                    itemVO.data = troops[i];

                   
                        dataList.Add(itemVO);

                }
                table.LoadData(dataList, 5);
                lblNote.text = PrivetorUtilities.DI18n.T("dialogs.request.message-note");
                break;
            case AllianceInfoListItemType.RESOURCES:
                txtMessage.defaultText = PrivetorUtilities.DI18n.T("dialogs.alliance.request-resources");
                request_type = 1;
                lblTitle.text = PrivetorUtilities.DI18n.T("dialogs.request.resource-title");
                table.OnSelectHandler = new CoverTable.OnSelectDelegate(SelectResourceHandler);
                // Adds one row per entry of RESOURCE_BASE_LIST. Each row carries the city's stored
                // amount, read by resource name, and a ResourceInfo holding that name for the
                // selection handler.
                foreach (string resource in ResourceType.RESOURCE_BASE_LIST)
                {
                    AllianceRequestItem.ItemVO itemVO = new AllianceRequestItem.ItemVO();
                    itemVO.num = CityProxy.instance.City.resources[resource];
                    itemVO.ico = resource;
                    ResourceItem.ResourceInfo info = new ResourceItem.ResourceInfo();
                    info.type = resource;
                    itemVO.data = info;
                    dataList.Add(itemVO);
                }
                table.LoadData(dataList, 2);
                // Resources have no note, so any text left from a troop request is cleared.
                lblNote.text = string.Empty;
                break;
        }
    }

    private void SliderChangeHandler()
    {
        // Maps the slider position to a floored count of at least 1. With a limit of 20, a
        // position of 0.37 gives 7 and a position of 0 gives 1.
        requestCount = Math.Max(1, Mathf.FloorToInt(slider.sliderValue * maxRequestCount));
        txtNum.text = requestCount < 1?"1":requestCount.ToString();
    }

    private void InputChangeHandler(UIInput input, string prevstr, string curstr)
    {
        // num starts at 1 so an empty field still ends with a count of 1. Parsed text is raised to
        // at least 1. Above the limit, the field shows the limit while num keeps the typed value.
        // Text that does not parse falls back to the previous string if that parsed or was empty,
        // and otherwise to 1.
        int num = 1;
        if (string.IsNullOrEmpty(curstr))
        {
            input.text = string.Empty;
        }
        else if (int.TryParse(curstr, out num))
        {
            if (num < 1)
                num = 1;
            if (num > maxRequestCount)
            {
                input.text = maxRequestCount.ToString();
            }
            else
            {
                input.text = num.ToString();
            }
        }
        else if (int.TryParse(prevstr, out num) || string.IsNullOrEmpty(prevstr))
        {
            // Here num is the parsed previous value, or 0 when the previous string was empty.
            // Example: typing 12a after 12 restores 12, while an empty previous string keeps the
            // field empty with a count of 1.
            if (num < 1)
                num = 1;
            if (num > maxRequestCount)
            {
                input.text = maxRequestCount.ToString();
            }
            else
            {
                input.text = prevstr;
            }
        }
        else
        {
            // Neither string parsed and TryParse left num at 0, so the count also ends at 1.
            input.text = "1";
        }
        requestCount = System.Math.Max(1, num);
        // The receiver is detached while the slider moves, so SliderChangeHandler does not run and
        // overwrite the typed text with its floored value; it is restored afterwards. A limit of 0
        // sets the slider to 0 instead of dividing by zero.
        GameObject obj = slider.eventReceiver;
        slider.eventReceiver = null;
        slider.sliderValue = maxRequestCount != 0 ? (float)requestCount / maxRequestCount : 0f;
        slider.eventReceiver = obj;
    }

    private void SelectResourceHandler(CoverItem coverItem)
    {
        AllianceRequestItem comp = coverItem as AllianceRequestItem;
        // Both selection handlers read the ItemVO payload the row was built with and keep only its
        // type name in sub_type.
        ResourceItem.ResourceInfo resourceInfo = comp.data.data as ResourceItem.ResourceInfo;
        this.sub_type = resourceInfo.type;
    }

    private void SelectTroopHandler(CoverItem coverItem)
    {
        AllianceRequestItem comp = coverItem as AllianceRequestItem;
        TroopManifestVO manifest = comp.data.data as TroopManifestVO;
        this.sub_type = manifest.type;
    }

    private void Back()
    {
        backHandler();
    }
}
