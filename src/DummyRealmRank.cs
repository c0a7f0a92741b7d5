using UnityEngine;

/// <summary>
/// The realm ranking of an exclusive dummy-item event that has ended: the ranks table and the
/// player's own rank, or a note when nobody ranked.
/// </summary>
public class DummyRealmRank : MonoBehaviour
{
	public TableView tvRanks;
	public UILabel lblNoData;
	public DummyItemRankItem rankItemTemplate;
	public float rankItemHeight = 60f;
	public GameObject selfRank;
	public DummyItemRankItem selfRankItem;
}
