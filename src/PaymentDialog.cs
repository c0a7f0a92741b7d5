/*
 * Keeps the ordered list of offer rows behind a TableView: an optional blue-light bar held at
 * index 0, promotion rows matched by id and either updated in place or appended, and a free-ruby
 * row at the end. Awake points the table's row-count, height and item callbacks at this list, so
 * row order is list order. Promotion heights come from bonus items, a matching alliance gift and a
 * matching ruby mine, and those checks also write flags onto each PromotionVO that JumpTableView
 * later reads. Only UpdateOfferListExtraData reloads the table; the other methods change just the
 * list.
 */
using System;
using System.Collections.Generic;
using PrivetorUtilities;
using UnityEngine;

public class PaymentDialog : MonoBehaviour
{
    public BlueLightItem blueLightTemplate;
    public BigOfferItem bigOfferTemplate;
    public NormalOfferItem normalOfferTemplate;
    public PaymentOfferItem paymentOfferTemplate;
    public FreeRubyItem freeRubyTemplate;

    public TableView tableView;

    private List<BaseOfferVO> list = new List<BaseOfferVO>();

    public event EventHandler<ListItem.ItemEventArgs> OnChestHandler;

    public event EventHandler<ListItem.ItemEventArgs> OnOpenMoreHandler;

    public event EventHandler<ListItem.ItemEventArgs> OnPaymentHandler;

    public event EventHandler<ListItem.ItemEventArgs> OnGetFreeRubiesHandler;

    public event EventHandler<ListItem.ItemEventArgs> OnUpdatePromotionHandler;

    public void Awake()
    {
        this.tableView.itemForRowAtIndexPath = new TableView.GetItem(this.ItemForRowAtIndexPathCallback);
        this.tableView.heightForRowAtIndexPath = new TableView.ItemHeight(this.HeightForRowAtIndexPathCallback);
        this.tableView.numOfRows = new TableView.NumOfRows(this.NumOfRowsCallback);
    }

    /// <summary>
    /// Rows are pooled by template Type. Handlers are attached only when a new item is created, so
    /// a reused item keeps the handlers it first got, while Data is assigned on every call.
    /// </summary>
    protected IListItem ItemForRowAtIndexPathCallback(TableView tableView, int index)
    {
        BaseOfferVO info = this.list[index];
        IListItem itemTemplate = info.itemTemplate;
        IListItem item = tableView.DequeueReusableItem(itemTemplate.Type);
        if (item == null)
        {
            item = tableView.CreatNewItem(itemTemplate);
            item.SetHandlers(info.Handlers);
        }
        item.Data = info.Data;
        return item;
    }

    protected float HeightForRowAtIndexPathCallback(TableView tableView, int index)
    {
        BaseOfferVO info = this.list[index];
        return info.Height;
    }

    protected int NumOfRowsCallback(TableView tableView)
    {
        return this.list.Count;
    }

    public void RemoveAll()
    {
        this.list.Clear();
    }

    public void AddBlueLightBar(BlueLightVO vo)
    {
        BaseOfferVO item = null;
        // The blue-light bar is recognised only at index 0. If the list is empty or the first row
        // is another type, a new entry is inserted at the front; otherwise the existing one is
        // reused. Either way its data and height are then set from vo.
        if (this.list.Count == 0 || (this.list[0].itemTemplate.Type != BlueLightItem.TypeName))
        {
            Dictionary<string, EventHandler<ListItem.ItemEventArgs>> dictionary = new Dictionary<string, EventHandler<ListItem.ItemEventArgs>>();
            // This reads the event's current delegate, so handlers subscribed to OnChestHandler
            // later do not reach this row.
            dictionary[BlueLightItem.ONCHEST_HANDLER] = OnChestHandler;
            item = new BaseOfferVO(blueLightTemplate, vo, vo.Height, dictionary);
            this.list.Insert(0, item);
        }
        else
        {
            item = this.list[0];
        }

        item.SetData(vo, vo.Height);
    }

    public void RemoveBlueLightBar()
    {
        if (this.list.Count > 0)
        {
            BaseOfferVO item = this.list[0];
            if (item.itemTemplate.Type == BlueLightItem.TypeName)
            {
                this.list.Remove(item);
            }
        }
    }

