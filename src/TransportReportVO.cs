public class TransportReportVO : BaseReportVO
{
  /// <summary>
  /// Attacker sees "To" the defender; otherwise "From" the attacker, e.g. "To Bob Level 5 (10,
  /// 20)".
  /// </summary>
  public string Info
  {
    get
    {
      if (this.IsAttacker)
        return string.Format("To {0} Level {1} ({2}, {3})", (object) this.defender.name, (object) this.defender.player_level, (object) this.defender.location.x, (object) this.defender.location.y);
      return string.Format("From {0} Level {1} ({2}, {3})", (object) this.attacker.name, (object) this.attacker.player_level, (object) this.attacker.location.x, (object) this.attacker.location.y);
    }
  }
}
