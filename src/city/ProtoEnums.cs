/*
 * Enums for protobuf-net messages, spread over several namespaces. Each member's ProtoEnum Name
 * and Value repeat its C# name and number, so the integer written on the wire matches the C#
 * value. Several of these enums start at 1 and have no zero member, so a field left at its default
 * of 0 matches no named member there.
 */
using ProtoBuf;

namespace city
{
	/// <summary>
	/// NONE is 0, so an unset WallMode field reads as NONE.
	/// </summary>
	[ProtoContract(Name = "WallMode")]
	public enum WallMode
	{
		[ProtoEnum(Name = "NONE", Value = 0)]
		NONE = 0,
		[ProtoEnum(Name = "ALL", Value = 1)]
		ALL = 1,
		[ProtoEnum(Name = "SOME", Value = 2)]
		SOME = 2,
	}
}

namespace comm
{
	/// <summary>
	/// Starts at 1, so a default value of 0 is neither BLUE nor PURPLE.
	/// </summary>
	[ProtoContract(Name = "AltarStoneType")]
	public enum AltarStoneType
	{
		[ProtoEnum(Name = "BLUE", Value = 1)]
		BLUE = 1,
		[ProtoEnum(Name = "PURPLE", Value = 2)]
		PURPLE = 2,
	}

	/// <summary>
	/// Values run from 0 to 10 without gaps, so any int in that range casts to a member;
	/// ZERO_DRAGON is the default.
	/// </summary>
	[ProtoContract(Name = "DragonType")]
	public enum DragonType
	{
		[ProtoEnum(Name = "ZERO_DRAGON", Value = 0)]
		ZERO_DRAGON = 0,
		[ProtoEnum(Name = "GREAT_DRAGON", Value = 1)]
		GREAT_DRAGON = 1,
		[ProtoEnum(Name = "WATER_DRAGON", Value = 2)]
		WATER_DRAGON = 2,
		[ProtoEnum(Name = "NIGHTSHADE_DRAGON", Value = 3)]
		NIGHTSHADE_DRAGON = 3,
		[ProtoEnum(Name = "EARTH_DRAGON", Value = 4)]
		EARTH_DRAGON = 4,
		[ProtoEnum(Name = "FIRE_DRAGON", Value = 5)]
		FIRE_DRAGON = 5,
		[ProtoEnum(Name = "TOXIC_DRAGON", Value = 6)]
		TOXIC_DRAGON = 6,
		[ProtoEnum(Name = "FROST_DRAGON", Value = 7)]
		FROST_DRAGON = 7,
		[ProtoEnum(Name = "DARK_DRAGON", Value = 8)]
		DARK_DRAGON = 8,
		[ProtoEnum(Name = "SILVER_DRAGON", Value = 9)]
		SILVER_DRAGON = 9,
		[ProtoEnum(Name = "VOID_DRAGON", Value = 10)]
		VOID_DRAGON = 10,
	}

	/// <summary>
	/// The only member, INVALID_LOGIN, is 0, which is also the default value.
	/// </summary>
	[ProtoContract(Name = "MsgCode")]
	public enum MsgCode
	{
		[ProtoEnum(Name = "INVALID_LOGIN", Value = 0)]
		INVALID_LOGIN = 0,
	}

	/// <summary>
	/// I18N is 0, so an unset field reads as I18N; STR is 1.
	/// </summary>
	[ProtoContract(Name = "MsgType")]
	public enum MsgType
	{
		[ProtoEnum(Name = "I18N", Value = 0)]
		I18N = 0,
		[ProtoEnum(Name = "STR", Value = 1)]
		STR = 1,
	}

	/// <summary>
	/// Numbered 1 to 9 with no zero member; WATER, NIGHTSHADE, EARTH and FIRE share words with
	/// DragonType members but not their numbers (WATER is 6, WATER_DRAGON is 2), so don't cast
	/// between the two enums.
	/// </summary>
	[ProtoContract(Name = "ResType")]
	public enum ResType
	{
		[ProtoEnum(Name = "FOOD", Value = 1)]
		FOOD = 1,
		[ProtoEnum(Name = "WOOD", Value = 2)]
		WOOD = 2,
		[ProtoEnum(Name = "STONE", Value = 3)]
		STONE = 3,
		[ProtoEnum(Name = "ORE", Value = 4)]
		ORE = 4,
		[ProtoEnum(Name = "GOLD", Value = 5)]
		GOLD = 5,
		[ProtoEnum(Name = "WATER", Value = 6)]
		WATER = 6,
		[ProtoEnum(Name = "NIGHTSHADE", Value = 7)]
		NIGHTSHADE = 7,
		[ProtoEnum(Name = "EARTH", Value = 8)]
		EARTH = 8,
		[ProtoEnum(Name = "FIRE", Value = 9)]
		FIRE = 9,
	}
}

