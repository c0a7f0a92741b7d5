using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PureMVC.Patterns;

/// <summary>
/// Shows the alliance base's warehouse stock. Start first copies every resource, plus nine
/// BuildingGI, ResearchGI and ShopGI items, from AllianceBaseProxy into baseInfo. It then sets the
/// warehouse sprite and builds a requirements table with one row per non-zero entry. Each row shows
/// a localized name, an icon and an amount, and the table frame is sized to the number of rows
/// shown. InitRequirementTable reads baseInfo, so the copy must come first. Data is stored for
/// IUIPage, and Open and Close are empty.
/// </summary>
public class AllianceStoreInfoDialog : MonoBehaviour,IUIPage
{

    public AllianceRequirementsTable RequirementsTable;
    public UIDraggablePanel draggablePanel;
    public LoadTexture buildSprite;

    private AllianceRequirementsTable RequirementsTableTemple;
    private Dictionary<string, long> baseInfo;

    private UIAtlas expBackAtlas;

    #region Events

    public event EventHandler OpeningComplete;

    public event EventHandler ClosingComplete;

    public event EventHandler GoBack;
    #endregion
    #region MonoBehaviour Functions
    void Start()
    {
        SetCurrentStoreinfo();
        

        // The concatenation gives alliancebase_warehouse.
        buildSprite.spriteName = "alliancebase_" + "Warehouse".ToLower();
       


        InitRequirementTable();
      
    }
    #endregion
    #region Functions

    void SetCurrentStoreinfo()
    {

        // Rebuilt on each call, so a repeated call does not hit duplicate keys in Add.
        baseInfo = new Dictionary<string, long>();

         // If either dictionary is null, baseInfo stays empty and no table is built.
         if (AllianceBaseProxy.Instance.AllianceBaseInstanceVO.resources != null && AllianceBaseProxy.Instance.AllianceBaseInstanceVO.items!=null)
        {

            foreach (string key in AllianceBaseProxy.Instance.AllianceBaseInstanceVO.resources.Keys)
            {
                // Add requires every key to be distinct across the resources and the copied items,
                // since both go into one dictionary.
                baseInfo.Add(key, AllianceBaseProxy.Instance.AllianceBaseInstanceVO.resources[key]);
            }

            foreach (string key in AllianceBaseProxy.Instance.AllianceBaseInstanceVO.items.Keys)
            {
                // Only these nine item keys are copied; all other items are left out.
                if (key == "BuildingGI1" || key == "BuildingGI2" || key == "BuildingGI3" || key == "ResearchGI1" || key == "ResearchGI2"
                || key == "ResearchGI3" || key == "ShopGI1" || key == "ShopGI2" || key == "ShopGI3")
                {
                    baseInfo.Add(key, (long)AllianceBaseProxy.Instance.AllianceBaseInstanceVO.items[key]);
                }
          

            }
        }
           

    }
    #endregion


