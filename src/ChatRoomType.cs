/*
 * Chat room kinds. PublicRooms lists four of them, leaving out PRIVATE and AVA_PRIV.
 */
using System.Collections.Generic;

public class ChatRoomType
{
	public enum RoomType
	{
		REALM,
		ALLIANCE,
		PRIVATE,
		AVA_MSG,
		AVA_PRIV,
    	ALLIANCE_RELIC,
	}
	
	public static readonly IList<RoomType> PublicRooms = new List<RoomType>() {
	      RoomType.REALM, 
	      RoomType.ALLIANCE,
	      RoomType.ALLIANCE_RELIC,
	      RoomType.AVA_MSG
	  };
}
