/*
 * Binds notification names to command types on the PureMVC facade, so later SendNotification calls
 * with those names run the mapped commands. It then starts the flow by sending "citycommand".
 * Execute registers most mappings itself and hands the guidance, tutorial-flow and miscellaneous
 * groups to private helpers. All of them go through the generic RegisterCommand wrapper. Each
 * command class is registered as a type, so no instance exists until a matching notification
 * arrives. Several names map to the same command type, so that type handles more than one
 * notification.
 */
using System.Linq;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using UnityEngine;

public class InitializeControllerCommand : SimpleCommand
{
    public InitializeControllerCommand() : base()
    {
        
    }

    /// <summary>
    /// Register Command/Proxy which should be used by multiple modules
    /// 
    /// Module dependent Command/Proxy should be register within each module
    /// </summary>
    /// <param name="notification">The notification that triggered this command.</param>
    public override void Execute(INotification notification)
    {
        // Names are matched as exact strings, so senders must use the same spelling and casing as
        // registered here, for example "AvAcommand" or "enterdragonislandCommand".
        base.Execute(notification);
        RegisterCommand<HandleSwitchViewMacroCommand>("switchView");

        InitGuidance();
        // "citycommand" must be bound before the SendNotification at the end of Execute, or that
        // first notification would reach no command.
        RegisterCommand<CityCommand>("citycommand");
        RegisterCommand<MapCommand> ("mapcommand");
		RegisterCommand<AvACommand>("AvAcommand");
        RegisterCommand<AllianceBaseCommand>("alliancebasecommand");

        RegisterCommand<GuidanceTaskCommand>("guidancetaskcommand");

        //For dragon
		RegisterCommand<ShowDragonCommand>("showdragoncommand");

        //For dragon island
        RegisterCommand<EnterDragonIslandCommand>("enterdragonislandCommand");
        RegisterCommand<QuitDragonIslandCommand>("quitdragonislandCommand");
        
        RegisterCommand<HeartBeatCommand>("heartBeatCmd");
        RegisterCommand<NextDayComeCommand> ("nextDayComeCmd");

        RegisterCommand<FTECompleteMacroCommand>("fteComplete");

        //for managerCommand
        RegisterCommand<FTEViewManagerCommand>("fteDragonZoom");
        RegisterCommand<FTEViewManagerCommand>("fteResetView");

        RegisterCommand<HandleQuestClaimedGuidanceCommand>("questClaimed");

		RegisterCommand<HandleDragonsGuidanceCommand>("gotNewDragon");


        //For instant update from server
        RegisterCommand<UpdateInChatAllianceRequestsCommand> ("allianceAccept");

		//For dialogSystem
		RegisterCommand<OpenDialogMacroCommand>("dialogSystem_openDialog");

		//For playerblock
		RegisterCommand<HandlePlayerBlockCommand>("playersBlocked");
		RegisterCommand<HandlePlayerBlockCommand>("playersUnblocked");

		RegisterCommand<ShowGiftCommand>("showDeviceGift");

        RegisterMiscGuidanceCommand();
        InitDragonQuestsGuidance();
        InitTroopupgradeGuidance();

        //For dailyInfoDialog
        RegisterCommand<DialogClosingCompleteMacroCommand>("dialogClosingComplete");

		RegisterCommand<HandleGuidanceTaskStoppedCommand> ("guidanceTaskStopped");
        RegisterCommand<ReportGameCenterAchievement>("report_gamecenter_achievement");

		//For showAppRater
		RegisterCommand<ShowAppRateCommamd> ("showAppRater");
		//For kabampop
		RegisterCommand<ShowPrivetorPopLoginCommand> ("show_privetor_pop_login");

		//for pvpinfo
		RegisterCommand<ShowPvPDialogCommand> ("show_pvp_info_dialog");
        RegisterCommand<HandleSwitchScreenLoadingCommand>("switchScreenLoading");
        RegisterCommand<HandleNetErrorConfirmationCloseButtonClickCommand>("confirmationDialogCloseButtonClicked");

        //for Arms race event
        RegisterCommand<GotoRealEventCommand> ("INFOBAR_GOTO");

        RegisterCommand<HideMapCommand>("command_hide_map");
        RegisterCommand<WorldBossReportCommand>("worldboss_attack_report_cmd");

        RegisterCommand<SocketObserveCommand>("socket_observe_cmd");

        //red point for soul
        RegisterCommand<SoulRedPointCommand>("command_redpoint_soul");
        // The tutorial-flow names are bound here, before the closing send, so they are in place by
        // the time CityCommand runs.
        InitFTE();
        //call first command
        SendNotification("citycommand");
    }

    /// <summary>
    /// "startGuidanceTask" and "stopCurrentGuidanceTask" both go to HandleGuidanceUserInputCommand,
    /// while completion has its own command.
    /// </summary>
    private void InitGuidance()
    {
        RegisterCommand<HandleGuidanceUserInputCommand>("startGuidanceTask");
        RegisterCommand<HandleGuidanceUserInputCommand>("stopCurrentGuidanceTask");
        RegisterCommand<HandleGuidanceTaskCompleteCommand>("guidanceTaskComplete");
    }

    private void InitDragonQuestsGuidance()
    {
    }

    private void InitTroopupgradeGuidance()
    {
        RegisterCommand<HandleTroopupgradeGuidanceCommand>("startTroopUpgradeGuidance");
    }

    /// <summary>
    /// Routes nine guidance triggers and two growth-event names to the single
    /// HandleMiscGuidanceCommand type.
    /// </summary>
    private void RegisterMiscGuidanceCommand()
    {
        RegisterCommand<HandleMiscGuidanceCommand>("openCampaignMap");
        RegisterCommand<HandleMiscGuidanceCommand>("show_dragon_armor");
        RegisterCommand<HandleMiscGuidanceCommand>("show_dragon_skill");
        RegisterCommand<HandleMiscGuidanceCommand>("dragon_injured_fte");
        RegisterCommand<HandleMiscGuidanceCommand>("startDragonQuestsGuidance");
        RegisterCommand<HandleMiscGuidanceCommand>("startTroopUpgradeDialogGuidance");
        RegisterCommand<HandleMiscGuidanceCommand>("startRepairTroopUpgradeBuildingGuidance");
        RegisterCommand<HandleMiscGuidanceCommand>("startScienceCenterGuidance");
        RegisterCommand<HandleMiscGuidanceCommand>("showmapview");

        // Growth
        RegisterCommand<HandleMiscGuidanceCommand>("growth_event_new");
        RegisterCommand<HandleMiscGuidanceCommand>("growth_event_reward");
    }

    /// <summary>
    /// Three of the four names here map to FTEFlowCommand, and "openBeginnerChest" goes to its own
    /// command.
    /// </summary>
    private void InitFTE()
    {
        RegisterCommand<FTEFlowCommand>("storyboardNextButtonClicked");

        //For new beginner flow
        RegisterCommand<OpenBeginnerChestCommand>("openBeginnerChest");
    
        RegisterCommand<FTEFlowCommand>("completeGuidanceStep");

        RegisterCommand<FTEFlowCommand>("cityAnimComplete");
    }

    /// <summary>
    /// Passes the type argument to Facade.RegisterCommand as a Type. Command has no constraint, so
    /// nothing here checks that the type is a command. The method is protected, so subclasses can
    /// register in the same way.
    /// </summary>
    protected void RegisterCommand<Command>(string notificationName)
    {
        Facade.RegisterCommand(notificationName, typeof(Command));
    }
}