    /// <summary>
    /// Promotions with ruby_package below threshold are skipped; with threshold 500, a package of
    /// 300 is left out. Known ids are updated in place and keep their first template, and unknown
    /// ones are appended. Rows whose promotion is absent from this call stay in the list. Every row
    /// added here shares one handler dictionary.
    /// </summary>
    public void UpdateOffertList(List<PromotionVO> promotions, int threshold)
    {
        Dictionary<string, EventHandler<ListItem.ItemEventArgs>> handlers = new Dictionary<string, EventHandler<ListItem.ItemEventArgs>>();
        handlers[PaymentOfferItem.ON_CHECK_MORE_HANDLE] = OnOpenMoreHandler;
        handlers[PaymentOfferItem.DIRECT_BUY_HANDLE] = OnPaymentHandler;
        handlers[NormalOfferItem.UPDATE_PROMOTION] = OnUpdatePromotionHandler;

        for (int i = 0; i < promotions.Count; i++)
        {
            PromotionVO info = promotions[i];
            if (info.ruby_package < threshold) continue;
            int index = this.FindPromotion(info);
            if (index >= 0)
            {
                this.list[index].SetData(info, this.GetPromotionHeight(info, (this.list[index].itemTemplate as PaymentOfferItem)));
            }
            else
            {
                PaymentOfferItem itemTemplate = null;
                // Picks the row template from display_type, and any unrecognised value falls back
                // to the normal template.
                switch (info.display_type)
                {
                    case "big":
                        itemTemplate = this.bigOfferTemplate;
                        break;
                    case "normal":
                        itemTemplate = this.normalOfferTemplate;
                        break;
                    case "payment":
                        itemTemplate = this.paymentOfferTemplate;
                        break;
                    default:
                        itemTemplate = this.normalOfferTemplate;
                        break;
                }

                this.list.Add(new BaseOfferVO(itemTemplate, info, this.GetPromotionHeight(info, itemTemplate), handlers));
            }
        }
    }

    /// <summary>
    /// A linear scan over promotion rows only, since the big and normal templates are held as
    /// PaymentOfferItem too. It returns the first index whose id matches, or -1.
    /// </summary>
    private int FindPromotion(PromotionVO promotion)
    {
        int index = -1;
        for (int i = 0; i < this.list.Count; i++)
        {
            BaseOfferVO info = this.list[i];
            if (info.itemTemplate is PaymentOfferItem)
            {
                PromotionVO another = (info.Data as PromotionVO);
                if (another.id == promotion.id)
                {
                    index = i;
                    break;
                }
            }
        }
        return index;
    }

    /// <summary>
    /// Shrinks the template height for the sections a promotion lacks. Bonus items are capped at 4
    /// and shown two per row, giving 0 to 2 summary rows. Each missing row removes 110, and each
    /// missing gift or ruby-mine section removes 98. For example, 3 items give 2 rows, and a gift
    /// with no ruby mine gives one section, so delta is 0 + 98. With no items and neither section,
    /// the row is 416 shorter. The row count and both flags are also stored on vo.
    /// </summary>
    private float GetPromotionHeight(PromotionVO vo, PaymentOfferItem itemTemplate)
    {
        List<PromotionVO.ItemDataVO> items = vo.attr_bonus_items;
        if (items == null)
        {
            items = new List<PromotionVO.ItemDataVO>();
        }

        int itemsCount = (items.Count > 4) ? 4 : items.Count;
        int itemSummaryRows = Mathf.CeilToInt(itemsCount / 2f);

        int categoryCountExceptTitle = 0;

        bool havaGift = false;
        bool haveRubyMine = false;

        if (vo.payout != null && UpdateGift(vo))
        {
            havaGift = true;
            ++categoryCountExceptTitle;
        }

        if (UpdateRubyMine(vo))
        {
            haveRubyMine = true;
            ++categoryCountExceptTitle;
        }

        //title [110], gift [98]、rubymine[98]
        float delta = 110 * (2 - itemSummaryRows) + 98 * (2 - categoryCountExceptTitle);
        float itemHeight = itemTemplate.Height;
        vo.itemSummaryCount = itemSummaryRows;
        vo.havaGift = havaGift;
        vo.haveRubyMine = haveRubyMine;
        return itemHeight - delta;
    }

    /// <summary>
    /// Recomputes the gift and ruby-mine matches and the heights for every promotion row, then
    /// reloads the table so the new heights and flags are shown.
    /// </summary>
    public void UpdateOfferListExtraData()
    {
        for (int i = 0; i < this.list.Count; i++)
        {
            BaseOfferVO info = this.list[i];
            if (info.itemTemplate is PaymentOfferItem)
            {
                PromotionVO vo = (info.Data as PromotionVO);
                this.list[i].SetData(vo, GetPromotionHeight(vo, (info.itemTemplate as PaymentOfferItem)));
            }
        }
        this.tableView.ReloadData();
    }

    /// <summary>
    /// Appends a 96-high free-ruby row with empty data unless the last row already is one. The last
    /// row is looked at only when there are at least two rows, so with zero or one row a new row is
    /// always appended.
    /// </summary>
    private void AddGetFreeRubiesItem()
    {
        bool haveGetFreeRubyItem = false;

        if (list.Count > 1)
        {
            BaseOfferVO offer = list[list.Count - 1];
            if (offer.itemTemplate is FreeRubyItem)
            {
                haveGetFreeRubyItem = true;
            }
        }

        if (!haveGetFreeRubyItem)
        {
            Dictionary<string, EventHandler<ListItem.ItemEventArgs>> dictionary = new Dictionary<string, EventHandler<ListItem.ItemEventArgs>>();
            dictionary[FreeRubyItem.ON_GETFREERUBY_HANDLER] = OnGetFreeRubiesHandler;
            BaseOfferVO item = new BaseOfferVO(freeRubyTemplate, string.Empty, 96, dictionary);
            list.Add(item);
        }
    }
    
