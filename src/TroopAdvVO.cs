/// <summary>
/// TroopAdvVO bundles one troop's type, manifests, display name, icon, index and tier.
/// TroopAdvManifestVO creates its AdvSwitchStat in both constructors, so advSwitch is set after
/// construction. The second constructor also fills in status and maxLevel.
/// </summary>
public class TroopAdvVO
{
	public string troopType;
	public TroopManifestVO troopManifestVO;
	public TroopAdvManifestVO troopAdvManifestVO;
	public string troopName;
	public string ico;
	
	public int index;
	public int tier;
}

public class TroopAdvManifestVO
{
	public string troopType;
	public AdvSwitchStat advSwitch;

  public TroopAdvManifestVO()
  {
    this.advSwitch = new AdvSwitchStat();
  }

  public TroopAdvManifestVO(bool status, int maxLevel)
  {
    this.advSwitch = new AdvSwitchStat();
    this.advSwitch.status = status;
    this.advSwitch.maxLevel = maxLevel;
  }

	public class AdvSwitchStat
  {
     public bool status;
     public int maxLevel;
  }
}
