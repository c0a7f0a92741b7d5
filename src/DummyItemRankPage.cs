using UnityEngine;

/// <summary>
/// The ranking of a dummy-item event: the ranks table, the player's own rank below it and the five
/// dummy items of the event with their points.
/// </summary>
public class DummyItemRankPage : MonoBehaviour
{
	public TableView tvRanks;
	public DummyItemRankItem rankItemTemplate;
	public float rankItemHeight = 60f;
	public GameObject selfRank;
	public DummyItemRankItem selfRankItem;
	public DummyItemRankPageDummyItem dummyItemTemplate;
	public GameObject[] items;
}
