using UnityEngine;
using System.Collections.Generic;
using System;
using PureMVC.Patterns;
using PrivetorUtilities;

/// <summary>
/// The detail page for one alliance shop item. Setting Data stores the item and calls
/// setItemRequirementVO, which fills the icon, name and description and then calls setButton.
/// setButton builds the item's RequirementsVO from the alliance's exchange conditions and passes it
/// to the requirements table that Awake instantiated. It enables the exchange button only when both
/// the requirement check and the resource check pass and the player's alliance role is overlord or
/// lord. ExchangeShopItem posts a one-unit exchange. On success it writes the returned resources
/// and items into the shared alliance base data, shows a toaster, and reruns setButton against the
/// new totals.
/// </summary>
public class AllianceShopListItemInfoPanel : BasicUIPage
{
    public LoadTexture itemSprname;
    public UILabel itemName;
    public UILabel itemDes;


    public RequirementsVO requirements;
    public RequirementsTable RequirementsTable;
    public UIDraggablePanel draggablePanel;
    private AllianceShopItem _data;
    public GameObject exchangeItemBtn;
    public UILabel Norequirelbl;


    void Awake()
    {

        // Data relies on the table instance created here, so this must run before any item is
        // assigned.
        InitRequirementTable();
     

    }
    #region Methods


    private void setItemRequirementVO()
    {
        exchangeItemBtn.GetComponent<UIImageButton>().isEnabled = true;
        // Any role other than overlord or lord disables the button here; setButton then sets its
        // final state again.
        if (PlayerProxy.Instance.PlayerVO.alliance_role != "overlord" && PlayerProxy.Instance.PlayerVO.alliance_role != "lord")
        {
            exchangeItemBtn.GetComponent<UIImageButton>().isEnabled = false;
 
        }

      
            itemSprname.spriteName=_data.icon;
            itemName.text = PrivetorUtilities.DI18n.T("items." + _data.name.ToLower() + ".name");
            itemDes.text = _data.des;

            // As in the list row, an empty icon name means the item name is used as the sprite and
            // the localized description replaces des.
            if (_data.icon == string.Empty)
            {
                itemSprname.spriteName =_data.name;
                itemDes.text = PrivetorUtilities.DI18n.T("items." + _data.name.ToLower() + ".description");

            }
            #region button

            setButton();
            #endregion



    }
private void setButton()
{
    // A new RequirementsVO on each call replaces the public field, so the table and both checks
    // always see the current item's conditions.
    requirements = new RequirementsVO();
    requirements.resources = AllianceBaseProxy.Instance.FormInfo.exchange_conditions[_data.name].req_resources;
    requirements.buildings = AllianceBaseProxy.Instance.FormInfo.exchange_conditions[_data.name].req_buildings;
    requirements.items = AllianceBaseProxy.Instance.FormInfo.exchange_conditions[_data.name].req_items;

    // The table compares these requirements against the alliance base's current holdings.
    SetRequirementsTableData(requirements, AllianceBaseProxy.Instance.AllianceBaseInstanceVO);
    // Both the conditions branch and the resources branch show the notice label with their own text.
    if (AllianceBaseProxy.Instance.CheckAllianceInstantResearchRequirement(requirements) == false)
    {
        Norequirelbl.gameObject.SetActive(true);
        exchangeItemBtn.GetComponent<UIImageButton>().isEnabled = false;
        Norequirelbl.text = DI18n.T("common.requirements-not-met");
     
    }
    else if (AllianceBaseProxy.Instance.checkAllianceRequirement(requirements) == false)
    {
        Norequirelbl.gameObject.SetActive(true);
        exchangeItemBtn.GetComponent<UIImageButton>().isEnabled = false;
        Norequirelbl.text = DI18n.T("common.resources-not-met");
    }

    else
    {
        // Only when both checks pass does the player's role decide; hiding the label here clears
        // any notice left by an earlier item or exchange.
        exchangeItemBtn.GetComponent<UIImageButton>().isEnabled = true;
        if (PlayerProxy.Instance.PlayerVO.alliance_role != "overlord" && PlayerProxy.Instance.PlayerVO.alliance_role != "lord")
        {
            exchangeItemBtn.GetComponent<UIImageButton>().isEnabled = false;
        }
        
        Norequirelbl.gameObject.SetActive(false);
    }
}

