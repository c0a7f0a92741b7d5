using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The "in training" tab of the troop dialog: one InTrainingListItem row a training job, with the
/// rows' cancel, speed-up and open-queue buttons handed on through cancelHandler, speedUpHandler
/// and openQueueHandler.
/// </summary>
public class InTrainingList : MonoBehaviour
{
	public TableView tableView;
	public InTrainingListItem itemTemplate;

	public event EventHandler<ListItem.ItemEventArgs> cancelHandler;
	public event EventHandler<ListItem.ItemEventArgs> speedUpHandler;
	public event EventHandler<ListItem.ItemEventArgs> openQueueHandler;

	private List<JobVO> jobs = new List<JobVO>();

	void Awake()
	{
		tableView.itemForRowAtIndexPath = CellOfList;
		tableView.numOfRows = delegate { return jobs.Count; };
	}

	/// <summary>
	/// Rebuilds the rows from the jobs given; resetPosition scrolls back to the first row.
	/// </summary>
	public void CreateContent(IList<JobVO> jobs, bool resetPosition = false)
	{
		this.jobs = new List<JobVO>(jobs);
		if (resetPosition)
		{
			tableView.ResetPosition();
		}
		tableView.ReloadData();
	}

	/// <summary>
	/// Moves on the progress of the rows whose jobs run.
	/// </summary>
	public void UpdateProgress(IList<JobVO> runningJobs)
	{
		foreach (IListItem visible in tableView.VisibleItems)
		{
			InTrainingListItem item = visible as InTrainingListItem;
			if (item == null || item.vo == null)
			{
				continue;
			}
			foreach (JobVO job in runningJobs)
			{
				if (job.id == item.vo.id && job.IsRunning())
				{
					item.SetProgress(job);
				}
			}
		}
	}

	private ListItem CellOfList(TableView tableView, int index)
	{
		InTrainingListItem item = tableView.DequeueReusableItem(InTrainingListItem.TypeName) as InTrainingListItem;
		if (item == null)
		{
			item = tableView.CreatNewItem(itemTemplate) as InTrainingListItem;
			item.cancelHandler += (sender, e) => { if (cancelHandler != null) cancelHandler(sender, e); };
			item.speedUpHandler += (sender, e) => { if (speedUpHandler != null) speedUpHandler(sender, e); };
			item.OpenQueueHandler += (sender, e) => { if (openQueueHandler != null) openQueueHandler(sender, e); };
		}
		item.Data = jobs[index];
		item.UpdateContent();
		return item;
	}
}
