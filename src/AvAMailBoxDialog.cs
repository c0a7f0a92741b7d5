/*
 * AvA mail box dialog that creates a block-list button from a template on each Open. On Close it
 * removes that button and the mail panel's edit and navigation buttons from the main dialog's menu
 * bar. Clicks on the created button come back here by message and are re-raised as
 * BlockListButtonClicked.
 */
using UnityEngine;

public class AvAMailBoxDialog : DialogContent
{
    public AvAMailSwapPanel swapPanel;
    public GameObject BlockListButtonTemplate;
    public GameObject blockListButton;
    public event System.EventHandler BlockListButtonClicked;

    public override void Close()
    {
        base.Close();
        MainDialog.MenuB.RemoveButton(blockListButton, true);
        MainDialog.MenuB.RemoveButton(swapPanel.mailListDialog.EditButton.gameObject, true);
        MainDialog.MenuB.RemoveButton(swapPanel.mailListDialog.QuitEditButton.gameObject, true);
        MainDialog.MenuB.RemoveButton(swapPanel.mailDetail.nextMessageButton.gameObject, true);
        MainDialog.MenuB.RemoveButton(swapPanel.mailDetail.prevMessageButton.gameObject, true);
    }

    public override void Open()
    {
        base.Open();
        InitBlockListButton();
    }

    private void InitBlockListButton()
    {
        // A fresh copy is made on every Open; the field keeps only the latest one, which is the
        // one Close removes.
        blockListButton = Object.Instantiate(BlockListButtonTemplate) as GameObject;
        var buttonEvent = blockListButton.AddComponent<UIButtonMessage>();
        buttonEvent.target = gameObject;
        // The callback is found by this method name at run time, so renaming
        // OnBlockListButtonClicked breaks the click without a compile error.
        buttonEvent.functionName = "OnBlockListButtonClicked";

    }

    private void OnBlockListButtonClicked()
    {
        if (BlockListButtonClicked != null)
        {
            BlockListButtonClicked(this, System.EventArgs.Empty);
        }
    }

    /// <summary>
    /// Null when the hosting dialog is not a MainDialog, because of the as-cast.
    /// </summary>
    MainDialog MainDialog { get { return Dialog as MainDialog; } }
}
