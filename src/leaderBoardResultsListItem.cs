/*
 * Row for one finished tournament. Assigning Data stores the value and fills the labels, and a
 * click raises clickItemHandler with that same data.
 */
using System;
using UnityEngine;
using PrivetorUtilities;

public class LeaderBoardResultsListItem : ListItem
{
	public static string TypeName = "leaderBoardResultsListItem";
	
	public UILabel title;
	public UILabel description;
	public UISprite arrow;
	
	public event EventHandler<ListItem.ItemEventArgs> clickItemHandler;
	
	public override string Type 
	{
		get
		{
			return TypeName;
		}
	}
	
	public override object Data
	{
		get { return this.data; }
		set {
			data = value;
			SetData(data as TournamentResultsResponseVO.ResultsItem);
		}
	}
	
	void Awake()
	{
		arrow.gameObject.SetActive(false);
	}
	
	public void SetData(TournamentResultsResponseVO.ResultsItem vo)
	{
		// start_time and end_time are Unix seconds, shown as a month/day range such as
		// 03/01-03/07.
		var startTime	=	Convert.ToInt32(vo.times["start_time"]);
		var endTime		=	Convert.ToInt32(vo.times["end_time"]);
		title.text		=	Utils.FromUnixTime(startTime).ToString("MM/dd") + "-" + Utils.FromUnixTime(endTime).ToString("MM/dd");
		description.text =	vo.title;
	}
	
	/// <summary>
	/// Does nothing when no handler is subscribed.
	/// </summary>
	public void ClickItem()
	{
		if (clickItemHandler != null)
		clickItemHandler(this, new ItemEventArgs(data, 1));
	}
}
