/*
 * Registers the model layer's proxies with the facade in one fixed sequence. Most are newly
 * constructed, while a few are shared instances obtained through static accessors. The dialogs
 * proxy is built separately so it can be given a callback that decides whether queued dialogs may
 * open. That callback consults other state only when it is called.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class InitializeModelCommand : SimpleCommand
{
	public override void Execute (INotification notification)
	{
		base.Execute (notification);
		// PureMVC calls each proxy's OnRegister as it is registered. So if one proxy retrieves
		// another there, the other must already appear above it in this list.
		RegisterProxy(new ServerProxy());
		RegisterProxy(CityProxy.GetInstance());
		RegisterProxy(new PromotionsProxy());
		RegisterProxy(new OfferListProxy());
		RegisterProxy(new NotificationProxy());
		RegisterProxy(new PlayerProxy());
		RegisterProxy(new CampaignProxy());
		InitDialogsProxy();
		RegisterProxy(new ApplicationProxy());
	    RegisterProxy(new LoadingDataProxy());
		RegisterProxy(new ManifestProxy());
		
		RegisterProxy(ItemProxy.getInstance());
		RegisterProxy(MapProxy.Instance);
		RegisterProxy(AvAProxy.Instance);
		RegisterProxy(new ExpBackActivityProxy());	
		RegisterProxy(new FieldBossProxy());
		RegisterProxy(new SevenLoginRewardProxy());
		RegisterProxy(new AllianceSignInProxy());
		RegisterProxy(new AllianceDonateProxy());
		RegisterProxy(new AllianceStoreProxy());
		RegisterProxy(new AvALeaderTopProxy());
		RegisterProxy(new BookmarkProxy());
		RegisterProxy(BuffInfoProxy.Instance);
		RegisterProxy(new ToasterProxy());
		RegisterProxy(new AllianceProxy());
		RegisterProxy(new RealmsProxy());
		RegisterProxy(new ChatRotatorProxy());
		RegisterProxy(new DragonProxy());
		RegisterProxy(new HospitalProxy());
		RegisterProxy(new LeaderBoardProxy());
		RegisterProxy(new SoundProxy());
		RegisterProxy(new GuidanceProxy());
		RegisterProxy(new StoryboardProxy());
		RegisterProxy(new BeginnerProtectionProxy());
		RegisterProxy(new AssetBundleProxy());
		RegisterProxy(new BlockListProxy());
		RegisterProxy(new BlueLightProxy());
		RegisterProxy(new TrialPayProxy());
		RegisterProxy(new MinigameProxy("minigame", null));
		RegisterProxy(new WheelGameProxy());
		RegisterProxy(new FestivalProxy());
		RegisterProxy(new AllianceGiftProxy());
		RegisterProxy(new AllianceRequestProxy());
		RegisterProxy(new DragonQuestProxy());
		RegisterProxy(new RubymineProxy());
		RegisterProxy(new FlappyDragonProxy());
		RegisterProxy(new TroopUpgradeProxy());
		RegisterProxy(new GeneralManifestProxy());
		RegisterProxy(new GeneralProxy());
		RegisterProxy(new OfficeQuarterProxy());
		RegisterProxy(new ArenaProxy());
		RegisterProxy(new DragonArenaProxy());
		RegisterProxy(new DailyLoginProxy());
		RegisterProxy(new DragonFeedProxy());
		RegisterProxy(new DummyItemProxy());
		RegisterProxy(new TroopSavingProxy());
		RegisterProxy(new AvATroopSavingProxy());
		RegisterProxy(new DailyTreasureProxy());
		RegisterProxy(new DailyActivityProxy());
		RegisterProxy(new InfoBarProxy());
		RegisterProxy(new CountdownGiftProxy());
		RegisterProxy(new ServerMergeProxy());
		RegisterProxy(new DragonKeepProxy());
		RegisterProxy(new DragonSkillProxy());
		RegisterProxy(new AllianceBaseProxy());
		RegisterProxy(new LinkGameProxy());
		RegisterProxy(new WorldBossTroopSavingProxy());
		RegisterProxy(new SoulProxy());
		RegisterProxy(new GrottoProxy());
		RegisterProxy(new NewFestivalProxy());
		RegisterProxy(new DailySaleProxy());
		RegisterProxy(new SanctuaryProxy());
		RegisterProxy(new RustProxy());
		RegisterProxy(new FivePointEventProxy());
		RegisterProxy(new OfferEventProxy());
		RegisterProxy(new ChallengeProxy());
		RegisterProxy(new ChallengeFriendsProxy());
		RegisterProxy(new ChallengeNotifyProxy());
		RegisterProxy(new ChallengeCompleteProxy());
		RegisterProxy(new ChallengeRemoteCompleteProxy());
	}
	

	/// <summary>
	/// Builds the dialogs proxy and installs the gate that decides whether a dialog waiting in the
	/// queue may be shown now.
	/// </summary>
	private void InitDialogsProxy()
	{

		var dialogsProxy = new DialogsProxy();
		// Returns true only when no dialog is open, blacklist mode is off, no guidance task is
		// running and no building hit is in progress. Any one of these conditions vetoes the
		// dialog.
		DialogsProxy.PermitWaitingInQueueDialogs PermitWaitingInQueueDialogsCallback = delegate
		{
			bool ret = true;
			if (dialogsProxy.HasOpenedDialog || dialogsProxy.BlackListMode)
			{
				ret = false;
			}
			
			// The guidance proxy is looked up on every call rather than captured here, so one
			// registered later in Execute can still be found. If nothing is registered under
			// "guidance", the check is skipped.
			var guidanceProxy =  Facade.RetrieveProxy("guidance") as GuidanceProxy;
			if (guidanceProxy != null)
			{
				// If is guidance return false
				if (guidanceProxy.HasTaskRunning)
				{
					ret = false;
				}
			}

			if (BuildingSlot.HasHitInProgress)
			{
				ret = false;
			}
			return ret;
		};
		dialogsProxy.PermitWaitingInQueueDialogsCallback = PermitWaitingInQueueDialogsCallback;

		RegisterProxy (dialogsProxy);

	}

	/// <summary>
	/// Forwards to the facade, which keeps the proxy under its name for later RetrieveProxy calls.
	/// </summary>
	private void RegisterProxy(IProxy proxy)
	{
		Facade.RegisterProxy(proxy);
	}
	
}