    #endregion
    #region Properties
    /// <summary>
    /// The setter triggers the whole refresh, including the requirement checks.
    /// </summary>
    public AllianceShopItem Data { get { return _data; } set { _data = value; setItemRequirementVO(); } }
    #endregion
    #region Helpers
    protected virtual void InitRequirementTable()
    {
        // Replaces the prefab reference with a live clone placed under the draggable panel at
        // local (23, -300, 0) with unit scale.
        RequirementsTable = Instantiate(RequirementsTable) as RequirementsTable;
        RequirementsTable.transform.parent = draggablePanel.transform;
        RequirementsTable.transform.localPosition = new Vector3(23, -300, 0);
        RequirementsTable.transform.localScale = new Vector3(1f, 1f, 1f);
    }

   
    /// <summary>
    /// showResourceOnly defaults to false and is passed straight to the table.
    /// </summary>
    public void SetRequirementsTableData(RequirementsVO requirementsVO, AllianceBaseInfoVO alliancebaseVO, bool showResourceOnly = false)
    {

        this.RequirementsTable.SetData(requirementsVO, alliancebaseVO, showResourceOnly);

    }


    /// <summary>
    /// Opens the donate dialog, then closes both the store dialog and the shop dialog by their IDs.
    /// </summary>
    public void GoToDonatePanel()
    {

        DialogsProxy.OpenDialog("allianceDonatePanel");
        (Facade.Instance.RetrieveProxy("dialogs") as DialogsProxy).CloseDialogByID("allianceStoreDialog");
        (Facade.Instance.RetrieveProxy("dialogs") as DialogsProxy).CloseDialogByID("allianceShopDialog");

    }


    DialogsProxy DialogsProxy
    {
        get
        {
            return Facade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        }
    }

    public void ExchangeShopItem()
    {
        string URL = "alliance_bases/shop_exchange";

        // The form carries the alliance id, the item name as thing, and a fixed amount of "1".
        Dictionary<string, string> param = new Dictionary<string, string>();
        param["alliance_id"] = PlayerProxy.Instance.PlayerVO.alliance.id.ToString();
        param["thing"] = _data.name;
        param["amount"] = "1";
        // The callback reads _data when it runs, not when the request was sent.
        DServerConnection.instance.Post<AllianceExchangeVO>(URL, param, delegate(AllianceExchangeVO response)
        {
           
            if (response.status)
            {


                // Overwriting the shared alliance base data lets other views that read
                // AllianceBaseProxy see the totals after the exchange.
                AllianceBaseProxy.Instance.AllianceBaseInstanceVO.resources = response.result.resources;
                AllianceBaseProxy.Instance.AllianceBaseInstanceVO.items = response.result.items;
                Dictionary<string, object> values = new Dictionary<string, object>();
                values["item_name"] = DI18n.T("items." + _data.name.ToLower() + ".name");
                ToasterProxy.ShowToaster(DI18n.T("alliancebase.toaster.exchange", values), "toaster_i");

                // Rechecks against the updated totals, so the button can become disabled if the
                // exchange used up the resources.
                setButton();

  

            }

                else
                
            {
                // On failure the server's error_msg is shown in a confirmation dialog and the
                // shared data stays unchanged.
                ConfirmationVO data = new ConfirmationVO(response.error_msg, DI18n.T("confirm.error.title"), true, ConfirmationVO.CONFIRM_BIT);
                ApplicationFacade.Instance.PopupConfirmDialog(data);
            }
            
          
        });
    }


    #endregion
}
