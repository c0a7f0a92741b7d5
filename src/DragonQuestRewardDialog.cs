/*
 * Shows the dragon quest reward with a localized title, experience heading and OK button, and
 * reports the claim through ClameHandler. The extra bonus title is set only when extraBonus is
 * assigned, and the button label only when GetRewardBtn has a Label child.
 */
using System;
using UnityEngine;

public class DragonQuestRewardDialog : MonoBehaviour
{
    public event System.EventHandler ClameHandler;

    public UILabel lblTitle;
    public DragonExpInfo dragonExpInfo;
    public UILabel lblExpTitle;
    public UILabel lblExpValue;
    public UISprite bonusIcon;
    public UILabel lblBonusValue;

    public GameObject extraBonus;
    public UILabel lblExtraTitle;
    public UISlicedSprite slsExtraBg;

    public DailyActiveRewardIcon bonus1; 
    public DailyActiveRewardIcon bonus2; 
    public DailyActiveRewardIcon bonus3; 

    public GameObject GetRewardBtn;

    private UILabel lblGetRewardBtnLabel;

    private void Start()
    {
        
    }

    private void Awake()
    {
        lblTitle.text = PrivetorUtilities.DI18n.T("dragonquest.uitext.006");
        
        lblExpTitle.text = PrivetorUtilities.DI18n.T("dragonquest.uitext.005"); ;



        // extra bonus
        if(extraBonus != null)
        {
            lblExtraTitle.text = PrivetorUtilities.DI18n.T("common.dragon-quest-extrabonus");
        }

        Transform btnT = GetRewardBtn.transform.FindChild("Label");
        if(btnT != null)
        {
            lblGetRewardBtnLabel = btnT.GetComponent<UILabel>();
            lblGetRewardBtnLabel.text = PrivetorUtilities.DI18n.T("common.ok");
        }
        
    }


    /// <summary>
    /// With no subscriber the click does nothing and the button stays visible.
    /// </summary>
    public void onClameClicked()
    {
        if(ClameHandler != null)
        {
            // to assure close order 
            GetRewardBtn.SetActive(false);
            ClameHandler(this, System.EventArgs.Empty);
        }
    }
}
