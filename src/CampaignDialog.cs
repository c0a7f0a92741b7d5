/*
 * Shows a campaign target with title, description and, for boss campaigns, a scrollable chest
 * list. Its Attack, Spy and Chat buttons call delegates that the mediator assigns.
 * ShowCampaignChat creates one CampaignChat overlay under the UI root, and the chat calls
 * DestroyCampaignChat when its conversation ends.
 */
using System;
using UnityEngine;
public class CampaignDialog : PVERecommendedTroopsDialogContent
{
	public GameObject CampaignChatPrefab;
    private CampaignChat CampaignChat;
	public Action OnAttackClickHandler;
	public Action OnSpyClickHandler;
	public Action OnChatClickHandler;
	public UILabel TitleLabel;
	public UILabel DescLabel;
	public UITexture boss;
	public UIDraggablePanel chestContainer;
	public GameObject firstChest;

	/// <summary>
	/// Clones the hidden template once per item, stacking the copies downward by the template's
	/// ReportLayout height. The panel bounds are sized to fit them: a start y of -20, a height of
	/// 100 and 3 items give a bounds height of 320.
	/// </summary>
	public void SetChest(ShopItemVO[] items)
	{
		float nWith = firstChest.GetComponent<ReportLayout>().height;
		float startdy = firstChest.transform.localPosition.y;
		Bounds bounds = chestContainer.bounds;
		bounds.size = new Vector3(0.0f,Mathf.Abs(startdy)+items.Length*nWith,0.0f);
		chestContainer.bounds = bounds;
		
		int i = 0;
		foreach(ShopItemVO item in items)
		{
			GameObject chestItem = GameObject.Instantiate(firstChest) as GameObject;
			chestItem.transform.parent = chestContainer.transform;
			chestItem.transform.localPosition = new Vector3(0,startdy-i*nWith,0);
			chestItem.transform.localScale = Vector3.one;
			chestItem.SetActive(true);
			chestItem.transform.Find("title").GetComponent<UILabel>().text = item.title;
			chestItem.transform.Find("desc").GetComponent<UILabel>().text = item.desc;
			chestItem.transform.Find("icon").GetComponent<LoadTexture>().spriteName = item.icon;
			i++;
		}
		// The template itself is hidden and stays in place for later clones.
		firstChest.SetActive(false);
	}
	
	public void OnAttackClick()
	{
        if (OnAttackClickHandler != null)
		{
            OnAttackClickHandler();
        }
    }
	public void OnSpyClick()
	{
		if (OnSpyClickHandler != null)
		{
			OnSpyClickHandler();
		}
	}
	public void OnChatClick()
	{
        if (OnChatClickHandler != null)
		{
            OnChatClickHandler();
        }
    }

	public void ShowCampaignChat(string[] avatars,string[] messages)
	{
		// Only one chat exists at a time; calls made while a chat is open are ignored.
		if(CampaignChat == null)
		{
			CampaignChat = (Instantiate(CampaignChatPrefab) as GameObject).GetComponent<CampaignChat>();
			CampaignChat.CampaignDialog = this;
			UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
			CampaignChat.transform.parent = root.gameObject.transform;
			CampaignChat.transform.localScale = Vector3.one;
			// UIRoot height in virtual units, derived from manualWidth and the screen aspect
			// ratio: width 1024 on a 1024x768 screen gives 768. The chat is anchored at the
			// top-left corner, with z of -1000 bringing it forward.
			var height = (float) root.manualWidth / Screen.width * Screen.height;
			CampaignChat.transform.localPosition = new Vector3(- root.manualWidth/2f,height/2,-1000);
			CampaignChat.BeginWithChatMessage(avatars, messages);
        }
	}

	public void DestroyCampaignChat()
	{
		Destroy(CampaignChat.gameObject);
		CampaignChat = null;
	}

}
