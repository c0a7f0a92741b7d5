/*
 * Content of the relic confirmation dialog. SetData stores the relic tier and sets the tier-based
 * frame and relic sprites. It also sets the dialog title from the tier's translated name and
 * previews the soul pieces and the single production item, as the explore list cards do. Cancel
 * closes the dialog by its ID. Explore hands the stored tier to onManuExplore, which the mediator
 * connects.
 */
using System;
using UnityEngine;
using PureMVC.Patterns;
using PrivetorUtilities;

public class GrottoExploreReminderPanel : DialogContent
{
    /// <summary>
    /// Stored by SetData for ManuExploreOnclick.
    /// </summary>
    uint relic;

    public UISprite frame;
    public UISprite spRelic;
    public LoadTexture item1Texture;
    public UILabel item1Num;
    public LoadTexture item2Texture;
    public UILabel item2Num;

    public Action<uint> onManuExplore;

    public void SetData (uint relic)
    {
        this.relic = relic;
        frame.spriteName = "grotto_frame_" + (relic + 1);
        spRelic.spriteName = "grotto_relic_" + (relic + 1);

        // Requires the hosting dialog to be a PopupDialog. A tier outside 0 to 3 leaves the title
        // unchanged.
        switch( relic )
        {
            case 0:
            {

                ((PopupDialog) this.Dialog).Title = PrivetorUtilities.DI18n.T("alliancerelic.common_relic.name");
                break;
            }
            case 1:
            {
                ((PopupDialog) this.Dialog).Title = PrivetorUtilities.DI18n.T("alliancerelic.uncommon_relic.name");
                break;
            }
            case 2:
            {
                ((PopupDialog) this.Dialog).Title = PrivetorUtilities.DI18n.T("alliancerelic.rare_relic.name");
                break;
            }
            case 3:
            {
                ((PopupDialog) this.Dialog).Title = PrivetorUtilities.DI18n.T("alliancerelic.epic_relic.name");
                break;
            }
        }

        // The reward preview matches the list card: the soul piece total for this relic, then one
        // item whose sprite is its lowercased production name.
        int production = GrottoProxy.Instance.GetProductionTotalSelf(( int ) relic);
        item1Texture.spriteName = "soulpiece";
        item1Num.text = "x" + production;

        string itemOne = GrottoProxy.GetRelicProductionName(( int ) relic);
        item2Texture.spriteName = itemOne.ToLower();
        item2Num.text = "x1";
    }


    void ManuCancelOnclick()
    {
        // Looks the dialogs proxy up through the PureMVC facade to close this dialog by its ID.
        var dialogProxy = (DialogsProxy) PureMVC.Patterns.Facade.Instance.RetrieveProxy("dialogs");
        dialogProxy.CloseDialogByID("allianceGrottoReminderPanel");
    }

    void ManuExploreOnclick()
    {
        // Does nothing when no handler is attached.
        if( onManuExplore != null )
        {
            onManuExplore(relic);
        }
    }

  
}
