using System.Collections.Generic;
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
	private const string COMMERCE_CONTENT_ROOT = "Prefabs/Dialogs/DialogContents/";
	private const string COMMERCE_MAIN_DIALOG = DialogsTypes.MAIN_DEFAULT;
	private const string COMMERCE_POPUP_DIALOG = "popup";
	private const string COMMERCE_CHEST_DIALOG = "chest";

	partial void RegisterCommerceDialogs(DialogsProxy dialogs)
	{
		// shop and items
		RegisterCommerceDialog(dialogs, "shopDialog", "ShopDialog", COMMERCE_MAIN_DIALOG, typeof(ShopDialogMeditor));
		dialogs.RegisterDialog(COMMERCE_CONTENT_ROOT + "ShopItemDetails", "shopItemDetails", COMMERCE_POPUP_DIALOG);
		dialogs.RegisterDialog(COMMERCE_CONTENT_ROOT + "ShopItemDetails", "shopItemDetailsBoxAnim", COMMERCE_CHEST_DIALOG);
		RegisterCommerceDialog(dialogs, "singleItemUsage", "SingleItemUsage", COMMERCE_POPUP_DIALOG, typeof(SingleItemUsageMediator));
		RegisterCommerceDialog(dialogs, "quick_shop_dialog", "QuickShopDialog", COMMERCE_POPUP_DIALOG, typeof(QuickShopDialogMediator));
		RegisterCommerceDialog(dialogs, "action_shop_dialog", "QuickShopDialog", COMMERCE_POPUP_DIALOG, typeof(ActionShopMediator));
		RegisterCommerceDialog(dialogs, "buyitems_dialog", "BuyItemsDialog", COMMERCE_POPUP_DIALOG, typeof(BuyItemsMediator));
		RegisterCommerceDialog(dialogs, "itemJumpPop", "ItemJumpPop", COMMERCE_POPUP_DIALOG, typeof(ItemJumpPopMediator));
		RegisterCommerceDialog(dialogs, "item_list_dialog", "ItemListDialog", COMMERCE_POPUP_DIALOG, typeof(ItemListMediator));
		RegisterCommerceDialog(dialogs, "chestRewardsDialog", "ChestRewardsList", COMMERCE_MAIN_DIALOG, typeof(ChestRewardsListMediator));
		RegisterCommerceDialog(dialogs, "buffinfo_dialog", "BuffInfoDialog", COMMERCE_MAIN_DIALOG, typeof(BuffInfoMediator));

		// payment, ruby mine and offers
		dialogs.RegisterDialog(COMMERCE_CONTENT_ROOT + "PaymentDialog", "paymentDialog", DialogsTypes.PAYMENT);
		RegisterCommerceDialog(dialogs, "rubymine_dialog", "RubymineDialog", COMMERCE_POPUP_DIALOG, typeof(RubymineMediator));
		RegisterCommerceDialog(dialogs, "rubymine_dialogpopup", "RubyminePopup", COMMERCE_POPUP_DIALOG, typeof(RubyminepopupMediator));
		RegisterCommerceDialog(dialogs, "payment_ruby_mine_info_dialog", "PaymentRubyMineInfoDialog", COMMERCE_POPUP_DIALOG, typeof(PaymentRubyMineInfoDialogMediator));
		dialogs.RegisterDialog(COMMERCE_CONTENT_ROOT + "OfferToolDialog", "offer_tool", COMMERCE_POPUP_DIALOG);
		dialogs.RegisterDialog(COMMERCE_CONTENT_ROOT + "BeginnerOfferDialog", "beginner_offer_dialog", COMMERCE_POPUP_DIALOG);
		RegisterCommerceDialog(dialogs, "beginnerOfferBonusDialog", "BeginnerOfferBonusDialog", COMMERCE_POPUP_DIALOG, typeof(BeginnerOfferBonusDialogMediator));
		RegisterCommerceDialog(dialogs, "beginner_protection_dialog", "BeginnerProtectionDialog", COMMERCE_POPUP_DIALOG, typeof(BeginnerProtectionMediator));
		RegisterCommerceDialog(dialogs, "upsell_modal_dialog", "UpsellModalDialog", COMMERCE_POPUP_DIALOG, typeof(UpsellModalDialogMediator));
		RegisterCommerceDialog(dialogs, "blueLightDialog", "BlueLightDialog", COMMERCE_POPUP_DIALOG, typeof(BlueLightDialogMediator));
		RegisterCommerceDialog(dialogs, "offer_event_dialog", "OfferEventDialog", COMMERCE_MAIN_DIALOG, typeof(OfferEventMediator));
		RegisterCommerceDialog(dialogs, "daily_sale_dialog", "DailySaleDialog", COMMERCE_MAIN_DIALOG, typeof(DailySaleDialogMediator));
		RegisterCommerceDialog(dialogs, "festival_dialog", "FestivalDialog", COMMERCE_POPUP_DIALOG, typeof(FestivalDialogMeditator));

		// rewards
		RegisterCommerceDialog(dialogs, "dailyLogin", "DailyLoginPanel", COMMERCE_POPUP_DIALOG, typeof(DailyLoginMediator));
		RegisterCommerceDialog(dialogs, "sevenloginrewarddialog", "SevenLoginRewardDialog", COMMERCE_POPUP_DIALOG, typeof(SevenLoginRewardDialogMediator));
		RegisterCommerceDialog(dialogs, "loginrewardgetdialog", "LoginRewardGetDialog", COMMERCE_POPUP_DIALOG, typeof(LoginRewardGetDialogMediator));
		RegisterCommerceDialog(dialogs, "dailyactivityreward", "DailyActiveReward", COMMERCE_MAIN_DIALOG, typeof(DailyActivityRewardMediator));
		RegisterCommerceDialog(dialogs, "dailyTreasure", "DailyTreasurePanel", COMMERCE_POPUP_DIALOG, typeof(DailyTreasureMediator));
		RegisterCommerceDialog(dialogs, "COUNT_DOWN_GIFT_DIALOG", "CountdownGiftDialog", COMMERCE_MAIN_DIALOG, typeof(CountdownGiftMediator));
		RegisterCommerceDialog(dialogs, EnumDialogType.expBackActivity, "ExpBackActivityPanel", COMMERCE_MAIN_DIALOG, typeof(ExpBackActivityMediator));
		RegisterCommerceDialog(dialogs, "retention_dialog", "RetentionDialog", COMMERCE_POPUP_DIALOG, typeof(RetentionDialogMediator));
		RegisterCommerceDialog(dialogs, "CLAIM_REWARD_DIALOG", "ClaimReward", COMMERCE_POPUP_DIALOG, typeof(ClaimRewardMediator));
		RegisterCommerceDialog(dialogs, "single_item_reward_dialog", "SingleItemReward", COMMERCE_POPUP_DIALOG, typeof(SingleItemRewardMediator));
		RegisterCommerceDialog(dialogs, "single_item_reward_dialog_with_chest_anim", "SingleItemReward", COMMERCE_CHEST_DIALOG, typeof(SingleItemRewardMediator));
		RegisterCommerceDialog(dialogs, "jumpto_dialog", "JumpToDialog", COMMERCE_POPUP_DIALOG, typeof(JumpToMediator));

		// mini-games
		RegisterCommerceDialog(dialogs, MinigameMediator.NAME, "MinigameDialog", COMMERCE_MAIN_DIALOG, typeof(MinigameMediator));
		RegisterCommerceDialog(dialogs, "wheelGame", "WheelGame", COMMERCE_MAIN_DIALOG, typeof(WheelGameMediator));
		RegisterCommerceDialog(dialogs, LinkGameMediator.DIALOG_ID, "LinkGameDialog", COMMERCE_MAIN_DIALOG, typeof(LinkGameMediator));
		RegisterCommerceDialog(dialogs, "isfirstOnclickComfirm", "IsFirstOnclickDialog", COMMERCE_POPUP_DIALOG, typeof(IsFirstOnclickMediator));
		dialogs.RegisterDialog(COMMERCE_CONTENT_ROOT + "LinkGameFirstPanel", "linkGameFirstPanel", COMMERCE_POPUP_DIALOG);
		RegisterCommerceDialog(dialogs, "linkGameRewardInfoPanel", "LinkGameRewardPanel", COMMERCE_POPUP_DIALOG, typeof(LinkGameRewardMediator));
		RegisterCommerceDialog(dialogs, "linkGameRewardPanel", "LinkGameRewardPanel", COMMERCE_POPUP_DIALOG, typeof(LinkGameRewardMediator));

		// point event, dummy-item event, arena, leaderboards, info bar
		RegisterCommerceDialog(dialogs, "five_dialog", "FivePanel", COMMERCE_MAIN_DIALOG, typeof(FiveMediator));
		RegisterCommerceDialog(dialogs, "five_reward_dialog", "FiveRewardPanel", COMMERCE_POPUP_DIALOG, typeof(FiveRewardMediator));
		RegisterCommerceDialog(dialogs, "five_reward_single", "FiveRewardInfoPanel", COMMERCE_POPUP_DIALOG, typeof(FiveRewardInfoMediator));
		RegisterCommerceDialog(dialogs, "DUMMY_ITEM_DIALOG", "DummyItemDialog", COMMERCE_MAIN_DIALOG, typeof(DummyItemDialogMediator));
		RegisterCommerceDialog(dialogs, EnumDialogType.DUMMY_REALMRANK_DIALOG, "DummyRealmRank", COMMERCE_MAIN_DIALOG, typeof(DummyRealmRankMediator));
		RegisterCommerceDialog(dialogs, "arenaDlg", "ArenaDialog", COMMERCE_MAIN_DIALOG, typeof(ArenaDialogMediator));
		RegisterCommerceDialog(dialogs, "leaderboard_dialog", "LeaderBoardDialog", COMMERCE_MAIN_DIALOG, typeof(LeaderBoardMediator));
		RegisterCommerceDialog(dialogs, "glory_leaderboard_dialog", "GloryLeaderBoardDialog", COMMERCE_MAIN_DIALOG, typeof(GloryLeaderBoardMediator));
		RegisterCommerceDialog(dialogs, "infoBarDlg", "InfoBarDialog", COMMERCE_MAIN_DIALOG, typeof(InfoBarDialogMediator));
		RegisterCommerceDialog(dialogs, "INFOBAR_EVENT_DETAIL", "InfoBarEventDetail", COMMERCE_POPUP_DIALOG, typeof(InfoBarEventDetailMediator));
		RegisterCommerceDialog(dialogs, "INFOBAR_VERSION_DETAIL", "InfoBarVersionDetail", COMMERCE_POPUP_DIALOG, typeof(InfoBarVersionDetailMediator));

		// Game Center challenges, server merge
		RegisterCommerceDialog(dialogs, "challenge_friends_dialog", "ChallengeFriendsDialog", COMMERCE_POPUP_DIALOG, typeof(ChallengeFriendsDialogMediator));
		RegisterCommerceDialog(dialogs, "challenge_notify_dialog", "ChallengeNotifyDialog", COMMERCE_POPUP_DIALOG, typeof(ChallengeNotifyDialogMediator));
		RegisterCommerceDialog(dialogs, "challenge_complete_dialog", "ChallengeCompleteDialog", COMMERCE_POPUP_DIALOG, typeof(ChallengeCompleteDialogMediator));
		RegisterCommerceDialog(dialogs, "challenge_remote_complete_dialog", "ChallengeRemoteCompleteDialog", COMMERCE_POPUP_DIALOG, typeof(ChallengeRemoteCompleteDialogMediator));
		RegisterCommerceDialog(dialogs, "ServerMerge_DLG", "ServerMergeDialog", COMMERCE_POPUP_DIALOG, typeof(ServerMergeDialogMediator));
		RegisterCommerceDialog(dialogs, "ServerMerged_POPUP", "ServerMergedPopup", COMMERCE_POPUP_DIALOG, typeof(ServerMergedPopupMediator));
	}

	private static void RegisterCommerceDialog(DialogsProxy dialogs, string id, string content, string type, params System.Type[] mediators)
	{
		dialogs.RegisterDialog(new List<System.Type>(mediators), COMMERCE_CONTENT_ROOT + content, id, type);
	}
}
