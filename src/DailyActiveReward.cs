/*
 * Shows the daily tasks in a TableView. Awake gives the table delegates that read the tasks field,
 * and Init or Reload replaces that list and the manifest before reloading, so each row is built on
 * demand from them.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The daily activity (daily quests): a row a task, finished ones first, each with its progress
/// and reward and a claim button once finished.
/// </summary>
public class DailyActiveReward : MonoBehaviour
{
	public TableView tableView;
	public DailyActiveRewardListItem itemTemplate;
	public UILabel lblEmpty;

	private DailyActivityRewardVO manifest;
	private List<DailyActivityProxy.DailyTaskVO> tasks = new List<DailyActivityProxy.DailyTaskVO>();

	private void Awake()
	{
		tableView.itemForRowAtIndexPath = CellForRow;
		tableView.numOfRows = table => tasks.Count;
		tableView.heightForRowAtIndexPath = (table, index) => tasks[index].Height;
	}

	public void Init(DailyActivityRewardVO manifest, List<DailyActivityProxy.DailyTaskVO> tasks)
	{
		Reload(manifest, tasks);
	}

	public void Reload(DailyActivityRewardVO manifest, List<DailyActivityProxy.DailyTaskVO> tasks)
	{
		this.manifest = manifest;
		// The list is copied, so later changes to the caller's list do not alter the row count or
		// heights the table reads until the next Reload.
		this.tasks = new List<DailyActivityProxy.DailyTaskVO>(tasks);
		lblEmpty.gameObject.SetActive(this.tasks.Count == 0);
		tableView.ReloadData();
	}

	private IListItem CellForRow(TableView table, int index)
	{
		// Reuses a free row of this type and makes a new one from the template only when there is
		// none.
		DailyActiveRewardListItem row = table.DequeueReusableItem(DailyActiveRewardListItem.TypeName) as DailyActiveRewardListItem;
		if (row == null)
		{
			row = table.CreatNewItem(itemTemplate) as DailyActiveRewardListItem;
		}
		DailyActivityProxy.DailyTaskVO task = tasks[index];
		// The task's manifest entry is looked up by its id, so every task id must be present in
		// manifest.daily_activity.
		row.SetData(task, manifest.daily_activity[task.id]);
		return row;
	}
}
