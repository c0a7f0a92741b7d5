/*
 * Lists past tournament results. Start sets the fixed title and the no-data text, and Open hides
 * the tip. UpdateList clears the table when page 1 of a response arrives and shows the tip only
 * for an empty list. Data just stores whatever the page host assigns.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PrivetorUtilities;

public class LeaderBoardResultsList : MonoBehaviour, IUIPage
{
	public UILabel title;
	public UILabel tip;
	public TableView tableView;
	public LeaderBoardResultsListItem LeaderBoardResultsListItemTemplate;
	public TableViewItemMore LeaderBoardListItemMoreTemplate;
	/// <summary>
	/// Static, so one value is shared by every instance.
	/// </summary>
	public static string currentTournamentId;
	
	public event EventHandler OpeningComplete;
	
	public event EventHandler ClosingComplete;
	
	public event EventHandler GoBack;
	
	object data;
	
	void Start()
	{
		tip.text = DI18n.T("common.no-data");
		title.text = DI18n.T("dialogs.tournament.results-title");
	}
	
	public void  UpdateList(List<TournamentResultsResponseVO.ResultsItem> list, TournamentResultsResponse vo)
	{
		if (vo.tournaments.tournament_params.page == 1)
		{
			tableView.RemoveAll(true);
		}
		
		if (list.Count == 0)
		{
			tip.gameObject.SetActive(true);
		}
		else
		{
			tip.gameObject.SetActive(false);
		}
	}
	
	public virtual object Data
	{
		get
		{
			return data;
		}
		set
		{
			data = value;
		}
	}
	
	public virtual void Open( )
	{
		tip.gameObject.SetActive(false);
	}
	
	public virtual void Close( )
	{
	}
}
