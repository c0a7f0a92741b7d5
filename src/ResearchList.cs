/*
 * Builds a scroll list with one ResearchListItem per entry in the manifest's research list and
 * keeps them in itemsDic by research type, so job updates reach the right row. The first
 * CreateContent call creates the items; later calls only refresh their levels. Item clicks are
 * passed on through clickItemHandler, except while the item is in progress, and speed-up presses
 * go through speedUpHandler.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ResearchList : DScrollList , IUIPage
{

	public ManifestVO manifestVO;
    public PlayerVO playerVO;
    public DListItem itemTemplate;
    
    public Dictionary<string, ResearchListItem> itemsDic;
	
	public event EventHandler<ListItem.ItemEventArgs> clickItemHandler;
	public event EventHandler<ListItem.ItemEventArgs> speedUpHandler;
	
	
	public event EventHandler OpeningComplete;
	public event EventHandler ClosingComplete;
	public event EventHandler GoBack;
	private object _data;
	
	private void Awake()
	{
		base.Awake();
		
	}
	
	public void CreateContent(ManifestVO vo, PlayerVO player)
	{
		this.manifestVO = vo;
		this.playerVO = player;
		CreateList();
	}
	
	private void CreateList()
	{
		// Items are built only once; if two entries share a type, the later one takes the
		// dictionary slot.
		if (itemsDic == null) {
			RemoveAll(true);
			
			itemsDic = new Dictionary<string, ResearchListItem>();
			
			ResearchListItem item = null;
			
			for(int i=0; i < DataCount; i++){
				
				item = (ResearchListItem)UnityEngine.Object.Instantiate(itemTemplate);
				AddItem(item.gameObject);
				item.Data = manifestVO.researchsList[i];
				item.level = playerVO.GetResearchLevel(manifestVO.researchsList[i].type);
				item.UpdateContent();
				item.clickHandler += new EventHandler<ListItem.ItemEventArgs>(ItemPressed);
				item.speedUpHandler += new EventHandler<ListItem.ItemEventArgs>(SpeedUp);
				
		    	itemsDic [manifestVO.researchsList [i].type] = item;
			}
		} else {
			// Refresh path: expects every type in the current list to be a key from the first
			// build.
			for(int i=0; i < DataCount; i++){
		    	ResearchListItem item = itemsDic [manifestVO.researchsList [i].type];
				item.level = playerVO.GetResearchLevel(manifestVO.researchsList[i].type);
				item.UpdateContent();
			}	
		}		
	}
	
	public void UpdateProgress(JobVO vo)
	{
		// Jobs for a type with no row are ignored.
		if(itemsDic.ContainsKey(vo.research_type))
			itemsDic[vo.research_type].SetProgress(vo);
	}
	
	public void UpdateLevel(JobVO vo)
	{
		if(itemsDic.ContainsKey(vo.research_type)){
			
			itemsDic[vo.research_type].level = playerVO.GetResearchLevel(vo.research_type);
			itemsDic[vo.research_type].UpdateContent();
			// Clears the row's progress bar and speed-up button after its level has been reread.
			itemsDic[vo.research_type].ResetNormal();
		}
		
	}
	
	protected void ItemPressed(object sender, ListItem.ItemEventArgs e)
	{
		if(!((ResearchListItem)sender).inProgress)
			clickItemHandler(this, e);
	}
	
	protected void SpeedUp(object sender, ListItem.ItemEventArgs e)
	{
		speedUpHandler(this, e);
	}
	
	public int DataCount
    {
        get { return manifestVO.researchsList.Count; }
    }
	
	virtual public object Data{
		get { 
			return this._data;
		}
		set {
			_data = value;
		}
	}
	virtual public void Open(){}
	virtual public void Close(){}
}
