/*
 * Dialog content for version details. The static Show opens the dialog registered as
 * INFOBAR_VERSION_DETAIL with the given user data, but only when that dialog is not already open,
 * so repeated calls do not stack copies.
 */
using UnityEngine;
using System;

public class InfoBarVersionDetail : DialogContent {

    public TableView tableView;
    public InfoBarNewsItem itemTemplate;
    private System.Object data;

    /// <summary>
    /// Hides the inherited Data with new but forwards every read and write to base.Data.
    /// </summary>
    public new object Data
    {
        get
        {
            return base.Data;
        }
        set
        {
            base.Data = value;
        }
    }

    public override void Open() {
    }

    public override void Close() {
    }

    public override void Awake() {

        if (!Application.isPlaying) return;
    }

    public void Update() {
        if (!Application.isPlaying) return;
    }

    public static void Show(object userData)
    {
        var dialogs = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
        
        if (!dialogs.IsDialogOpened("INFOBAR_VERSION_DETAIL"))
        {
            dialogs.OpenDialog("INFOBAR_VERSION_DETAIL", userData, false);
        }
    }
}
