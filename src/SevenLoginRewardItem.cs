/*
 * Renders one day's row in the seven-day list. SetData stores the day index and writes a "Day N"
 * label, where N is the index plus 1. It fills the inner grid with one DropItempanel per reward,
 * masking special items and wiring each to an item popup. Finally it sets the claim button from
 * the proxy's current day and reward bitmask. GetCurrentDailyReward asks the proxy to claim this
 * day and passes a callback that applies the granted items, shows the received state and records
 * the time.
 */
using UnityEngine;
using System.Collections.Generic;

public class SevenLoginRewardItem : MonoBehaviour 
{
    public UIGrid grid;
    public DropItempanel listitems;
    public UIImageButton receiveButton;
    public UILabel receivelabel;
    public UILabel receivedLabel;
    private int currentday;
    public  UIDraggablePanel dragPanel;
    public UILabel textDay;
    #region IMPLEMENTATIONS
    DialogsProxy DialogsProxy
    {
        get
        {
            return (DialogsProxy)PureMVC.Patterns.Facade.Instance.RetrieveProxy("dialogs");
        }
    }
    private void GetCurrentDailyReward()
    {
        SevenLoginRewardProxy sevenLoginRewardProxy = (SevenLoginRewardProxy)(PureMVC.Patterns.Facade.Instance.RetrieveProxy("sevenLoginRewardProxy"));
        // Runs once the proxy reports the claim. It copies the returned player items into
        // PlayerVO, sends ITEM_UPDATED, swaps the button for the received label, stores the server
        // time under "SEVEN_LOGIN_ONCE" and shows a toaster.
        System.Action reward = () =>
        {
            Dictionary<string, int> tempItem = new Dictionary<string, int>();
            foreach (item.ItemPair temp in SevenLoginRewardProxy.Instance.   claimRewardStateVO.player_items)
            {
                // Dictionary.Add throws ArgumentException if the returned list names the same item
                // twice.
                tempItem.Add(temp.item, int.Parse(temp.quantity.ToString()));
            }
            
            PlayerProxy.Instance.PlayerVO.UpdateItems(tempItem  ) ; 
            ApplicationFacade.Instance.SendNotification ("ITEM_UPDATED");
            receiveButton.gameObject.SetActive(false);
            receivedLabel.gameObject.SetActive(true);            
            PlayerPrefs.SetInt("SEVEN_LOGIN_ONCE", ApplicationVO.CurrentServerTime);      
            ToasterProxy.ShowToaster(PrivetorUtilities.DI18n.T("alliancesignin.toaster.getrewards"), "toaster_i");  
        };
        sevenLoginRewardProxy.CurrentClaimRewardState(reward, currentday);       
    }
    /// <summary>
    /// The specialItem list is iterated for every reward without a null check, so callers must pass
    /// a list. A null background makes GetItemPopuBounds throw.
    /// </summary>
    public void SetData(Dictionary<string,int> rewardContain,List<string> specialItem = null,int currentDay = 0,Transform background = null)
    {
        currentday = currentDay;
        Bounds bounds = GetItemPopuBounds(background);
        Dictionary<string, object> tmp = new Dictionary<string, object>();
        tmp.Add("number",currentday+1);

        textDay.text = PrivetorUtilities.DI18n.T("sevendayrewards.day", tmp);

        foreach (KeyValuePair<string, int> item in rewardContain)
        {
            ItemManifestVO itemVO = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(item.Key);

            DropItempanel itemObj = (DropItempanel)Instantiate(listitems);
            itemObj.transform.parent = grid.transform;
            itemObj.transform.localScale = Vector3.one;
            itemObj.transform.localPosition = Vector3.zero;
            itemObj.transform.Find("Icon").GetComponent<LoadTexture>().spriteName = itemVO.icon;
            itemObj.transform.Find("quantily").GetComponent<UILabel>().text = item.Value.ToString();
            itemObj.transform.Find("mask").gameObject.SetActive(false);
            foreach (string tempSpeciIte in specialItem)
            {
                if (item.Key == tempSpeciIte)
                {
                    itemObj.transform.Find("mask").gameObject.SetActive(true);
                }
            }
            ItemPopuPanel.ItemVO tempItem = new ItemPopuPanel.ItemVO();
            tempItem.count = PlayerProxy.Instance.PlayerVO.GetItemQuantity(itemVO.name);
            tempItem.icon = itemVO.icon;
            tempItem.name = itemVO.title;
            tempItem.id = itemVO.name;

            // The last argument is true only for chest items.
            itemObj.SetClickParam(bounds, tempItem, itemObj.transform, itemVO.type == ItemConstants.TYPE_CHEST); 
        }

        // Days up to the response's day get an enabled button, and later days get a disabled
        // button with the receive caption in white.
        if (SevenLoginRewardProxy.Instance.signInInfiResVO.day >= currentday)
        {
            receivedLabel.gameObject.SetActive(false);
            receiveButton.isEnabled = true;
            // A day counts as claimed when every bit of its mask is set in reward_bit. For
            // example, a mask of 4 and reward_bit 5 give 5 & 4 = 4, so the received label replaces
            // the button.
            if ((SevenLoginRewardProxy.Instance.signInInfiResVO.reward_bit & (SevenLoginRewardProxy.Instance.rewardBitList[currentday])) == SevenLoginRewardProxy.Instance.rewardBitList[currentday])
            {
                receiveButton.gameObject.SetActive(false);
                receivedLabel.gameObject.SetActive(true);
            }
        }
        else
        {
            receiveButton.isEnabled = false;
            receivelabel.text = PrivetorUtilities.DI18n.T("sevendayrewards.receive.button");
            receivelabel.color = new Color((255f / 255f), (255f / 255f), (255f / 255f));
        }              
		grid.Reposition();
		grid.repositionNow = true;
        dragPanel.customizeBounds = false;
    }
    public Bounds GetItemPopuBounds(Transform background)
    {        
        // The bounds of the background are measured relative to its parent and then shifted by the
        // popup frame's position in that parent. The centre's y is forced to -500.
        Vector3 itemPopuFramePos = PrivetorUtilities.Utils.LocalPositionRelativeToTarget(background.parent, MainContainer.Instance.itemPopuFrame.transform);
        Bounds itemPopuBounds = NGUIMath.CalculateRelativeWidgetBounds(background.parent, background, false);
        itemPopuBounds.center -= itemPopuFramePos;
        itemPopuBounds.center = new Vector3(itemPopuBounds.center.x, -500, itemPopuBounds.center.z);
        return itemPopuBounds;
    }
   #endregion

    #region GET & SET
    #endregion
}
