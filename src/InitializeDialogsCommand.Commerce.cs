/*
 * Registers the commerce dialogs with the DialogsProxy. Most entries go through RegisterContent,
 * which attaches the mediator types that are created for the dialog. The rest call
 * dialogs.RegisterDialog with a content path, an id and a frame type, and attach no mediator list.
 * The frame string picks one of the templates from RegisterDialogTypes. The id is the name other
 * code uses to open the dialog, so renaming an id here breaks every opener that still uses the old
 * string.
 */
using PrivetorUtilities;

/// <summary>
/// The dialogs of the commerce part: shop and items, payment and offers, the events and their
/// rewards, mini-games, troop arena, leaderboards, Game Center challenges and server merge. Each
/// id gets the mediators that claim it and the content prefab the mediators read
/// (Prefabs/Dialogs/DialogContents/ plus the content class). The payment, shop item details and
/// promotion dialogs have no mediators here: their mediators stay registered for the whole main
/// scene (InitializeViewCommand), and a dialog's mediators are removed when it closes.
/// </summary>
public partial class InitializeDialogsCommand
{
	/// <summary>
	/// The "chest" frame type from RegisterDialogTypes. Only shopItemDetailsBoxAnim and
	/// single_item_reward_dialog_with_chest_anim use it, and each of them also has a twin id that
	/// opens the same content in the plain popup frame.
	/// </summary>
	private const string COMMERCE_CHEST_DIALOG = "chest";

