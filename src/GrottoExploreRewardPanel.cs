/*
 * Lists up to two claimed rewards: soul pieces and a bonus item. SetData counts the non-empty
 * rewards. If there are none, it closes the dialog without drawing anything. Otherwise
 * InitGrottoExploreRewardPanel fills the first row with soul pieces, or with the bonus item when
 * no pieces were won. It fills a second row with the bonus item when both were won. It then sizes
 * the collider and moves the bottom bar to fit the row count.
 */
using UnityEngine;
using PrivetorUtilities;
using System;
using PureMVC.Patterns;

public class GrottoExploreRewardPanel : DialogContent
{
    public GameObject bottom ;

    public UILabel item1Name;
    public UILabel item1Des;
    public UILabel item1Quanlity;
    public LoadTexture item1Icon;

    public GameObject item2;
    public UILabel item2Name;
    public UILabel item2Des;
    public UILabel item2Quanlity;
    public LoadTexture item2Icon;
    private GrottoVO.ClaimReward reward;

    public Action onClickConfirm;

    /// <summary>
    /// Recounted on every SetData: 0, 1 or 2 rewards.
    /// </summary>
    private int maxCount = 2;

    public void SetData(GrottoVO.ClaimReward reward)
    {
    
        this.reward = reward;
        maxCount = 0;
        if(reward.soulpieceQuantity != 0)
        {
            maxCount ++;
        }
        if(!string.IsNullOrEmpty(reward.bonusItem))
        {
            maxCount ++;
        }
     
        // With nothing to show, the dialog closes and the layout below is skipped.
        if(maxCount == 0)
        {
            DialogsProxy dialogProxy = (DialogsProxy)ApplicationFacade.Instance.RetrieveProxy("dialogs");
            dialogProxy.CloseDialogByID("allianceGrottoRewardPanel");
            return;
        }
        InitGrottoExploreRewardPanel();

    }
    void InitGrottoExploreRewardPanel()
    {

        string itemOne = string.Empty;
        string itemTwo = string.Empty;
        int itemOneQuanlity = 0;
        int itemTwoQuanlity = 0;


        // Soul pieces take the first row whenever any were won; otherwise the bonus item moves up
        // with a count of one.
        if (reward.soulpieceQuantity != 0)
        {
            itemOne = "soulpiece".ToLower();
            itemOneQuanlity = ( int ) reward.soulpieceQuantity;
        }else
        {
            itemOne = reward.bonusItem.ToLower();
            itemOneQuanlity = 1;
        }

        // A second row exists only when both rewards are present, so it is always the bonus item.
        if(maxCount == 2)
        {
            itemTwo = reward.bonusItem.ToLower();
            itemTwoQuanlity = 1;
        }
        
        item1Icon.spriteName = itemOne;
        item1Name.text = PrivetorUtilities.DI18n.T( GetExploreRewardShowInfo(itemOne) + "name");
        item1Des.text = PrivetorUtilities.DI18n.T( GetExploreRewardShowInfo(itemOne) + "description");
        item1Quanlity.text = "x " + itemOneQuanlity.ToString();

        if(!string.IsNullOrEmpty(itemTwo))
        {
            item2.SetActive(true);
            item2Icon.spriteName = itemTwo.ToLower();
            item2Name.text = PrivetorUtilities.DI18n.T( GetExploreRewardShowInfo(itemTwo) + "name");
            item2Des.text = PrivetorUtilities.DI18n.T( GetExploreRewardShowInfo(itemTwo) + "description");
            item2Quanlity.text = "x " + itemTwoQuanlity;
        }
        // Collider height is 120 per row plus 160: 280 for one row, 400 for two.
        GetComponent<BoxCollider>().size = new Vector3(550, (120* maxCount) + 160, transform.localPosition.z);
        // The bottom bar sits at -130 for one row and drops 120 per extra row, reaching -250 for
        // two.
        bottom.transform.localPosition = new Vector3(bottom.transform.localPosition.x, (-120 * (maxCount - 1)) - 130, -2);
    }

    string GetExploreRewardShowInfo(string itemName)
    {
       // Builds the translation key prefix, for example "items.soulpiece." before "name" or
       // "description".
       return "items." + itemName + "."; 
    }

    void ManuConfirmOnclick()
    {
        // Does nothing when no confirm handler is attached.
        if(onClickConfirm != null)
        {
            onClickConfirm();
        }
    }
}
