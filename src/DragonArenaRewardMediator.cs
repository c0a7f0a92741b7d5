/*
 * Keeps the arena reward page filled with data. The arena dialog's opened notification binds the
 * mediator to that dialog's reward page, and each open event from the page asks the arena proxy
 * for rewards. The reward response then passes the rewards and the current arena's base info to
 * the page. The opened notification must come before any reward response, because RewardPage reads
 * the view component that InitPage sets.
 */
using System.Collections.Generic;
using PureMVC.Patterns;

public class DragonArenaRewardMediator : Mediator
{
	public new const string NAME = "dragonArenaRewardMediator";
	
	private DragonArenaProxy.DragonArenaRewardsVO vo;
	
	public DragonArenaRewardMediator() : base( NAME)
	{
		
	}	
	public override void OnRegister ()
	{
		base.OnRegister ();
	}
	
	DragonArenaRewardPage RewardPage
	{
		// The `as` cast yields null while no page is bound or the view component is some other
		// type.
		get{ return ViewComponent as DragonArenaRewardPage; }
	}
	
	DragonArenaProxy DragonArenaProxy
	{
		// The proxy is looked up on every access rather than stored.
		get{ return Facade.RetrieveProxy(DragonArenaProxy.NAME) as DragonArenaProxy; }
	}
	
	
	#region implemented abstract members of Mediator
	
	public override IList<string> ListNotificationInterests ()
	{
		IList<string> notificationInterests = base.ListNotificationInterests ();
		
		notificationInterests.Add(DragonArenaNotificationConstants.DRAGON_ARENA_DIALOG_OPENED);
		notificationInterests.Add(DragonArenaNotificationConstants.DRAGON_ARENA_DIALOG_CLOSED);
		
		notificationInterests.Add(DragonArenaNotificationConstants.DRAGON_ARENA_REWARD_RESPONSE);

		return notificationInterests;
	}

	public override void HandleNotification (PureMVC.Interfaces.INotification notification)
	{
		base.HandleNotification (notification);

		switch (notification.Name)
		{
		case DragonArenaNotificationConstants.DRAGON_ARENA_DIALOG_OPENED:
			InitPage((notification.Body as DragonArenaDialog).rewardPage);
			break;
		
		case DragonArenaNotificationConstants.DRAGON_ARENA_DIALOG_CLOSED:
			break;
			
		case DragonArenaNotificationConstants.DRAGON_ARENA_REWARD_RESPONSE:
			DragonArenaProxy.DragonArenaRewardsVO.DragonArenaRewards rewards = 
				notification.Body as DragonArenaProxy.DragonArenaRewardsVO.DragonArenaRewards;
			
			// The page gets the rewards together with the base info of whichever arena the proxy
			// currently holds.
			DragonArenaProxy.DragonArenaBaseInfoVO arenaVO = DragonArenaProxy.CurrentArenaInfo.baseInfo;			
			RewardPage.SeedData(rewards, arenaVO);
			
			break;		
		}
	}
	
	#endregion
	
	
	void InitPage(DragonArenaRewardPage page)
	{
		ViewComponent = page;

		// Opening the page sends the request, and the answer comes back through the reward
		// response case in HandleNotification.
		page.PageOpen += (object sender, System.EventArgs e) => {
			DragonArenaProxy.RequestRewards();
		};
	}
	
	void UpdateContent(DragonArenaProxy.DragonArenaRewardsVO vo)
	{

	}

}
