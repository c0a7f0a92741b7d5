/*
 * Builds the dialog that lists the rewards just claimed. Assigning Data stores a SevenLoginGetInfo
 * and runs UpdateState, which adds one template clone per normal item to the grid and masks the
 * ones that also appear in the special list. It then picks the header sprite from the reward type,
 * joins the special items' titles, and fills the localized description with them and the day
 * count. The close handler asks the dialogs proxy to close this dialog by its ID.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoginRewardGetDialog : MonoBehaviour
{
    public LoadTexture rewardType;
    public GameObject itemTemplate;
    public UIGrid grid;
    public UILabel desRewardLabel;
    private static Dictionary<string, int> brx;
    
    #region GET & SET

    private SevenLoginGetInfo loginRewarddata;
    public SevenLoginGetInfo Data 
    {
        get {
            return loginRewarddata;
        }
        set {
            loginRewarddata = value;
            // Assigning Data is what rebuilds the view. UpdateState adds rows to the grid without
            // removing existing children, so each assignment appends another set of rows.
            UpdateState();
        }
    }
    #endregion

    #region MonoBehaviour Messages

    #endregion

    #region IMPLEMENTATIONS

    private void UpdateState()
    {
        // Holds the placeholders for the localized description: "days" here and "item" once the
        // title string is built below.
        Dictionary<string, object> temp = new Dictionary<string, object>();
        temp.Add("days",loginRewarddata.getDay);
        foreach(KeyValuePair <string, int> itemInfo in loginRewarddata.normalItems)
        {
            GameObject tempItem = (GameObject)Instantiate(itemTemplate);
            tempItem.transform.parent = grid.transform;
            tempItem.transform.localScale = Vector3.one;
            tempItem.transform.localPosition = Vector3.zero;
            tempItem.transform.Find("Icon").GetComponent<LoadTexture>().spriteName = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(itemInfo.Key).icon;
            tempItem.transform.Find("quantily").GetComponent<UILabel>().text = itemInfo.Value.ToString();
            // The mask is cleared first, then turned on only if the item's key equals one of the
            // special item names.
            tempItem.transform.Find("mask").gameObject.SetActive(false);
            foreach (string tempItemSpel in loginRewarddata.specialItems)
            {
                if (itemInfo.Key == tempItemSpel)
                {
                    tempItem.transform.Find("mask").gameObject.SetActive(true);
                }
            }
        }
        string title = string.Empty;

        // Only the General type also rescales the sprite, to 256x256. A type matching no case
        // leaves the sprite as the prefab had it.
        switch (loginRewarddata.type)
        {
            case "Items::Types::General":
                rewardType.spriteName = "general_loginreward";
                rewardType.transform.localScale = new Vector3(256,256,1);
                break;
            case "Items::Types::Chest":
                rewardType.spriteName = "equip_loginreward";
                break;
            case "Items::Types::DragonEgg":
                rewardType.spriteName = "dragon_loginreward";
                break;
        }
        // Joins the manifest titles with " , " and puts no separator after the last one. Titles A
        // and B give "A , B", and an empty list leaves title empty.
        for (int i = 0; i < loginRewarddata.specialItems.Count; i++)
        {
            if (i == loginRewarddata.specialItems.Count-1)
            {
                title = title + ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(loginRewarddata.specialItems[i]).title;
            }
            else
            {                
                title = title + ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(loginRewarddata.specialItems[i]).title +" , ";
            }            
        }
        temp.Add("item",title);
        desRewardLabel.text = PrivetorUtilities.DI18n.T("sevendayrewards.description", temp);
        // The proxy sets the label's pivot after its text is in place.
        SevenLoginRewardProxy.Instance.SetLabelPivot(desRewardLabel);
    }
    #endregion

    #region EVENTS

    void OnClickCloseDialog()
    {
        DialogsProxy dp = (DialogsProxy)PureMVC.Patterns.Facade.Instance.RetrieveProxy("dialogs");
        dp.CloseDialogByID("loginrewardgetdialog");
    }

    #endregion

    #region PRIVATE & PROTECTED METHODS
    
    #endregion
}
