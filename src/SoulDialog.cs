/*
 * Builds a three-tab soul page from prefabs when the component wakes: building details, inlaid
 * souls and storehouse. Page data goes only to the details tab, and the inlaid tab receives the
 * shared button navigation at startup.
 */
using UnityEngine;

public class SoulDialog : MonoBehaviour,IUIPage
{

    public GameObject buildingDetailsPrefab;
    public GameObject soulEquipPrefab;
    public GameObject soulWarePrefab;
    public TabPanel tabPanel;
    public ButtonsListNavigation btnListNavigation;

    private object data;
    private GameObject buildingDetail;

    public event System.EventHandler OpeningComplete;
    public event System.EventHandler ClosingComplete;
    public event System.EventHandler GoBack;

    private void Awake()
    {
        // The details instance is kept in a field because the Data setter needs it; Data must not
        // be set before Awake has run, or this field is still null.
        buildingDetail = Instantiate(buildingDetailsPrefab) as GameObject;
        GameObject soulEquip = Instantiate(soulEquipPrefab) as GameObject;
        GameObject soulWare = Instantiate(soulWarePrefab) as GameObject;
        tabPanel.AddPage("building" , PrivetorUtilities.DI18n.T("dialogs.tab.detail") ,buildingDetail);
        tabPanel.AddPage("soulequip" ,PrivetorUtilities.DI18n.T("dragonessence.tab.inlaid") , soulEquip );
        tabPanel.AddPage("soulware", PrivetorUtilities.DI18n.T("dragonessence.tab.storehouse") ,soulWare );

        var equip = soulEquip.GetComponent<SoulEquipDialog>();
        equip.SetNavigation(btnListNavigation);
    }

    public object Data
    {
        get
        {
            return data;
        }
        set
        {
            data = value;
            // Each assignment pushes the same object to BuildingDetails; the inlaid and storehouse
            // tabs do not receive it.
            buildingDetail.GetComponent<BuildingDetails>().Data = value;
        }
    }

    public void Open()
    {

    }

    public void Close()
    {

    }

}
