/// <summary>
/// Where a join started, sent as the source of a membership request (AllianceProxy
/// .CurrentJoinAllianceBI; the other places write their number directly: 0 default, 2 a chat
/// player's alliance, 3 the chat's no-alliance notice, 4 the map, 5 the city, 8 the chrome icon).
/// </summary>
public enum BIJoinAlliance
{
	FromChatrotator = 6,
}
