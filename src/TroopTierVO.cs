/*
 * One troop tier group with its troops, fold state and item height.
 */
using System.Collections.Generic;

public class TroopTierVO
{
  public const float height_default = 220f;
  public const int special_tier = 1;
  public int tier;
  public List<TroopManifestVO> items;
  public bool bFolded;
  /// <summary>
  /// Starts at the same 220 as height_default.
  /// </summary>
  public float item_height = 220f;

  public TroopTierVO(int _tier, List<TroopManifestVO> _items, bool _bFolded = false)
  {
    this.tier = _tier;
    this.items = _items;
    // Tier 1 (the value of special_tier) is never folded, whatever _bFolded says.
    this.bFolded = this.tier != 1 ? _bFolded : false;
  }

  public static string KeyName
  {
    get
    {
      // The localized tier label with a trailing space, so a tier number can follow.
      return PrivetorUtilities.DI18n.T("troop.tier") + " ";
    }
  }
}
