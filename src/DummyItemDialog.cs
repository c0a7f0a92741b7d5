/*
 * Hosts the dummy-item event screens: an event list, a jobs page, and a tab panel with an
 * event-info tab and a ranking tab. Awake creates the two tab pages from prefabs and routes list
 * clicks to EnterEvent and the produce check to EnterJobList. The Enter and Leave methods swap
 * which page is visible, then invoke the matching Action when one is set. Show picks which dialog
 * DialogsProxy opens.
 */
using UnityEngine;
using System;
using PrivetorUtilities;

public class DummyItemDialog : DialogContent, IUIPage {
	public const string EVENTINFO_PAGE_ID = "eventinfopageid";
	public const string RANK_PAGE_ID = "rankpageid";

	public Action<global::DummyItemProxy.DummyItemResponseVO.DummyItemEventVO> enterEventHandler;
	public Action enterEventAgainHandler;
	public Action enterRankHandler;
	public Action leaveEventHandler;
	public Action enterJobsHandler;
	public Action leaveJobsHandler;

	public DummyItemEventsPage eventsPage;
	public DummyItemJobsPage jobsPage;
	[HideInInspector]public DummyItemEventInfoPage eventInfoPage;
	[HideInInspector]public DummyItemRankSwapPanel rankPage;
	public TabPanel tabPanel;

	public DummyItemEventInfoPage eventInfoPagePrefab;
	public DummyItemRankSwapPanel rankPagePrefab;
	[AutoBind] public UITexture texBg;
	public GameObject defaultBg;
	
	static Action<global::DummyItemProxy.RankResponseVO.Result> bzz;

	public override void Open()
	{
		ResizeBackgroud ();
	}
	
	public override void Close()
	{

	}

	/// <summary>
	/// Skipped outside play mode, so no prefab copies or handlers are created in the editor.
	/// </summary>
	public override void Awake ()
	{
		if (!Application.isPlaying)
		{
			return;
		}

		eventInfoPage = Instantiate(eventInfoPagePrefab) as DummyItemEventInfoPage;
		rankPage = Instantiate(rankPagePrefab) as DummyItemRankSwapPanel;

		eventsPage.checkProduceHandler = EnterJobList;
		eventsPage.clickDummyItemHandler = ClickDummyItemHandler;

		tabPanel.AddPageAt(0, EVENTINFO_PAGE_ID, DI18n.T("dummyevent.tablename"), eventInfoPage.gameObject);
		tabPanel.AddPageAt(1, RANK_PAGE_ID, DI18n.T("common.ranking"), rankPage.gameObject);
		// Opening the rank tab calls enterRankHandler first, then opens the ranking panel's first
		// page. The default background is hidden whichever tab opens.
		tabPanel.PageOpened += (sender, e) => {
			if(e.PageID == RANK_PAGE_ID)
			{
				if(enterRankHandler != null)
					enterRankHandler();

				rankPage.OpenPageAt(0, null);
			}
			else if(e.PageID == EVENTINFO_PAGE_ID)
			{
				if(enterEventAgainHandler != null)
					enterEventAgainHandler();
			}

			defaultBg.gameObject.SetActive(false);
		};
	}

	public void EnterEvent(global::DummyItemProxy.DummyItemResponseVO.DummyItemEventVO curEvent)
	{
		// The info page receives the event before its tab is opened.
		eventInfoPage.SeedData(curEvent);
		
		tabPanel.gameObject.SetActive(true);
		tabPanel.OpenPage(EVENTINFO_PAGE_ID, null);
		
		eventsPage.gameObject.SetActive(false);
		defaultBg.gameObject.SetActive(false);

		if(enterEventHandler != null)
			enterEventHandler(curEvent);
	}

	public void LeaveEvent()
	{
		tabPanel.gameObject.SetActive(false);
		
		eventsPage.gameObject.SetActive(true);
		// The event list is reloaded each time it is shown again.
		eventsPage.tableView.ReloadData();

		if(leaveEventHandler != null)
			leaveEventHandler();
	}

	public void EnterJobList()
	{
		eventsPage.gameObject.SetActive(false);
		jobsPage.gameObject.SetActive(true);

		if(enterJobsHandler != null)
			enterJobsHandler();
	}

	void ClickDummyItemHandler(DummyItemProxy.DummyItemResponseVO.DummyItemEventVO obj)
	{
		EnterEvent(obj);
	}

	public void LeaveJobList()
	{
		eventsPage.gameObject.SetActive(true);
		jobsPage.gameObject.SetActive(false);

		if(leaveJobsHandler != null)
			leaveJobsHandler();
	}

	/// <summary>
	/// On an ES server whose exclusive dummy event has ended, the realm ranking is requested first,
	/// and its dialog opens only in the callback with the response. Every other case opens
	/// DUMMY_ITEM_DIALOG with no data.
	/// </summary>
	public static void Show()
	{
		if (ApplicationVO.IsEsServer()) 
		{
			if ((ApplicationFacade.Instance.RetrieveProxy("realms") as RealmsProxy).IsExclusiveDummyEnd())
			{
				(ApplicationFacade.Instance.RetrieveProxy("DummyItemProxy") as
				 DummyItemProxy).RequestRealmRankList((global::DummyItemProxy.RankResponseVO.Result response) =>
				                {
					(ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy).OpenDialog("DUMMY_REALMRANK_DIALOG", response, false);
				});
			}
			else
			{
				(ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy).OpenDialog ("DUMMY_ITEM_DIALOG", null, false);
			}
		}
		else
		(ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy).OpenDialog ("DUMMY_ITEM_DIALOG", null, false);
	}

	/// <summary>
	/// Scales the background to 640 wide with a height that follows the screen's aspect ratio, and
	/// shows that share of a 1136-high texture. For example, a 768x1024 screen gives a height of
	/// 640*1024/768 ≈ 853.3 and a UV height of 853.3/1136 ≈ 0.75.
	/// </summary>
	void ResizeBackgroud()
	{
		float height =  (float)640 * Screen.height/ Screen.width;
		float newHeight = height;
		texBg.transform.localScale = new Vector3(640, newHeight, 1);
		float XY = newHeight/(float)1136;
		Rect rect = texBg.uvRect;
		rect.height = XY;
		texBg.uvRect = rect;
	}
}
