/*
 * Adds the leaderboard type swap panel's object as a page of the tab panel when the dialog wakes.
 */
using PrivetorUtilities;
using UnityEngine;

public class GloryLeaderBoardDialog : MonoBehaviour
{
	public const string LEADERBOARD_TAB = "GloryLeaderboards";
	public TabPanel tab;
	public LeaderBoardTypeSwapPanel leaderBoardTypeSwapPanel;

	void Awake()
	{
		// Awake runs once per instance, so this page is added only once for each dialog.
		tab.AddPage(LEADERBOARD_TAB, DI18n.T("dialogs.tab.leaderboards"), leaderBoardTypeSwapPanel.gameObject);
	}
}