    /// <summary>
    /// Matches the promotion's payout currency against each alliance gift's rubies, but only while
    /// the manifest's open_alliance_gift flag is true. The first matching pair stops the scan, and
    /// its key and gift are written to vo. The method returns true only in that case; a matching
    /// null gift gives false.
    /// </summary>
    private bool UpdateGift(PromotionVO vo)
    {
		bool giftOpen = true;
        int payout = vo.payout.currency;
        bool isExist = false;
        AllianceGiftProxy giftProxy = ApplicationFacade.Instance.RetrieveProxy("AllianceGiftProxy") as AllianceGiftProxy;
        AllianceGiftProxy.AllianceGiftManifestVO manifest = giftProxy.giftManifest;
        if(ManifestProxy.manifestVO.open_alliance_gift == giftOpen)
        {
            int giftLevel = 0;
            AllianceGiftProxy.AllianceGiftManifestVO.GiftVO gift = null;
            if (manifest != null && manifest.gifts != null)
            {
                foreach (KeyValuePair<int, AllianceGiftProxy.AllianceGiftManifestVO.GiftVO> pair in manifest.gifts)
                {
                    if (pair.Value.rubies == payout)
                    {
                        giftLevel = Convert.ToInt32(pair.Key);
                        gift = pair.Value;

                        if (gift != null)
                        {
                            vo.giftLevel = giftLevel;
                            vo.giftVO = gift;
                            
                            isExist = true;
                        }
                        break;
                    }
                }
            }
        }
        return isExist;
    }

    private bool UpdateRubyMine(PromotionVO vo)
    {
        RubymineProxy rubyMineProxy = ApplicationFacade.Instance.RetrieveProxy("RubymineProxy") as RubymineProxy;

        // Mine 1 is tried first. Because || short-circuits, a match there skips mine 2, so vo's
        // ruby-mine fields then describe mine 1.
        return UpdateRubyMine(rubyMineProxy.IsRubyMine1On, 1, vo) || UpdateRubyMine(rubyMineProxy.IsRubyMine2On, 2, vo);        
    }

    /// <summary>
    /// Matches when mine num is on and still needs buying or rebuying, its manifest store product
    /// id is among the loaded products, and the promotion pays out with that same product id. In
    /// that case it stores a localized description and num on vo.
    /// </summary>
    private bool UpdateRubyMine(bool IsOn, int num, PromotionVO vo)
    {
        RubymineProxy rubyMineProxy = ApplicationFacade.Instance.RetrieveProxy("RubymineProxy") as RubymineProxy;

        bool rubyMineOn = false;

        // update rubymine description
        if (IsOn && rubyMineProxy != null)
        {
            if (rubyMineProxy.NeedBuy(num) || rubyMineProxy.NeedRebuy(num))
            {
                if (ApplicationVO.allProducts != null)
                {
                    StoreKitProduct Product = ApplicationVO.allProducts.Find((StoreKitProduct p) => p.productIdentifier == ManifestProxy.manifestVO.rubymineProperty.mine[num].itunes_productid);
                    if (Product != null)
                    {
                        if (vo != null && vo.payout != null && vo.payout.itunes_productid == Product.productIdentifier)
                        {
                            Dictionary<string, object> rubyParams = new Dictionary<string, object>();
                            rubyParams["num1"] = ManifestProxy.manifestVO.rubymineProperty.mine[num].pack.ToString();
                            rubyParams["num2"] = "[108004]" + rubyMineProxy.rubys[num].ToString();
                            rubyParams["n"] = "[503018]";
                            vo.rubyMineDesc = DI18n.T("dialogs.rubymine.rubyget", rubyParams);
                            vo.rubyMineNum = num;
                            rubyMineOn = true;
                        }
                    }
                }
            }
        }

        return rubyMineOn;
    }

    /// <summary>
    /// Scrolls to the first promotion row whose ruby mine matches the source. "1" and "2" select
    /// mines 1 and 2; any other value leaves -1, which matches no mine number that UpdateRubyMine
    /// sets.
    /// </summary>
    public void JumpTableView(string currentSource)
    {
        int searchId = -1;

        if (!string.IsNullOrEmpty(currentSource))
        {
            if (currentSource == "1")
            {
                searchId = 1;
            }

            if (currentSource == "2")
            {
                searchId = 2;
            }
        }

        for (int i = 0; i < this.list.Count; i++)
        {
            BaseOfferVO info = this.list[i];
            if (info.itemTemplate is PaymentOfferItem)
            {
                PromotionVO vo = (info.Data as PromotionVO);
                // Relies on haveRubyMine from the last height computation, so a row can only be
                // found after GetPromotionHeight has run for it.
                if (vo.haveRubyMine)
                {
                    int num = vo.rubyMineNum;
                    if (num == searchId)
                    {
                        tableView.Focus(i, 0f, true);
                        break;
                    }
                }
            }
        }
    }
}
