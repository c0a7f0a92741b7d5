using System;
using System.Collections.Generic;

/// <summary>
/// The standings of the running tournament: the ranking page of the leaderboards filled from a
/// tournament, with a button to its rewards.
/// </summary>
public class TournamentPanel : LeaderBoardMightPage
{
	public Action openDetailHandler;

	public void UpdateList(List<LeaderBoardPlayerVO> list, TournamentResponse vo)
	{
		TournamentUpdateList(list, vo);
	}

	public void OnRewardsClicked()
	{
		if (openDetailHandler != null)
		{
			openDetailHandler();
		}
	}
}
