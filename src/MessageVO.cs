/*
 * Holds one message's fields and decodes its JSON detail into typed view objects, with helpers for
 * the sender name, send time, read state and troop recovery state. GetForWardMessageBody picks the
 * detail type from message_type and takes the text out of it through MessageDetailVo.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;
using PrivetorUtilities;

public class MessageVO {
	
	public const string COMPOSE_CHAT = "chat";
	public const string COMPOSE_FOWARD = "forward";
	public const string COMPOSE_REPLY = "reply";

	public long id;
	public int to_player_id;
	public string to_player_name;
	public string message_type;
	public int message_category;
	public string message_detail;
	public int realm_id;
	public int read_at;
	public int created_at;
	public int troop_recovery_state;
	public string from_player_name;
	public string message_subject = string.Empty;

	Vector3 _groupPos;

	bool selected;

	public Vector3 GroupPos
	{
		get {
			return this._groupPos;
		}
		set {
			this._groupPos = value;
		}
	}

	public bool Selected
	{
		get {
			return this.selected;
		}
		set {
			this.selected = value;
		}
	}

	public string FromPlayerName
	{
		get {
			// A missing sender name is replaced in the field itself by the localized system title,
			// so it stays set for later reads.
			if (this.from_player_name == null || this.from_player_name == string.Empty) {
				this.from_player_name = DI18n.T ("common.message.system-title");
			}
			return this.from_player_name.ToString ();
		}
		set {
			this.from_player_name = value.ToString ();
		}
	}
	
	public int RecoverState
	{
		get {
			// A state of 0 becomes -1 once the message is more than 7 whole days old. For example,
			// 8 days gives -1, while 7 days and some hours still gives 0. Non-zero states are
			// returned as stored.
			if (this.troop_recovery_state == 0) {
				if (DateTime.UtcNow.Subtract (this.created_at.FromUnixTime ()).Days > 7) {
					return -1;
				} else {
					return 0;
				}
			}
			return this.troop_recovery_state;
		}
	}

	public string LongSendTimeString()
	{
		string sendTimeStr = MessageSendTime().ToShortDateString() + ", " + MessageSendTime().ToLongTimeString();

		return sendTimeStr;
	}

	public string ShortSendTimeString()
	{
		string sendTimeStr = MessageSendTime().ToShortDateString() + ", " + MessageSendTime().ToShortTimeString();

		return sendTimeStr; 
	}

	public DateTime MessageSendTime()
	{
		return created_at.FromUnixTime();
	}

	public bool IsRead()
	{
		return read_at > 0;
	}

	public TMessageDetailVO MessageDetailVo<TMessageDetailVO>()
	{
		try {
			// Detail objects that derive from BaseReportVO are configured before being returned.
			// Any exception while deserializing or configuring is swallowed, and the type's
			// default is returned instead, which is null for classes.
			TMessageDetailVO newItem = JsonConvert.DeserializeObject <TMessageDetailVO>(message_detail);
			var parsed = newItem as BaseReportVO;
			if(parsed != null)
			{
				parsed.Configure();
			}
			return newItem;
		}  catch (Exception) {
		}
		return default(TMessageDetailVO); 
	}

	/// <summary>
	/// Gets the detail of the message.
	/// </summary>
	/// <returns>The forward message body.</returns>
	public string GetForWardMessageBody()
	{
		string forWardMessageBody = string.Empty;
		
		// Message types not listed here leave the body empty, and sentinel warnings are joined one
		// per line.
		switch(message_type.ToString())
		{
		case "PlayerMessage":
			PlayerMessageVO pMessageVo = this.MessageDetailVo<PlayerMessageVO>();
			forWardMessageBody = pMessageVo.message;
			break;
		case "AllianceMessage":
			AllianceMessageVO aMessageVo = this.MessageDetailVo<AllianceMessageVO>();
			forWardMessageBody = aMessageVo.message;
			break;
		case "SystemMessage":
		case "MassMessage":
			SystemMessageVO sMessageVo = this.MessageDetailVo<SystemMessageVO>();
			forWardMessageBody = sMessageVo.message;
			break;
		case "SentinelWarning":
			SentinelWarningVO sentinelMessageVo = this.MessageDetailVo<SentinelWarningVO>();
			forWardMessageBody = string.Join("\n", sentinelMessageVo.warnings.ToArray());
			break;
		}

		return forWardMessageBody;
	}
}
