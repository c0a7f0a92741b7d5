/*
 * Drives the explore refresh button. When free refreshes remain, it shows a plain refresh label on
 * a blue button. When none remain, it shows a green button with two costs: rubies from the grotto
 * config, or one relic ticket. SetFreshBtnBg restyles the UIImageButton found on the parent of
 * xlblFresh.
 */
using UnityEngine;

public class GrottoExploreFreshBtn : MonoBehaviour {

    public UILabel xlblFresh;
    public UILabel lblOr;
    public UILabel lblRubiCostAmount;
    public UILabel lblTokensCostAmount;
    public LoadTexture tokensTexture;
    public UILabel lblFreshTxt;
    public GameObject costRoot;


    public void SetButtons(uint freeTimes)
    {
        // Exactly one of the two roots is visible: the cost block when no free refreshes are left,
        // and the free label otherwise.
        costRoot.gameObject.SetActive(freeTimes == 0);
        xlblFresh.gameObject.SetActive(freeTimes != 0);
        if(freeTimes > 0)
        {
            SetFreshBtnBg(true);
            return;
        }

        SetFreshBtnBg(false);
        lblFreshTxt.text = PrivetorUtilities.DI18n.T("common.refresh");
        lblRubiCostAmount.text = GrottoDataTables.Config.refresh_rubies.ToString();
        // The ticket alternative always costs a single ticket, unlike the configured ruby price.
        lblTokensCostAmount.text = "1";
        tokensTexture.spriteName = "relicticket_thumb";
        lblOr.text = "-" + PrivetorUtilities.DI18n.T("common.or") + "-";
    }

    void SetFreshBtnBg(bool bFresh)
    {
        // Requires xlblFresh's parent to carry a UIImageButton with a child named "bg". The
        // background sprite is set directly because changing the button's state sprites alone does
        // not update the sprite shown now.
        UIImageButton imageBtn = xlblFresh.transform.parent.GetComponent<UIImageButton>();

        if(bFresh)
        {
            imageBtn.normalSprite = "button_blue_normal";
            imageBtn.hoverSprite = "button_blue_normal";
            imageBtn.pressedSprite = "button_blue_down";
            // Both colour schemes share the grey disabled look.
            imageBtn.disabledSprite = "button_grey_normal";
            imageBtn.transform.Find("bg").GetComponent<UISprite>().spriteName = "button_blue_normal";
        }
        else
        {
            imageBtn.normalSprite = "button_green_normal";
            imageBtn.hoverSprite = "button_green_normal";
            imageBtn.pressedSprite = "button_green_down";
            imageBtn.disabledSprite = "button_grey_normal";
            imageBtn.transform.Find("bg").GetComponent<UISprite>().spriteName = "button_green_normal";
        }
    }




}
