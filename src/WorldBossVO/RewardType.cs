/*
 * Reward categories: last hit, rank, damage or taking part.
 */
namespace WorldBossVO
{
	public enum RewardType
	{
		Last_Hit,
		Rank,
		Damage,
		Participate,
	}
}
