/*
 * Keeps one WorldBossMarchLine per world-boss job, keyed by job id in marchLineDic, and keeps that
 * set in step with the job lists it is given. Each line is made from a prefab loaded from
 * Resources, placed under this transform and drawn between startPoint and endPoint, with the two
 * ends swapped for a retreating march. When an active, non-retreating world-boss line is removed,
 * it first plays its attack animation. Its target x,y stays in fightingMarch until that finishes,
 * so a retreating march that starts at that spot stays hidden until then.
 */
using UnityEngine;
using comm;
using march;
using System.Collections;
using job;
using System.Collections.Generic;
using System.Linq;

public class WorldBossMarchContainer : MonoBehaviour
{
    protected GameObject marchLinePrefab;
    /// <summary>
    /// Entries are added only by AddMarchLine. They are removed by RemoveMarch or
    /// RemoveMarchWhenApplicationActive, which also unload the dragon and destroy the line's
    /// object.
    /// </summary>
    public Dictionary<long, WorldBossMarchLine> marchLineDic = new Dictionary<long, WorldBossMarchLine>();
    /// <summary>
    /// Holds the x,y of world-boss marches whose attack animation is playing. Entries are compared
    /// exactly against a march's start_x/start_y.
    /// </summary>
    List<Vector2> fightingMarch = new List<Vector2>();
    public Transform startPoint;
    public Transform endPoint;
    void Start()
    {
        GetComponent<UIPanel>().ForceBatchMaterial = true;
        //该UIPanel最后是要加在LocalCordinates下的(与大地图等高),所以depth需做调整
        GetComponent<UIPanel>().DefaultDepth = WorldBossMarchLine.LvRenderQueue;
    }

    /// <summary>
    /// Each job in the list updates or creates its line, and any line whose id is missing from the
    /// list is removed. Example: lines {1,2} and list [2 complete, 3 incomplete] gives 2 removed as
    /// complete, 3 added and 1 removed as absent.
    /// </summary>
    public void UpdateMarchLine(IList<job.Job> list)
    {
        HashSet<long> set = new HashSet<long>();
        for (int i = 0; i < list.Count; i++)
        {
            set.Add(list[i].id);

            if (marchLineDic.ContainsKey(list[i].id))
            {
                marchLineDic[list[i].id].rustJob = list[i];
                if (RustJob.IsComplete(list[i]))
                    RemoveMarch(list[i].id);
            }
            else
            {
                if (!RustJob.IsComplete(list[i]))
                    AddMarchLine(list[i]);
            }
        }

        // The ids are gathered first, because RemoveMarch changes marchLineDic, and changing a
        // Dictionary during its own foreach throws InvalidOperationException.
        HashSet<long> removeSet = new HashSet<long>();
        foreach (KeyValuePair<long, WorldBossMarchLine> pair in marchLineDic)
        {
            if (!set.Contains(pair.Key))
                removeSet.Add(pair.Key);
        }

        foreach (long id in removeSet)
            RemoveMarch(id);

    }

    private void LoadMarchLinePrefab()
    {
        // The prefab is loaded once and then reused from the cached field.
        if (marchLinePrefab == null)
        {
            marchLinePrefab = Resources.Load("Scenes/WorldBoss/WorldBossMarchLine") as GameObject;
        }
    }

    private void UnloadMarchLinePrefab()
    {
        if (marchLinePrefab != null)
        {
            Destroy(marchLinePrefab);
        }
    }

    /// <summary>
    /// Both hooks are virtual. A null march here makes AddMarchLine create nothing, and so does a
    /// null prefab from the factory method.
    /// </summary>
    protected virtual march.March GetMarch(job.Job vo)
    {
        long marchId = RustJob.GetWorldBossMarchId(vo);
        return WorldBossProxy.Instance.GetRustMarch(marchId);
    }

    protected virtual GameObject MarchLineFactoryMethod(job.Job vo)
    {
        return marchLinePrefab;
    }

