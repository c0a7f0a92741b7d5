/*
 * Keeps the player's list of server offers and the one offer treated as current, as a PureMVC
 * proxy that other parts reach by its NAME. RequestPromotions fetches the list, SeedPromotionList
 * and SeedPromotionExtraData localize and fill in each offer, and the first entry becomes current
 * through SetPromotion. SetPromotion schedules or cancels the offer's local notification and sends
 * "promotionUpdated". Update is meant to be called repeatedly: it refreshes the current offer's
 * remaining time and, once that reaches zero, fetches a fresh list after a countdown. The
 * remaining methods open the dialog matching an offer's theme, find its payment bundle, and post
 * analytics.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using PrivetorUtilities;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class PromotionsProxy : Proxy
{
    public new const string NAME = "PromotionsProxy";

    /// <summary>
    /// Number of Update calls to wait after the current offer runs out before fetching the list
    /// again.
    /// </summary>
    private const int REQUEST_FRESH_PROMOTIONS_DELAY = 30;
    public static string currentSource = null;

    /// <summary>
    /// -1 means no refresh countdown is running; any other value is the number of Update calls left
    /// before the refetch.
    /// </summary>
    private int requestFreshPromotionCountdown = -1;

    private List<PromotionVO> promotionList;
    private PromotionVO       currentPromotion;
    /// <summary>
    /// Set by theme "2" offers and cleared by OpenOfferBonusDialog, so the bonus dialog can open
    /// later if payouts were not loaded yet.
    /// </summary>
    private bool needPopOffer = false;

    public PromotionsProxy():base(NAME)
    {
    }

    /// <summary>
    /// The current promotion is cleared before the request is sent, so listeners see no offer while
    /// the fetch is pending. On success the first seeded entry becomes current, and callback runs
    /// afterwards.
    /// </summary>
    public void RequestPromotions(System.Action callback = null, bool bScreenLoading = false)
    {
        System.Action onPromotionRequestSuccess = () =>
        {
            PromotionVO promotion = GetCurrentPromotion();
            // An entry whose title is null counts as no promotion at all.
            if (promotion != null && promotion.title == null)
            {
                promotion = null;
            }
            this.SetPromotion(promotion);
            if (callback != null)
            {
                callback();
            }
            return;
        };

        this.SetPromotion(null);
        Dictionary<string, string> queryParams = new Dictionary<string, string>();
        queryParams["client_version"] = "8.3.0";
        DServerConnection.instance.SendRequest<PromotionResponse>("offers/list.json", queryParams, DRequestMethodType.GET, delegate (PromotionResponse response)
        {
            this.SeedPromotionList(response.result.offers);
            onPromotionRequestSuccess();
            return;
        }, null, bScreenLoading, false, false, true);
    }

    /// <summary>
    /// Takes the given list as is, without copying or sorting, and seeds each entry; a null list is
    /// stored and leaves no offers.
    /// </summary>
    public void SeedPromotionList(List<PromotionVO> promotionList)
    {
        this.promotionList = promotionList;

        if (this.promotionList != null) 
        {
            foreach (PromotionVO promotion in this.promotionList)
            {
                this.SeedPromotionExtraData(promotion);
            }
        }
    }

    /// <summary>
    /// Fills in localized text, remaining time, bonus item manifests and default colours on the
    /// offer itself, so repeated seeding translates an already translated title again.
    /// </summary>
    private void SeedPromotionExtraData(PromotionVO promotion)
    {
        if (string.IsNullOrEmpty(promotion.title))
        {
            promotion.title = string.Empty;
        }
        else
        {
            promotion.title = DI18n.T(promotion.title);
        }

        // Clamped at zero: an offer that ended 50 units ago gets 0, not -50.
        promotion.RemainingTime = Math.Max(0, promotion.end_at - ApplicationVO.CurrentServerTime);
        
        foreach (PromotionVO.ItemDataVO bonusItem in promotion.attr_bonus_items)
        {
            ItemManifestVO itemManifestVO = null;
            if (bonusItem.type != "ruby")
            {
                // A non-ruby bonus item whose name is not in the manifest gets a placeholder
                // manifest priced at the item's amount.
                if (ItemsManifestProxy.itemsManifestVO.protoItemsByName.ContainsKey(bonusItem.item_name))
                {
                    itemManifestVO = ItemsManifestProxy.itemsManifestVO.protoItemsByName[bonusItem.item_name];
                }
                else
                {
                    itemManifestVO = new ItemManifestVO();
                    itemManifestVO.name = "ruby_item";
                    itemManifestVO.price = bonusItem.amount;
                    itemManifestVO.icon = "ruby_item";
                }
            }
            if (itemManifestVO == null) {
                // Ruby-type bonus items never get a manifest.
                continue;
            }
            bonusItem.manifest=itemManifestVO;

        }
        // Each colour field that is missing or empty gets a fixed hex default.
        if (string.IsNullOrEmpty(promotion.title_font_color))
        {
            promotion.title_font_color = "ffffff";
        }
        if (string.IsNullOrEmpty(promotion.title_border_color))
        {
            promotion.title_border_color = "9a2b13";
        }
        if (string.IsNullOrEmpty(promotion.subtitle_font_color))
        {
            promotion.subtitle_font_color = "eae354";
        }
        if (string.IsNullOrEmpty(promotion.subtitle_border_color))
        {
            promotion.subtitle_border_color = "8c1415";
        }
        if (string.IsNullOrEmpty(promotion.description)) {
            promotion.description = string.Empty;
        } else {
            // The description's translation is given the offer's BeginnerRubies value under the
            // key "rubies".
            promotion.description = DI18n.T(promotion.description, new Dictionary<string, object> {
                {
                    "rubies", promotion.BeginnerRubies
                }
            });
        }
    }

    public List<PromotionVO> PromotionList
    {
        get
        {
            return this.promotionList;
        }
    }

    /// <summary>
    /// The head of the list is the current offer; an empty or null list gives null.
    /// </summary>
    public PromotionVO GetCurrentPromotion()
    {
        if (this.promotionList != null && this.promotionList.Count > 0)
        {
            return this.promotionList[0];
        }
        return null;
    }

    public void ValidateOffer(string id)
    {
        // Sends the id as the query parameter p; no callback is passed, so nothing here waits on
        // the result.
        DServerConnection.instance.Get<BaseVO>("offers/validate_offer.json?p=" + id + "&", null, null, false, true, false);
    }
    
    /// <summary>
    /// Seeds the offer, then either replaces the entry with the same offer_type in place or inserts
    /// it ordered by priority, lower values first. If the list is null, only the seeding happens,
    /// with no notification. The offer is returned in both cases.
    /// </summary>
    public PromotionVO UpdatePromotionList(PromotionVO promotion)
    {
        this.SeedPromotionExtraData(promotion);
        if (this.promotionList != null)
        {
            bool flag = false;
            int i = 0;
            while (i < this.promotionList.Count)
            {
                if (this.promotionList[i].offer_type == promotion.offer_type)
                {
                    // An in-place replacement does not call SetPromotion, even at index 0.
                    this.promotionList[i] = promotion;
                    flag = true;
                    break;
                }
                i++;
            }
            
            if (!flag)
            {
                // Only an offer that goes to the head of the list becomes the current promotion.
                if (this.promotionList.Count == 0 || promotion.priority < this.promotionList[0].priority)
                {
                    this.promotionList.Insert(0, promotion);
                    this.SetPromotion(promotion);
                }
                else
                {
                    i = 0;
                    while (i < this.promotionList.Count)
                    {
                        // An offer goes after the last entry whose priority is not above its own.
                        if (promotion.priority >= this.promotionList[i].priority && (i == this.promotionList.Count - 1 || promotion.priority < this.promotionList[i + 1].priority))
                        {
                            // Example: with priorities [1, 3, 5], a new offer of priority 4 fails
                            // at index 0 (4 is not below 3), then matches at index 1 and is
                            // inserted at index 2, giving [1, 3, 4, 5]. An equal priority goes
                            // after the existing ones.
                            this.promotionList.Insert(i + 1, promotion);
                            break;
                        }
                        i++;
                    }
                }
                // Any offer that reaches this branch sends "promotionUpdated", whether or not one
                // of the inserts ran.
                flag = true;
            }

            if (flag)
            {
                base.SendNotification("promotionUpdated");
            }
        }
        return promotion;
    }

    public PromotionVO Promotion
    {
        get
        {
            return this.currentPromotion;
        }
    }

    /// <summary>
    /// Always replaces currentPromotion and sends "promotionUpdated", even when the value is null
    /// or unchanged.
    /// </summary>
    public void SetPromotion(PromotionVO promotion)
    {
        NotificationProxy notificationProxy = Facade.RetrieveProxy("NotificationProxy") as NotificationProxy;

        if (promotion != null)
        {
            if (!string.IsNullOrEmpty(promotion.lapse_type))
            {
                // The notification is set at 80% of the time left until end_at; with 1000 left it
                // is 800.
                int msFromNow = (int)((promotion.end_at-ApplicationVO.CurrentServerTime) * 0.8f);
                switch (promotion.lapse_type)
                {
                    case "nopay":
                        notificationProxy.ScheduleOfferNotification(msFromNow, promotion.end_at, DI18n.T("common.notification.offer-nopay"), "nopay");
                        break;
                    case "speedup":
                        notificationProxy.ScheduleOfferNotification(msFromNow, promotion.end_at, DI18n.T("common.notification.offer-speedup"), "speedup");
                        break;
                    case "building":
                        notificationProxy.ScheduleOfferNotification(msFromNow, promotion.end_at, DI18n.T("common.notification.offer-building"), "building");
                        break;
                    case "loss":
                        notificationProxy.ScheduleOfferNotification(msFromNow, promotion.end_at, DI18n.T("common.notification.offer-troop"), "loss");
                        break;
                    case "great_dragon_armor":
                    case "water_dragon_armor":
                    case "nightshade_dragon_armor":
                    case "earth_dragon_armor":
                        // All four dragon armor lapse types share one message and the "armor" tag;
                        // lapse types not listed schedule nothing.
                        notificationProxy.ScheduleOfferNotification(msFromNow, promotion.end_at, DI18n.T("common.notification.offer-dragonarmor"), "armor");
                        break;
                    default:
                        break;
                }
            }
            
        }else if(currentPromotion!=null){
            notificationProxy.CancelOfferNotification(currentPromotion.end_at);
        }
        
        this.currentPromotion = promotion;
        
        base.SendNotification("promotionUpdated");
    }

    /// <summary>
    /// Returns early when there is no current offer, which also leaves any countdown value as it
    /// was.
    /// </summary>
    public void Update()
    {
        if (this.currentPromotion == null)
        {
            return;
        }
        this.UpdatePromotionRemainingTime(this.currentPromotion);
        if (this.PromotionRemainingTime(this.currentPromotion) <= 0)
        {
            // The first expired tick starts the countdown and sends "promotionUpdated". Each later
            // tick counts down, and the refetch runs on the 30th, after which the countdown resets
            // to -1.
            if (this.requestFreshPromotionCountdown < 0)
            {
                this.requestFreshPromotionCountdown = REQUEST_FRESH_PROMOTIONS_DELAY;
                base.SendNotification("promotionUpdated");
            }
            else
            {
                this.requestFreshPromotionCountdown--;
                if (this.requestFreshPromotionCountdown <= 0)
                {
                    this.requestFreshPromotionCountdown = -1;
                    this.RequestPromotions(null, false);
                }
            }
        }
        else
        {
            // A current offer with time left stops any countdown that was running.
            this.requestFreshPromotionCountdown = -1;
        }
    }

    public void UpdatePromotionRemainingTime(PromotionVO promotion)
    {
        promotion.RemainingTime = Math.Max(0, promotion.end_at - ApplicationVO.CurrentServerTime);
    }

    public bool HasPromotion
    {
        get
        {
            return this.Promotion != null;
        }
    }

    public string PromotionType
    {
        get
        {
            if (!this.HasPromotion)
            {
                return null;
            }
            // Null when there is no current promotion; otherwise the current offer's Type.
            return this.Promotion.Type;
        }
    }

    /// <summary>
    /// A null offer counts as 0 time left.
    /// </summary>
    public int PromotionRemainingTime(PromotionVO promotion)
    {
        if (promotion != null)
        {
            return promotion.RemainingTime;
        }
        return 0;
    }

    /// <summary>
    /// Looks for a bundle whose currency equals the offer's ruby_package, first in payoutList and
    /// then in invisible_products. Both are searched only when payoutList has entries, and null is
    /// returned when nothing matches.
    /// </summary>
    public PayoutVo.Payout GetPayoutByPromotion(PromotionVO promotion)
    {
        List<PayoutVo.Payout> bundleList = ApplicationVO.payoutList;
        List<PayoutVo.Payout> invisible_products = ApplicationVO.invisible_products;
        
        bool bUsePrivetorIAP = bundleList != null && bundleList.Count > 0;
        
        if (bUsePrivetorIAP)
        {
            PayoutVo.Payout payout = bundleList.Find(delegate(PayoutVo.Payout p)
            {
                return p.currency == promotion.ruby_package;
            });
            
            if (payout == null) {
                payout = invisible_products.Find(delegate(PayoutVo.Payout p)
                {
                    return p.currency == promotion.ruby_package;
                });
            }
            
            if (payout != null)
            {
                return payout;
            }
        }
        
        return null;
    }
    
    /// <summary>
    /// Themes "0" and "1" open their dialog unless it is already open, and "2" goes through
    /// OpenOfferBonusDialog. Other themes open nothing.
    /// </summary>
    public void OpenPromotionDialogByTheme(PromotionVO promotion, bool isQueue = true)
    {
        DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        GuidanceProxy guidanceProxy = Facade.RetrieveProxy("guidance") as GuidanceProxy;

        switch (promotion.theme)
        {
            case "0":
                if(!dialogsProxy.IsDialogOpened("offer_tool")){
                    bool pokedexIsOpen = dialogsProxy.IsDialogOpened("dragonKeepDialog") || dialogsProxy.IsDialogOpened("dragon_quest_dialog");
                    // The offer_tool dialog is queued rather than opened at once if the caller
                    // asked for a queue, a guidance task is running, or either dragon dialog is
                    // open. The same condition is also passed as the dialog's last argument.
                    if(isQueue || guidanceProxy.HasTaskRunning || pokedexIsOpen){
                        dialogsProxy.OpenDialogQueue("offer_tool", promotion, false, null, false, isQueue || guidanceProxy.HasTaskRunning || pokedexIsOpen);
                    }else{
                        dialogsProxy.OpenDialog("offer_tool", promotion, false, null, false, isQueue || guidanceProxy.HasTaskRunning || pokedexIsOpen);
                    }
                }
                break;
            case "1":
                if (!dialogsProxy.IsDialogOpened("beginner_offer_dialog"))
                {
                    // Same choice as theme "0", but open dragon dialogs do not force queueing.
                    if (isQueue || guidanceProxy.HasTaskRunning)
                    {
                        dialogsProxy.OpenDialogQueue("beginner_offer_dialog", promotion, false, null, false, isQueue || guidanceProxy.HasTaskRunning);
                    }
                    else
                    {
                        dialogsProxy.OpenDialog("beginner_offer_dialog", promotion, false, null, false, isQueue || guidanceProxy.HasTaskRunning);
                    }
                }
                break;
            case "2":
                needPopOffer = true;
                // Without payouts the flag stays set, so a later OpenOfferBonusDialog call can
                // still show the dialog.
                if (ApplicationVO.payoutList != null) OpenOfferBonusDialog(promotion, isQueue);
                break;
            default:
                break;
        }
    }

    public void OpenOfferBonusDialog(PromotionVO promotion, bool waitInQueue = true)
    {
        // One-shot: the flag is cleared even when the dialog was already open, so each set flag
        // opens at most one dialog.
        if (needPopOffer)
        {
            DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
            if (!dialogsProxy.IsDialogOpened("beginnerOfferBonusDialog"))
            {
                if (waitInQueue)
                {
                    dialogsProxy.OpenDialogQueue("beginnerOfferBonusDialog", promotion, false, null, true, waitInQueue);
                }
                else
                {
                    dialogsProxy.OpenDialog("beginnerOfferBonusDialog", promotion, false, null, true, waitInQueue);
                }
            }
            needPopOffer = false;
        }
    }

    /// <summary>
    /// Reads id, ruby_package and the show flags from the current Promotion, so a current offer
    /// must be set. The response is ignored.
    /// </summary>
    public void LogBI(string type, string offerType)
    {
        Dictionary<string, string> logDict = new Dictionary<string, string>();
        Dictionary<string, IDictionary<string, string>> postData = new Dictionary<string, IDictionary<string, string>>();
        logDict.Add("type", type);
        logDict.Add("directbuy", "true");
        logDict.Add("offer_id", Promotion.id.ToString());
        logDict.Add("offer_price", Promotion.ruby_package.ToString());
        logDict.Add("show_payment", "false");
        logDict.Add("show_cityview", Promotion.show_city.ToString());
        logDict.Add("show_chrome", Promotion.show_chrome.ToString());
        logDict.Add("offer_type", offerType);
        postData.Add("log", logDict);
        DServerConnection.instance.Post<BaseVO>("log", postData, delegate(BaseVO response)
        {
        }, null, false, false, false);
    }
}
