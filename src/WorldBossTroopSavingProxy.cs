/*
 * Gives the world boss its own troop-saving store: it registers under its own NAME and supplies a
 * separate DB type and file name to TroopSavingProxy.
 */
using UnityEngine;


public class WorldBossTroopSavingProxy : TroopSavingProxy {

    public new const string NAME = "WorldBossTroopSavingProxy";

	public WorldBossTroopSavingProxy() : base(NAME) {
	}

	override protected string DBTypeFactoryMethod()
	{
		return "worldboss_troop_saving";
	}

	override protected string DBFileNameFactoryMethod()
	{
		return "worldbossTroopSavingDb.sqdb";
	}
}
