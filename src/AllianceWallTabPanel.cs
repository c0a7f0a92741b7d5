/*
 * Runs the wall tab. It shows the input hint, raises OnSendMessageHandler on send, and
 * ResetTxtInputTip clears the input and disables the send button.
 */
using UnityEngine;
using System;
using PrivetorUtilities;

public class AllianceWallTabPanel : MonoBehaviour
{
    public event EventHandler OnSendMessageHandler;
	public UIInput txtInput;
	public TableView tableView;
    public AllianceWallItem itemTemplate;
    public TableViewItemMore itemMoreTemplate;
	public UIImageButton btnSend;

	public void Start()
	{
		txtInput.label.text = DI18n.T("dialogs.alliance.wall-tip");
	}

	public void ResetTxtInputTip()
	{
		txtInput.text = string.Empty;
		btnSend.isEnabled = false;
	}

	private void SendMessage()
	{
        OnSendMessageHandler(this, EventArgs.Empty);
	}
}
