/*
 * Shows the season rewards for one key. The request data is a string that is parsed to an int and
 * used to select a reward list from the AvA proxy's SeasonRewards, which the panel then displays.
 * The proxy is fetched in OnRegister, so registration has to come before the dialog is created.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;

public class AvASeasonRewardMediator : DialogMediator<AvASeasonRewardPanel>
{
    public const string NAME = "AVA_season_rewards";

    private AvAProxy m_AvAProxy;
    public AvASeasonRewardMediator()
        : base(NAME, "AvA_season_rewards")
    {

    }

    public override void OnRegister()
    {
        base.OnRegister();
        m_AvAProxy = Facade.RetrieveProxy("AvAProxy") as AvAProxy;
    }
    protected override void OnDialogCreated(DialogOpeningRequestVO request)
    {
        base.OnDialogCreated(request);

        // request.Data must be a numeric string; int.Parse throws otherwise, including for null.
        int key = int.Parse(request.Data as string);
        List<AvAProxy.Status.SeasonRewards> seasonRewards = m_AvAProxy.SeasonRewards[key];
        DialogContentComponent.UpdateContent(seasonRewards);
    }


}
