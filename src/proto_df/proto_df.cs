using ProtoBuf;

namespace proto_df
{
	/// <summary>
	/// Feature (module) codes of the game socket. GAME_SOUL is the soul module, the code the
	/// socket dispatcher routes to SoulProxy (fc.SOUL); the two must stay equal.
	/// </summary>
	[ProtoContract(Name = "PARENT_TYPE")]
	public enum PARENT_TYPE
	{
		[ProtoEnum(Name = "GAME_SOUL", Value = 4)]
		GAME_SOUL = 4,
	}

	/// <summary>
	/// Function codes of the soul module. A reply carries the code of its request. The info request
	/// has no payload and is 0, the code the dispatcher accepts an empty soul reply for.
	/// </summary>
	[ProtoContract(Name = "GAME_SOUL_FUNC_DF")]
	public enum GAME_SOUL_FUNC_DF
	{
		[ProtoEnum(Name = "SOUL_INFO_REQ", Value = 0)]
		SOUL_INFO_REQ = 0,
		[ProtoEnum(Name = "UPGRADE_SOUL_REQ", Value = 2)]
		UPGRADE_SOUL_REQ = 2,
		[ProtoEnum(Name = "AUTO_UPGRADE_SOUL_REQ", Value = 4)]
		AUTO_UPGRADE_SOUL_REQ = 4,
		[ProtoEnum(Name = "SWAP_SLOT_SOUL_REQ", Value = 6)]
		SWAP_SLOT_SOUL_REQ = 6,
		[ProtoEnum(Name = "REMOVE_SLOTS_SOUL_REQ", Value = 8)]
		REMOVE_SLOTS_SOUL_REQ = 8,
	}
}
