/*
 * Shows one mail and passes its buttons on as events. Awake hooks each button to a private handler
 * by name. SetContent fills the labels and a single content row that is reused for every mail.
 * Each handler then raises its event with the mail from the last SetContent. A button pressed
 * before any SetContent sends a null mail.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

/// <summary>
/// Detail page of one mail (a player's, an alliance's, a system or mass mail, a sentinel
/// warning): subject, sender and recipient, date and the text in a content row, whose link
/// button a system mail can show. Reply and block are offered for a player's mail, forward for
/// any mail with text, delete for all. Each button raises its event with the mail under
/// "messageVo"; next and previous ask for the neighbouring mails of the list.
/// </summary>
public class DefaultMessageDetails : UIPanel
{
	public UILabel Subject;
	public UILabel SenderName;
	public UILabel ToName;
	public UILabel SendTime;

	public UIImageButton nextMessageButton;
	public UIImageButton prevMessageButton;
	public UIImageButton DeleteButton;
	public UIImageButton ReplyButton;
	public UIImageButton ForwardButton;
	public UIImageButton BlockButton;

	public DScrollList contentList;
	public MessageContentItem itemTemplate;

	public event EventHandler<ListItem.ItemEventArgs> DeleteButtonPressed;
	public event EventHandler<ListItem.ItemEventArgs> ReplyButtonPressed;
	public event EventHandler<ListItem.ItemEventArgs> ForwardButtonPressed;
	public event EventHandler<ListItem.ItemEventArgs> BlockButtonPressed;
	public event EventHandler<ListItem.ItemEventArgs> OnClickLinkHandler;
	public event EventHandler OpenNextMessageButtonClicked;
	public event EventHandler OpenPrevMessageButtonClicked;

	private MessageContentItem contentItem;
	private MessageVO messageVo;

	void Awake()
	{
		// These strings must stay equal to the handler method names below, because the hook finds
		// the handler by its name.
		Hook(DeleteButton, "OnDeleteButtonPressed");
		Hook(ReplyButton, "OnReplyButtonPressed");
		Hook(ForwardButton, "OnForwardButtonPressed");
		Hook(BlockButton, "OnBlockButtonPressed");
		Hook(nextMessageButton, "OnOpenNextMessageButtonClicked");
		Hook(prevMessageButton, "OnOpenPrevMessageButtonClicked");
	}

	private void Hook(UIImageButton button, string functionName)
	{
		UIButtonMessage buttonMessage = button.gameObject.AddComponent<UIButtonMessage>();
		buttonMessage.target = gameObject;
		buttonMessage.functionName = functionName;
	}

	/// <summary>
	/// Shows the mail held under "currentMessageVo".
	/// </summary>
	public void SetContent(Hashtable messageHash)
	{
		// The hashtable must hold a MessageVO under this key. A missing or differently typed value
		// gives null, and the next line throws.
		messageVo = messageHash["currentMessageVo"] as MessageVO;

		Subject.text = DI18n.T("common.subject") + " : " + messageVo.message_subject;
		SendTime.text = DI18n.T("common.date") + " : " + messageVo.LongSendTimeString();
		// For a sent mail the labels swap their roles: SenderName shows the recipient under "to",
		// and ToName shows the player under "from".
		if (messageVo.message_category == MessageProxy.CATEGORY_SENT_MESSAGE_TYPE)
		{
			SenderName.text = DI18n.T("common.to") + " : " + messageVo.to_player_name;
			ToName.text = DI18n.T("common.from") + " : " + PlayerProxy.Instance.PlayerVO.name;
		}
		else
		{
			SenderName.text = DI18n.T("common.from") + " : " + messageVo.FromPlayerName;
			ToName.text = DI18n.T("common.to") + " : " + PlayerProxy.Instance.PlayerVO.name;
		}

		SystemMessageVO systemMessage = null;
		// Only system and mass mails are read as SystemMessageVO. A link shows only when the
		// destination is neither empty nor DESTINATION_NONE, so a player's mail never gets one.
		if (messageVo.message_type == "SystemMessage" || messageVo.message_type == "MassMessage")
		{
			systemMessage = messageVo.MessageDetailVo<SystemMessageVO>();
		}
		bool hasLink = systemMessage != null && !string.IsNullOrEmpty(systemMessage.destination) && systemMessage.destination != SystemMessageVO.DESTINATION_NONE;

		// These are the keys handed to MessageContentItem.SetData. Items, arena title and points
		// are left null here.
		Dictionary<string, object> data = new Dictionary<string, object>();
		data["link"] = hasLink;
		data["linktxt"] = hasLink ? systemMessage.link_text : string.Empty;
		data["sysvo"] = systemMessage;
		data["content"] = messageVo.GetForWardMessageBody();
		data["items"] = null;
		data["arena_title"] = null;
		data["points"] = null;
		// The row is created on the first SetContent and reused after that. Its link clicks are
		// raised again with this panel as the sender.
		if (contentItem == null)
		{
			contentItem = Instantiate(itemTemplate) as MessageContentItem;
			contentItem.OnClickLinkHandler += (sender, e) =>
			{
				if (OnClickLinkHandler != null)
					OnClickLinkHandler(this, e);
			};
			contentList.AddItem(contentItem.gameObject);
		}
		contentItem.SetData(data);
		contentList.ResetPosition();
		contentList.UpdateBounds();

		// Reply and block show only for a received PlayerMessage, so a player's mail the player
		// sent hides them. Forward depends only on the forward body not being empty.
		bool fromPlayer = messageVo.message_type == "PlayerMessage" && messageVo.message_category != MessageProxy.CATEGORY_SENT_MESSAGE_TYPE;
		ReplyButton.gameObject.SetActive(fromPlayer);
		BlockButton.gameObject.SetActive(fromPlayer);
		ForwardButton.gameObject.SetActive(!string.IsNullOrEmpty(messageVo.GetForWardMessageBody()));
	}

	private void Raise(EventHandler<ListItem.ItemEventArgs> handler)
	{
		if (handler != null)
		{
			Hashtable item = new Hashtable();
			item["messageVo"] = messageVo;
			// Each press gets a new Hashtable holding the current mail, tagged with the
			// Open_Detail type as an int.
			handler(this, new ListItem.ItemEventArgs(item, (int)MessageSwapPanel.Type.Open_Detail));
		}
	}

	void OnDeleteButtonPressed()
	{
		Raise(DeleteButtonPressed);
	}

	void OnReplyButtonPressed()
	{
		Raise(ReplyButtonPressed);
	}

	void OnForwardButtonPressed()
	{
		Raise(ForwardButtonPressed);
	}

	void OnBlockButtonPressed()
	{
		Raise(BlockButtonPressed);
	}

	void OnOpenNextMessageButtonClicked()
	{
		// Next and previous carry no mail. The listener chooses the neighbouring mail itself.
		if (OpenNextMessageButtonClicked != null)
			OpenNextMessageButtonClicked(this, EventArgs.Empty);
	}

	void OnOpenPrevMessageButtonClicked()
	{
		if (OpenPrevMessageButtonClicked != null)
			OpenPrevMessageButtonClicked(this, EventArgs.Empty);
	}
}
