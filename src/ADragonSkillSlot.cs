/*
 * Base class for dragon skill slots: each subclass decides in UpdateSkill whether its skill is
 * active, and Update simply forwards to it. Shared helpers fill a buff from the player's boosts
 * dictionary and then show or hide the skill item's progress bar with its remaining time.
 */
using System.Collections.Generic;

public abstract class ADragonSkillSlot
{
	protected DragonCommonSkills dragonSkill;

	protected int skillIndex;

	protected string skillType;

	public ADragonSkillSlot(DragonCommonSkills dragonSkill, int skillIndex, string skillType)
	{
		this.dragonSkill = dragonSkill;
		this.skillIndex = skillIndex;
		this.skillType = skillType;
	}

	protected abstract bool UpdateSkill();

	public bool Update()
	{
		return UpdateSkill();
	}

	/// <summary>
	/// Toggles the bar only when its visibility disagrees with Buffing, then refreshes the slider
	/// and time while buffing; Progress is divided by 100, so 50 becomes 0.5.
	/// </summary>
	protected void UpdateBuffItem(BuffInfoVO buff)
	{
		DragonSkillItem dragonSkillItem = dragonSkill.commonItems[skillIndex];
		if (!dragonSkillItem.progressBar.gameObject.activeInHierarchy && buff.Buffing)
		{
			dragonSkillItem.progressBar.gameObject.SetActive(value: true);
		}
		else if (!buff.Buffing && dragonSkillItem.progressBar.gameObject.activeInHierarchy)
		{
			dragonSkillItem.progressBar.gameObject.SetActive(value: false);
		}
		if (buff.Buffing)
		{
			dragonSkillItem.progressBar.sliderValue = buff.Progress() / 100f;
			dragonSkillItem.elaspedtime.text = buff.FormattedRemainningTime();
		}
	}

	/// <summary>
	/// The boost value becomes the buff's end time and buffTime the span left; the key must exist,
	/// since the Dictionary indexer throws otherwise.
	/// </summary>
	protected void GetBuffTime(string buffType, BuffInfoVO buff)
	{
		Dictionary<string, long> boosts = dragonSkill.playerProxy.PlayerVO.boosts;
		buff.duration = boosts[buffType];
		buff.buffTime = buff.duration - ApplicationVO.CurrentServerTime;
	}
}
