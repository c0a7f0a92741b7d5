/*
 * Drives the reports tab of the alliance dialog. It keeps every report page downloaded so far in a
 * cache and builds the displayed list from it, either all reports or those of one category
 * relative to the player's alliance. A table shows that list plus an optional load-more row.
 * "openAllianceReportsDialog" resets the state and subscribes listeners. Opening the tab binds the
 * table once and forces a fresh download. Each "update_AVA_alliance_reports_report_data" appends a
 * page and rebuilds the shown list. A tapped report opens a battle-report dialog, downloading the
 * report only the first time its id is seen. A heartbeat refreshes the server-time label.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using PrivetorUtilities;
using UnityEngine;

public class AvAAllianceReportsMediator : Mediator
{
	public new const string NAME = "AvA_allianceReportsMediator";
	
	private DialogsProxy dialogProxy = null;
	
	private AvAAllianceReportsSwapPanel reportsTabPanel = null;
	
	private AvAAllianceDialog allianceDialog = null;
	
	/// <summary>
	/// Decides whether the table adds the load-more row. It is set from the size of the last page
	/// received.
	/// </summary>
	private bool has_more_reports;
	
	/// <summary>
	/// cacheReports holds all pages received since the last forced download. displayReports is the
	/// filtered view the table reads.
	/// </summary>
	private List<AvAAllianceReportsResponse.ReportItem> cacheReports;
	private List<AvAAllianceReportsResponse.ReportItem> displayReports;
	
	
	/// <summary>
	/// Type 0 shows every cached report. Any other value keeps only reports whose GetCategory for
	/// the player's alliance id equals it.
	/// </summary>
	private int currentReportType;
	
	/// <summary>
	/// Downloaded battle reports keyed by report_id. Nothing here clears it, so entries last as
	/// long as this mediator.
	/// </summary>
	private Dictionary<int, BattleReportVO> battleCache = new Dictionary<int, BattleReportVO>();
	
	public AvAAllianceReportsMediator () : base (NAME)
	{
	}
	
	public override void OnRegister()
	{
		base.OnRegister();
		
		dialogProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
	}
	
	public override IList<string> ListNotificationInterests()
	{
		IList<string> notifications = base.ListNotificationInterests();
		
		notifications.Add("openAllianceReportsDialog");
		notifications.Add("open_alliance_reports_tab");
		notifications.Add("open_alliance_reports_report_tab");
		notifications.Add("open_alliance_reports_request_tab");
		notifications.Add("update_AVA_alliance_reports_report_data");
		notifications.Add("heartBeatCmd");
		
		return notifications;
	}
	
	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		
		switch (notification.Name)
		{
		case "openAllianceReportsDialog":
			allianceDialog = notification.Body as AvAAllianceDialog;
			
			cacheReports = new List<AvAAllianceReportsResponse.ReportItem>();
			displayReports = new List<AvAAllianceReportsResponse.ReportItem>();
			currentReportType = 0;
			
			InitListeners();
			break;
		case "open_alliance_reports_tab":
			if (notification.Body != null)
			{
				// The table callbacks are bound only the first time a panel arrives. Later opens
				// reuse the stored panel and just switch to the report page.
				if (reportsTabPanel == null)
				{
					reportsTabPanel = notification.Body as AvAAllianceReportsSwapPanel;
					reportsTabPanel.allianceReportsTab.tableView.itemForRowAtIndexPath = CellOfReportList;
					reportsTabPanel.allianceReportsTab.tableView.numOfRows = GetReportTotalNum;
				}
				
				reportsTabPanel.tabPanel.OpenPage("allianceReport");
				SendNotification("open_alliance_reports_report_tab");
				
			}
			break;
		case "open_alliance_reports_report_tab":
			SearchAllianceReport(true);
			break;
			
		case "update_AVA_alliance_reports_report_data":
			if (notification.Body != null && reportsTabPanel != null)
			{
				AvAAllianceReportsResponse response = notification.Body as AvAAllianceReportsResponse;
				
				// A page of 20 or more reports is taken to mean more may follow. For example, 20
				// received sets the flag to true, while 7 or an empty page sets it to false. An
				// empty page adds nothing, but the shown list is still rebuilt.
				if (response.reports.Count > 0)
				{
					cacheReports.AddRange(response.reports);
					has_more_reports = response.reports.Count >= 20;
				}
				else
				{
					has_more_reports = false;
				}
				
				displayReports.Clear();
				
				if (cacheReports == null || cacheReports.Count == 0)
				{
					reportsTabPanel.allianceReportsTab.SetEmpty(true);
				}
				else
				{
					reportsTabPanel.allianceReportsTab.SetEmpty(false);
					
					if (currentReportType == 0)
					{
						displayReports.AddRange(cacheReports);
					}
					else
					{
						int myAllianceId = AvAProxy.Instance.GetMyAlliance().id;
						for (int i = 0; i < cacheReports.Count; i++)
						{
							if (cacheReports[i].GetCategory(myAllianceId) == currentReportType)
							{
								displayReports.Add(cacheReports[i]);
							}
						}
					}
				}
				
				reportsTabPanel.allianceReportsTab.tableView.ReloadData();
			}
			break;
			
		case "heartBeatCmd":
			if (allianceDialog != null)
			{
				// Shows the current server time, converted from Unix time, as a short time string
				// on every heartbeat while a dialog is known.
				allianceDialog.reportswapPanel.lblTime.text = Utils.FromUnixTime(ApplicationVO.CurrentServerTime).ToShortTimeString();
			}
			break;
		}
	}
	
	private void InitListeners()
	{
		allianceDialog.reportswapPanel.tabPanel.PageOpened += HandleDialogContentComponentreportswapPaneltabPanelPageOpened;
		allianceDialog.reportswapPanel.allianceReportsTab.OnReportReadioSelectHandler += HandleDialogContentComponentreportswapPanelallianceReportsTabOnReportReadioSelectHandler;
	}
	
	private void HandleAllianceDialogreportswapPanelallianceReportsTabreportListonEndHandler(object sender, EventArgs e)
	{
		SearchAllianceReport(false);
	}
	
	private void HandleDialogContentComponentreportswapPanelallianceReportsTabreportListclickItemHandler(object sender, ListItem.ItemEventArgs e)
	{
		AvAAllianceReportsResponse.ReportItem reportItem = e.body as AvAAllianceReportsResponse.ReportItem;
		if (reportItem != null)
		{
			// A cached report opens at once. Otherwise the download callback stamps the report
			// with the item's creation time, caches it, and then opens it.
			if (battleCache.ContainsKey(reportItem.report_id))
			{
				dialogProxy.OpenDialog("AVA_BattlereportDialog", battleCache[reportItem.report_id]);
			}
			else 
			{
				AvAMailProxy.GetInstance().DownloadAllianceBattleReportByID(reportItem.report_id, 
					(BattleReportVO battleReportVO)=>
				{
					battleReportVO.created_at = Utils.FromUnixTime(reportItem.created_at);
					battleCache [reportItem.report_id] = battleReportVO;
					dialogProxy.OpenDialog ("AVA_BattlereportDialog", battleReportVO);
				});
			}
		}
	}
	
	private void HandleDialogContentComponentreportswapPaneltabPanelPageOpened(object sender, UIPageDataContainer.PageOpenedEventArgs e)
	{
		switch (e.PageID)
		{
		case "allianceWall":
			allianceDialog.reportswapPanel.EditButton.gameObject.SetActive(true);
			
			SendNotification("open_alliance_reports_wall_tab");
			break;
		case "allianceReport":
			allianceDialog.reportswapPanel.EditButton.gameObject.SetActive(false);
			
			SendNotification("open_alliance_reports_report_tab");
			break;
		case "allianceRequest":
			allianceDialog.reportswapPanel.EditButton.gameObject.SetActive(false);
			
			SendNotification("open_alliance_reports_request_tab");
			break;
		}
	}
	
	private void HandleDialogContentComponentreportswapPanelallianceReportsTabOnReportReadioSelectHandler(object sender, EventArgs e)
	{
		ListItem.ItemEventArgs args = e as ListItem.ItemEventArgs;
		// The radio body is converted to the report type. Reports are then requested with
		// forceToDownload false, so the cache is kept and the next data notification rebuilds the
		// display with the new filter.
		currentReportType = Convert.ToInt32(args.body);
		
		AvAMailProxy.GetInstance().DownloadAllianceReports(false);
	}
	
	private void SearchAllianceReport(bool forceToDownload)
	{		
		// A forced download empties both lists first, so the arriving page starts a fresh cache.
		// An unforced call, used by the load-more row, keeps the cache and appends to it.
		if (forceToDownload) 
		{
			cacheReports.Clear();
			displayReports.Clear();
		}
		AvAMailProxy.GetInstance().DownloadAllianceReports(forceToDownload);
	}
	
	private ListItem CellOfReportList(TableView tableView, int index)
	{
		// Indexes inside displayReports get report rows. The single index past the end, which
		// exists only when has_more_reports is true, gets the load-more row that fetches the next
		// page.
		if (index < displayReports.Count)
		{
			AvAAllianceReportItem item = tableView.DequeueReusableItem (AvAAllianceReportItem.TypeName) as AvAAllianceReportItem;
			
			if (item == null)
			{
				item = tableView.CreatNewItem(reportsTabPanel.allianceReportsTab.itemTemplate) as AvAAllianceReportItem;
				item.clickItemHandler += HandleDialogContentComponentreportswapPanelallianceReportsTabreportListclickItemHandler;
			}
			item.Data = displayReports[index];
			item.UpdateContent();
			
			return item;
		}
		else 
		{
			TableViewItemMore itemMore = tableView.DequeueReusableItem (TableViewItemMore.TypeName) as TableViewItemMore;
			
			if (itemMore == null)
			{
				itemMore = tableView.CreatNewItem(reportsTabPanel.allianceReportsTab.itemMoreTemplate) as TableViewItemMore;
				itemMore.clickItemHandler += HandleAllianceDialogreportswapPanelallianceReportsTabreportListonEndHandler;
				itemMore.loadMoreLabel.color = new Color(80f / 255f, 48f / 255f, 27f / 255f);
			}
			// The load-more row is put back to its Normal state each time it is bound.
			itemMore.state = TableViewItemMore.State.Normal;
			
			return itemMore;
		}
	}
	
	private int GetReportTotalNum(TableView tableView)
	{
		if (displayReports == null)
		{
			return  0;
		}
		
		// The extra "load more" row is shown whenever more pages may exist, even if no report
		// is displayed; 12 reports with more pending gives 13 rows.
		if (!has_more_reports)
		{
			return displayReports.Count;
		}
		return displayReports.Count + 1;
	}
}
