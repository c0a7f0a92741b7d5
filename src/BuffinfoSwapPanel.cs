/*
 * Slider swap panel with the buff list at page 0 and the details at page 1. It keeps the data last
 * passed to OpenPageAt so that BackHome can reopen the list with it. UpateProgress updates every
 * BuffinfoListItem under the table view and returns true when at least one buff has run out. For
 * example, three rows with one expired give a count of 1, so the result is true.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuffinfoSwapPanel : SliderSwapPanel
{
	public TableView tableView;
	public BuffinfoListItem itemTemplate;
	public TableViewItemMore itemMoreTemplate;
	public BuffinfoDetails buffinfoDetails;
	
	private object data;
	
	private int currentIndex;
	
	public override void Awake()
	{
		base.Awake();
		this.AddPageAt(0, "buffinfoList", tableView.gameObject);
		this.AddPageAt(1, "buffinfoDetail", buffinfoDetails.gameObject);
	}

	public override void OpenPageAt(int index, object data = null, bool playAnim = true)
	{
		this.data = data; 
		
		base.OpenPageAt(index, data, playAnim);
		
		if(data == null)  return;
	}
	
	public void BackHome()
	{
		base.OpenPageAt(0, data);
	}
	
	public bool UpateProgress(List<BuffInfoVO> list)
	{
		int isTimeOut = 0;
		BuffinfoListItem[] buffList = tableView.GetComponentsInChildren<BuffinfoListItem>();
		for (int i = 0; i < buffList.Length; i++)
		{
			bool current = buffList[i].GetComponent<BuffinfoListItem>().UpdateProgress();
			if(current){
				isTimeOut += 1;
			}
		}
		
		return isTimeOut > 0;
	}
}
