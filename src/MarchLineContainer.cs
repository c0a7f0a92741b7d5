/*
 * Keeps one MarchLine object per job id and syncs that set against a list of jobs. New unfinished
 * jobs get a line, existing lines get their job replaced, and complete or missing jobs are
 * removed. Lines are made from prefabs that are loaded from Resources on first use and placed
 * under this transform. Removing a visible, non-retreating attack line first plays an attack
 * animation and records its target in fightingMarch. A retreating attack line that starts from a
 * recorded target stays hidden until that animation ends. Subclasses can change the prefab choice,
 * the march lookup, the AvA flag and two hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class MarchLineContainer : MonoBehaviour
{
    protected GameObject marchLinePrefab;
	protected GameObject enemyMarchLinePrefab;
	protected GameObject friendMarchLinePrefab;
	[HideInInspector]
	public bool IsOthers;
	
	/// <summary>
	/// Keyed by job id. An entry stays here until RemoveMarch or RemoveMarchWhenApplicationActive
	/// drops it.
	/// </summary>
	public Dictionary<long, MarchLine> marchLineDic = new Dictionary<long, MarchLine>();
	
	/// <summary>
	/// Target points of attack lines whose attack animation is playing. Because this is a list, the
	/// same point can appear twice, and each finished animation removes one entry.
	/// </summary>
	private List<Vector2> fightingMarch = new List<Vector2>();

	void Start ()
	{
		this.GetComponent<UIPanel>().ForceBatchMaterial = true;
		this.GetComponent<UIPanel>().DefaultDepth = 104;
	}
	
    public void UpdateMarchLine(IList<JobVO> list,MapLayout layout)
    {
        HashSet<long> updatedMarchs = new HashSet<long>();
        for (int i = 0; i < list.Count; i++)
        {
            updatedMarchs.Add(list[i].id);
            if (marchLineDic.ContainsKey(list[i].id))
            {
                marchLineDic[list[i].id].jobVO = list[i];
                if (list[i].IsComplete())
                {
                    RemoveMarch(list[i].id);
                }
            }
            else if (!list[i].IsComplete())
            {
                AddMarchLine(list[i], layout);
            }
        }

        // Ids are gathered first because RemoveMarch changes marchLineDic, and a dictionary cannot
        // be changed while it is being enumerated.
        HashSet<long> removedMarchs = new HashSet<long>();
        foreach (KeyValuePair<long, MarchLine> item in marchLineDic)
        {
            if (!updatedMarchs.Contains(item.Key))
            {
                removedMarchs.Add(item.Key);
            }
        }

        foreach (long item in removedMarchs)
        {
            RemoveMarch(item);
        }
    }
	
	private void LoadMarchLinePrefab()
	{
        // All three prefabs are loaded together, and only while the base prefab reference is still
        // null.
        if (marchLinePrefab == null)
		{
            marchLinePrefab = Resources.Load("Prefabs/MarchLine") as GameObject;
			enemyMarchLinePrefab = Resources.Load("Prefabs/MarchLineEnemy") as GameObject;
			friendMarchLinePrefab = Resources.Load("Prefabs/MarchLineFriend") as GameObject;
		}
	}
	
	private void UnloadMarchLinePrefab()
	{
		if (marchLinePrefab != null)
		{
			GameObject.Destroy(marchLinePrefab);
			GameObject.Destroy(enemyMarchLinePrefab);
			GameObject.Destroy(friendMarchLinePrefab);
		}
	}

    virtual protected March GetMarch(JobVO vo)
    {
        return vo.GetMarch(CityProxy.GetInstance().City);
    }

    /// <summary>
    /// The base version returns the plain prefab for every job. If the result is null, AddMarchLine
    /// adds no line for that job.
    /// </summary>
    virtual protected GameObject MarchLineFactoryMethod(JobVO vo) {
            return marchLinePrefab;
    }

	protected void AddMarchLine(JobVO vo, MapLayout layout)
	{
        March march = GetMarch(vo);

        if (march != null)
        {
            LoadMarchLinePrefab();

            // The factory method is called once for this null check and again for Instantiate, so
            // an override should return the same prefab both times.
            if (MarchLineFactoryMethod(vo) == null)
            {
                return;
            }
            GameObject obj = GameObject.Instantiate(MarchLineFactoryMethod(vo)) as GameObject;

            marchLineDic[vo.id] = obj.GetComponent<MarchLine>();
            marchLineDic[vo.id].transform.parent = this.transform;
            marchLineDic[vo.id].transform.localPosition = Vector3.zero;
            marchLineDic[vo.id].Create(vo, march, layout,IsInAvA);
			marchLineDic[vo.id].gameObject.SetActive(true);
            // This hides a retreating attack whose start point is still playing an attack
            // animation. The callback in RemoveMarch shows it again.
            if (march.march_type == MarchType.ATTACK_MARCH && march.status == "retreating")
            {
                Vector2 checkArea = new Vector2(march.start_x, march.start_y);
                Debuger.LogWarning("checkArea");
                if(fightingMarch.Contains(checkArea))
                {
                    Debuger.LogWarning("checkArea = yes");
                    marchLineDic[vo.id].gameObject.SetActive(false);
                }
            }
        }
    }

    protected virtual bool IsInAvA{
        get{
            return false;
        }
    }

    virtual protected void PostHandleSocketData(int marchId)
    {
    }

    virtual protected void CheckAndReGetAvaSignInfo(int marchId)
    {
    }

	public void RemoveMarch(long jobId)
	{
        Debuger.LogWarning("RemoveMarch : "+jobId);
		// Ids that are not in the dictionary do nothing.
		if (marchLineDic.ContainsKey(jobId)) 
		{
            MarchLine ml = marchLineDic[jobId];
			marchLineDic.Remove(jobId);
            Debuger.LogWarning("ml.marchVO.march_type : "+ml.marchVO.march_type);
            Debuger.LogWarning("ml.marchVO.status : "+ml.marchVO.status);
            // Only this case plays the animation. The entry has already been removed from
            // marchLineDic, so the callback's search for hidden lines cannot find this line.
            if (ml.gameObject.activeInHierarchy && ml.marchVO.march_type == MarchType.ATTACK_MARCH && ml.marchVO.status != "retreating" && !ml.marchVO.isReinforce)
            {
                var fightingArea = new Vector2(ml.marchVO.x, ml.marchVO.y);
                Debuger.LogWarning("fightingMarch.Add(fightingArea)");
                fightingMarch.Add(fightingArea);
                ml.showAttack(() => {
                    // Unity's overloaded equality treats a destroyed object as null, so a line
                    // destroyed during the animation skips the cleanup.
                    if(ml == null)
                    {
                        return;
                    }
                    ml.unloadDragon();
                    MarchLineContainer.Destroy(ml.gameObject);
                    Debuger.LogWarning("fightingMarch.Remove(fightingArea)");
                    fightingMarch.Remove(fightingArea);
                    // Shows at most one hidden line whose start equals this attack's target,
                    // undoing the hiding done in AddMarchLine.
                    foreach (KeyValuePair<long, MarchLine> item in marchLineDic)
                    {
                        if (!item.Value.gameObject.activeSelf && item.Value.marchVO.start_x == fightingArea.x && item.Value.marchVO.start_y == fightingArea.y)
                        {
                            Debuger.LogWarning("found hiden march, show it");
                            item.Value.gameObject.SetActive(true);
                            break;
                        }
                    }
                    PostHandleSocketData((int)ml.marchVO.id);
                }, () => {
                    CheckAndReGetAvaSignInfo((int)ml.marchVO.id);
                });
            }else
            {
                // Spy and reinforce marches run the hook right away; other march types that reach
                // this branch do not.
                if (ml.marchVO.march_type == MarchType.SPY_MARCH || ml.marchVO.march_type == MarchType.REINFORCE)
                {
                    PostHandleSocketData((int)ml.marchVO.id);
                }
                ml.unloadDragon();
                MarchLineContainer.Destroy(ml.gameObject);
            }
		}
	}

    //this method was used while application back to foreground to remove march that don exist
    public void RemoveMarchWhenApplicationActive(IList<JobVO> list)
    {
        // Unlike UpdateMarchLine, this only drops lines whose ids are missing from the list. It
        // plays no animation, calls no hooks, and adds or updates nothing.
        List<long> removedMarchIds = new List<long>();

        foreach (KeyValuePair<long, MarchLine> item in marchLineDic)
        {
            bool found = false;

            for (int i = 0; i < list.Count; i++)
            {
                if (item.Key == list[i].id)
                {
                    found = true;
                }
            }

            if (!found)
            {
                removedMarchIds.Add(item.Key);
            }
        }

        for (int i = 0; i < removedMarchIds.Count; i++)
        {
            marchLineDic[removedMarchIds[i]].unloadDragon();
            GameObject.Destroy(marchLineDic[removedMarchIds[i]].gameObject);
            Debuger.LogWarning("marchLineDic.Remove:" + removedMarchIds[i]);
            marchLineDic.Remove(removedMarchIds[i]);
        }
    }

    public void Refresh(MapLayout layout)
    {
        // Passes the new layout to every current line, hidden ones included.
        foreach (KeyValuePair<long, MarchLine> item in this.marchLineDic)
        {
            item.Value.UpdateMapLayout(layout);
        }
    }
}
