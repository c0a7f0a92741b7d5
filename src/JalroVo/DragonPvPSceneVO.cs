/*
 * Carries a dragon arena battle response into scene loading, keeping its replay log as the Record
 * that supplies the dragons and naming the scene asset.
 */
using UnityEngine;
using SyveNia;

namespace JalroVo
{
	public class DragonPvPSceneVO : AbstractSceneVO
	{
        public DragonPvPSceneVO (DragonArenaProxy.DragonArenaBattleResponseVO battleResponse)
		{
            BattleResponse = battleResponse;
            Record = battleResponse.result.battle_result.replay_log;
            MainAsset = "scn_pvp";
		}

        public BattleRecord Record
		{
			get;
			set;
		}

        public DragonArenaProxy.DragonArenaBattleResponseVO BattleResponse
		{
			get;
			set;
		}
	}
}
