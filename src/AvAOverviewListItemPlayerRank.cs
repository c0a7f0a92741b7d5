/*
 * Fills one player ranking row with rank, name and score, and sets the flag only when m_data has
 * one, otherwise leaving FlagView as it was.
 */
using UnityEngine;
using PrivetorUtilities;

public class AvAOverviewListItemPlayerRank : DListItem 
{
	public UILabel Rank;
	public UILabel Name;
	public UILabel Score;
	public AllianceFlagView FlagView;

	public AvAProxy.OverviewPlayerRank m_data; 

	public static string TypeName = "AvAOverviewListItemPlayerRank";

	public override string Type
	{
		get	{ return TypeName; }
	}
	
	protected override void Awake()
	{
		base.Awake();
	}

	public override void UpdateContent()
	{
		base.UpdateContent();
		AvAProxy.OverviewPlayerRank data = m_data;
		Rank.text = "" + data.m_rank;
		Name.text = data.m_name;
		Score.text = "" + data.m_score;
		
		if(data.m_flag != null) 
		{
			FlagView.SetFlag(data.m_flag);
		}
	}
}
