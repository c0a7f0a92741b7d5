/// <summary>
/// Function codes of the alliance sign-in module: the state (answered empty while there is
/// nothing to tell), the sign-in, the claim of a step reward, and the counter the server pushes
/// when another member signs in.
/// </summary>
public enum FeatureFunCode
{
	AllianceSignInInfo = 0,
	AllianceSignIn = 2,
	AllianceSignInClaimReward = 4,
	AllianceSignInUpdate = 6,
}
