	/// <summary>
	/// BuildingVO plus a dragonType; the inherited Seed does not copy it.
	/// </summary>
	public class DragonkeepVO : BuildingVO
	{
		public string dragonType;

		public DragonkeepVO()
		{}
	}