    private void InitRequirementTable()
    {

        // With an empty baseInfo no table is instantiated, but the scroll bounds are still updated
        // below.
        if (baseInfo.Count > 0)
        {
            // Replaces the prefab reference with a live clone, so the rows below go into the
            // instance's grid.
            RequirementsTable = Instantiate(RequirementsTable) as AllianceRequirementsTable;
            RequirementsTable.transform.parent = draggablePanel.transform;
            RequirementsTable.transform.localPosition = new Vector3(23, -340, -10);
            RequirementsTable.transform.localScale = new Vector3(1f, 1f, 1f);
            if (baseInfo != null)
            {
                // Starts at the full entry count and is reduced by the zero entries after the
                // loop.
                int viewIndex = baseInfo.Count;
                foreach (string key in baseInfo.Keys)
                {

                    // Zero amounts get no row.
                    if (baseInfo[key.ToString()] == 0)
                    {
                        continue;
                    }
                    else
                    { 
                        RequirementsTableItem requirementsTableItem = Instantiate(RequirementsTable.resourceListItem) as RequirementsTableItem;
                    requirementsTableItem.transform.parent = RequirementsTable.templateGrid.gameObject.transform;
                    requirementsTableItem.transform.localScale = new Vector3(1f, 1f, 1f);
                    requirementsTableItem.transform.localPosition = new Vector3(requirementsTableItem.transform.localPosition.x, requirementsTableItem.transform.localPosition.y, -3);
                    requirementsTableItem.TypeNameLabel.text = PrivetorUtilities.DI18n.T("common." + key.ToString().ToLower());
                    string sign = string.Empty;
                    // Amounts above 1000 are shortened by DOAMath.NumSimlify; 1000 exactly still
                    // goes through FormattedNumber.
                    if (baseInfo[key.ToString()] > 1000)
                    {
                       sign = DOAMath.NumSimlify(baseInfo[key.ToString()]);
                    }
                    else
                    {
                        sign = PrivetorUtilities.Utils.FormattedNumber(baseInfo[key.ToString()]);
                    }
                    requirementsTableItem.OwnedLabel.text = sign;
                    // x is moved 424 from the label's local x, while y and z come from its world
                    // position, with y lowered by 19.
                    requirementsTableItem.OwnedLabel.transform.localPosition = new Vector3(requirementsTableItem.OwnedLabel.transform.localPosition.x + 424, requirementsTableItem.OwnedLabel.transform.position.y - 19, requirementsTableItem.OwnedLabel.transform.position.z);

                    // A key such as wood becomes resource_Wood_icon; the culture's title casing
                    // decides the capitals.
                    requirementsTableItem.TypeNameSprite.spriteName = "resource_" + System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(key.ToString()) + "_icon";

                    // These keys use the ExpBack atlas, an alliancebase_ sprite and the item's
                    // localized name instead of the resource defaults set above.
                    if (key == "BuildingGI1" || key == "BuildingGI2" || key == "BuildingGI3" || key == "ResearchGI1" || key == "ResearchGI2"
                        || key == "ResearchGI3" || key == "ShopGI1" || key == "ShopGI2" || key == "ShopGI3" || key == "UpgradeUnitA" || key == "DarkWarpDevice")
                    {

                        expBackAtlas = Resources.Load<UIAtlas>("Atlases/ExpBack_Atlas");

                        requirementsTableItem.TypeNameSprite.atlas = expBackAtlas;

                        requirementsTableItem.TypeNameSprite.spriteName = "alliancebase_" + key.ToLower();

                        requirementsTableItem.TypeNameLabel.text = PrivetorUtilities.DI18n.T("items." + key.ToLower() + ".name");
                            
                    }
                        // Runs after the final sprite is chosen, so the size matches the sprite
                        // actually shown.
                        requirementsTableItem.TypeNameSprite.MakePixelPerfect();
                }
                }
                // One row is subtracted for each entry that is zero.
                if (baseInfo.ContainsValue(0))
                    viewIndex -= baseInfo.Values.Count(v => v == 0);
                // Height is 40 per shown row plus 80; three rows give 200, and the width stays
                // 586.
                RequirementsTable.FrameSprite.transform.localScale = new Vector3(586, 40 * viewIndex + 80, 0);
            }
        }
       

        // Recomputes the scroll bounds after the rows are added.
        GetComponent<ScrollView>().UpdateBounds();


    }



    DialogsProxy DialogsProxy
    {
        get
        {
            return Facade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        }
    }

    /// <summary>
    /// Opens the donate dialog and closes the store dialog.
    /// </summary>
    public void GoToDonatePanel()
    {

        DialogsProxy.OpenDialog("allianceDonatePanel");
        (Facade.Instance.RetrieveProxy("dialogs") as DialogsProxy).CloseDialogByID("allianceStoreDialog");

    }

    #region IUIPage Members
    private object data;

    public object Data
    {
        get { return data; }
        set { data = value; }
    }

    public BuildingVO BuildingRequest
    {
        // Null when Data is not a BuildingVO.
        get { return data as BuildingVO; }
    }

    #endregion

    #region IUIPage Members

    public void Open()
    {
    }

    public void Close()
    {
    }

    #endregion
}
