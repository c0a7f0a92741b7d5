using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rewards of the running tournament: its description, a reward band for each rank range,
/// the score milestones (when the tournament has them) and, for an alliance tournament, the
/// alliance's power.
/// </summary>
public class TournamentRewardDetail : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public UIGrid grid;
	public TournamentRewardGroup rewardGroupTemplate;
	public TournamentRewardScoreGroup scoreGroup;
	public TournamentAlliancePower tournamentAlliancePower;

	private readonly List<GameObject> groups = new List<GameObject>();
	private TournamentResponseVO shown;
	private TournamentRewardGroup scorePrize;

	/// <summary>
	/// index picks one reward band; -1 shows them all.
	/// </summary>
	public void UpdateContent(TournamentResponse vo, int index)
	{
		foreach (GameObject group in groups)
		{
			Destroy(group);
		}
		groups.Clear();
		scorePrize = null;
		if (vo == null || vo.tournament == null)
		{
			return;
		}
		TournamentResponseVO tournament = vo.tournament;
		shown = tournament;
		titleLabel.text = tournament.title;
		descriptionLabel.text = tournament.description;

		if (tournament.rewards != null)
		{
			for (int i = 0; i < tournament.rewards.Count; i++)
			{
				if (index >= 0 && i != index)
				{
					continue;
				}
				TournamentRewardGroup group = Instantiate(rewardGroupTemplate) as TournamentRewardGroup;
				group.transform.parent = grid.transform;
				group.transform.localScale = Vector3.one;
				group.UpdateContent(tournament.rewards[i]);
				groups.Add(group.gameObject);
			}
		}
		grid.Reposition();

		bool hasScore = tournament.progress_enable && tournament.self != null && tournament.progress_prize != null && tournament.progress_prize.Count > 0;
		scoreGroup.gameObject.SetActive(hasScore);
		// The bar and its markers are filled once an opening; a marker tapped shows its milestone's
		// prize.
		if (hasScore && scoreGroup.OpenDetailsHandler == null)
		{
			scoreGroup.OpenDetailsHandler = ShowScorePrize;
			scoreGroup.UpdateData(vo);
		}

		tournamentAlliancePower.gameObject.SetActive(tournament.tournament_type == TournamentResponseVO.TOURNAMENT_TYPE_ALLIANCE_MIGHT_GROWTH
			|| tournament.tournament_type == TournamentResponseVO.TOURNAMENT_TYPE_ALLIANCE_TROOP_TRAINING);
	}

	/// <summary>
	/// The prize of the milestone needing needPoint (of the tournament shown), after the reward bands
	/// in place of the one shown before.
	/// </summary>
	private void ShowScorePrize(int needPoint)
	{
		if (scorePrize != null)
		{
			groups.Remove(scorePrize.gameObject);
			Destroy(scorePrize.gameObject);
		}
		scorePrize = Instantiate(rewardGroupTemplate) as TournamentRewardGroup;
		scorePrize.transform.parent = grid.transform;
		scorePrize.transform.localScale = Vector3.one;
		scorePrize.UpdateContentScore(shown.progress_prize.Find(prize => prize.need_point == needPoint));
		groups.Add(scorePrize.gameObject);
		grid.Reposition();
	}
}
