/*
 * Shows the dragon actions for one dragon type as rows in a scroll list, and turns row clicks into
 * purchases, dialogs or a "dragonAct" notification. Show stores the dragon type and fills the rows
 * through UpdateActions. UpdateActions builds rows from the template only on its first run and
 * afterwards just rebinds their data. An "ITEM_UPDATED" notification runs the same refresh. The
 * checkbox decides which way the slide tween plays, and "HIDE_DRAGON_ATION" unchecks it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Interfaces;
using PrivetorUtilities;

public class DragonAction : UIPageMediator
{
	public DScrollList actionList;
	public TweenPosition tween;
	public UICheckbox cbHide;
	public DragonActionItem actionTemplate;
	public List<DragonActionItem> actionItems;
	
	/// <summary>
	/// Latest array from ItemProxy for dragonType; row i shows actions[i], and OnInfo hands the
	/// whole array to the details dialog.
	/// </summary>
	private ShopItemVO[] actions;
	
	private string dragonType;
	
	public override void Awake()
	{
		base.Awake();
		// Keeps the slide tween idle until OnActivate plays it; TweenComplete turns it off again
		// after each run.
		tween.enabled = false;
		actionList.Scrollable = false;
	}
	
	public void Show(string dragonType)
	{
		this.dragonType = dragonType;
		
		UpdateActions();
	}
	
	void OnEnable()
	{
		actionList.ItemsAutoLayout();
	}
	
	public override string NAME
	{
		get
		{
			return "DragonActionMediator";
		}
	}
	
	public override IList<string> ListNotificationInterests()
	{
		IList<string> msgs = base.ListNotificationInterests();
		msgs.Add ("ITEM_UPDATED");
		msgs.Add ("HIDE_DRAGON_ATION");
		return msgs;
	}
	
	public override void HandleNotification(INotification notification)
	{
		base.HandleNotification(notification);
		
		switch(notification.Name)
		{
			case "ITEM_UPDATED":
				UpdateActions();
				break;
			case "HIDE_DRAGON_ATION":
				// With the box unchecked, the next OnActivate plays the tween forward.
				this.cbHide.isChecked = false;
				break;
		}
	}
	
	public void OnInfo()
	{
		DialogsProxy proxy = Facade.RetrieveProxy ("dialogs") as DialogsProxy;
		proxy.OpenDialog("dragonActionlDetails",actions);
	}
	
	public void OnActivate()
	{
		// Checked plays the tween backward and unchecked plays it forward; both runs finish in
		// TweenComplete.
		if(this.cbHide.isChecked)
		{
			PlayTween(false,"TweenComplete");
		}
		else
		{
			PlayTween(true,"TweenComplete");
		}
	}
	
	protected void TweenComplete()
	{
		tween.enabled = false;
	}
	
	protected void PlayTween(bool forward, string callWhenFinished = null)
	{
		// Set before Play so that this run calls the named method when it finishes.
		tween.callWhenFinished = callWhenFinished;
		tween.Play(forward);
	}
	private void UpdateActions()
	{
		// Rows are built only on the first refresh, using the count for the dragonType current at
		// that moment. Later refreshes reuse those rows and index them directly, so the action
		// array must not be longer than the rows built here.
		if (actionItems.Count == 0)
		{
			int count = ((ApplicationFacade)Facade).ItemProxy.GetDragonActions(dragonType).Length;
			for (int i = 0; i < count;i++)
			{
				actionItems.Add( UnityEngine.Object.Instantiate(actionTemplate) as DragonActionItem);
                actionList.AddItem(actionItems[i].gameObject);
				// A row's buy event opens the usage dialog, while its use event sends the action
				// at once.
				actionItems[i].buy += BuySkill;
				actionItems[i].use += UseSkill;
	        }
			actionList.ItemsAutoLayout();
		}
		actions = ((ApplicationFacade)Facade).ItemProxy.GetDragonActions(dragonType);
		for (int i = 0; i < actions.Length;i++)
		{
			actionItems[i].Data = actions[i];
		}
	}
	
	private void BuySkill(object target, EventArgs args)
	{
		// The clicked row passes its ShopItemVO in the event body.
		ShopItemVO skill = (args as ListItem.ItemEventArgs).body as ShopItemVO;
		ItemDialogArgs itemArgs = new ItemDialogArgs();
		itemArgs.title = DI18n.T("dialogs.title.dragonactions");
		// The dialog calls back into UseSkill(ShopItemVO) or BuyAndUseSkill, so both choices end
		// in the same "dragonAct" notification.
		itemArgs.useHandler = UseSkill;
		itemArgs.buyAndUseHandler = BuyAndUseSkill;
		itemArgs.item = skill;
		DialogsProxy.OpenDialog("singleItemUsage", itemArgs);
	}
	
	private void UseSkill(object target, EventArgs args)
	{
		ShopItemVO skill = (args as ListItem.ItemEventArgs).body as ShopItemVO;
		UseSkill(skill);	
	}
	
	private void UseSkill(ShopItemVO skill)
	{
		SendNotification("dragonAct", skill.name, dragonType);
	}
	
	private void BuyAndUseSkill(ShopItemVO skill)
	{
		// Runs after the purchase of one item: it sends the action for the stored dragonType and
		// then closes the usage dialog.
		playerProxy.BuyItem(skill.name, skill.tabType, StoreKitManager.TYPE_QUICK_SHOP, ()=>{
				UseSkill(skill);
				DialogsProxy.CloseCurrentDialog();
		}, 1);
	}
	
	protected DialogsProxy DialogsProxy
	{
		get { return Facade.RetrieveProxy ("dialogs")  as DialogsProxy; }
	}
	
	protected CityDetail city
	{
		// Looks the current city up by its own id on each read, so it reflects the proxy's current
		// data.
		get { return CityProxy.GetCityById( CityProxy.City.id ).city; }
	}
	
	protected CityProxy CityProxy
	{
		get { return Facade.RetrieveProxy("cityProxy") as CityProxy; }
	}
	protected PlayerProxy playerProxy
	{
		get {return Facade.RetrieveProxy("PlayerProxy") as PlayerProxy;}
	}
}
