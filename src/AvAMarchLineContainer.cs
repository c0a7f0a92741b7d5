/*
 * Adapts the march line container to AvA. It reports being in AvA, gets marches and socket updates
 * through the AvAProxy battle delegate, and picks each line's prefab from the job's
 * ava_marchline_type.
 */
using UnityEngine;
using PureMVC.Interfaces;

public class AvAMarchLineContainer : MarchLineContainer
{
	protected override bool IsInAvA {
		get {
			return true;
		}
	}

	protected override void PostHandleSocketData (int marchId)
	{
		AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy ("AvAProxy") as AvAProxy;
		proxy.BattleDelegate.TryUpdateMarchFromSocket (marchId, IsOthers);
	}

    protected override void CheckAndReGetAvaSignInfo(int marchId)
    {

    }

    protected override March GetMarch(JobVO vo)
    {
        AvAProxy proxy = ApplicationFacade.Instance.RetrieveProxy("AvAProxy") as AvAProxy;
        return proxy.BattleDelegate.GetMarch(vo);
    }

    protected override GameObject MarchLineFactoryMethod(JobVO vo)
    {
        // 0 selects the default prefab, 1 the enemy prefab, and any other value the friend prefab.
        if (vo.ava_marchline_type == 0) 
        {
            return marchLinePrefab;
        }
        else if (vo.ava_marchline_type == 1) 
        {
            return enemyMarchLinePrefab;
        }
		else
		{
			return friendMarchLinePrefab;
		}
    }
}