	/// <summary>
	/// The body of a partial method declared elsewhere in InitializeDialogsCommand. If this body
	/// were removed, C# would drop the calls to it without error, and none of these ids would be
	/// registered.
	/// </summary>
	partial void RegisterCommerceDialogs(DialogsProxy dialogs)
	{
		// shop and items
		RegisterContent(dialogs, "shopDialog", "ShopDialog", MAIN_DIALOG, typeof(ShopDialogMeditor));
		// The arguments are the content path, the dialog id and the frame type. No mediator list
		// is passed, so nothing here is created or removed with this dialog.
		dialogs.RegisterDialog(CONTENT_ROOT + "ShopItemDetails", "shopItemDetails", POPUP_DIALOG);
		// The same ShopItemDetails content as shopItemDetails, but opened in the chest frame. Any
		// change to that prefab shows in both dialogs.
		dialogs.RegisterDialog(CONTENT_ROOT + "ShopItemDetails", "shopItemDetailsBoxAnim", COMMERCE_CHEST_DIALOG);
		RegisterContent(dialogs, "singleItemUsage", "SingleItemUsage", POPUP_DIALOG, typeof(SingleItemUsageMediator));
		RegisterContent(dialogs, "quick_shop_dialog", "QuickShopDialog", POPUP_DIALOG, typeof(QuickShopDialogMediator));
		// Reuses the QuickShopDialog prefab from the line above under a different id, and claims
		// it with ActionShopMediator instead of QuickShopDialogMediator.
		RegisterContent(dialogs, "action_shop_dialog", "QuickShopDialog", POPUP_DIALOG, typeof(ActionShopMediator));
		RegisterContent(dialogs, "buyitems_dialog", "BuyItemsDialog", POPUP_DIALOG, typeof(BuyItemsMediator));
		RegisterContent(dialogs, "itemJumpPop", "ItemJumpPop", POPUP_DIALOG, typeof(ItemJumpPopMediator));
		RegisterContent(dialogs, "item_list_dialog", "ItemListDialog", POPUP_DIALOG, typeof(ItemListMediator));
		RegisterContent(dialogs, "chestRewardsDialog", "ChestRewardsList", MAIN_DIALOG, typeof(ChestRewardsListMediator));
		RegisterContent(dialogs, "buffinfo_dialog", "BuffInfoDialog", MAIN_DIALOG, typeof(BuffInfoMediator));

		// payment, ruby mine and offers
		dialogs.RegisterDialog(CONTENT_ROOT + "PaymentDialog", "paymentDialog", DialogsTypes.PAYMENT);
		RegisterContent(dialogs, "rubymine_dialog", "RubymineDialog", POPUP_DIALOG, typeof(RubymineMediator));
		RegisterContent(dialogs, "rubymine_dialogpopup", "RubyminePopup", POPUP_DIALOG, typeof(RubyminepopupMediator));
		RegisterContent(dialogs, "payment_ruby_mine_info_dialog", "PaymentRubyMineInfoDialog", POPUP_DIALOG, typeof(PaymentRubyMineInfoDialogMediator));
		// Like the payment dialog, this offer dialog is registered with no mediator of its own.
		dialogs.RegisterDialog(CONTENT_ROOT + "OfferToolDialog", "offer_tool", POPUP_DIALOG);
		dialogs.RegisterDialog(CONTENT_ROOT + "BeginnerOfferDialog", "beginner_offer_dialog", POPUP_DIALOG);
		RegisterContent(dialogs, "beginnerOfferBonusDialog", "BeginnerOfferBonusDialog", POPUP_DIALOG, typeof(BeginnerOfferBonusDialogMediator));
		RegisterContent(dialogs, "beginner_protection_dialog", "BeginnerProtectionDialog", POPUP_DIALOG, typeof(BeginnerProtectionMediator));
		RegisterContent(dialogs, "upsell_modal_dialog", "UpsellModalDialog", POPUP_DIALOG, typeof(UpsellModalDialogMediator));
		RegisterContent(dialogs, "blueLightDialog", "BlueLightDialog", POPUP_DIALOG, typeof(BlueLightDialogMediator));
		RegisterContent(dialogs, "offer_event_dialog", "OfferEventDialog", MAIN_DIALOG, typeof(OfferEventMediator));
		RegisterContent(dialogs, "daily_sale_dialog", "DailySaleDialog", MAIN_DIALOG, typeof(DailySaleDialogMediator));
		RegisterContent(dialogs, "festival_dialog", "FestivalDialog", POPUP_DIALOG, typeof(FestivalDialogMeditator));

		// rewards
		RegisterContent(dialogs, "dailyLogin", "DailyLoginPanel", POPUP_DIALOG, typeof(DailyLoginMediator));
		RegisterContent(dialogs, "sevenloginrewarddialog", "SevenLoginRewardDialog", POPUP_DIALOG, typeof(SevenLoginRewardDialogMediator));
		RegisterContent(dialogs, "loginrewardgetdialog", "LoginRewardGetDialog", POPUP_DIALOG, typeof(LoginRewardGetDialogMediator));
		RegisterContent(dialogs, "dailyactivityreward", "DailyActiveReward", MAIN_DIALOG, typeof(DailyActivityRewardMediator));
		RegisterContent(dialogs, "dailyTreasure", "DailyTreasurePanel", POPUP_DIALOG, typeof(DailyTreasureMediator));
		RegisterContent(dialogs, "COUNT_DOWN_GIFT_DIALOG", "CountdownGiftDialog", MAIN_DIALOG, typeof(CountdownGiftMediator));
		// The id is taken from EnumDialogType rather than written out, so any code that opens this
		// dialog must use that same constant.
		RegisterContent(dialogs, EnumDialogType.expBackActivity, "ExpBackActivityPanel", MAIN_DIALOG, typeof(ExpBackActivityMediator));
		RegisterContent(dialogs, "retention_dialog", "RetentionDialog", POPUP_DIALOG, typeof(RetentionDialogMediator));
		RegisterContent(dialogs, "CLAIM_REWARD_DIALOG", "ClaimReward", POPUP_DIALOG, typeof(ClaimRewardMediator));
		RegisterContent(dialogs, "single_item_reward_dialog", "SingleItemReward", POPUP_DIALOG, typeof(SingleItemRewardMediator));
		// Same content and mediator as single_item_reward_dialog. Only the frame differs, so
		// picking between the two ids picks whether the chest opening plays.
		RegisterContent(dialogs, "single_item_reward_dialog_with_chest_anim", "SingleItemReward", COMMERCE_CHEST_DIALOG, typeof(SingleItemRewardMediator));
		RegisterContent(dialogs, "jumpto_dialog", "JumpToDialog", POPUP_DIALOG, typeof(JumpToMediator));

		// mini-games
		RegisterContent(dialogs, MinigameMediator.NAME, "MinigameDialog", MAIN_DIALOG, typeof(MinigameMediator));
		RegisterContent(dialogs, "wheelGame", "WheelGame", MAIN_DIALOG, typeof(WheelGameMediator));
		RegisterContent(dialogs, LinkGameMediator.DIALOG_ID, "LinkGameDialog", MAIN_DIALOG, typeof(LinkGameMediator));
		RegisterContent(dialogs, "isfirstOnclickComfirm", "IsFirstOnclickDialog", POPUP_DIALOG, typeof(IsFirstOnclickMediator));
		// This panel is registered with no mediator, so closing it removes no mediator.
		dialogs.RegisterDialog(CONTENT_ROOT + "LinkGameFirstPanel", "linkGameFirstPanel", POPUP_DIALOG);
		// This id and linkGameRewardPanel share both the prefab and LinkGameRewardMediator, so a
		// change to that mediator affects both dialogs.
		RegisterContent(dialogs, "linkGameRewardInfoPanel", "LinkGameRewardPanel", POPUP_DIALOG, typeof(LinkGameRewardMediator));
		RegisterContent(dialogs, "linkGameRewardPanel", "LinkGameRewardPanel", POPUP_DIALOG, typeof(LinkGameRewardMediator));

		// point event, dummy-item event, arena, leaderboards, info bar
		RegisterContent(dialogs, "five_dialog", "FivePanel", MAIN_DIALOG, typeof(FiveMediator));
		RegisterContent(dialogs, "five_reward_dialog", "FiveRewardPanel", POPUP_DIALOG, typeof(FiveRewardMediator));
		RegisterContent(dialogs, "five_reward_single", "FiveRewardInfoPanel", POPUP_DIALOG, typeof(FiveRewardInfoMediator));
		RegisterContent(dialogs, "DUMMY_ITEM_DIALOG", "DummyItemDialog", MAIN_DIALOG, typeof(DummyItemDialogMediator));
		// Like expBackActivity, this id is an EnumDialogType constant that openers must use
		// unchanged.
		RegisterContent(dialogs, EnumDialogType.DUMMY_REALMRANK_DIALOG, "DummyRealmRank", MAIN_DIALOG, typeof(DummyRealmRankMediator));
		RegisterContent(dialogs, "arenaDlg", "ArenaDialog", MAIN_DIALOG, typeof(ArenaDialogMediator));
		RegisterContent(dialogs, "leaderboard_dialog", "LeaderBoardDialog", MAIN_DIALOG, typeof(LeaderBoardMediator));
		RegisterContent(dialogs, "glory_leaderboard_dialog", "GloryLeaderBoardDialog", MAIN_DIALOG, typeof(GloryLeaderBoardMediator));
		RegisterContent(dialogs, "infoBarDlg", "InfoBarDialog", MAIN_DIALOG, typeof(InfoBarDialogMediator));
		RegisterContent(dialogs, "INFOBAR_EVENT_DETAIL", "InfoBarEventDetail", POPUP_DIALOG, typeof(InfoBarEventDetailMediator));
		RegisterContent(dialogs, "INFOBAR_VERSION_DETAIL", "InfoBarVersionDetail", POPUP_DIALOG, typeof(InfoBarVersionDetailMediator));

		// Game Center challenges, server merge
		RegisterContent(dialogs, "challenge_friends_dialog", "ChallengeFriendsDialog", POPUP_DIALOG, typeof(ChallengeFriendsDialogMediator));
		RegisterContent(dialogs, "challenge_notify_dialog", "ChallengeNotifyDialog", POPUP_DIALOG, typeof(ChallengeNotifyDialogMediator));
		RegisterContent(dialogs, "challenge_complete_dialog", "ChallengeCompleteDialog", POPUP_DIALOG, typeof(ChallengeCompleteDialogMediator));
		RegisterContent(dialogs, "challenge_remote_complete_dialog", "ChallengeRemoteCompleteDialog", POPUP_DIALOG, typeof(ChallengeRemoteCompleteDialogMediator));
		// The two server-merge entries each have their own prefab and mediator, and both open in
		// the popup frame.
		RegisterContent(dialogs, "ServerMerge_DLG", "ServerMergeDialog", POPUP_DIALOG, typeof(ServerMergeDialogMediator));
		RegisterContent(dialogs, "ServerMerged_POPUP", "ServerMergedPopup", POPUP_DIALOG, typeof(ServerMergedPopupMediator));
	}
}
