/*
 * Builds, for each occupied slot below level 10, the same-type lower-level souls that would make
 * one soul of the next level, and stores the map on SoulProxy. The model merges three souls into
 * one of the next level and needs two souls of the level just under the target, giving null when
 * owned souls fall short.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class SoulRedPointCommand : SimpleCommand
{
    public SoulRedPointCommand(): base()
    {
    }

    public override void Execute(INotification notification)
    {
        Debuger.LogWarning("time start : " + Time.realtimeSinceStartup);
        Dictionary<uint, Dictionary<uint, long>> slotUpgradeRequirementList = new Dictionary<uint, Dictionary<uint, long>>();
        for (int i = 0; i < 24; i++ )
        {
            bool isEmpty = SoulProxy.Instance.IsSlotEmpty(i);
            if (isEmpty)
            {
                continue;
            }
            else
            {
                uint soul = SoulProxy.Instance.GetSoul(i);
                uint type = 0;
                uint level = 0;
                SoulProxy.ParseTypeAndLevel(soul, out type, out level);
                if (level >= 10)
                {
                    continue;
                }
                // Keyed by the next-level soul, so slots holding the same soul are computed once;
                // null or empty results add no entry.
                uint maxSoul = SoulProxy.CreateSoul(type, level + 1);
                if (!slotUpgradeRequirementList.ContainsKey(maxSoul))
                {
                    Dictionary<uint, long> requirementList = GetUpgradeRequirementList(maxSoul);
                    if (requirementList != null && requirementList.Count > 0)
                    {
                        slotUpgradeRequirementList.Add(maxSoul, requirementList);
                    }
                }
            }
        }
        SoulProxy.Instance.SlotUpgradeRequirementList = slotUpgradeRequirementList;
        Debuger.LogWarning("time start : " + Time.realtimeSinceStartup);
        
    }

    private Dictionary<uint, long> GetUpgradeRequirementList(uint sourceSoul)
    {
        uint type = 0;
        uint level = 0;
        SoulProxy.ParseTypeAndLevel(sourceSoul, out type, out level);
        long[] haveList = SoulProxy.Instance.GetSoulQuantityByType(type);
        // Index k stands for level k+1, matching the keys built at the end; a level-1 target gives
        // an empty array and a null result.
        long[] costList = new long[level - 1];
        bool flag = false;
        for (long j = 0; j < level - 1; j++)
        {
            long cost = 0;
            long have = 0;
            if (j == level - 2)
            {
                cost = 2;
                have = haveList[j];
            }
            else
            {
                // Level j+1 must supply 2*3^(L-2-j) souls and counts only whole triples, so target
                // 3 asks for 6 level-1 souls; the level just under the target needs 2 with no
                // rounding.
                cost = (long)Mathf.Pow(3, level - 1 - j) * 2 / 3;
                have = haveList[j] - haveList[j] % 3;
            }
            // When short, spend everything and carry have/3 merged souls upward. With target 3, 5
            // level-1 and 1 level-2: level 1 spends 3 and carries 1, so level 2 then has 2, which
            // is enough.
            if (cost > have)
            {
                costList[j] = have;
                haveList[j + 1] += have / 3;
            }
            else
            {
                costList[j] = cost;
                for (long i = j + 1; i < level - 1; i++)
                {
                    costList[i] = costList[i - 1] / 3;
                }
                flag = true;
                break;
            }
        }
        if (!flag)
        {
            return null;
        }
        // Strips carried-in souls so only owned ones remain, taking three from the level below for
        // each carried soul that rounding dropped; the example ends as level1:3, level2:1.
        for (uint j = level - 2; j > 0; j--)
        {
            long need = costList[j - 1] / 3;
            if (costList[j] < need)
            {
                costList[j - 1] -= (need - costList[j]) * 3;
                costList[j] = 0;
            }
            else
            {
                costList[j] -= need;
            }
        }
        Dictionary<uint, long> requirementList = new Dictionary<uint, long>();
        for (int i = 0; i < costList.Length; i++)
        {
            if (costList[i] > 0)
            {
                requirementList.Add(SoulProxy.CreateSoul(type, (uint)(i + 1)), costList[i]);
            }
        }
        return requirementList;
    }
}
