/*
 * Tears down the running game session and restarts from the Loading scene. First it reports a role
 * logout to GATA. When the notification carries a RealmVO with no Player, it also reports a fresh
 * login and role creation for that realm. It then unloads the main scene, closes the socket,
 * clears facade registrations and static caches across proxies and managers, nulls the facade
 * singleton, and finally loads the Loading level.
 */
using System;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using PrivetorUtilities;

public class RefreshGameCommand : SimpleCommand
{
	public RefreshGameCommand()
	{}
	
	public override void Execute (INotification notification)
	{
		#region GATA
		
		GATA.RoleLogout(ApplicationVO.sessionId);
		Debuger.LogWarning("GATALogout");
		// A null body skips the realm check, so only the logout is reported.
		if(notification.Body != null)
		{
			RealmVO realmVo = notification.Body as RealmVO;
			if(realmVo.Player == null)
			{
				GATA.GATALogin(ApplicationVO.sessionId, string.Empty);
				GATA.RoleCreate(ApplicationVO.sessionId, realmVo.ID);
			}
		}

		#endregion

		MainContainer mainContainer = ApplicationFacade.Instance.MainContainer;
		// Scene and socket teardown is skipped entirely when no MainContainer exists.
		if ((mainContainer != null))
		{
			mainContainer.UnloadMainScene();
			mainContainer.UnRegisterSocketObserve();
			mainContainer.socket.CancelInvoke();
			mainContainer.socket.Close(false);
            mainContainer.CancelInvoke();
        }

        // Setting the index to -1 resets FTEFlowCommand's static state for the next session.
        FTEFlowCommand.currentStateIndex = -1;

        Facade.RemoveAllCommand();
        Facade.RemoveAllProxy();
        Facade.RemoveAllMediator();
        ManifestProxy.manifestVO = null;
        DI18n.Clear();
        CityView.freshSaleEventCounter = 0;
        ApplicationVO.Clear();
        MapTile.sDispLevel = false;
        MapProxy.Instance = null;
        MessageProxy.Clear();
        ArenaProxy.Clear();
        BuffInfoProxy.Instance = null;
        LoadingDataProxy.alreadyLoaded = false;
        DServerConnection.ClearInstance();		
        DefaultSocketConnection.autoTryConnect = true;
        CityProxy.ClearInstance();
        ItemProxy.Clear();
        DailyActivityProxy.Clear();
        ExpBackActivityProxy.Clear();
        SevenLoginRewardProxy.Clear();
        AllianceBaseProxy.Clear();
        WorldBossProxy.Clear();
        AllianceSignInProxy.Clear();
        CSVReader.ClearAvATables();
        HandleStartupGuidanceCommand.ClearExpandableStatus();
        ItemsManifestProxy.Clear();
        LinkGameProxy.Clear();        
        GrottoProxy.Clear();
        SanctuaryProxy.Clear();
        RustProxy.Clear();
		DailySaleProxy.Clear();
        SoulProxy.Clear();
		TroopAdvDataTables.Clear();
        FivePointEventProxy.Clear();
        // This check reads ApplicationFacade.Instance, so it has to stay ahead of the assignment
        // below that nulls the facade.
        if (ApplicationFacade.Instance.MainContainer != null)
        {
            MainContainer.Instance.MouseEnabled = true;
        }
        ApplicationFacade.Instance = null;
        KChatBarMgr.closeChatBar();
        AltatixLogger.FinalizeLogger();
        Singleton<GameAsset.LoadManager>.Instance.Clear(true);
        AssetManagerInternal.Instance.Clear();
        ScrollView.GlobalScrollable = true;
        SlotBuildComponent.GlobalMovable = true;
		
		// The MainResource object is destroyed only when one exists, before the Loading level is
		// requested.
		if(MainResource.Instance != null)
		{
			UnityEngine.Object.Destroy(MainResource.Instance.gameObject);
		}
		
        UnityEngine.Application.LoadLevel("Loading");
    }
}
