/*
 * Event dispatch and lifecycle contracts: a typed event enum, pool init and release hooks, and a
 * per-frame tick that takes elapsed time as a float.
 */
namespace SyveNia
{
	/// <summary>
	/// Inside namespace SyveNia, the simple name EventHandler resolves to this delegate rather than
	/// to System.EventHandler.
	/// </summary>
	public delegate void EventHandler(IEventDispatcher sender, Event e);

	public enum EventType
	{
		Null,
		DragonPvP_UpdateHp,
		DragonPvP_UpdateMaxHp,
		DragonPvP_UpdatePower,
		DragonPvP_BattleComplete,
		DragonPvP_DragonDie,
		DragonPvP_Skip,
		DragonFeed_BeginFeed,
		DragonFeed_Feed,
		DragonFeed_FeedEnd,
		DragonFeed_Upgrade,
		DragonFeed_ChangeSkin,
		DragonFeed_Transform,
		DragonFeed_Action,
		DragonFeed_EquipArmor,
	}

	public interface IPoolable
	{
		void POInit();
		void PORelease();
	}

	public interface ITicker
	{
		void Tick(float deltaTime);
	}

	public delegate void TickHandler(float deltaTime);
}
