/// <summary>
/// What an officer does with a join request (ACCEPT, REJECT, MAYBE to decide later, PASS) and the
/// state of an approved one.
/// </summary>
public enum AllianceRequestMemberType
{
	ACCEPT,
	REJECT,
	MAYBE,
	PASS,
	APPROVED,
}
