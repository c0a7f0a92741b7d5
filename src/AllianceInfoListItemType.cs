/// <summary>
/// The rows of the alliance info page.
/// </summary>
public enum AllianceInfoListItemType
{
	OFFICER,
	GIFT,
	REQUEST,
	RECRUIMENT,
	REINFORCEMENT,
	RESOURCES,
	ALLIANCEBASE,
}
