/// <summary>
/// Feature codes of the socket modules the alliance sign-in asks (the same numbers as fc).
/// </summary>
public enum ActionCode
{
	AllianceSignIn = fc.ALLIANCE_SIGN,
}
