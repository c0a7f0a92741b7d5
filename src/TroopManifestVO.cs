/*
 * Builds a troop's manifest entry from a unit prototype plus an optional recovery record, and
 * exposes the prototype's stats through flat properties. Two lazily built RequirementsVO objects
 * reshape list-based requirements into the nested dictionary form that RequirementsVO's
 * constructor takes, with everything placed under a "requirements" key. Training requirements come
 * from requirementVO. Recovery requirements come from the recovery record when one is given, and
 * otherwise fall back to the training ones. The resource multiplier likewise switches on whether a
 * recovery record exists.
 */
using System.Collections.Generic;
using privetor;


public class TroopManifestVO : UnitVO
{
    /// <summary>
    /// Cache for requirementVO: while it is null the getter rebuilds it on the next read, and any
    /// value assigned here is returned unchanged.
    /// </summary>
    public RequirementsVO _requirementVO;

    /// <summary>
    /// Cache for recoveryRequirementVO; it is overwritten on every read while recoveryVO is null.
    /// </summary>
    public RequirementsVO _recoveryRequirementVO;
    public bool special;
    /// <summary>
    /// Optional per-troop recovery costs. Null means recovery uses the training requirements and
    /// the stat multiplier.
    /// </summary>
    public UnitRecoveryVO recoveryVO;

    /// <summary>
    /// Field values are taken from protoVO by assignment; recoveryVO may be null.
    /// </summary>
    public TroopManifestVO(UnitVO protoVO,UnitRecoveryVO recoveryVO)
    {
        this.stats = protoVO.stats;
        this.type = protoVO.type;
        this.time = protoVO.time;
        this.ruby = protoVO.ruby;
        this.upkeep = protoVO.upkeep;
        this.requirements = protoVO.requirements;
        this.recovery_ruby = protoVO.recovery_ruby;
        this.special = protoVO.special;
        this.free_unlock = protoVO.free_unlock;
        this.tier = protoVO.tier;
        this.battle_type = protoVO.battle_type;
        this.ava_troop_flag = protoVO.ava_troop_flag;
        this.training_able = protoVO.training_able;
        this.recoveryVO = recoveryVO;
    }

	/// <summary>
	/// Multiplies the per-unit ruby cost by the count and rounds up, so a product of 4.5 returns 5;
	/// the default count of 0 returns 0.
	/// </summary>
	public int InstantTrainRubies(int need_count = 0){
		float rubyfloat = ruby * need_count;
		return System.Convert.ToInt32(System.Math.Ceiling(rubyfloat));
	}

    public int ranged { get { return this.stats.ranged; } }
    public int melee { get { return this.stats.melee; } }
    public int defense { get { return this.stats.defense; } }
    public int life { get { return this.stats.life; } }
    public int speed { get { return this.stats.speed; } }
    public int range { get { return this.stats.range; } }
    public int load { get { return this.stats.load; } }
    public int might { get { return this.stats.might; } }
    public int training_time { get { return this.stats.training_time; } }


    public float recover_time_multiplier
    {
        get
        {
            float cost = 0.5f;
            cost =this.stats.recover_time_multiplier;

            return cost;
        }
    }

    /// <summary>
    /// Returns 1 whenever recoveryVO is set, and otherwise the prototype's
    /// recover_resource_multiplier stat; the 0.5 start value is never returned.
    /// </summary>
    public float recover_resource_multiplier
    {
        get
        {
            float cost = 0.5f;
            if (this.recoveryVO != null)
            {
                cost = 1;
            }
            else
            {
                cost =  this.stats.recover_resource_multiplier;
            }

            return cost;
        }
    }

