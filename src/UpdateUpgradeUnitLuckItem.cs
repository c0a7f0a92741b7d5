/// <summary>
/// Luck item with fixed hex colours for its label text and outline, keeping NeedQuantity at 1. luck
/// holds the parsed ext_args.luck set by TroopUpgradeVO.UpdateUpgradeUnitLuck.
/// </summary>
public class UpdateUpgradeUnitLuckItem : BaseItem
{
  public int luck;

  public override int NeedQuantity
  {
    get
    {
      return 1;
    }
  }

  public override string LblColor
  {
    get
    {
      return "ffffff";
    }
  }

  public override string LblOutLine
  {
    get
    {
      return "175375";
    }
  }
}
