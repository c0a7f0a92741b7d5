/// <summary>
/// Wraps one item manifest entry for display. Owned looks up the player's quantity by the item's
/// name, and SmallIco adds "_small" to the icon name. NeedQuantity 1 and empty label colours are
/// defaults that subclasses override.
/// </summary>
public class BaseItem
{
  public ItemManifestVO item;

  public virtual int Owned
  {
    get
    {
      return PlayerProxy.Instance.PlayerVO.GetItemQuantity(item.name);
    }
  }

  public string SmallIco
  {
    get
    {
      return this.item.icon + "_small";
    }
  }

  public virtual int NeedQuantity
  {
    get
    {
      return 1;
    }
  }

  public virtual string LblColor
  {
    get
    {
      return string.Empty;
    }
  }

  public virtual string LblOutLine
  {
    get
    {
      return string.Empty;
    }
  }
}
