/*
 * Keeps four paged, cached lists for leaderboard screens: the general leaderboard, the current
 * tournament, tournament results, and one tournament's standings fetched by id. Each Load method
 * works the same way. Page 1 clears its cache and page counter. A page beyond the last response's
 * total_page, or equal to the page last requested, is dropped. Otherwise the method sends a GET
 * through DServerConnection. The matching Handle callback stores the response as the latest VO,
 * appends its list to the cache, and notifies listeners with the whole accumulated list. Pages are
 * therefore expected to be requested in order, starting at 1.
 */
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class LeaderBoardProxy : Proxy {
	public new const string NAME = "LeaderBoardProxy";
	
	/// <summary>
	/// Each cache grows by one page per response and is only emptied when page 1 is requested
	/// again.
	/// </summary>
	public List<LeaderBoardPlayerVO> cachedList = null;
	public List<LeaderBoardPlayerVO> tournamentCachedList = null;
	public List<TournamentResultsResponseVO.ResultsItem> resultsCachedList = null;
	public List<LeaderBoardPlayerVO> resultsTournamentCachedList = null;
	
	/// <summary>
	/// Latest responses feed the total_page bound in the Load methods and the cross-realm checks;
	/// they stay null until the first response of their kind arrives.
	/// </summary>
	public LeaderBoardResponse latestVO = null;
	public TournamentResponse tournamentLatestVO = null;
	public TournamentResultsResponse resultsLatestVO = null;
	public TournamentResponse resultsTournamentLatestVO = null;
	
	/// <summary>
	/// Page last requested for each list, set before the response arrives, so a repeat call for the
	/// same page while it is still pending is also dropped.
	/// </summary>
	public int tempPage;
	public int tournamentTempPage;
	public int resultsTempPage;
	public int resultsTournamentTempPage;

	public LeaderBoardProxy():base(NAME) {
		cachedList = new List<LeaderBoardPlayerVO>();
		tournamentCachedList = new List<LeaderBoardPlayerVO>();
		resultsCachedList = new List<TournamentResultsResponseVO.ResultsItem>();
		resultsTournamentCachedList = new List<LeaderBoardPlayerVO>();
	}

	public void LoadLeaderBoardList(string type, int page, int count, string timeFrame, string filterBy, string _from, bool screenLoadingFlag = true) {
		// Trace with total_page 3 and calls for pages 1, 2, 2 and 4: page 1 clears and fetches,
		// page 2 fetches, the second page 2 returns because tempPage is 2, and page 4 returns
		// because 4 > 3.
		if (page == 1){
			cachedList.Clear();
			// Resetting to 0 guarantees the page-1 request passes the duplicate check below, even
			// right after an earlier page 1.
			tempPage = 0;
		}
		else if (latestVO != null && page > latestVO.leaderboard.leaderboard_params.total_page)
		{
			return;
		}
		
		if(page == tempPage)
		{
			return;
		}
		tempPage = page;
		
		IDictionary<string, string> wwwParams = new Dictionary<string, string>();
			wwwParams.Add("leaderboard_type", type);
			// Numbers are sent as text; concatenating with string.Empty converts the int.
			wwwParams.Add("page", page + string.Empty);
			wwwParams.Add("count", count + string.Empty);
			wwwParams.Add("time_frame", timeFrame);
			wwwParams.Add("filter_by", filterBy);
			wwwParams.Add("from", _from);
		DServerConnection.instance.Get<LeaderBoardResponse>("leaderboards.json", wwwParams, HandleLoadListFinish, null, screenLoadingFlag, true, false);
	}
	
	private void HandleLoadListFinish(LeaderBoardResponse vo){		
		latestVO = vo;
		// A response with a null list still replaces latestVO and still sends the notification,
		// carrying the unchanged cache.
		if (vo.leaderboard.list != null)
        {
			cachedList.AddRange(vo.leaderboard.list);	
		}
		// The notification carries the full cache, not just the new page, so listeners can redraw
		// the whole list.
		SendNotification("updateLeaderBoard", cachedList);
	}
	
	
	public void LoadTournamentList(int page, int count, bool screenLoadingFlag = true)
	{
		if(page == 1){
			tournamentCachedList.Clear();
			tournamentTempPage = 0;
		}
		else if (tournamentLatestVO != null && page > tournamentLatestVO.tournament.tournament_params.total_page)
		{
			return;
		}
		
		if(page == tournamentTempPage)
		{
			return;
		}
		
		tournamentTempPage = page;
		
		IDictionary<string, string> wwwParams = new Dictionary<string, string>();
			wwwParams.Add("page", page+string.Empty);
			wwwParams.Add("count", count+string.Empty);
		
		DServerConnection.instance.Get<TournamentResponse>("tournaments", wwwParams, HandleLoadTournamentListFinish, null, screenLoadingFlag, true, false);
	}
	
	private void HandleLoadTournamentListFinish(TournamentResponse vo){
		tournamentLatestVO = vo;
		if (vo.tournament.list != null)
        {
			tournamentCachedList.AddRange(vo.tournament.list);	
		}
		
		// An id of -1 marks no active tournament here, so the cross-realm notification fires only
		// for a real tournament flagged cross_realm.
		if(vo.tournament.id != -1 && vo.tournament.cross_realm)
		{
			SendNotification("crossTournamentOpened");
		}
		
		SendNotification("updateTournament", tournamentCachedList);
	}
	
	public bool IsCrossServerTournament()
	{
		// Gives the same answer as the check in HandleLoadTournamentListFinish, but is read on
		// demand from the last response; it is false before any tournament response.
		return tournamentLatestVO != null && tournamentLatestVO.tournament.id != -1 && tournamentLatestVO.tournament.cross_realm;
	}
	
	
	public bool IsCrossServerResultsTournament()
	{
		return resultsTournamentLatestVO != null && resultsTournamentLatestVO.tournament.id != -1 && resultsTournamentLatestVO.tournament.cross_realm;
	}
	
	
	public void LoadResultsList(int page, int count, bool screenLoadingFlag = true)
	{
		if(page == 1){
			resultsCachedList.Clear();
			resultsTempPage = 0;
		}
		else if (resultsLatestVO != null && page > resultsLatestVO.tournaments.tournament_params.total_page)
		{
			return;
		}
		
		if(page == resultsTempPage)
		{
			return;
		}
		resultsTempPage = page;
		
		IDictionary<string, string> wwwParams = new Dictionary<string, string>();
			wwwParams.Add("page", page+string.Empty);
			wwwParams.Add("count", count+string.Empty);
		DServerConnection.instance.Get<TournamentResultsResponse>("tournaments/results", wwwParams, HandleLoadResultsListFinish, null, screenLoadingFlag, true, false);
	}

	private void HandleLoadResultsListFinish(TournamentResultsResponse vo){
		resultsLatestVO = vo;
		if (vo.tournaments.list != null)
        {
			resultsCachedList.AddRange(vo.tournaments.list);
		}
		SendNotification("updateTournamentResults", resultsCachedList);
	}
	
	public void LoadTournamentById(string id, int page, int count, string filterBy, bool screenLoadingFlag = true)
	{
		if(page == 1){
			resultsTournamentCachedList.Clear();
			resultsTournamentTempPage = 0;
		}
		else if (resultsTournamentLatestVO != null && page > resultsTournamentLatestVO.tournament.tournament_params.total_page)
		{
			return;
		}
		
		if(page == resultsTournamentTempPage)
		{
			return;
		}
		resultsTournamentTempPage = page;
		
		IDictionary<string, string> wwwParams = new Dictionary<string, string>();
			wwwParams.Add("page", page+string.Empty);
			wwwParams.Add("count", count+string.Empty);
			wwwParams.Add("filter_by", filterBy);
		// The tournament id is appended to the path, so one proxy method serves every tournament's
		// standings.
		DServerConnection.instance.Get<TournamentResponse>("tournaments/" + id, wwwParams, HandleLoadResultsTournamentListFinish, null, screenLoadingFlag, true, false);
	}

	private void HandleLoadResultsTournamentListFinish(TournamentResponse vo){
		resultsTournamentLatestVO = vo;
		if (vo.tournament.list != null)
        {
			resultsTournamentCachedList.AddRange(vo.tournament.list);
		}
		SendNotification("updateResultsTournament", resultsTournamentCachedList);
	}
	
	/// <summary>
	/// Only acts on an alliance-might-growth tournament, and reads tournamentLatestVO, so
	/// LoadTournamentList must have completed first. It fetches one fixed page of 120 entries
	/// outside the paging and caching used above.
	/// </summary>
	public void LoadAlliancePowerTournament(){
		if(tournamentLatestVO.tournament.tournament_type !=TournamentResponseVO.TOURNAMENT_TYPE_ALLIANCE_MIGHT_GROWTH){
			return;
		}
		
		IDictionary<string, string> wwwParams = new Dictionary<string, string>();
			wwwParams.Add("page", "1");
			wwwParams.Add("count", "120");
			wwwParams.Add("filter_by", "2");
		
		DServerConnection.instance.Get<TournamentResponse>("tournaments/" + tournamentLatestVO.tournament.id, wwwParams, HandleLoadAlliancePowerComplete, null, true, true, false);
	}
	
	/// <summary>
	/// The result is not cached; listeners get the response's tournament object directly.
	/// </summary>
	private void HandleLoadAlliancePowerComplete(TournamentResponse vo){
		SendNotification("updateAlliancePowerTournament", vo.tournament);
	}
	
}
