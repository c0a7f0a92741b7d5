/*
 * Tournament results response: a page of result entries plus paging data.
 */
using System.Collections.Generic;

public class TournamentResultsResponse
{
  public TournamentResultsResponseVO tournaments;
}

public class TournamentResultsResponseVO
{
  public List<ResultsItem> list;
  public TournamentResultsResponseVO.ParamsResult tournament_params;

  public class ResultsItem
  {
    public string id;
    public string title;
    public Dictionary<string, object> times;
  }

  /// <summary>
  /// Current page number and total page count for the results list.
  /// </summary>
  public class ParamsResult
  {
    public int page;
    public int total_page;
  }
}
