
/*
 * Abstract actor data holding the asset name that Actor.InitData loads.
 */
namespace SyveNia
{
	public abstract class AbstractActorVO : IEventDispatcher
	{
		public string mainAsset;
	}
}