    protected void AddMarchLine(job.Job vo)
    {
        march.March march = GetMarch(vo);
        if (march != null)
        {
            LoadMarchLinePrefab();
            if (MarchLineFactoryMethod(vo) == null)
            {
                return;
            }
            // The factory method is called a second time here. The prefab's root needs a
            // WorldBossMarchLine component.
            marchLineDic[vo.id] = (Instantiate(MarchLineFactoryMethod(vo)) as GameObject).GetComponent<WorldBossMarchLine>();

            marchLineDic[vo.id].transform.parent = transform;
            marchLineDic[vo.id].transform.localPosition = Vector3.zero;

            Vector3 start = startPoint.position;
            Vector3 end = endPoint.position;

            // A retreating march runs from endPoint back to startPoint.
            if (march.march_status == MarchStatus.MARCH_STATUS_RETREATING)
            {
                start = endPoint.position;
                end = startPoint.position;
            }

            marchLineDic[vo.id].Create(vo, march, start, end);
            // This forces the line active, whatever state Create copied from the parent.
            marchLineDic[vo.id].gameObject.SetActive(true);

            // A retreating world-boss march that starts where an attack animation is still running
            // is hidden. RemoveMarch's animation callback shows it again.
            if (march.march_type == global::march.MarchType.WORLD_BOSS_MARCH &&
                march.march_status == MarchStatus.MARCH_STATUS_RETREATING)
            {


                Vector2 checkArea = new Vector2(march.start_x, march.start_y);
                Debuger.LogWarning("checkArea");
                if (fightingMarch.Contains(checkArea))
                {
                    Debuger.LogWarning("checkArea = yes");
                    marchLineDic[vo.id].gameObject.SetActive(false);
                }
            }
        }
    }

    //monster attack end
    protected virtual void PostHandleSocketData(int marchId) { }
    protected virtual void CheckAndReGetAvaSignInfo(int marchId) { }

    /// <summary>
    /// Removes the march.
    /// </summary>
    /// <param name="jobId">Job id.</param>
    public void RemoveMarch(long jobId)
    {
        Debuger.LogWarning("RemoveMarch : " + jobId);
        // Unknown ids are ignored. The entry leaves the dictionary at once, even when its object
        // lives on for the attack animation.
        if (marchLineDic.ContainsKey(jobId))
        {
            WorldBossMarchLine ml = marchLineDic[jobId];
            marchLineDic.Remove(jobId);
            if (ml.gameObject.activeSelf && ml.rustMarch.march_type == global::march.MarchType.WORLD_BOSS_MARCH && ml.rustMarch.march_status != MarchStatus.MARCH_STATUS_RETREATING)
            {
                Vector2 fightingArea = new Vector2(ml.rustMarch.x, ml.rustMarch.y);
                fightingMarch.Add(fightingArea);
                // The callback runs after the attack time, or from the line's OnDisable if it is
                // disabled first. It destroys the line, frees the area and shows at most one
                // hidden line starting there.
                ml.showAttack(() =>
                {
                    ml.unloadDragon();
                    Destroy(ml.gameObject);
                    fightingMarch.Remove(fightingArea);
                    foreach (KeyValuePair<long, WorldBossMarchLine> p in marchLineDic)
                    {
                        if (!p.Value.gameObject.activeSelf && p.Value.rustMarch.start_x == fightingArea.x && p.Value.rustMarch.start_y == fightingArea.y)
                        {
                            p.Value.gameObject.SetActive(true);
                            break;
                        }
                    }
                    PostHandleSocketData((int)ml.rustMarch.id);
                }
                , () =>
                {
                });
            }
            else
            {
                // Every other kind of line is torn down at once, with no animation.
                ml.unloadDragon();
                Destroy(ml.gameObject);
            }
        }
    }

    /// <summary>
    /// Drops every line whose id is absent from the list, with no attack animation and no
    /// completion check. Each line is checked against the whole list.
    /// </summary>
    public void RemoveMarchWhenApplicationActive(IList<job.Job> list)
    {
        List<long> staleJobIds = new List<long>();
        foreach (KeyValuePair<long, WorldBossMarchLine> pair in marchLineDic)
        {
            bool isSame = false;
            for (int i = 0; i < list.Count; i++)
            {
                if (pair.Key == list[i].id)
                {
                    isSame = true;
                }
            }

            if (!isSame)
                staleJobIds.Add(pair.Key);
        }
        // The removals wait until the enumeration is done, for the same reason as in
        // UpdateMarchLine.
        for (int i = 0; i < staleJobIds.Count; i++)
        {
            marchLineDic[staleJobIds[i]].unloadDragon();
            Destroy(marchLineDic[staleJobIds[i]].gameObject);
            Debuger.LogWarning("marchLineDic.Remove:" + staleJobIds[i]);
            marchLineDic.Remove(staleJobIds[i]);
        }
    }

    public void Refresh()
    {
        foreach (KeyValuePair<long, WorldBossMarchLine> pair in marchLineDic)
        {
            // Each line only stores these ends, and uses them from its next Update.
            pair.Value.UpdateMapLayout(startPoint.position, endPoint.position);
        }
    }
}
