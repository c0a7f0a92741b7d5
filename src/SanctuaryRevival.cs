/*
 * Lists running revive jobs. UpdateData stops any earlier rebuild, then starts a coroutine that
 * shows the empty tip, destroys old rows, waits for end of frame and creates one
 * SanctuaryTrainingListItem per job. Each row's cancel and speed-up events are forwarded through
 * this component's own events, which SanctuaryRevivalMediator subscribes to.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using job;
using KBN;

public class SanctuaryRevival : MonoBehaviour
{
	public SanctuaryTrainingListItem itemTemplate;
	public UIGrid grids;
	public UILabel NoTroopOfTip;

	public event System.EventHandler<ListItem.ItemEventArgs> speedUpHandler;
	public event System.EventHandler<ListItem.ItemEventArgs> cancelHandler;

	public void UpdateData(List<Job> jobList)
	{
		// Stopping earlier coroutines keeps two overlapping rebuilds from both adding rows to the
		// grid.
		StopAllCoroutines();
		StartCoroutine(SetData(jobList));
	}
	
	IEnumerator SetData(List<Job> jobList)
	{
		NoTroopOfTip.gameObject.SetActive (jobList.Count == 0);
		for (int i = grids.transform.childCount-1; i >= 0; i--) 
		{
			Destroy(grids.transform.GetChild(i).gameObject);
		}
		
		yield return new WaitForEndOfFrame();
		
		if(null == jobList) yield break;

		for(int i = 0; i <jobList.Count;i++)
		{
			var traningItem = Instantiate(itemTemplate) as SanctuaryTrainingListItem;
			traningItem.cancelHandler += Cancel;
			traningItem.speedUpHandler += SpeedUp;
			traningItem.transform.parent = grids.transform;
			traningItem.transform.localPosition = Vector3.zero; 
			traningItem.transform.localScale = Vector3.one;
			grids.repositionNow = true;
			traningItem.UpdateTrainingContent(jobList[i]);
		}
	}

	/// <summary>
	/// Called on every heartbeat; each row redraws its own remaining time.
	/// </summary>
	public void UpdateItemTime()
	{
		for (int i = 0; i < grids.transform.childCount; i++) 
		{
			SanctuaryTrainingListItem item = grids.transform.GetChild(i).GetComponent<SanctuaryTrainingListItem>();
			item.SetRemainTime();
		}
	}

	/// <summary>
	/// Re-raises the row's event with this component as the sender.
	/// </summary>
	protected void Cancel(object sender, ListItem.ItemEventArgs e)
	{
		cancelHandler(this, e);
	}
	
	protected void SpeedUp(object sender, ListItem.ItemEventArgs e)
	{
		speedUpHandler(this, e);
	}
}
