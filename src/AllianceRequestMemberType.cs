/// <summary>
/// What an officer does with a join request (ACCEPT, REJECT, MAYBE to decide later, PASS);
/// APPROVED, what the request card's approve button sends, is ACCEPT.
/// </summary>
public enum AllianceRequestMemberType
{
	ACCEPT,
	REJECT,
	MAYBE,
	PASS,
	APPROVED = ACCEPT,
}