    public RequirementsVO recoveryRequirementVO
    {
        get
        {
            // Without a recovery record the training requirements are reused, and the cache is
            // refreshed on every read so it follows requirementVO.
            if (recoveryVO == null)
            {
                _recoveryRequirementVO = requirementVO;
            }
            else if (_recoveryRequirementVO == null)
            {
                Dictionary<string, object> recoveryDic = new Dictionary<string, object>();
                Dictionary<string, object> recoveryRequirementDic = new Dictionary<string, object>();
                Dictionary<string, object> resourcesDic = new Dictionary<string, object>();
                // Recovery costs are wrapped as requirements/resources, the same shape that
                // requirementVO produces; metal is stored under the key "ore".
                resourcesDic.Add("food", this.recoveryVO.food);
                resourcesDic.Add("gold", this.recoveryVO.gold);
                resourcesDic.Add("ore", this.recoveryVO.metal);
                resourcesDic.Add("stone", this.recoveryVO.stone);
                resourcesDic.Add("wood", this.recoveryVO.wood);
                recoveryRequirementDic.Add("resources", resourcesDic);
                recoveryDic.Add("requirements", recoveryRequirementDic);
                // Built only once, so later changes to recoveryVO show only after
                // _recoveryRequirementVO is cleared.
                _recoveryRequirementVO = new RequirementsVO(recoveryDic);
            }

            return _recoveryRequirementVO;
        }
    }

    public RequirementsVO requirementVO
    {
        get
        {
            if (_requirementVO == null)
            {
                Dictionary<string, object> requirementsDic = new Dictionary<string, object>();
                Dictionary<string, object> requirementsContent = new Dictionary<string, object>();
                // The scalar requirements are always written, even when zero. The list-based
                // groups below are written only when non-empty, so an absent key means none.
                requirementsContent.Add("population", this.requirements.population);
                requirementsContent.Add("ruby", this.requirements.ruby);
                requirementsContent.Add("level", this.requirements.level);
                requirementsContent.Add("time", this.requirements.time);

                if (this.requirements.buildings != null && this.requirements.buildings.Count > 0)
                {
                    Dictionary<string, object> tempObj = new Dictionary<string, object>();
                    // Each key/value pair becomes a dictionary entry. Dictionary.Add throws
                    // ArgumentException if a list repeats a key, which aborts the build and leaves
                    // the cache null.
                    for (int i = 0, count = this.requirements.buildings.Count; i < count; i++)
                    {
                        tempObj.Add(this.requirements.buildings[i].key, this.requirements.buildings[i].value);
                    }
                    requirementsContent.Add("buildings", tempObj);
                }

                if (this.requirements.resources != null && this.requirements.resources.Count > 0)
                {
                    Dictionary<string, object> tempObj = new Dictionary<string, object>();
                    for (int i = 0, count = this.requirements.resources.Count; i < count; i++)
                    {
                        tempObj.Add(this.requirements.resources[i].key, this.requirements.resources[i].value);
                    }
                    requirementsContent.Add("resources", tempObj);
                }

                if (this.requirements.research != null && this.requirements.research.Count > 0)
                {
                    Dictionary<string, object> tempObj = new Dictionary<string, object>();
                    for (int i = 0, count = this.requirements.research.Count; i < count; i++)
                    {
                        tempObj.Add(this.requirements.research[i].key, this.requirements.research[i].value);
                    }
                    requirementsContent.Add("research", tempObj);
                }

				if (this.requirements.dragon_levels != null && this.requirements.dragon_levels.Count > 0)
				{
					Dictionary<string, object> tempObj = new Dictionary<string, object>();
					// Walked with foreach over StringIntPair entries, but it yields the same
					// key-to-value map as the loops above.
					foreach (StringIntPair pair in this.requirements.dragon_levels)
					{
						tempObj.Add(pair.key, pair.value);
					}
					requirementsContent.Add("dragon_levels", tempObj);
				}

                requirementsDic.Add("requirements", requirementsContent);
                // Cached so that later reads skip the rebuild; changes to requirements after the
                // first read are not picked up.
                _requirementVO = new RequirementsVO(requirementsDic);
            }

            return _requirementVO;
        }
    }
    

}
