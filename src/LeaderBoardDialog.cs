/*
 * Sets up the leaderboard dialog's tabs on Awake. The category tab is added only when the
 * GLORY_POINT feature flag is off, and hidden otherwise. The tournament and results tabs are
 * always added after it, in that order.
 */
using UnityEngine;
using PrivetorUtilities;

public class LeaderBoardDialog : MonoBehaviour
{
	/// <summary>
	/// Tab keys given to AddPage; LeaderBoardMightPage.SelectFilter checks the current tab against
	/// these same literal strings.
	/// </summary>
	public const	string	LEADERBOARD_TAB	=	"Leaderboards";
	public const	string	TOURNAMENT_TAB	=	"Tournament";
	public const	string	RESULT_TAB	=	"Result";
	
	public TabPanel tab;
	public LeaderBoardTypeSwapPanel leaderBoardTypeSwapPanel;
	public TournamentSwapPanel tournamentSwapPanel;
	public LeaderBoardResultsSwapPanel resultsSwapPanel;
	
	void Awake ()
	{
		if (ApplicationVO.CheckFeatureFlag(ApplicationVO.EFeatureID.GLORY_POINT))
		{
			leaderBoardTypeSwapPanel.gameObject.SetActive(false);
		}
		else
		{
			leaderBoardTypeSwapPanel.gameObject.SetActive(true);
			tab.AddPage (LEADERBOARD_TAB, DI18n.T("dialogs.tab.leaderboards"), leaderBoardTypeSwapPanel.gameObject);
		}
		
		tab.AddPage (TOURNAMENT_TAB, DI18n.T("dialogs.tab.tournament"), tournamentSwapPanel.gameObject);
		tab.AddPage (RESULT_TAB, DI18n.T("dialogs.tab.tournament-results"), resultsSwapPanel.gameObject);
	}
}
