/// <summary>
/// Troop-saving proxy named "AvATroopSavingProxy" that supplies its base class with its own
/// database type and file name.
/// </summary>
public class AvATroopSavingProxy : TroopSavingProxy
{
	public const string NAME = "AvATroopSavingProxy";

	public AvATroopSavingProxy() : base("AvATroopSavingProxy")
	{
	}
	
	protected override string DBTypeFactoryMethod()
	{
		return "ava_troop_saving";
	}

	protected override string DBFileNameFactoryMethod()
	{
		return "avaTroopSavingDb.sqdb";
	}
}
