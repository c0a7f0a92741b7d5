/*
 * Scene slot component for the world boss map. Show loads the city and boss units and the
 * background. Taps go from a raycast hit to the tapped WorldBossUnit, which reports back through
 * OnClickUnit. Tapping the boss either opens the attack dialog or explains why attacking is not
 * possible. March line updates are passed straight to the march container.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldBossHome : SlotBuildComponent 
{
	public WorldBossUnit cityUnit;
	public WorldBossUnit worldBossUnit;
	
	public WorldBossMarchContainer marchLineContainer;
	
	public override void Show(CityVO city)
	{
		base.Show(city);
		LoadUnit();
	}
	
	private void LoadUnit()
	{
		cityUnit.SetHome(this);
		// The city unit's art follows the player's Fortress level, while the boss always uses
		// level 1.
		cityUnit.LoadTexture("City", CityProxy.instance.City.GetBuildingByType("Fortress").level);
		
		worldBossUnit.SetHome(this);
		worldBossUnit.LoadTexture("WorldBoss", 1);
		
		ReLoadAssets();
	}

	public override void ReLoadAssets()
	{
		// Loaded asynchronously; the texture is applied to the inherited bg renderer only if
		// loading returned one.
		AssetManager.Instance.LoadTexture("world_boss_bg",
		                                  (Texture2D tex) =>  {
			if(tex) {
				bg.material.mainTexture = tex;
			}
		}, bg, string.Empty);
		
	}
	
	public override void HitSlot(RaycastHit raycastHit)
	{
		Transform unit = raycastHit.transform;
		WorldBossUnit da = unit.GetComponent<WorldBossUnit>();
		if(da!=null)
		{
			da.OnClickUnit();
		}
	}
	
	public void OnClickUnit(string name)
	{
		// Only the boss unit name is handled; other names do nothing.
		if(name == "boss")
		{
			if(WorldBossProxy.Instance.bAbleAttack)
			{
				ApplicationFacade.Instance.SendNotification("openWorldBossAttackDailog", new WorldBossVO.Boss());
			}
			else
			{
				// A running cooldown is reported first, with the remaining seconds; e.g. an end of
				// 1000 and a server time of 940 give 60.
				if(WorldBossProxy.Instance.WorldBossActivityVo.coolEndTimeStamp > ApplicationVO.CurrentServerTime)
				{
					int coolDownTime = WorldBossProxy.Instance.WorldBossActivityVo.coolEndTimeStamp - ApplicationVO.CurrentServerTime;
					Dictionary<string, object> param = new Dictionary<string, object> ();
					param.Add ("cooldowntime", coolDownTime);
					string message = PrivetorUtilities.DI18n.T("worldboss.errormessage_cooldown",param);
					ConfirmationVO vo= new ConfirmationVO(message, string.Empty, false, 2u, string.Empty, null, null, false, false, string.Empty, null, string.Empty);
					ApplicationFacade.Instance.SendNotification ("showConfirmation", vo);
				}
				else if(WorldBossProxy.Instance.rustJobs.Count > 0)
				{
					ConfirmationVO vo= new ConfirmationVO(PrivetorUtilities.DI18n.T("wordlboss.error_march_limit"), string.Empty, false, 2u, string.Empty, null, null, false, false, string.Empty, null, string.Empty);
					ApplicationFacade.Instance.SendNotification ("showConfirmation", vo);
				}
			}
		}
	}
	
	public void UpdateMarchLine(IList<job.Job> list)
	{
		marchLineContainer.UpdateMarchLine(list);
	}
	public void RemoveMarch(long marchId)
	{
		marchLineContainer.RemoveMarch(marchId);
	}
	
	public void RemoveMarchWhenAapplicationActive(IList<job.Job> list)
	{
		marchLineContainer.RemoveMarchWhenApplicationActive(list);
	}
}
