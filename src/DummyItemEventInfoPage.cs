/*
 * Shows one dummy-item event and lists its trade-ins in a TableView, one row for each entry of
 * trade_in_list. SeedData stores the event and refreshes the labels and the table. SetJobList
 * stores the running jobs and reloads the table, and each row is given the job whose trade-in id
 * matches its own. Row buttons call back into this page: a trade-in goes to
 * DummyItemProxy.UpdateTradeIn, and a speed-up opens the job speed-up dialog with that job.
 */
using System.Collections.Generic;
using UnityEngine;
using PrivetorUtilities;

/// <summary>
/// The page of one dummy-item event: its title, time left, the player's points and rank, and a
/// row for each trade-in (items given for a dummy item). A row's button trades in, which starts a
/// job of the "dummy_items" queue; a running job shows its progress and a speed-up in its row.
/// </summary>
public class DummyItemEventInfoPage : MonoBehaviour
{
	public UILabel lblTitle;
	public UILabel lblDesc;
	public UILabel lblLeftTime;
	public UILabel lblPoints;
	public UILabel lblRank;
	public TableView tableView;
	public DummyItemEventCom itemTemplate;

	private DummyItemProxy.DummyItemResponseVO.DummyItemEventVO eventVo;
	private IList<JobVO> jobs = new List<JobVO>();

	private void Awake()
	{
		tableView.itemForRowAtIndexPath = CellForRow;
		tableView.numOfRows = NumOfRows;
	}

	public void SeedData(DummyItemProxy.DummyItemResponseVO.DummyItemEventVO eventVo)
	{
		this.eventVo = eventVo;
		UpdateContent();
	}

	public void SetJobList(IList<JobVO> jobs)
	{
		// A null list becomes an empty one, so JobOf can loop over jobs without a null check.
		this.jobs = jobs ?? new List<JobVO>();
		tableView.ReloadData();
	}

	public void UpdateContent()
	{
		if (eventVo == null)
		{
			return;
		}
		lblTitle.text = DI18n.T(eventVo.title);
		lblDesc.text = DI18n.T(eventVo.desc);
		// An event whose begin_at and end_at are both zero has no time limit, and its countdown
		// label is hidden.
		bool timed = eventVo.begin_at != 0 || eventVo.end_at != 0;
		lblLeftTime.gameObject.SetActive(timed);
		if (timed)
		{
			// The time left is end_at minus the server time; for example, end_at 5000 and now 4400
			// give 600 seconds.
			lblLeftTime.text = DI18n.T("dialogs.offer.timeleft") + StringFormatter.FormatTime5(eventVo.end_at - ApplicationVO.CurrentServerTime, true);
		}
		DummyItemProxy.DummyItemPlayerInfo info = eventVo.dummy_item_player_info;
		lblPoints.text = info != null ? info.point.ToString() : "0";
		// A rank of zero or less, or missing player info, shows a dash.
		lblRank.text = info != null && info.rank > 0 ? info.rank.ToString() : "-";
		tableView.ReloadData();
	}

	/// <summary>
	/// Tells the player what the trade-in just made.
	/// </summary>
	public void PopupClaim(DummyItemProxy.DummyItemResponseVO.TradeInInfoVO tradeIn)
	{
		string names = string.Empty;
		foreach (DummyItemProxy.DummyItemResponseVO.ItemInfo item in tradeIn.target_items)
		{
			string icon = string.Empty;
			long count = 0;
			string displayName = item.name;
			DummyItemProxy.GetDummyItemDesc(item.name, item.type, ref icon, ref count, ref displayName);
			// Joins the entries as "name Xamount" separated by commas, for example "Gem X2, Gold
			// X5".
			names += (names.Length > 0 ? ", " : string.Empty) + displayName + " X" + item.amount;
		}
		ToasterProxy toaster = ApplicationFacade.Instance.RetrieveProxy("toaster") as ToasterProxy;
		toaster.ShowMessage(names, "toaster_i", false);
	}

	private int NumOfRows(TableView table)
	{
		return eventVo != null && eventVo.trade_in_list != null ? eventVo.trade_in_list.Count : 0;
	}

	private IListItem CellForRow(TableView table, int index)
	{
		DummyItemEventCom row = table.DequeueReusableItem(DummyItemEventCom.TypeName) as DummyItemEventCom;
		// Handlers are wired only when a new row is created; reused rows keep the handlers they
		// already have.
		if (row == null)
		{
			row = table.CreatNewItem(itemTemplate) as DummyItemEventCom;
			row.onClickHandler = TradeIn;
			row.onClickSpeedHandler = SpeedUp;
		}
		DummyItemProxy.DummyItemResponseVO.TradeInInfoVO tradeIn = eventVo.trade_in_list[index];
		row.SetData(tradeIn, eventVo, index, JobOf(tradeIn));
		return row;
	}

	private JobVO JobOf(DummyItemProxy.DummyItemResponseVO.TradeInInfoVO tradeIn)
	{
		foreach (JobVO job in jobs)
		{
			// The first job whose trade-in id matches is returned, and jobs without args are
			// skipped.
			if (job.args != null && job.GetDummyItemTradeInId() == tradeIn.id)
			{
				return job;
			}
		}
		return null;
	}

	private void TradeIn(int index)
	{
		DummyItemProxy proxy = ApplicationFacade.Instance.RetrieveProxy(DummyItemProxy.NAME) as DummyItemProxy;
		// index is the row index, which is also the position in trade_in_list.
		proxy.UpdateTradeIn(eventVo.id, eventVo.trade_in_list[index].id);
	}

	private void SpeedUp(JobVO job)
	{
		DialogsProxy dialogs = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
		dialogs.OpenDialog("jobSpeedupDialog", job);
	}
}
