/// <summary>
/// Holds the string keys used in chat socket traffic: notification flags naming each event type,
/// payload field names, sender and private-message field names, room markers and a socket name.
/// Every member is a public const string, so its value is copied into calling code when that code
/// is compiled.
/// </summary>
public class ChatSocketConstants
{
	/// <summary>
	/// This and AVA_JOIN_ROOM_NOTIFICATION_FLAG both hold chat_join, so a flag compared against
	/// either constant matches the same events.
	/// </summary>
	public const string JOIN_ROOM_NOTIFICATION_FLAG = "chat_join";
	public const string AVA_JOIN_ROOM_NOTIFICATION_FLAG = "chat_join";
	public const string LEAVE_ROOM_NOTIFICATION_FLAG = "chat_leave";
	public const string BLOCK_LIST_NOTIFICATION_FLAG = "block_chat_list";
	public const string MESSAGE_NOTIFICATION_FLAG = "chat_message";
	public const string PRIVATE_MESSAGE_NOTIFICATION_FLAG = "chat_private";

	/// <summary>
	/// Flags for AVA events; each value begins with ava_, which keeps them distinct from the chat
	/// flags above.
	/// </summary>
	public const string AVA_MARCH_GO_HOME = "ava_march_go_home";
	public const string AVA_EVENT = "ava_event";
	public const string AVA_SIGNUP = "ava_alliance_signup";
	public const string AVA_PLAYER_MIGHT = "ava_player_might";
	public const string AVA_ALLIANCE_MIGHT = "ava_alliance_might";
	public const string AVA_PLAYER_LOCATION = "ava_player_location";
	public const string AVA_WILD_OCCUPY = "ava_wild_occupy";
	public const string AVA_WILD_ABANDON = "ava_wild_abandon";
	public const string AVA_MARCH = "ava_march";
	public const string AVA_MARCH_ARRIVE = "ava_march_arrive";
	public const string AVA_MARCH_GIVE_BACK = "ava_march_given_back";
	public const string AVA_MARCH_TO_CITY = "ava_march_to_city";
	public const string AVA_MARCH_ABANDON = "ava_march_abandon";
	public const string AVA_MARCH_BEATEN = "ava_march_beaten";
	public const string AVA_ALLIANCE_BOOST = "ava_alliance_boost";
	public const string AVA_PLAYER_SCORE = "ava_player_score";

	/// <summary>
	/// Payload field names; changing a value changes the key written and read for that field, and
	/// as these are const, code takes the new text only once it is recompiled.
	/// </summary>
	public const string PLAYER_ID_PARAM = "player_id";
	public const string ALLIANCE_ID_PARAM = "alliance_id";
	public const string MESSAGE_PARAM = "message";
	public const string TIME_PARAM = "time";
	public const string ROOM_PARAM = "room";
	public const string MESSAGE_SIGNATURE = "message_signature";
	

	// message sender params
	public const string SENDER_NAME_PARAM = "sender_name";
	/// <summary>
	/// Uses user_id rather than the player_id text of PLAYER_ID_PARAM, so sender identity and
	/// player identity come from different payload keys.
	/// </summary>
	public const string SENDER_USERID = "user_id";
	public const string SENDER_LEVEL_PARAM = "sender_level";
	public const string SENDER_ARENA_TITLE_PARAM = "sender_arena_title";
	public const string SENDER_MIGHT_PARAM = "sender_might";
	public const string SENDER_ALLIANCE_ID_PARAM = "sender_allianceID";
	public const string SENDER_ALLIANCE_NAME_PARAM = "sender_alliance_name";
	public const string SENDER_ALLIANCE_ROLE_PARAM = "sender_alliance_role";

	// ava params
	public const string AVA_COPY_ID_PARAM = "ava_copy_id";
	public const string AVA_COPY_INDEX_PARAM = "ava_copy_index";
	public const string AVA_PLAYER_ID_PARAM = "ava_player_id";
	public const string AVA_ALLIANCE_ID_PARAM = "ava_alliance_id";
	public const string AVA_RECIPIENT_ID_PARAM = "ava_recipient_id";


	// private messages

	public const string PRIVATE_MESSAGE_RECIPIENT_PARAM = "to_player_id";
	/// <summary>
	/// Only the recipient id uses the to_ prefix; the name fields use the plain recipient_ form.
	/// </summary>
	public const string PRIVATE_MESSAGE_RECIPIENT_NAME_PARAM = "recipient_name";
	public const string PRIVATE_MESSAGE_RECIPIENT_ALLIANCE_NAME_PARAM = "recipient_alliance_name";

	// rooms
	public const string ALLIANCE_ROOM_FLAG = ":alliance_";
	public const string AVA_ROOM_FLAG = "ava";
	
	
	// socket
	public const string ALLIANCE_BASE_SOCKET = "alliance_base_socket";
};
