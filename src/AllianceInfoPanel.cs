/*
 * Shows the alliance shop info text, picking one of two localized strings by a feature flag, and
 * its back handler closes the "allianceShopInfo" dialog through the dialogs proxy.
 */
using PureMVC.Patterns;
using UnityEngine;
using DI18n = PrivetorUtilities.DI18n;

public class AllianceInfoPanel : MonoBehaviour
{
    public UILabel info;

    private void Awake()
    {
 		if(ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.NEW_DESCRIPTION_STRING))
		{
			info.text = DI18n.T("allianceshop.introduce_f");
		}
		else
		{
			info.text = DI18n.T("allianceshop.introduce");
		}
        
    }

    void OnOKButtonBACK()
    {
        var proxy = Facade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        proxy.CloseDialogByID("allianceShopInfo");

    }

}
