using System;
using UnityEngine;

/// <summary>
/// The tournament tab: page 0 the standings of the running tournament, page 1 its rewards and
/// the alliance power. Opening the rewards page calls openDetailHandler (which loads the alliance
/// power).
/// </summary>
public class TournamentSwapPanel : SliderSwapPanel
{
	public TournamentPanel tournamentPanelPrefab;
	public TournamentRewardDetail tournamentRewardDetailPrefab;

	public TournamentPanel tournamentPanel;
	public TournamentRewardDetail tournamentRewardDetail;

	public Action openDetailHandler;

	public override void Awake()
	{
		base.Awake();

		if (Application.isPlaying)
		{
			tournamentPanel = Instantiate(tournamentPanelPrefab) as TournamentPanel;
			tournamentRewardDetail = Instantiate(tournamentRewardDetailPrefab) as TournamentRewardDetail;

			AddPageAt(0, "tournamentPanel", tournamentPanel.gameObject);
			AddPageAt(1, "tournamentRewardDetail", tournamentRewardDetail.gameObject);
			tournamentPanel.openDetailHandler = OpenDetail;
		}
	}

	public void OpenDetail()
	{
		OpenPageAt(1, null);
		if (openDetailHandler != null)
		{
			openDetailHandler();
		}
	}
}
