using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using PrivetorUtilities;

/// <summary>
/// Mediator for the allianceShopDialog dialog. It keeps the base registration and creation steps
/// and adds CITY_UPDATED and heartBeatCmd to the base's notification interests.
/// </summary>
public class AllianceShopMediator : DialogMediator<AllianceShopDialog>
{
    public new const string NAME = "allianceShopDialog";

    /// <summary>
    /// NAME is passed as both base constructor arguments.
    /// </summary>
    public AllianceShopMediator () : base (NAME, NAME)
    {
    }

    public override void OnRegister ()
    {
        base.OnRegister ();
    }

    protected override void OnDialogCreated (DialogOpeningRequestVO request)
    {
        base.OnDialogCreated (request);
    }

    public override IList<string> ListNotificationInterests ()
    {
     
        // Extends the base list instead of replacing it, so the base class's own interests stay
        // registered.
        IList<string> interests = base.ListNotificationInterests ();
        interests.Add ("CITY_UPDATED");
        interests.Add ("heartBeatCmd");
        return interests;
    }
}
