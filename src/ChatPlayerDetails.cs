/*
 * Shows a chat sender's player and alliance details and turns its five action buttons into one
 * ButtonClicked event. Assigning Data refreshes every label from the message's sender. The mute
 * state lives in the mute button's own label text, and its setter also writes the sender's
 * ChatMuted flag. UIButtonMessage routes clicks to OnButtonClicked, which maps the clicked
 * GameObject back to its ButtonID and sends it with the message and mute state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PrivetorUtilities;

public class ChatPlayerDetails : BasicUIPage
{
	public class ButtonClickedEventArgs : EventArgs
	{
		private ButtonID button;
		private PlayerChatMessageVO message;
		private bool muteON;

		public ButtonClickedEventArgs(ButtonID button, PlayerChatMessageVO message, bool muteON)
		{
			this.button = button;
			this.message = message;
			this.muteON = muteON;
		}

		public ButtonID Button
		{
			get { return button; }
		}

		public PlayerChatMessageVO Message
		{
			get { return message; }
		}

		public bool MuteON
		{
			get { return muteON; }
		}
	}

	public enum ButtonID
	{
		PRIVATE_CHAT,
		VIEW_ALLIANCE,
		SEND_MESSAGE,
		REPORT_ABUSE,
		MUTE,
	}

	public UILabel playerInformationLabel;
	public UILabel powerLabel;
	public UILabel power;
	public UILabel levelLabel;
	public UILabel level;
	public UILabel allianceInformationLabel;
	public UILabel allianceNameLabel;
	public UILabel allianceName;
	public UILabel alliancePositionLabel;
	public UILabel alliancePosition;
	public UISprite arrow;
	public UIButton ViewAllianceButton;
	public UIImageButton SendMessageButton;
	public UIImageButton ReportAbuseButton;
	public UIImageButton MuteButton;
	public UIImageButton PrivateChatButton;
	public string parentDialogId;

	private Dictionary<ButtonID, GameObject> buttons = new Dictionary<ButtonID, GameObject>();

	public event EventHandler<ButtonClickedEventArgs> ButtonClicked;

	public void Awake()
	{
		base.Awake();
		// The arrow is hidden even outside play mode; localized texts and button wiring happen
		// only while the application plays.
		if (arrow != null)
		{
			arrow.gameObject.SetActive(false);
		}

		if (!Application.isPlaying)
			return;
		
		playerInformationLabel.text = DI18n.T("common.basicinfo");
		allianceInformationLabel.text = DI18n.T("dialogs.alliance.alliance-info");
		powerLabel.text = DI18n.T("common.power");
		levelLabel.text = DI18n.T("common.level");
		allianceNameLabel.text = DI18n.T("dialogs.playerinfo.alliance-name");
		alliancePositionLabel.text = DI18n.T("dialogs.playerinfo.alliance-position");

		InitButton(ButtonID.VIEW_ALLIANCE, ViewAllianceButton.gameObject);
		InitButton(ButtonID.PRIVATE_CHAT, PrivateChatButton.gameObject);
		InitButton(ButtonID.SEND_MESSAGE, SendMessageButton.gameObject);
		InitButton(ButtonID.REPORT_ABUSE, ReportAbuseButton.gameObject);
		InitButton(ButtonID.MUTE, MuteButton.gameObject);
	}

	public override object Data
	{
		get
		{
			return base.Data;
		}

		set 
		{
			// Every assignment refreshes the view, so the value must be a PlayerChatMessageVO with
			// a Sender, or UpdateFromData fails on the null player.
			base.Data = value;
			UpdateFromData();
		}
	}

	public PlayerChatMessageVO Message
	{
		get { return Data as PlayerChatMessageVO; }
	}

	private PlayerVO playerData
	{
		get
		{
			return Message.Sender;
		}
	}

	private void UpdateFromData()
	{
		AllianceVO allianceData = playerData.alliance;
		bool isInAlliance = allianceData != null;

		level.text = playerData.level.ToString();
		// A positive battle player ID switches to the might from the battle lookup, falling back
		// to the stored might when that lookup returns -1.
		if(playerData.alliance_battle_player_id > 0)
		{
			long pMight = AvAProxy.Instance.BattleDelegate.GetPlayerMightById(playerData.alliance_battle_player_id);
			power.text = pMight == -1? playerData.might.ToString() : pMight.ToString();
		}
		else
		{
			power.text = playerData.might.ToString();
		}
		allianceName.text = isInAlliance ? allianceData.name : DI18n.T("common.no-value");
		if (isInAlliance && playerData.alliance_role != null)
		{
			// The role is lowercased to build its localization key; a role "Leader" reads
			// "alliances.role.leader".
			alliancePosition.text = DI18n.T("alliances.role." + playerData.alliance_role.ToLower());
		}
		else
		{
			alliancePosition.text = DI18n.T("common.no-value");
		}

		ViewAllianceButton.isEnabled = isInAlliance;

		// Alliance members get the name at a fixed x of 482; otherwise the placeholder lines up
		// with the position label's x.
		if(isInAlliance)
		{
			allianceName.transform.localPosition = new Vector3(482f, allianceName.transform.localPosition.y, allianceName.transform.localPosition.z);
		}
		else
		{
			allianceName.transform.localPosition = new Vector3(alliancePosition.transform.localPosition.x, allianceName.transform.localPosition.y, allianceName.transform.localPosition.z);
		}

		// Setting MuteOn updates the button label and writes the same value back to the sender's
		// ChatMuted.
		MuteOn = playerData.ChatMuted;
	}

	private void InitButton(ButtonID buttonID, GameObject button)
	{
		// An existing UIButtonMessage is kept as configured; only a newly added one is aimed at
		// OnButtonClicked on this object.
		buttons[buttonID] = button;

		UIButtonMessage buttonMessage = button.gameObject.GetComponent<UIButtonMessage>();
		if (buttonMessage == null)
		{
			buttonMessage = button.gameObject.AddComponent<UIButtonMessage>();
			buttonMessage.target = gameObject;
			buttonMessage.functionName = "OnButtonClicked";
		}
	}

	private void OnButtonClicked(GameObject button)
	{
		if (ButtonClicked != null)
		{
			// A button missing from the dictionary yields the default key, PRIVATE_CHAT, because
			// FirstOrDefault returns an empty pair.
			ButtonID buttonID = buttons
				.FirstOrDefault(x => x.Value == button)
				.Key;

			ButtonClicked(this, new ButtonClickedEventArgs(buttonID, Message, MuteOn));
		}
	}

	private string muteOnLabel
	{
		get
		{
			return DI18n.T("chat.unmute-player");
		}
	}

	private string muteButtonLabel
	{
		get
		{
			return MuteButton.GetComponentInChildren<UILabel>().text;
		}

		set
		{
			MuteButton.GetComponentInChildren<UILabel>().text = value;
		}
	}

	public bool MuteOn
	{
		get
		{
			// True only when the label text equals the localized unmute text, so the label itself
			// is the stored state.
			return muteButtonLabel == muteOnLabel;
		}

		set
		{
			muteButtonLabel = value ? muteOnLabel : DI18n.T("chat.mute-player");
			playerData.ChatMuted = value;
		}
	}
}
