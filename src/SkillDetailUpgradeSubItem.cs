/// <summary>
/// Shows a skill's level-up chance as a percentage; for example, 35 becomes "35%".
/// </summary>
public class SkillDetailUpgradeSubItem : SkillDetailSubItem {
	public UILabel levelUpRate;

	public override void UpdateContent (GeneralProxy.UpgradeExpect.SkillExpect skill)
	{
		levelUpRate.text = skill.levelUpRate + "%";
	}
}