namespace daily_sale
{
	/// <summary>
	/// This EventType shares its name with SyveNia.EventType; qualify it by namespace where both
	/// are imported.
	/// </summary>
	[ProtoContract(Name = "EventType")]
	public enum EventType
	{
		/// <summary>
		/// DEFAULT is 0, which is also the value of an unset field.
		/// </summary>
		[ProtoEnum(Name = "DEFAULT", Value = 0)]
		DEFAULT = 0,
		[ProtoEnum(Name = "SPECIAL", Value = 1)]
		SPECIAL = 1,
	}
}

namespace job
{
	/// <summary>
	/// JobQueue and JobType share the numbers 1 to 3 pairwise (REVIVE, WORLD_BOSS, then DRAGON
	/// against HEAL_DRAGON); neither enum has a zero member.
	/// </summary>
	[ProtoContract(Name = "JobQueue")]
	public enum JobQueue
	{
		[ProtoEnum(Name = "JOB_QUEUE_REVIVE", Value = 1)]
		JOB_QUEUE_REVIVE = 1,
		[ProtoEnum(Name = "JOB_QUEUE_WORLD_BOSS", Value = 2)]
		JOB_QUEUE_WORLD_BOSS = 2,
		[ProtoEnum(Name = "JOB_QUEUE_DRAGON", Value = 3)]
		JOB_QUEUE_DRAGON = 3,
	}

	[ProtoContract(Name = "JobType")]
	public enum JobType
	{
		[ProtoEnum(Name = "JOB_TYPE_REVIVE", Value = 1)]
		JOB_TYPE_REVIVE = 1,
		[ProtoEnum(Name = "JOB_TYPE_WORLD_BOSS", Value = 2)]
		JOB_TYPE_WORLD_BOSS = 2,
		[ProtoEnum(Name = "JOB_TYPE_HEAL_DRAGON", Value = 3)]
		JOB_TYPE_HEAL_DRAGON = 3,
	}
}

namespace march
{
	/// <summary>
	/// ENCAMPED is 0, so an unset status reads as encamped.
	/// </summary>
	[ProtoContract(Name = "MarchStatus")]
	public enum MarchStatus
	{
		[ProtoEnum(Name = "MARCH_STATUS_ENCAMPED", Value = 0)]
		MARCH_STATUS_ENCAMPED = 0,
		[ProtoEnum(Name = "MARCH_STATUS_MARCHING", Value = 1)]
		MARCH_STATUS_MARCHING = 1,
		[ProtoEnum(Name = "MARCH_STATUS_RETREATING", Value = 2)]
		MARCH_STATUS_RETREATING = 2,
		[ProtoEnum(Name = "MARCH_STATUS_REINFORCE", Value = 3)]
		MARCH_STATUS_REINFORCE = 3,
	}

	/// <summary>
	/// The single member is 1, so the default of 0 is not a named value.
	/// </summary>
	[ProtoContract(Name = "MarchType")]
	public enum MarchType
	{
		[ProtoEnum(Name = "WORLD_BOSS_MARCH", Value = 1)]
		WORLD_BOSS_MARCH = 1,
	}
}

namespace relic
{
	/// <summary>
	/// READY, RUNNING and FINISHED take 0 to 2; an unset value reads as READY.
	/// </summary>
	[ProtoContract(Name = "ExplorStatus")]
	public enum ExplorStatus
	{
		[ProtoEnum(Name = "READY", Value = 0)]
		READY = 0,
		[ProtoEnum(Name = "RUNNING", Value = 1)]
		RUNNING = 1,
		[ProtoEnum(Name = "FINISHED", Value = 2)]
		FINISHED = 2,
	}

