/*
 * Defines an Actor subclass holding a private DragonModel field and adding no behavior.
 */
using UnityEngine;

namespace GIGDragonKeep
{
	public class Dragon : SyveNia.Actor
	{
		private DragonModel _dragonView;
	}
}
