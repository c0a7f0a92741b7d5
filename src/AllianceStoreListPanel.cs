using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The alliance warehouse's log tab: one row an entry (who, what was stored or taken and how
/// much, when). The history is handed to the panel's prefab by the warehouse mediator, after the
/// dialog has made its own panel from it, so the panels share it.
/// </summary>
public class AllianceStoreListPanel : MonoBehaviour
{
	public TableView tableView;
	public AllianceStoreListItem itemTemplate;
	public UILabel emptyLabel;

	private static AllianceStoreProxy.AllianceBaseHistory historyInfo;

	public AllianceStoreProxy.AllianceBaseHistory HistoryInfo
	{
		get { return historyInfo; }
		set
		{
			historyInfo = value;
			if (tableView.numOfRows != null)
				Reload();
		}
	}

	private List<AllianceStoreProxy.AllianceBaseHistory.Result> Entries
	{
		get
		{
			return historyInfo != null && historyInfo.result != null ? historyInfo.result : new List<AllianceStoreProxy.AllianceBaseHistory.Result>();
		}
	}

	void Start()
	{
		tableView.itemForRowAtIndexPath = CellOfList;
		tableView.numOfRows = delegate { return Entries.Count; };
		Reload();
	}

	private void Reload()
	{
		emptyLabel.gameObject.SetActive(Entries.Count == 0);
		emptyLabel.text = PrivetorUtilities.DI18n.T("common.no-value");
		tableView.ReloadData();
	}

	private IListItem CellOfList(TableView table, int index)
	{
		AllianceStoreListItem item = table.DequeueReusableItem(AllianceStoreListItem.TypeName) as AllianceStoreListItem;
		if (item == null)
		{
			item = table.CreatNewItem(itemTemplate) as AllianceStoreListItem;
		}
		AllianceStoreProxy.AllianceBaseHistory.Result entry = Entries[index];
		item.Data = entry;
		item.playerName.text = entry.player_name;
		Dictionary<string, object> args = new Dictionary<string, object>();
		args["value"] = entry.value;
		args["object"] = PrivetorUtilities.DI18n.T("common." + entry.robject);
		item.storeDesLab.text = PrivetorUtilities.DI18n.T("dialogs.alliancebase.store-log." + entry.log_type, args);
		item.currentTime.text = entry.time;
		return item;
	}
}
