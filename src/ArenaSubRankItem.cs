/*
 * Displays one arena ranking row from a RankVO assigned through Data: the rank, a rank icon,
 * player and optional alliance name, level and might. Rank 0 shows a no-value text, and a missing
 * icon falls back to a default sprite name. Assigning Data redoes all text and layout, so a reused
 * row is fully redrawn.
 */
using System;
using UnityEngine;

public class ArenaSubRankItem : ListItem
{
	public class RankVO
	{
		public int rank;
		
		public string rankicon;
		
		public string playername;
		
		public string alliancename;
		
		public int playerrank;
		
		public long might;
	}

	public static string TypeName = "ArenaSubRankItem";
	
	public UILabel lblRank;
	
	public UISprite rankIcon;
	
	public UILabel lblPlayerName;
	
	public UILabel lblAllianceName;
	
	public UILabel lblPlayerRank;
	
	public UILabel lblMightLabel;
	
	public UILabel lblMight;

	public RankVO vo;

	public override string Type
	{
		get
		{
			return TypeName;
		}
	}

	public override object Data
	{
		get
		{
			return base.Data;
		}
		set
		{
			base.Data = value;
			vo = (value as RankVO);
			if (vo.rank == 0)
			{
				lblRank.text = PrivetorUtilities.DI18n.T("common.no-value");
			}
			else
			{
				lblRank.text = Convert.ToString(vo.rank);
			}
			if (vo.rankicon == null)
			{
				rankIcon.spriteName = "rank0";
			}
			else
			{
				rankIcon.spriteName = vo.rankicon;
			}
			lblPlayerName.text = vo.playername;
			// The player name's y is -18 when the alliance line is shown and -37 when it is
			// hidden; x and z keep their current values.
			if (vo.alliancename != null)
			{
				lblPlayerName.transform.localPosition = new Vector3(lblPlayerName.transform.localPosition.x, -18f, lblPlayerName.transform.localPosition.z);
				lblAllianceName.text = "(" + vo.alliancename + ")";
				lblAllianceName.gameObject.SetActive(true);
			}
			else
			{
				lblAllianceName.gameObject.SetActive(false);
				lblPlayerName.transform.localPosition = new Vector3(lblPlayerName.transform.localPosition.x, -37f, lblPlayerName.transform.localPosition.z);
			}
			lblPlayerRank.text = PrivetorUtilities.DI18n.T("common.level-abbreviation") + vo.playerrank;
			lblMight.text = Convert.ToString(vo.might);
			// The might value starts 10 past the right edge of its caption, as measured by
			// Utils.Size, e.g. caption at x 50 with width 80 puts it at x 140.
			float x = lblMightLabel.transform.localPosition.x + PrivetorUtilities.Utils.Size(lblMightLabel).x + 10f;
			lblMight.transform.localPosition = new Vector3(x, lblMight.transform.localPosition.y, lblMight.transform.localPosition.z);
		}
	}
}