	/// <summary>
	/// FREE is 0 and is the default; ITEM is 1 and RUBY is 2.
	/// </summary>
	[ProtoContract(Name = "RefreshMethod")]
	public enum RefreshMethod
	{
		[ProtoEnum(Name = "FREE", Value = 0)]
		FREE = 0,
		[ProtoEnum(Name = "ITEM", Value = 1)]
		ITEM = 1,
		[ProtoEnum(Name = "RUBY", Value = 2)]
		RUBY = 2,
	}
}

namespace soul
{
	/// <summary>
	/// Values run from 0 to 5 without gaps; MELEE_ATTACK is the default.
	/// </summary>
	[ProtoContract(Name = "SoulType")]
	public enum SoulType
	{
		[ProtoEnum(Name = "MELEE_ATTACK", Value = 0)]
		MELEE_ATTACK = 0,
		[ProtoEnum(Name = "SPEED", Value = 1)]
		SPEED = 1,
		[ProtoEnum(Name = "LIFE", Value = 2)]
		LIFE = 2,
		[ProtoEnum(Name = "DEFENSE", Value = 3)]
		DEFENSE = 3,
		[ProtoEnum(Name = "RANGE", Value = 4)]
		RANGE = 4,
		[ProtoEnum(Name = "RANGED_ATTACK", Value = 5)]
		RANGED_ATTACK = 5,
	}
}

namespace world_boss
{
	/// <summary>
	/// ATTACK_OK (0) is the only success code; each value from 1 to 7 is a distinct non-OK result.
	/// </summary>
	[ProtoContract(Name = "AttackWorldBossResCode")]
	public enum AttackWorldBossResCode
	{
		[ProtoEnum(Name = "ATTACK_OK", Value = 0)]
		ATTACK_OK = 0,
		[ProtoEnum(Name = "ATTACK_TOO_MANY_TROOP", Value = 1)]
		ATTACK_TOO_MANY_TROOP = 1,
		[ProtoEnum(Name = "ATTACK_TOO_MANY_MARCH", Value = 2)]
		ATTACK_TOO_MANY_MARCH = 2,
		[ProtoEnum(Name = "ATTACK_DRAGON_IS_BUSY", Value = 3)]
		ATTACK_DRAGON_IS_BUSY = 3,
		[ProtoEnum(Name = "ATTACK_GENERAL_IS_BUSY", Value = 4)]
		ATTACK_GENERAL_IS_BUSY = 4,
		[ProtoEnum(Name = "ATTACK_COLD_DOWN", Value = 5)]
		ATTACK_COLD_DOWN = 5,
		[ProtoEnum(Name = "ATTACK_BOSS_DIED", Value = 6)]
		ATTACK_BOSS_DIED = 6,
		[ProtoEnum(Name = "ATTACK_BOSS_END", Value = 7)]
		ATTACK_BOSS_END = 7,
	}

	/// <summary>
	/// INSTANT_FINISH_OK is 0; 1 and 2 are the non-OK results.
	/// </summary>
	[ProtoContract(Name = "InstantFinishAttackJobResCode")]
	public enum InstantFinishAttackJobResCode
	{
		[ProtoEnum(Name = "INSTANT_FINISH_OK", Value = 0)]
		INSTANT_FINISH_OK = 0,
		[ProtoEnum(Name = "INSTANT_FINISH_NOT_ENOUGH_RUBY", Value = 1)]
		INSTANT_FINISH_NOT_ENOUGH_RUBY = 1,
		[ProtoEnum(Name = "INSTANT_FINISH_NO_JOB", Value = 2)]
		INSTANT_FINISH_NO_JOB = 2,
	}

	/// <summary>
	/// SPEED_UP_OK is 0; values 1 to 3 are the non-OK results.
	/// </summary>
	[ProtoContract(Name = "SpeedUpAttackJobResCode")]
	public enum SpeedUpAttackJobResCode
	{
		[ProtoEnum(Name = "SPEED_UP_OK", Value = 0)]
		SPEED_UP_OK = 0,
		[ProtoEnum(Name = "SPEED_UP_MAX", Value = 1)]
		SPEED_UP_MAX = 1,
		[ProtoEnum(Name = "SPEED_UP_TOO_FAST", Value = 2)]
		SPEED_UP_TOO_FAST = 2,
		[ProtoEnum(Name = "SPEED_UP_NO_JOB", Value = 3)]
		SPEED_UP_NO_JOB = 3,
	}
}
