/*
 * Mediates "five_reward_single". It reads the dictionary built by FiveMediator.clickRewardHandler,
 * parses needPoint back to a number, and passes the prize list and needPoint to the panel. The OK
 * button closes the current dialog.
 */
using System;
using System.Collections.Generic;

public class FiveRewardInfoMediator : DialogMediator<FiveRewardInfoPanel>
{
    public new const string NAME = "FiveRewardInfoMediator";
    # region "override methods"
    public FiveRewardInfoMediator() : base(NAME, "five_reward_single")
    {
    }

    override public void OnRegister()
    {
        base.OnRegister();
    }

    override protected void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);

        Dialog.Title = PrivetorUtilities.DI18n.T("common.reward");
        var dataDic = request.Data as Dictionary<string,object>;
        // Both keys must be present, and needPoint must be a numeric string; otherwise the lookup
        // or long.Parse throws.
        var needPointStr = dataDic["needPoint"] as string;
        var needPoint = long.Parse(needPointStr);
        var prizeItemList = dataDic["prizeItemList"] as List<PrizeItem>;
        DialogContentComponent.UpdateContent(prizeItemList, needPoint);
        DialogContentComponent.OkButtonPressed += new System.EventHandler(OnOkClick);
    }
    #endregion

    #region "event handlers"

    public void OnOkClick(object sender, System.EventArgs e)
    {
        DialogsProxy dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        dialogsProxy.CloseCurrentDialog();
    }

    #endregion
}
