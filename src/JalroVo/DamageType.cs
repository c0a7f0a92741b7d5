/*
 * Damage kinds: plain damage, skill damage or healing.
 */
namespace JalroVo
{
	public enum DamageType
	{
		Damage,
		SkillDamage,
		Heal,
	}
}
