using UnityEngine;

/// <summary>
/// One row of a dummy-item event ranking: rank, player, alliance and points. The player's own row
/// (IsSelfRank) is highlighted.
/// </summary>
public class DummyItemRankItem : ListItem
{
	public new static string TypeName = "DummyItemRankItem";

	public UILabel lblRank;
	public UILabel lblName;
	public UILabel lblAlliance;
	public UILabel lblPoint;
	public GameObject selfBg;

	public bool IsSelfRank;

	public override string Type
	{
		get { return TypeName; }
	}

	public void SetData(DummyItemProxy.RankResponseVO.RankVO vo)
	{
		Data = vo;
		lblRank.text = vo.rank > 0 ? vo.rank.ToString() : "-";
		lblName.text = vo.name;
		lblAlliance.text = vo.alliance_name ?? string.Empty;
		lblPoint.text = PrivetorUtilities.Utils.FormattedNumber(vo.point);
		selfBg.SetActive(IsSelfRank);
	}
}
