/// <summary>
/// Response wrapper holding one tournament payload.
/// </summary>
public class TournamentResponse : BaseVO
{
  public TournamentResponseVO tournament;
}
