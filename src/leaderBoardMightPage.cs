/*
 * Shows one page of leaderboard or tournament rankings, with headers, a pinned row for the local
 * player, a player/alliance filter combo and time labels. Awake clones the row template as the
 * self row and fills the fixed labels. UpdateList and TournamentUpdateList then refill the headers
 * and self row from a server response, clearing the table when page 1 arrives. SelectFilter turns
 * a combo choice into a filter key and reports it through selectHandler.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PrivetorUtilities;

public class LeaderBoardMightPage : BasicUIPage
{
	public UIPopupList combox;
	/// <summary>
	/// Called with FILTER_PLAYER or FILTER_ALLIANCE when the combo selection changes.
	/// </summary>
	public delegate	void SelectCombox(string s);
	public SelectCombox selectHandler; 
	public LeaderBoardListItem selfItem;
	public string selectFilter;
	public UILabel tip;
	
	public UILabel numberLabel;
	public UILabel gainLabel;
	
	/// <summary>
	/// Selects the gain column header: gain/loss when true, gain alone when false. The score
	/// tournament types override it.
	/// </summary>
	public bool GainLoss = true;
	
	/// <summary>
	/// Init sets this while it assigns the combo selection, so SelectFilter skips selectHandler for
	/// that change.
	/// </summary>
	public bool justInitComboxLabel; //to fix init display Alliance bug
	public UISprite bg;
	
	public LeaderBoardListItem LeaderBoardListItemTemplate;
	public TableViewItemMore LeaderBoardListItemMoreTemplate;
	public TableView tableView;
	public UILabel title;
	public UILabel endTime;
	public UILabel lastUpdateTime;
	
	//alliane realm
	public UILabel allianceLabel;
	public UILabel realmLabel;
	public GameObject line;
	
	void Awake()
	{
		// The self row is a separate clone of the row template. It is parented to this page rather
		// than the table, with its separator hidden and darker text.
		selfItem = Instantiate(LeaderBoardListItemTemplate) as LeaderBoardListItem;
		
		var scale = selfItem.transform.localScale;
		selfItem.line.gameObject.SetActive(false);
		selfItem.transform.parent = transform;
		selfItem.transform.localScale = scale;
		// Placed below the bg sprite at its local y minus its y scale: bg at y -40 with y scale
		// 300 gives y -340. Each data update applies this position again.
		selfItem.transform.localPosition = new Vector3(27f, bg.transform.localPosition.y - bg.transform.localScale.y, 0f);
		selfItem.nameLabel.color = Color.black;
		selfItem.allianceLabel.color = new Color(0.314f, 0.188f, 0.094f); // color 502f18
		selfItem.numberLabel.color = Color.black; 
		selfItem.gainLabel.color = Color.black;
		
		selectFilter = LeaderBoardResponse.FILTER_PLAYER;
		
		tip.gameObject.SetActive(false);
		
		combox.items.Clear();
		combox.items.Add(DI18n.T("common.player"));
		combox.items.Add(DI18n.T("common.alliance"));
		
		numberLabel.text = DI18n.T("common.number-abbreviation");
		gainLabel.text = GainLoss ? DI18n.T("common.gain-loss") : DI18n.T("common.gain");
		allianceLabel.text = DI18n.T("common.alliance");
		tip.text = DI18n.T("common.no-data");
		title.text = string.Empty;
		realmLabel.text = DI18n.T("common.realm");
	}
	
	/// <summary>
	/// Keeps the combo's alliance entry, which is always at index 1, in step with the flag. It is
	/// removed when the flag is false and the entry is present, and added again when the flag is
	/// true and the entry is absent.
	/// </summary>
	public void SetCombox(bool alliance)
	{
		if (combox.items.Count > 1)
		{
			if (!alliance)
				combox.items.RemoveAt(1);
		}
		else
		{
			if (alliance)
				combox.items.Add(DI18n.T("common.alliance"));
		}
	}
	
	public void  UpdateList(List<LeaderBoardPlayerVO> list,LeaderBoardResponse vo)
	{
		
		// When the response has no leaderboard params, the method only logs and blanks the time
		// labels; the table and the self row are left as they were.
		if (vo == null || vo.leaderboard == null || vo.leaderboard.leaderboard_params == null)
		{
			Debuger.LogError("No corrent leaderboard response from server!");
			lastUpdateTime.text = string.Empty;
			endTime.text = string.Empty;
			return;
		}
		
		gainLabel.text = GainLoss ? DI18n.T("common.gain-loss") : DI18n.T("common.gain");
		GetComponent<HelpButtonManager>().HelpButton.gameObject.SetActive(true);
		if (vo == null || vo.leaderboard == null || vo.leaderboard.leaderboard_params == null)
			return;
			
		//add when load first page should clear
		if (vo.leaderboard.leaderboard_params.page == 1)
		{
			tableView.RemoveAll(true);
		}
		
		selfItem.SetData(vo.leaderboard.self);
		if (list.Count == 0)
		{
			tip.gameObject.SetActive(true);
		}
		else
		{
			tip.gameObject.SetActive(false);
		}
		
		selfItem.transform.localPosition = new Vector3(27f, bg.transform.localPosition.y - bg.transform.localScale.y, 0f);
		
		// The times values are Unix seconds. end_time is shown as month/day, and last_update as an
		// elapsed time through FormatTime2.
		var time = 0;
		if (vo.leaderboard.leaderboard_params.times["end_time"] != null)
		{
			time = Convert.ToInt32(vo.leaderboard.leaderboard_params.times["end_time"]);
			endTime.text = DI18n.T("common.end") + ": " + Utils.FromUnixTime(time).ToString("MM/dd");
		}
		else
		{
			endTime.text = string.Empty;
		}
		if (vo.leaderboard.leaderboard_params.times["last_update"] != null)
		{
			time = Convert.ToInt32(vo.leaderboard.leaderboard_params.times["last_update"]);
			// Spanish puts the "ago" word before the duration; other languages put it after.
			if (GameSettings.getGameLanguage() == "es")
				lastUpdateTime.text = DI18n.T("common.last-update") + ": " + DI18n.T("common.ago") + " " + StringFormatter.FormatTime2(time);
			else
				lastUpdateTime.text = DI18n.T("common.last-update") + ": " + StringFormatter.FormatTime2(time) + " " + DI18n.T("common.ago");
		}
		else
		{
			lastUpdateTime.text = string.Empty;
		}
	}
	
	public void TournamentUpdateList(List<LeaderBoardPlayerVO> list, TournamentResponse vo)
	{
		GetComponent<HelpButtonManager>().HelpButton.gameObject.SetActive(false);
		if (vo.tournament.tournament_type == TournamentResponseVO.TOURNAMENT_TYPE_ALLIANCE_MIGHT_GROWTH || vo.tournament.tournament_type == TournamentResponseVO.TOURNAMENT_TYPE_ALLIANCE_TROOP_TRAINING) 
		{
			combox.gameObject.SetActive(false); 
		} 
		else 
		{
			combox.gameObject.SetActive(true);
		}
		
		//add when load first page should clear
		if (vo.tournament.tournament_params.page == 1)
		{
			tableView.RemoveAll(true);
		}
		
		title.text = vo.tournament.title;
		// The realm column and its divider show only for cross-realm tournaments. When there is no
		// self entry, their visibility is left unchanged.
		if (vo.tournament.self != null)
		{
			if (vo.tournament.cross_realm)
			{
				realmLabel.gameObject.SetActive(true);
				line.SetActive(true);
			}
			else
			{
				realmLabel.gameObject.SetActive(false);
				line.SetActive(false);
			}
		}
		selfItem.SetData(vo.tournament.self);
		if (list.Count == 0)
		{
			tip.gameObject.SetActive(true);
		}
		else
		{
			tip.gameObject.SetActive(false);
		}
		
		if (vo.tournament.tournament_type == TournamentResponseVO.TOURNAMENT_TYPE_TROOP_KILLS || vo.tournament.tournament_type == TournamentResponseVO.TOURNAMENT_TYPE_TROOP_TRAINING || vo.tournament.tournament_type == TournamentResponseVO.TOURNAMENT_TYPE_ALLIANCE_TROOP_TRAINING)
		{
			gainLabel.text = DI18n.T("common.score");
		}
		else
		{
			gainLabel.text = GainLoss ? DI18n.T("common.gain-loss") : DI18n.T("common.gain");
		}
		
		selfItem.transform.localPosition = new Vector3(27f, bg.transform.localPosition.y - bg.transform.localScale.y, 0f);
		var time = 0;
		// For tournaments, the endTime label holds the start date and the lastUpdateTime label
		// holds the end date.
		if (vo.tournament.tournament_params.times["start_time"] != null)
		{
			time = Convert.ToInt32(vo.tournament.tournament_params.times["start_time"]);
			endTime.text = DI18n.T("common.start") + ": " + Utils.FromUnixTime(time).ToString("MM/dd");
		}
		else
		{
			endTime.text = string.Empty;
		}
		if (vo.tournament.tournament_params.times["end_time"] != null)
		{
			time = Convert.ToInt32(vo.tournament.tournament_params.times["end_time"]);
			lastUpdateTime.text = DI18n.T("common.end") + ": " + Utils.FromUnixTime(time).ToString("MM/dd");
		}
		else
		{
			lastUpdateTime.text = string.Empty;
		}
	}
	
	public void SelectFilter()
	{
		// Only the leaderboard and result tabs react to the combo. A selection matching neither
		// entry keeps the previous filter, but that filter is still reported.
		if (LeaderBoardMediator.currentTab == "Leaderboards" || LeaderBoardMediator.currentTab == "Result")
		{
			if (combox.selection == DI18n.T("common.player"))
				selectFilter = LeaderBoardResponse.FILTER_PLAYER;
			else if (combox.selection == DI18n.T("common.alliance"))
				selectFilter = LeaderBoardResponse.FILTER_ALLIANCE;
			if (!justInitComboxLabel)
				selectHandler(selectFilter);
		}
	}
	
	public void Init()
	{
		justInitComboxLabel = true;
		combox.selection = DI18n.T("common.player");
		justInitComboxLabel = false;
	}
}
