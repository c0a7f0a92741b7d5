using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rewards of a dummy-item event's ranking: a reward band for each rank range.
/// </summary>
public class DummyItemRewardPage : MonoBehaviour
{
	public UIGrid grid;
	public TournamentRewardGroup rewardGroupTemplate;

	private readonly List<GameObject> groups = new List<GameObject>();

	public void SetData(List<TournamentRewardVO> rewards)
	{
		foreach (GameObject group in groups)
		{
			Destroy(group);
		}
		groups.Clear();
		foreach (TournamentRewardVO reward in rewards)
		{
			TournamentRewardGroup group = Instantiate(rewardGroupTemplate) as TournamentRewardGroup;
			group.transform.parent = grid.transform;
			group.transform.localScale = Vector3.one;
			group.UpdateContent(reward);
			groups.Add(group.gameObject);
		}
		grid.Reposition();
	}
}
