/*
 * Rebuilds a scroll list from a ChatRotatorVO with one template copy per item, and forwards a
 * click on any row to ChatRotatorItemClicked with that row's data.
 */
using System;
using UnityEngine;

public class ChatRotatorDialog : MonoBehaviour 
{
	public GameObject chatRotatorItemTemplate;
	public GameObject chatRotatorList;
	
	public Action<ChatRotatorItemVO> ChatRotatorItemClicked; 
	
	public void UpdateData(ChatRotatorVO chatrotatorVO)
	{
		if (chatrotatorVO != null)
		{
			DScrollList view = chatRotatorList.GetComponent<DScrollList>();
			// Clears earlier rows so repeated updates don't pile up; a null VO leaves the list
			// untouched.
			view.RemoveAll(true);
			
			foreach (ChatRotatorItemVO crItemVO in chatrotatorVO.chatRotators)
			{
				GameObject item = GameObject.Instantiate(this.chatRotatorItemTemplate) as GameObject;
				view.AddItem(item.gameObject);
				
				ChatRotatorListItem itemScroller = item.GetComponent<ChatRotatorListItem>();
				itemScroller.UpdateData(crItemVO);
				
				// Each row sends its click to OnClickChatRotatorItem on this dialog.
				UIButtonMessage msg = item.gameObject.AddComponent<UIButtonMessage>();
				msg.target = this.gameObject;
				msg.functionName = "OnClickChatRotatorItem";
			}
			
		}
	}
		
	private void OnClickChatRotatorItem(GameObject item)
	{
		if (ChatRotatorItemClicked != null)
		{
			ChatRotatorListItem crItem = item.GetComponent<ChatRotatorListItem>();
			// The click is dropped when nothing listens or the object has no ChatRotatorListItem.
			if (crItem != null)
			{
				ChatRotatorItemClicked(crItem.Value);
			}
		}
		
	}
}
