/// <summary>
/// Info describes the other party of a transport report. When IsAttacker is true it names the
/// defender, with level and x,y location; otherwise it names the attacker.
/// </summary>
public class TransportReportVO : BaseReportVO
{
  public string Info
  {
    get
    {
      if (this.IsAttacker)
        return string.Format("To {0} Level {1} ({2}, {3})", this.defender.name, this.defender.player_level, this.defender.location.x, this.defender.location.y);
      return string.Format("From {0} Level {1} ({2}, {3})", this.attacker.name, this.attacker.player_level, this.attacker.location.x, this.attacker.location.y);
    }
  }
}
