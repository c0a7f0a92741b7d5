/// <summary>
/// A troop type a PvE target recommends, with how many are recommended and how many the city has.
/// </summary>
public class PVERecommendedTroopVO
{
	public TroopManifestVO Manifest;
	public int NumRecommended;
	public int NumOwned;
}
