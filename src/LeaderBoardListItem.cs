using System;
using UnityEngine;
using PrivetorUtilities;

/// <summary>
/// One player (or alliance) row of a leaderboard: rank, name, alliance (or realm, in a cross-realm
/// tournament), the might gained or the score, and the image of a top rank. A click passes the
/// row's LeaderBoardPlayerVO to clickItemHandler.
/// </summary>
public class LeaderBoardListItem : ListItem
{
	public new static string TypeName = "LeaderBoardListItem";

	public UILabel numberLabel;
	public UILabel nameLabel;
	public UILabel allianceLabel;
	public UILabel gainLabel;
	public UISprite image;
	public GameObject arrow;
	public GameObject line;

	/// <summary>
	/// In a cross-realm tournament the alliance column shows the player's realm.
	/// </summary>
	public bool Cross_realm;

	public event EventHandler<ItemEventArgs> clickItemHandler;

	public override string Type
	{
		get { return TypeName; }
	}

	public override object Data
	{
		get { return data; }
		set
		{
			data = value;
			SetData(data as LeaderBoardPlayerVO);
		}
	}

	public void SetData(LeaderBoardPlayerVO vo)
	{
		if (vo == null)
		{
			return;
		}
		numberLabel.text = vo.rank;
		nameLabel.text = vo.name;
		allianceLabel.text = Cross_realm ? vo.realm_name : vo.alliance_name;
		gainLabel.text = Utils.FormattedNumber(vo.might_change);
		image.gameObject.SetActive(vo.showImage);
		arrow.SetActive(clickItemHandler != null);
		line.SetActive(true);
	}

	/// <summary>
	/// A score tournament shows no alliance: the score takes the alliance column's place.
	/// </summary>
	public void ChangePosition()
	{
		allianceLabel.gameObject.SetActive(false);
		Vector3 position = gainLabel.transform.localPosition;
		position.x = allianceLabel.transform.localPosition.x;
		gainLabel.transform.localPosition = position;
	}

	public void ClickItem()
	{
		if (clickItemHandler != null)
		{
			clickItemHandler(this, new ItemEventArgs(data, ItemType.CLICK));
		}
	}
}
