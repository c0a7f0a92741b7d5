/*
 * Message dialog content whose report, message details and message list views are all taken from a
 * swap panel. Open runs the base open and then creates a block-list button from its template,
 * wiring its click to raise BlockListButtonClicked. Close removes that button, plus the edit,
 * quit-edit, next and previous buttons, from the main dialog's MenuB bar.
 */
using UnityEngine;
using System;

public class MessageDialog : DialogContent {

    public event EventHandler BlockListButtonClicked;

    public MessageSwapPanel swapPanel;

    public ReportView ReportView { get { return swapPanel.Report; } }

    public DefaultMessageDetails MessageDetails { get { return swapPanel.Message; } }

    public MessageListDialog Messages { get { return swapPanel.MessageListDialog; } }
    
    public GameObject BlockListButtonTemplate;

    public GameObject blockListButton;

    public override void Close()
    {
        base.Close();
        MainDialog.MenuB.RemoveButton(blockListButton, true);
        MainDialog.MenuB.RemoveButton(Messages.EditButton.gameObject, true);
        MainDialog.MenuB.RemoveButton(Messages.QuitEditButton.gameObject, true);
        MainDialog.MenuB.RemoveButton(MessageDetails.nextMessageButton.gameObject, true);
        MainDialog.MenuB.RemoveButton(MessageDetails.prevMessageButton.gameObject, true);
    }

    public override void Open()
    {
        base.Open ();
        InitBlockListButton();
    }

    void InitBlockListButton()
    {
        // A fresh copy is made on each Open; the added UIButtonMessage calls
        // OnBlockListButtonClicked on this gameObject by name.
        blockListButton = Instantiate(BlockListButtonTemplate) as GameObject;
        UIButtonMessage blockListBtnMsg = blockListButton.AddComponent<UIButtonMessage>();
        blockListBtnMsg.target = gameObject;
        blockListBtnMsg.functionName = "OnBlockListButtonClicked";
    }

    void OnBlockListButtonClicked()
    {
        if (BlockListButtonClicked != null)
        {
            BlockListButtonClicked(this, EventArgs.Empty);
        }
    }

    MainDialog MainDialog { get { return Dialog as MainDialog; } }
}
